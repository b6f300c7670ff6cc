/*
 * Holds a named, in-memory list of private messages, lists every user they involve, and builds the
 * folder's export form. The list starts empty or as a copy of a sequence. Export converts each
 * message in turn, passing the same logger to each.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALTALOR.SitePointPrivateMessages.Core.Model.DataImport;
using ZALTALOR.SitePointPrivateMessages.Core.Infrastructure.Logging;

namespace ZALTALOR.SitePointPrivateMessages.Core.Model.Messages
{
    public class Folder
    {
        private List<PrivateMessage> messages = new List<PrivateMessage>();

        public Folder()
        {
        }

        public Folder(string name, IEnumerable<PrivateMessage> messages)
        {
            this.Name = name;
            // Copies the sequence, so later changes to the caller's collection are not seen.
            this.messages = new List<PrivateMessage>(messages);
        }

        public string Name { get; set;  }

        /// <summary>
        /// Returns the backing list itself, not a copy. Adding a message here does not set its
        /// Folder, which MessageDatabase's folder filter needs.
        /// </summary>
        public IList<PrivateMessage> Messages
        {
            get { return this.messages; }
        }

        public IEnumerable<ForumUser> GetUsersInFolder()
        {
            // Union already removes duplicates, using ForumUser equality, so the Distinct that
            // follows adds nothing.
            var toResult = Messages.SelectMany(x => x.ToUsers);
            var fromResult = Messages.Select(x => x.FromUser);

            return toResult.Union(fromResult).Distinct();
        }

        public ExportedFolder ConvertToExport(ILogger outputLog)
        {
            outputLog.LogMessage("Starting export of folder '{0}'.", this.Name);
            outputLog.LogMessage("There are {0} messages to convert.", this.Messages.Count());

            var exportedMessages = new List<ExportedMessage>(Messages.Count());

            foreach (var message in this.Messages)
            {
                exportedMessages.Add(message.ConvertToExport(outputLog));
            }

            // Exported messages keep the order of Messages.
            var folder = new ExportedFolder(){ Name = this.Name, Messages = exportedMessages.ToArray()};
            outputLog.LogMessage("Done converting folder '{0}'", this.Name);


            return folder;

        }
    }
}
