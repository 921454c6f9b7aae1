/// <summary>
/// Supplies frame delta, real time since startup, current time, and a settable time speed.
/// </summary>
public interface ITimeService
{
    float DeltaTime();
    float RealtimeSinceStartup();
    float CurTime();
    void SetTimeSpeed(float timeSpeed);
    float GetTimeSpeed();
}
