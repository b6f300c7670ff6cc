/*
 * Keeps every logged line in memory in call order, storing messages and errors alike with nothing
 * to tell them apart; Messages exposes the list and Clear empties it.
 */
using System.Collections.Generic;

namespace ZALTALOR.SitePointPrivateMessages.Core.Infrastructure.Logging
{
    public class StringLogger : ILogger
    {
        private readonly List<string> data = new List<string>();

        public void LogMessage(string message)
        {
            data.Add(message);
        }

        public void LogMessage(string message, object param)
        {
            // The single-argument overloads append a newline to the format before formatting, so
            // "Folder {0}." with "Inbox" stores "Folder Inbox.\n"; the plain and array overloads
            // add none.
            data.Add(string.Format(message + "\n", param));
        }

        public void LogMessage(string messageFormat, object[] messageParams)
        {

            data.Add(string.Format(messageFormat, messageParams));
        }

        public void LogError(string error)
        {
            data.Add(error);
        }

        public void LogError(string message, object param)
        {
            data.Add(string.Format(message + "\n", param));

        }

        public void LogError(string messageFormat, object[] messageParams)
        {
            data.Add(string.Format(messageFormat, messageParams));
        }

        public void Clear()
        {
            data.Clear();
        }

        public IEnumerable<string> Messages()
        {
            // Returns the live list itself, so later logging or a Clear call changes what a caller
            // already holds.
            return data;
        }
    }
}
