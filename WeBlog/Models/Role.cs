/*
 * Holds role names as string constants and an immutable role record. List joins names with ", ",
 * so List(Role.Admin, Role.Editor) gives "Admin, Editor".
 */
namespace WeBlog.Models
{
    public class Role
    {
        public const string Admin = "Admin";
        public const string Editor = "Editor";
        public const string Author = "Author";
        public const string Contributor = "Contributor";
        public const string Subscriber = "Subscriber";

        /// <summary>
        /// These properties are set only by the constructor and cannot change after it runs.
        /// </summary>
        public int RoleValue { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }

        public Role(int roleValue, string name, string description)
        {
            RoleValue = roleValue;
            Name = name;
            Description = description;
        }

        public static string List(params string[] roles)
        {
            return string.Join(", ", roles);
        }
    }
}
