/*
 * Pairs a star count with a phase unlock row; LockUIForm reads it as its userData.
 */
using BralaVik;

public struct LevelUnlockParam
{
    public int Stars;
    public DRPhaseUnlock PhaseUnlock;

    public LevelUnlockParam(int stars, DRPhaseUnlock phaseUnlock)
    {
        PhaseUnlock = phaseUnlock;
        Stars = stars;
    }
}
