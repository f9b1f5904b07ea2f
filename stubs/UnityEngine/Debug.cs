/*
 * Stand-in for the Unity engine's log (Debug, its logger and LogType): messages go to standard
 * error while logger.logEnabled is true.
 */
using System;

namespace UnityEngine
{
    /// <summary>
    /// Every Debug method goes through Write, which adds the LogType name as a prefix:
    /// LogError("x") prints "Error: x".
    /// </summary>
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public class Logger
    {
        public bool logEnabled = true;
    }

    public static class Debug
    {
        public static readonly Logger logger = new Logger();

        static void Write(LogType type, object message)
        {
            if (logger.logEnabled)
            {
                Console.Error.WriteLine(type + ": " + message);
            }
        }

        public static void Log(object message)
        {
            Write(LogType.Log, message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(LogType.Log, string.Format(format, args));
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            Write(LogType.Warning, string.Format(format, args));
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message);
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception);
        }
    }
}
