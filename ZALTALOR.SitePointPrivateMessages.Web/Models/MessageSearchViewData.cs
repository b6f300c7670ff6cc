/*
 * Packages a message selection with the option lists the search page renders, substituting empty
 * defaults for null options or messages.
 */
using System.Collections.Generic;
using System.Linq;
using ZALTALOR.SitePointPrivateMessages.Core.Model.Messages;

namespace ZALTALOR.SitePointPrivateMessages.Web.Models
{
    public class MessageSearchViewData
    {
        /// <summary>
        /// Used when no search ran, so the form shows default options.
        /// </summary>
        public MessageSearchViewData(MessageDatabase mdb, IEnumerable<PrivateMessage> selectedMessages)
            : this(mdb, selectedMessages, new MessageSearchFormOptions())
        {
        }

        public MessageSearchViewData(MessageDatabase mdb, IEnumerable<PrivateMessage> selectedMessages,
                                     MessageSearchFormOptions opts)
        {
            if (mdb == null)
                throw new System.ArgumentNullException("mdb");

            Options = opts ?? new MessageSearchFormOptions();
            SelectedMessages = selectedMessages ?? new PrivateMessage[] {};
            // Users with negative ids are left off the filter list. Both lists are name-sorted
            // LINQ queries, evaluated only when the view enumerates them.
            UsersList = mdb.Users.Where(x => x.Id >= 0).OrderBy(x => x.Name).AsEnumerable() ?? new ForumUser[] {};
            FolderList = mdb.Folders.OrderBy(x => x.Name).AsEnumerable() ?? new Folder[] {};
        }

        public IEnumerable<ForumUser> UsersList { get; private set; }

        public IEnumerable<Folder> FolderList { get; private set; }

        public IEnumerable<PrivateMessage> SelectedMessages { get; private set; }

        public MessageSearchFormOptions Options { get; private set; }
    }
}
