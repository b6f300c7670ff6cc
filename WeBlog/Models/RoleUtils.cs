/*
 * Defines the five fixed roles and their bit values. User.IsInRole looks a role up here by name
 * and tests its value against the user's RoleFlag bitmask.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace WeBlog.Models
{
    public static class RoleRepository
    {
        /// <summary>
        /// Every enumeration yields the same static Role instances, in the order Admin, Editor,
        /// Author, Contributor, Subscriber.
        /// </summary>
        public static IEnumerable<Role> FindRoles()
        {
            yield return Admin;
            yield return Editor;
            yield return Author;
            yield return Contributor;
            yield return Subscriber;

        }

        public static Role FindByName(string name)
        {
            // Single throws InvalidOperationException when no role has this exact, case-sensitive
            // name.
            return FindRoles().Single(x => x.Name == name);
        }


        public static Role Admin = new Role(
            RoleValues.Admin,
            "Admin", 
            "Full control");

        public static Role Editor = new Role(
            RoleValues.Editor, 
            "Editor",
            "Can Edit posts, including other peoples posts");

        public static Role Author = new Role(
            RoleValues.Author, 
            "Author",
            "Can Edit own posts");

        public static Role Contributor = new Role(
            RoleValues.Contributor, 
            "Contributor",
            "Can leave comments, contribute ideas");

        public static Role Subscriber = new Role(
            RoleValues.Subscriber, 
            "Subscriber",
            "Subscribes to newsletter, rss feeds");

    }

    /// <summary>
    /// Each value is a distinct power of two, so roles combine as bit flags: a RoleFlag of 5 holds
    /// Admin (1) and Author (4).
    /// </summary>
    public static class RoleValues
    {
        public static int Admin = 1;
        public static int Editor = 2;
        public static int Author = 4;
        public static int Contributor = 8;
        public static int Subscriber = 16;
    }


}
