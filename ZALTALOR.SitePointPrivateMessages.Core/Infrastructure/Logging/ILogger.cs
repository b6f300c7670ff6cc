/*
 * Declares the logging contract that the import, export and conversion code reports progress
 * through: messages and errors each take a plain string, one argument or an argument array.
 */
namespace ZALTALOR.SitePointPrivateMessages.Core.Infrastructure.Logging
{
    public interface ILogger
    {
        
        void LogMessage(string message);
        void LogMessage(string message, object param);
        void LogMessage(string messageFormat, object[] messageParams);

        void LogError(string error);
        void LogError(string message, object param);
        void LogError(string messageFormat, object[] messageParams);
    }
}
