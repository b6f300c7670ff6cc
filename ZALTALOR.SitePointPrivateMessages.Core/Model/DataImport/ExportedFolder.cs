/*
 * Holds one deserialized folder from the export XML and turns it into a model Folder, converting
 * each of its messages in document order and linking each one back to the new folder.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using ZALTALOR.SitePointPrivateMessages.Core.Model.Messages;

namespace ZALTALOR.SitePointPrivateMessages.Core.Model.DataImport
{
    public class ExportedFolder
    {
        /// <summary>
        /// Starting with an empty name and an empty message array keeps the Length call and the
        /// loop in ConvertToFolder from failing when these defaults are left in place.
        /// </summary>
        public ExportedFolder()
        {
            this.Name = "";
            this.Messages = new ExportedMessage[] { };
        }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlElement("privatemessage")]
        public ExportedMessage[] Messages { get; set; }

        public Folder ConvertToFolder(IList<ForumUser> users, Infrastructure.Logging.ILogger outputLog)
        {
            if (users == null) throw new ArgumentNullException("users");
            if (outputLog == null) throw new ArgumentNullException("outputLog");

            outputLog.LogMessage("Converting folder {0}.", this.Name);

            var newFolder = new Folder() { Name = this.Name };

            outputLog.LogMessage("There are {0} messages to convert.", this.Messages.Length);

            foreach (var message in this.Messages)
            {
                var newMessage = message.ConvertToMessage(users, outputLog);
                // The back-reference lets search filter by folder name. The users list passed in
                // is shared with the caller and grows as messages name new users.
                newMessage.Folder = newFolder;
                newFolder.Messages.Add(newMessage);
            }

            return newFolder;
        }
    }
}
