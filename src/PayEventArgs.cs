/*
 * Carries a pay result as an integer code plus an untyped message object that listeners must cast
 * themselves.
 */
using GameFramework.Event;

public class PayEventArgs : GameEventArgs
{
    public PayEventArgs(int code, object msg)
    {
        Code = code;
        Msg = msg;
    }

    public override void Clear()
    {
    }

    public override int Id => EventId;

    public int Code { get; private set; }

    public object Msg { get; private set; }

    public static int EventId = typeof(PayEventArgs).GetHashCode();
}
