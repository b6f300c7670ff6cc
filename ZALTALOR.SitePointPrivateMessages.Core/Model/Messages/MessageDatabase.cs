/*
 * Holds imported folders and users, exposes all messages across the folders, and answers searches:
 * a full-text query goes to the injected searcher, and its results are then narrowed by date,
 * folder name and user Id. The constructor hands every message to the searcher for indexing, so
 * searches reflect only the folders given at construction. ExportMessages converts the folders
 * back into the XML export model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALTALOR.SitePointPrivateMessages.Core.Model.DataImport;
using ZALTALOR.SitePointPrivateMessages.Core.Infrastructure.Logging;
using ZALTALOR.SitePointPrivateMessages.Core.Service;

namespace ZALTALOR.SitePointPrivateMessages.Core.Model.Messages
{
    public class MessageDatabase
    {
         private readonly IMessageSearcher searcher;

        public IEnumerable<Folder> Folders { get; private set; }
        public IEnumerable<ForumUser> Users { get; private set; }

        /// <summary>
        /// Re-evaluated on each access, walking the folders and then each folder's messages in
        /// order.
        /// </summary>
        public IEnumerable<PrivateMessage> Messages
        {
            get
            {
                return from x in this.Folders
                       from y in x.Messages
                       select y;
            }
        }

        public MessageDatabase(IMessageSearcher searcher, IEnumerable<Folder> folders, IEnumerable<ForumUser> users)
        {
            if (searcher == null) throw new ArgumentNullException("searcher");
            this.searcher = searcher;
            if (folders == null) throw new ArgumentNullException("folders");
            if (users == null) throw new  ArgumentNullException("users");
            
            this.Folders =  folders;
            this.Users = users;
            // Indexing happens here, once. Messages added to the folders later are not indexed.
            this.searcher.IndexMessages(this.Messages);
        }

     

        public SitePointMessageExport ExportMessages(ILogger outputLog)
        {
            if (outputLog == null) throw new ArgumentNullException("outputLog");

            outputLog.LogMessage("Starting message export transformation at {0}.", DateTime.Now);
            outputLog.LogMessage("{0} folders to import.", this.Folders.Count());

            var folders = new List<ExportedFolder>(this.Folders.Count());
            folders.AddRange(this.Folders.Select(
                                                       f =>
                                                       f.ConvertToExport(outputLog)));

            return new SitePointMessageExport() { Folders = folders.ToArray() };
        }

        public IEnumerable<PrivateMessage> SearchMessages(string searchTerm, string[] selectedFolders, int[] selectedUsers, DateTime startDate, DateTime endDate, bool includeUsers = false)
        {
            IEnumerable<PrivateMessage> results = null;

            // A blank or whitespace term skips full-text search and starts from every message;
            // otherwise includeUsers also lets the term match sender and recipient names.
            if (string.IsNullOrWhiteSpace(searchTerm))
            {
                results = this.Messages;
            }
            else
            {
                results = searcher.SearchMessages(searchTerm, includeUsers);
            }

            // do some searching first
            var searchResult = results.Where(x => x.DateStamp >= startDate &&  x.DateStamp <= endDate);

            // Both date bounds are inclusive. Each filter is deferred, so the query runs only when
            // the result is enumerated. A null or empty folder or user array applies no filter.
            if (selectedFolders != null && selectedFolders.Count() > 0 )
            {
               searchResult =  searchResult.Where(x => selectedFolders.Contains(x.Folder.Name));
            }

            if (selectedUsers != null && selectedUsers.Count() > 0)
            {
                // A message matches if its sender or any recipient has a listed Id; passing -1
                // matches every user still at UnknownId.
                searchResult = searchResult.Where(x => x.IsRelatedToUsers(selectedUsers));

            }

            return searchResult;
        }

        public IEnumerable<PrivateMessage> SearchMessages(string searchTerm, string[] selectedFolders, int[] selectedUsers, bool includeUsers = false)
        {
            // MinValue and MaxValue make the date filter pass every message.
            return SearchMessages(searchTerm, selectedFolders, selectedUsers, DateTime.MinValue, DateTime.MaxValue, includeUsers);
        }

    }
}
