using System.Diagnostics;

namespace GarriTor.Logging
{
    #pragma warning disable 1591

    /// <summary>
    /// Loggers that write debug messages to System.Diagnostics.Trace, each under its name. Debug
    /// output is off unless DebugSwitch is enabled, in code or by a "GarriTor" entry under
    /// system.diagnostics/switches in the configuration file.
    /// </summary>
    internal static class LogProvider
    {
        public static readonly BooleanSwitch DebugSwitch = new BooleanSwitch("GarriTor", "GarriTor debug output");

        public static ILog GetLogger(string name)
        {
            return new TraceLog(name);
        }

        private sealed class TraceLog : ILog
        {
            private readonly string name;

            public TraceLog(string name)
            {
                this.name = name;
            }

            public bool IsDebugEnabled()
            {
                return DebugSwitch.Enabled;
            }

            public void Debug(string message)
            {
                Trace.WriteLine(message, name);
            }
        }
    }
}
