/*
 * Adapter from the game's ILogService to GameFramework.Log. Info, Warning, Error and Fatal each
 * forward their arguments unchanged to the GameFramework method of the same level and arity, while
 * every Debug overload has an empty body, so debug messages are dropped and never formatted. The
 * fixed-arity overloads let callers with one to three arguments bind to them instead of the params
 * overloads, so no argument array is built at this layer for those calls.
 */
using Entitas;

public class LogService : ILogService
{
    /// <summary>
    /// Nothing is written at debug level; callers pay only for evaluating their arguments.
    /// </summary>
    public void Debug(object message)
    {
    }

    public void Debug(string message)
    {
    }

    public void Debug(string format, object arg0)
    {
    }

    public void Debug(string format, object arg0, object arg1)
    {
    }

    public void Debug(string format, object arg0, object arg1, object arg2)
    {
    }

    public void Debug(string format, params object[] args)
    {
    }

    /// <summary>
    /// The object overload lets non-string messages reach the logger, which converts them.
    /// </summary>
    public void Info(object message) 
    {
        GameFramework.Log.Info(message);
    }
    public void Info(string message)
    {
        GameFramework.Log.Info(message);
    }

    /// <summary>
    /// Format and argument are passed separately, so formatting happens inside GameFramework.Log.
    /// </summary>
    public void Info(string format, object arg0)
    {
        GameFramework.Log.Info(format, arg0);
    }

    public void Info(string format, object arg0, object arg1)
    {
        GameFramework.Log.Info(format, arg0, arg1);
    }

    public void Info(string format, object arg0, object arg1, object arg2)
    {
        GameFramework.Log.Info(format, arg0, arg1, arg2);
    }

    /// <summary>
    /// The array is passed on as the params array itself, not wrapped as a single argument.
    /// </summary>
    public void Info(string format, params object[] args)
    {
        GameFramework.Log.Info(format, args);
    }

    /// <summary>
    /// Warning overloads mirror the Info ones, one for one.
    /// </summary>
    public void Warning(object message)
    {
        GameFramework.Log.Warning(message);
    }
    public void Warning(string message)
    {
        GameFramework.Log.Warning(message);
    }

    public void Warning(string format, object arg0)
    {
        GameFramework.Log.Warning(format, arg0);
    }

    public void Warning(string format, object arg0, object arg1)
    {
        GameFramework.Log.Warning(format, arg0, arg1);
    }

    public void Warning(string format, object arg0, object arg1, object arg2)
    {
        GameFramework.Log.Warning(format, arg0, arg1, arg2);
    }

    public void Warning(string format, params object[] args)
    {
        GameFramework.Log.Warning(format, args);
    }
    /// <summary>
    /// Error overloads mirror the Info ones, one for one.
    /// </summary>
    public void Error(object message)
    {
        GameFramework.Log.Error(message);
    }
    public void Error(string message)
    {
        GameFramework.Log.Error(message);
    }

    public void Error(string format, object arg0)
    {
        GameFramework.Log.Error(format, arg0);
    }

    public void Error(string format, object arg0, object arg1)
    {
        GameFramework.Log.Error(format, arg0, arg1);
    }

    public void Error(string format, object arg0, object arg1, object arg2)
    {
        GameFramework.Log.Error(format, arg0, arg1, arg2);
    }

    public void Error(string format, params object[] args)
    {
        GameFramework.Log.Error(format, args);
    }

    /// <summary>
    /// Fatal overloads mirror the Info ones, one for one.
    /// </summary>
    public void Fatal(object message)
    {
        GameFramework.Log.Fatal(message);
    }
    public void Fatal(string message)
    {
        GameFramework.Log.Fatal(message);
    }

    public void Fatal(string format, object arg0)
    {
        GameFramework.Log.Fatal(format, arg0);
    }

    public void Fatal(string format, object arg0, object arg1)
    {
        GameFramework.Log.Fatal(format, arg0, arg1);
    }

    public void Fatal(string format, object arg0, object arg1, object arg2)
    {
        GameFramework.Log.Fatal(format, arg0, arg1, arg2);
    }

    public void Fatal(string format, params object[] args)
    {
        GameFramework.Log.Fatal(format, args);
    }
}
