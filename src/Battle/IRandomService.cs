/// <summary>
/// Draws a random float or int between a caller-given min and max.
/// </summary>
public interface IRandomService
{
    float GetFloat(float min, float max);
    int GetInt(int min, int max);
}
