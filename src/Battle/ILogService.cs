public interface ILogService
{
    void Debug(object message);
    void Debug(string message);
    void Debug(string format, object arg0);
    void Debug(string format, object arg0, object arg1);
    void Debug(string format, object arg0, object arg1, object arg2);
    void Debug(string format, params object[] args);

    void Info(object message);
    void Info(string message);
    void Info(string format, object arg0);
    void Info(string format, object arg0, object arg1);
    void Info(string format, object arg0, object arg1, object arg2);
    void Info(string format, params object[] args);

    void Warning(object message);
    void Warning(string message);
    void Warning(string format, object arg0);
    void Warning(string format, object arg0, object arg1);
    void Warning(string format, object arg0, object arg1, object arg2);
    void Warning(string format, params object[] args);

    void Error(object message);
    void Error(string message);
    void Error(string format, object arg0);
    void Error(string format, object arg0, object arg1);
    void Error(string format, object arg0, object arg1, object arg2);
    void Error(string format, params object[] args);

    void Fatal(object message);
    void Fatal(string message);
    void Fatal(string format, object arg0);
    void Fatal(string format, object arg0, object arg1);
    void Fatal(string format, object arg0, object arg1, object arg2);
    void Fatal(string format, params object[] args);
}
