/*
 * Represents one exported private message and converts it into a PrivateMessage, resolving the
 * sender and each recipient by name against a user list shared with the caller. A name not yet in
 * the list gets a new ForumUser that is added to it, so later messages naming the same user reuse
 * that instance. A user first created without an Id can gain one later, when a message lists that
 * user as sender with a fromuserid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using ZALTALOR.SitePointPrivateMessages.Core.Model.Messages;

namespace ZALTALOR.SitePointPrivateMessages.Core.Model.DataImport
{
    public class ExportedMessage
    {
        public const string DateStampFormat = "yyyy-MM-dd HH:mm";


        [XmlElement("datestamp")]
        public string DateStamp { get; set; }


        [XmlElement("title")]
        public string Title { get; set; }


        [XmlElement("fromuser")]
        public string FromUser { get; set; }


        [XmlElement("fromuserid")]
        public int? FromUserId { get; set; }


        [XmlElement("touser")]
        public string ToUser { get; set; }


        [XmlElement("message")]
        public string MessageBody { get; set; }

        public PrivateMessage ConvertToMessage(IList<ForumUser> userList, Infrastructure.Logging.ILogger outputLog)
        {
            outputLog.LogMessage("Importing message '{0}' sent {1}.", new object[] { this.Title, this.DateStamp });
            
            // DateStamp is read by DateTime.Parse under the current culture, not with
            // DateStampFormat; a null DateStamp throws.
            var newMessage = new PrivateMessage()
            {
                DateStamp = DateTime.Parse(DateStamp),
                Title = Title,
                Body = MessageBody
            };

            ForumUser user =
                userList.FirstOrDefault(
                    x => x.Name == this.FromUser);

            if (user != null)
            {
                // Only an unknown Id is overwritten. A user created as a recipient keeps Id -1
                // until a message sent by that user supplies a number, and because the instance is
                // shared, every message already pointing at it sees the new Id.
                if (user.Id == ForumUser.UnknownId && FromUserId != null)
                {
                    user.Id = FromUserId.Value;
                    outputLog.LogMessage("User named '{0}' found and given Id number {1}.", new object[] { user.Name, user.Id });

                }
                outputLog.LogMessage("FromUser mapped to user {0}.", user);
            }
            else
            {
                // A missing fromuserid leaves the new sender at UnknownId.
                user = new ForumUser() { Id = FromUserId == null ? ForumUser.UnknownId : FromUserId.GetValueOrDefault(), Name = FromUser };
                userList.Add(user);
                outputLog.LogMessage("FromUser not found. Created user {0}.", user);
            }

            newMessage.FromUser = user;

            newMessage.ToUsers = createToUsers(userList, outputLog);

            // This is logged only after ToUsers is set, because the fingerprint hashes the
            // recipients too.
            outputLog.LogMessage("PrivateMessage with fingerprint {0} created.", newMessage.FingerPrint);

            return newMessage;
        }

        private IList<ForumUser> createToUsers(IList<ForumUser> userList, Infrastructure.Logging.ILogger outputLogger)
        {
            // Recipients are split on commas and trimmed, so "alice, bob" gives "alice" and "bob".
            // An empty ToUser yields one user with an empty name, and a null ToUser throws.
            var touserNames = this.ToUser.Split(",".ToCharArray());

            var touserList = new List<ForumUser>(touserNames.Count());

            foreach (var username in touserNames)
            {
                string userName = username.Trim();
             
                // If a name repeats, the second lookup finds the user created for the first, so
                // that user appears twice in the result but is added to userList only once.
                var touser =
                      userList.FirstOrDefault(
                          x => x.Name == userName);

                if (touser != null)
                {
                    touserList.Add(touser);
                    outputLogger.LogMessage("Message sent to {0} who was found in the users list.", touser);
                }
                else
                {
                    var newUser = new ForumUser() { Id = ForumUser.UnknownId, Name = userName };
                    userList.Add(newUser);
                    touserList.Add(newUser);
                    outputLogger.LogMessage("Message sent to {0} who was not found in the users list.", newUser);

                }
            }
            return touserList;
        }
    }
}
