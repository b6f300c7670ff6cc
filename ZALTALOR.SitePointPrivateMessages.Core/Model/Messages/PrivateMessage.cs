/*
 * Models one private message. Its identity comes from FingerPrint, an MD5 hash of its date, title,
 * sender, recipients and body, which drives Equals, the operators and GetHashCode, while ordering
 * uses the date alone. It also converts back to the export model and provides the display and
 * filter helpers used by search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using ZALTALOR.SitePointPrivateMessages.Core.Model.DataImport;
using ZALTALOR.SitePointPrivateMessages.Core.Infrastructure.Logging;

namespace ZALTALOR.SitePointPrivateMessages.Core.Model.Messages
{
    public class PrivateMessage: IComparable<PrivateMessage>, IEquatable<PrivateMessage>
    {
        public PrivateMessage()
        {
            this.ToUsers = new List<ForumUser>();
        }

        public Folder Folder { get; set; }

        public DateTime DateStamp { get; set; }

        public string Title { get; set; }
        public ForumUser FromUser { get; set; }
        public IList<ForumUser> ToUsers { get; set; }

        public string Body { get; set; }

        public string FingerPrint
        {
            get
            {
                // Sender and recipients enter through ForumUser.ToString, giving "name [id]", or
                // "name [??]" for an Id of zero or below, with recipients joined without a
                // separator. The date is converted to UTC and then formatted with the
                // culture-dependent DateTime.ToString.
                string concat = DateStamp.ToUniversalTime() +
                                Title +
                                FromUser +
                                string.Join("",
                                            ToUsers.Select(
                                                x => x.ToString())) +
                                Body;

                // The hash is recomputed on every access, so changing any part, including a user's
                // Id going from -1 to a positive number, changes both the fingerprint and the hash
                // code.
                return FormsAuthentication.HashPasswordForStoringInConfigFile(concat, "md5");
            }
        }

        public int CompareTo(PrivateMessage other)
        {
            if (other == null) throw new ArgumentNullException("other");

            // Two messages with the same date compare as 0 even if they differ otherwise.
            return this.DateStamp.CompareTo(other.DateStamp);
        }

        public bool Equals(PrivateMessage other)
        {
            if (other == null) return false;
            return FingerPrint == other.FingerPrint;
        }

        public override bool Equals(object obj)
        {
            var o = obj as PrivateMessage;
            return this.Equals(o);
        }

        public static bool operator ==(PrivateMessage a, PrivateMessage b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            return a.Equals(b);
        }


        public static bool operator !=(PrivateMessage a, PrivateMessage b)
        {
            return !(a == b);
        }


        public override int GetHashCode()
        {
            // use the finger print here.
            return this.FingerPrint.GetHashCode();
        }

        public ExportedMessage ConvertToExport(ILogger outputLog)
        {
            outputLog.LogMessage("Converting message ID {0}", this.FingerPrint);

            // FromUserId is written even when it is UnknownId, so a re-import creates or keeps
            // that sender at -1. Recipients become one comma-and-space string, which createToUsers
            // splits and trims back into names on import.
            return new ExportedMessage()
                                       {
                                           DateStamp = this.DateStamp.ToString(ExportedMessage.DateStampFormat),
                                           Title = this.Title,
                                           FromUser = this.FromUser.Name,
                                           FromUserId = this.FromUser.Id,
                                           ToUser = getToUserNames(),
                                           MessageBody = this.Body
                                       };
        }

        public string ToUserNames
        {
            get { return getToUserNames(); }
        }

        private string getToUserNames()
        {
            if (this.ToUsers == null)
                return string.Empty;

            return string.Join(", ", this.ToUsers.Select(x => x.Name));
        }

        /// <summary>
        /// A null FromUser throws. The sender and each recipient are matched by Id only.
        /// </summary>
        public bool IsRelatedToUsers(IEnumerable<int> selectedUsers)
        {
            // From User matches
            if (selectedUsers.Contains(FromUser.Id)) 
                return true;

            // To User matches
            if (ToUsers.Any(touser => selectedUsers.Contains(touser.Id)))
            {
                return true;
            }

            return false;
        }

      
        public string HtmlBody()
        {
            // Encoding comes first so that the inserted <br /> tags are not themselves escaped; a
            // null body gives an empty string.
            return HttpUtility.HtmlEncode(Body ?? string.Empty).Replace("\n", "<br />");
        }
    }
}
