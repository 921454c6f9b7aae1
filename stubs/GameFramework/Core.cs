// Stands in for the game framework's core: Log and GameFrameworkException (namespace GameFramework).
using System;
using System.Runtime.CompilerServices;

// UIFormLogic, FsmState and the like declare protected internal virtual members that the game's
// assembly overrides as protected internal, as it does when compiled with the framework's source.
[assembly: InternalsVisibleTo("Game")]

namespace GameFramework
{
    /// <summary>
    /// Only the message constructor exists here; the framework's exception also has parameterless,
    /// inner-exception and serialization constructors.
    /// </summary>
    public class GameFrameworkException : Exception
    {
        public GameFrameworkException(string message) : base(message) { }
    }

    /// <summary>
    /// There is no Debug level here and Log has no Debug methods, unlike the framework's log, which
    /// has both.
    /// </summary>
    public enum LogLevel { Info, Warning, Error, Fatal }

    /// <summary>Writes to standard error; set MinLevel to quieten it, or Output to catch lines.</summary>
    public static class Log
    {
        public static LogLevel MinLevel = LogLevel.Info;
        /// <summary>
        /// By default every line is printed to standard error, whereas the framework's log writes
        /// nothing until a log helper is set.
        /// </summary>
        public static Action<LogLevel, string> Output = (level, text) => Console.Error.WriteLine("[" + level + "] " + text);

        static void Write(LogLevel level, string text) { if (level >= MinLevel) Output?.Invoke(level, text); }
        static void Write(LogLevel level, string format, object[] args) { if (level >= MinLevel) Write(level, string.Format(format, args)); }

        public static void Info(object message) => Write(LogLevel.Info, message?.ToString());
        public static void Info(string message) => Write(LogLevel.Info, message);
        public static void Info(string format, object arg0) => Write(LogLevel.Info, format, new[] { arg0 });
        public static void Info(string format, object arg0, object arg1) => Write(LogLevel.Info, format, new[] { arg0, arg1 });
        public static void Info(string format, object arg0, object arg1, object arg2) => Write(LogLevel.Info, format, new[] { arg0, arg1, arg2 });
        public static void Info(string format, params object[] args) => Write(LogLevel.Info, format, args);
        public static void Warning(object message) => Write(LogLevel.Warning, message?.ToString());
        public static void Warning(string message) => Write(LogLevel.Warning, message);
        public static void Warning(string format, object arg0) => Write(LogLevel.Warning, format, new[] { arg0 });
        public static void Warning(string format, object arg0, object arg1) => Write(LogLevel.Warning, format, new[] { arg0, arg1 });
        public static void Warning(string format, object arg0, object arg1, object arg2) => Write(LogLevel.Warning, format, new[] { arg0, arg1, arg2 });
        public static void Warning(string format, params object[] args) => Write(LogLevel.Warning, format, args);
        public static void Error(object message) => Write(LogLevel.Error, message?.ToString());
        public static void Error(string message) => Write(LogLevel.Error, message);
        public static void Error(string format, object arg0) => Write(LogLevel.Error, format, new[] { arg0 });
        public static void Error(string format, object arg0, object arg1) => Write(LogLevel.Error, format, new[] { arg0, arg1 });
        public static void Error(string format, object arg0, object arg1, object arg2) => Write(LogLevel.Error, format, new[] { arg0, arg1, arg2 });
        public static void Error(string format, params object[] args) => Write(LogLevel.Error, format, args);
        public static void Fatal(object message) => Write(LogLevel.Fatal, message?.ToString());
        public static void Fatal(string message) => Write(LogLevel.Fatal, message);
        public static void Fatal(string format, object arg0) => Write(LogLevel.Fatal, format, new[] { arg0 });
        public static void Fatal(string format, object arg0, object arg1) => Write(LogLevel.Fatal, format, new[] { arg0, arg1 });
        public static void Fatal(string format, object arg0, object arg1, object arg2) => Write(LogLevel.Fatal, format, new[] { arg0, arg1, arg2 });
        public static void Fatal(string format, params object[] args) => Write(LogLevel.Fatal, format, args);
    }
}
