/*
 * Plays sounds through the game sound manager's UI sound call; the returned serial id is what
 * StopSound takes.
 */
using Entitas;
using BralaVik;

public class SoundService : ISoundService
{
    public int PlaySound(string asset, bool loop = false)
    {
        return BralaVik.GameSoundManager.Instance.PlayUISound(asset, loop);
    }

    public bool StopSound(int serialId)
    {
        return BralaVik.GameSoundManager.Instance.CloseSound(serialId);
    }
}
