/*
 * ITimeService over Unity's global Time; SetTimeSpeed changes timeScale for the whole game, and
 * Destroy puts it back to 1.
 */
using UnityEngine;

public sealed class UnityTimeService : AbsService, ITimeService
{
    /// <summary>
    /// Fixed step scaled by timeScale, e.g. 0.02 at half speed gives 0.01, whatever the frame time.
    /// </summary>
    public float DeltaTime()
    {
        return Time.fixedDeltaTime * Time.timeScale;
    }

    public float RealtimeSinceStartup()
    {
        return Time.realtimeSinceStartup;
    }

    public float CurTime()
    {
        return Time.time;
    }

    public void SetTimeSpeed(float timeSpeed)
    {
        Time.timeScale = timeSpeed;
    }

    public float GetTimeSpeed()
    {
        return Time.timeScale;
    }

    public override void Destroy()
    {
        SetTimeSpeed(1);
    }
}
