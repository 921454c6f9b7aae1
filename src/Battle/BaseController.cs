using UnityEngine;

/// <summary>
/// What the battle systems and UI need from the object that runs a battle.
/// </summary>
public class BaseController : MonoBehaviour
{
    public virtual bool isRunning()
    {
        return false;
    }

    public virtual int GetGameInfo(GameInfoType type)
    {
        return 0;
    }

    public virtual void Shake(float magnitude, float time, bool shakeBackground = false,
                              float maxMagnitudeTime = 0, bool useUnscaledTime = false)
    {
    }
}
