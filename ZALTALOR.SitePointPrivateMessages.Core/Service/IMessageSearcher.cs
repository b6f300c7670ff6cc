using System.Collections.Generic;
using ZALTALOR.SitePointPrivateMessages.Core.Model.Messages;

namespace ZALTALOR.SitePointPrivateMessages.Core.Service
{
    /// <summary>
    /// Contract for indexing archived private messages and finding those that match a search
    /// phrase.
    /// </summary>
    public interface IMessageSearcher
    {
        //Indexes the provided messages.
        void IndexMessages(IEnumerable<PrivateMessage> messages);

        //Searches the given message string and returns all matching messages.
        IEnumerable<PrivateMessage> SearchMessages(string searchFor);
        /// <summary>
        /// When includeUsers is true, matching also considers the users involved in each message.
        /// </summary>
        IEnumerable<PrivateMessage> SearchMessages(string searchFor, bool includeUsers);
    }
}
