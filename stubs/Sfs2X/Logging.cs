// Stand-in for SmartFoxServer 2X client API (Sfs2X.Logging, Sfs2X.Util): log levels, Logger, SFSErrorCodes.
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Core;

namespace Sfs2X.Logging
{
    public enum LogLevel
    {
        DEBUG = 100,
        INFO = 200,
        WARN = 300,
        ERROR = 400
    }

    public class LoggerEvent : BaseEvent
    {
        public LoggerEvent(LogLevel level, string message)
            : base(level.ToString(), new Hashtable { { "message", message } })
        {
            Level = level;
        }

        public LogLevel Level { get; }
    }

    // Messages at or above LoggingLevel go to the listeners of their level, as events handed
    // to the SmartFox client (queued for ProcessEvents in thread-safe mode).
    public class Logger
    {
        private readonly SmartFox smartFox;
        private readonly Dictionary<LogLevel, EventListenerDelegate> listeners = new Dictionary<LogLevel, EventListenerDelegate>();

        public Logger(SmartFox smartFox)
        {
            this.smartFox = smartFox;
            LoggingLevel = LogLevel.INFO;
        }

        public LogLevel LoggingLevel { get; set; }

        public void Info(params string[] messages) => Log(LogLevel.INFO, messages);
        public void Warn(params string[] messages) => Log(LogLevel.WARN, messages);
        public void Error(params string[] messages) => Log(LogLevel.ERROR, messages);

        public void AddEventListener(LogLevel level, EventListenerDelegate listener)
        {
            lock (listeners)
            {
                EventListenerDelegate d;
                listeners.TryGetValue(level, out d);
                listeners[level] = d + listener;
            }
        }

        private void Log(LogLevel level, string[] messages)
        {
            if (level < LoggingLevel || smartFox == null)
            {
                return;
            }
            // Messages only reach the log listeners through the client in this stub, while the
            // SFS2X logger can also trace them to the console.
            smartFox.Receive(new LoggerEvent(level, string.Join(" ", messages)));
        }

        internal void Dispatch(LoggerEvent evt)
        {
            EventListenerDelegate d;
            lock (listeners)
            {
                listeners.TryGetValue(evt.Level, out d);
            }
            if (d != null)
            {
                d(evt);
            }
        }
    }
}

namespace Sfs2X.Util
{
    // Error texts by code; "{0}", "{1}" ... in a text are filled from the arguments. An unknown
    // code throws KeyNotFoundException.
    public static class SFSErrorCodes
    {
        /// <summary>
        /// The table starts empty in this stub, unlike SFS2X, which comes with texts for its codes,
        /// so each code needs SetErrorMessage before GetErrorMessage can find it.
        /// </summary>
        private static readonly Dictionary<int, string> errorsByCode = new Dictionary<int, string>();

        public static void SetErrorMessage(int code, string message)
        {
            lock (errorsByCode)
            {
                errorsByCode[code] = message;
            }
        }

        public static string GetErrorMessage(int code, Sfs2X.Logging.Logger log, params object[] args)
        {
            string message;
            lock (errorsByCode)
            {
                message = errorsByCode[code];
            }
            return string.Format(message, args ?? new object[0]);
        }
    }
}
