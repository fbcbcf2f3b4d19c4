/*
 * Hands out named loggers. LogFactoryBase fetches an ILog from LogProvider once, at construction.
 * Its Debug formats the message only when debug logging is enabled, so disabled logging skips
 * String.Format.
 */
using System;

namespace GarriTor
{
    #pragma warning disable 1591

    using System;
    using System.Diagnostics;

    using GarriTor.Logging;
    using System.Security.Policy;

    #pragma warning disable 1591

    internal abstract class LogFactoryBase
    {
        protected Logging.ILog log;

        protected LogFactoryBase(string loggerName)
        {
            log = Logging.LogProvider.GetLogger(loggerName);
        }
        
        protected internal virtual void Debug(string message, params object[] args) 
        {
            if (log.IsDebugEnabled())
            {
                string formatted = String.Format(message, args);
                log.Debug(formatted);
            }
        }
    }

    internal class LogFactory<T> : LogFactoryBase
    {
        /// <summary>
        /// Uses the simple type name without its namespace, so LogFactory&lt;H263Encoder&gt; logs
        /// under "H263Encoder".
        /// </summary>
        public LogFactory() : base(typeof(T).Name) { }

        protected internal override void Debug(string message, params object[] args)
        {
            if (log.IsDebugEnabled())
            {
                string formatted = String.Format(message, args);
                log.Debug(formatted);
            }
        }
    }

    internal class NamedLogFactory : LogFactoryBase
    {
        /// <summary>
        /// Takes the logger name as given, for callers that have no type to name it by.
        /// </summary>
        public NamedLogFactory(string loggerName) : base(loggerName) { }
    }
}
