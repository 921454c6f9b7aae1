/// <summary>
/// Debug logging with a plain message, or a format string taking one or two arguments.
/// </summary>
public interface ILogService
{
    void Debug(string message);
    void Debug(string format, object arg0);
    void Debug(string format, object arg0, object arg1);
}
