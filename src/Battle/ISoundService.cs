/// <summary>
/// Starts a sound, optionally looping, and returns a serial id that StopSound takes to stop it.
/// </summary>
public interface ISoundService
{
    int PlaySound(string asset, bool loop = false);
    bool StopSound(int serialId);
}
