/*
 * Implements ILogger by sending every message and error to System.Diagnostics.Debug output,
 * formatting arguments as composite format strings. Debug calls are compiled only when DEBUG is
 * defined, so other builds write nothing.
 */
using System.Diagnostics;

namespace ZALTALOR.SitePointPrivateMessages.Core.Infrastructure.Logging
{
    public class DebuggerLogger : ILogger
    {
        public void LogMessage(string message)
        {
            Debug.WriteLine(message);
        }

        public void LogMessage(string message, object param)
        {
            Debug.WriteLine(string.Format(message, param));
        }

        public void LogMessage(string messageFormat, object[] messageParams)
        {
            Debug.WriteLine(messageFormat, messageParams);
        }


        public void LogError(string error)
        {
            // "ERROR" is passed as the category label, not as a format argument.
            Debug.WriteLine(error, "ERROR");
        }

        /// <summary>
        /// Writes the formatted text with no ERROR category, so its output looks the same as a
        /// LogMessage line.
        /// </summary>
        public void LogError(string message, object param)
        {
            Debug.WriteLine(string.Format(message, param));
        }

        public void LogError(string messageFormat, object[] messageParams)
        {
            Debug.WriteLine(messageFormat, messageParams);
        }
    }
}
