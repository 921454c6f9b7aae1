/*
 * Carries an integer phase id, read through PhaseId and set only by the constructor.
 */
using GameFramework.Event;

public class OpenPhaseEventArgs : GameEventArgs
{
    public OpenPhaseEventArgs(int phase)
    {
        PhaseId = phase;
    }

    public int PhaseId { get; private set; }

    public override int Id => EventId;

    public override void Clear()
    {
    }

    /// <summary>
    /// The key depends only on the class, not on the payload.
    /// </summary>
    public static readonly int EventId = typeof(OpenPhaseEventArgs).GetHashCode();
}
