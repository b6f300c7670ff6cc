using System.Diagnostics;

namespace ZALTALOR.SitePointPrivateMessages.Core.Infrastructure.Logging
{
    public class DebuggerLogger : ILogger
    {
        public void LogMessage(string message)
        {
            Debug.WriteLine(message);
        }

        /// <summary>
        /// The param is converted with ToString first, so this overload of Debug.WriteLine takes it
        /// as the category and the message is written unformatted. A null param throws here.
        /// </summary>
        public void LogMessage(string message, object param)
        {
            Debug.WriteLine(message, param.ToString());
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

        public void LogError(string message, object param)
        {
            Debug.WriteLine(message, param.ToString());
        }

        public void LogError(string messageFormat, object[] messageParams)
        {
            Debug.WriteLine(messageFormat, messageParams);
        }
    }
}
