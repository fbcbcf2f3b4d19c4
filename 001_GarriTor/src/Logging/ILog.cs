/*
 * Minimal logger: a debug-enabled check and a debug message writer.
 */
namespace GarriTor.Logging
{
    #pragma warning disable 1591

    internal interface ILog
    {
        bool IsDebugEnabled();

        void Debug(string message);
    }
}
