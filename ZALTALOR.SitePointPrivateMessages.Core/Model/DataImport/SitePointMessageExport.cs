/*
 * Root of the deserialized export XML. ImportMessages converts each folder in document order into
 * a model folder, using one user list for all folders so a name maps to a single ForumUser across
 * folders, and then builds a MessageDatabase from the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using ZALTALOR.SitePointPrivateMessages.Core.Model.Messages;
using ZALTALOR.SitePointPrivateMessages.Core.Infrastructure.Logging;
using ZALTALOR.SitePointPrivateMessages.Core.Service;

namespace ZALTALOR.SitePointPrivateMessages.Core.Model.DataImport
{

    [XmlRoot("privatemessages")]
    public class SitePointMessageExport
    {
        public SitePointMessageExport()
        {
            this.Folders = new ExportedFolder[]{ };
        }

        [XmlElement("folder")]
        public ExportedFolder[] Folders { get; set; }

        public MessageDatabase ImportMessages(IMessageSearcher searcher,  ILogger outputLog)
        {
            if (searcher == null) throw new ArgumentNullException("searcher");
            if (outputLog == null) throw new ArgumentNullException("outputLog");
            
            outputLog.LogMessage("Starting Message Import at {0}.", DateTime.Now);

            var folders = new List<Folder>(Folders.Count());

            var users = new List<ForumUser>();
            

            

            foreach (var folder in Folders)
            {
                outputLog.LogMessage("Beginning to load folder '{0}'", folder.Name);

                // Each call may add users to the shared list, so a name first seen in an earlier
                // folder resolves to the same instance here.
                var newFolder = folder.ConvertToFolder(users, outputLog);
                folders.Add(newFolder);
                outputLog.LogMessage("Folder '{0}' added.", folder.Name);
            }
            outputLog.LogMessage("Completed message import at {0}", DateTime.Now);


            // Constructing the database indexes every message through the searcher, so the
            // returned database is ready to search.
            return new MessageDatabase(searcher, folders, users);
        }
    }
}
