using System;

namespace ZALTALOR.SitePointPrivateMessages.Core.Model.Messages
{
    /// <summary>
    /// Equality compares Id and Name, and changing Id after the user has been put into a set or
    /// dictionary invalidates it. Ordering uses Name only.
    /// </summary>
    public class ForumUser : IEquatable<ForumUser>, IComparable<ForumUser>
    {
        public const int UnknownId = -1;

        public int Id { get; set; }
        public string Name { get; set; }

        public ForumUser()
        {
            Id = UnknownId;
            Name = "ANONOMOUS";
        }

        #region IEquatable<User> Members

        public bool Equals(ForumUser other)
        {
            // This throws on null where Equals usually returns false. Equals(object) with a
            // non-ForumUser therefore throws too.
            if (other == null) throw new ArgumentNullException("other");

            return other.Id == this.Id && other.Name == this.Name;
        }

        #endregion

        #region IComparable<User> Members

        public int CompareTo(ForumUser other)
        {
            if (other == null) throw new ArgumentNullException("other");

            return this.Name.CompareTo(other.Name);
        }

        #endregion

        public override int GetHashCode()
        {
            // For Id 12 and name "bob" this hashes "12bob". Id 1 with "2bob" hashes the same
            // string; Equals still tells the two apart.
            return string.Concat(Id, Name).GetHashCode();
        }

        #region "Stock Implementation Elements"

        public override string ToString()
        {
            // An Id of 0 or below shows as "??". This text is part of PrivateMessage.FingerPrint.
            return string.Format("{0} [{1}]", this.Name, this.Id > 0 ? this.Id.ToString() : "??");
        }

        public override bool Equals(object obj)
        {
            var o = obj as ForumUser;
            return this.Equals(o);
        }

        /// <summary>
        /// Operators == and != handle null without calling Equals, so they never throw on null.
        /// </summary>
        public static bool operator ==(ForumUser a, ForumUser b)
        {
            // If both are null, or both are same instance, return true.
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

        public static bool operator !=(ForumUser a, ForumUser b)
        {
            return !(a == b);
        }
        #endregion
    }
}
