/*
 * Checks the User model's password hashing and the role checks a principal built from it gets. The
 * first test sets a password and validates it. It then swaps in an older-format hash to show that
 * a match upgrades it to the pbkdf2 form, while a miss leaves it alone. The second builds a
 * GenericPrincipal from GetRoles for each role value and compares five permission checks against a
 * table, then checks the owner and self rules.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using WeBlog.Models;
using Xunit;

namespace Tests.WeBlog.Core
{
    /// <summary>
    /// The rules under accounts and roles.
    /// </summary>
    public class CoreTests
    {
        [Fact]
        public void ValidateChecksSaltedAndOlderHashes()
        {
            var user = new User { Password = "secret" };
            // Setting Password fills PasswordHash in the salted pbkdf2$ form; Validate is case
            // sensitive.
            Assert.StartsWith("pbkdf2$", user.PasswordHash);
            Assert.True(user.Validate("secret"));
            Assert.False(user.Validate("Secret"));

            // The older format: the MD5 bytes of the ASCII password read as UTF-8; a match is rehashed.
            var older = Encoding.UTF8.GetString(MD5.Create().ComputeHash(Encoding.ASCII.GetBytes("secret")));
            user.PasswordHash = older;
            // A wrong password neither passes nor touches the stored older hash.
            Assert.False(user.Validate("wrong"));
            Assert.Equal(older, user.PasswordHash);
            // The right password passes, replaces the hash with the pbkdf2$ form, and still passes
            // against the new hash.
            Assert.True(user.Validate("secret"));
            Assert.StartsWith("pbkdf2$", user.PasswordHash);
            Assert.True(user.Validate("secret"));
        }

        private static IPrincipal Principal(User user)
        {
            // The identity is the email, and the roles are whatever GetRoles returns for the role
            // flag.
            return new GenericPrincipal(new GenericIdentity(user.Email), user.GetRoles());
        }

        [Fact]
        public void RoleChecksFollowEachRole()
        {
            var owner = new User { Email = "author@site.example", RoleFlag = RoleValues.Author };
            var post = new Post { Author = owner };
            // The post's author is an Author-role owner, and each row's principal has a different
            // email. So the third column tests editing someone else's post.
            var expected = new Dictionary<int, bool[]>
            {
                // create post, delete post, edit another's post, manage comments, create user
                { RoleValues.Admin, new[] { true, true, true, true, true } },
                { RoleValues.Editor, new[] { true, true, true, true, false } },
                { RoleValues.Author, new[] { true, false, false, true, false } },
                { RoleValues.Contributor, new[] { false, false, false, false, false } },
                { RoleValues.Subscriber, new[] { false, false, false, false, false } },
            };
            foreach (var role in expected)
            {
                var principal = Principal(new User { Email = "someone@site.example", RoleFlag = role.Key });
                Assert.Equal(role.Value, new[] { principal.CanCreatePost(), principal.CanDeletePost(), principal.CanEditPost(post),
                    principal.CanManageComment(), principal.CanCreateUser() });
            }

            // The owner, an Author, may edit their own post, although the table shows an Author
            // may not edit another's.
            Assert.True(Principal(owner).CanEditPost(post));
            var admin = new User { Email = "admin@site.example", RoleFlag = RoleValues.Admin };
            // An admin may delete another user but not themself; users are told apart here by
            // email.
            Assert.True(Principal(admin).CanDeleteUser(owner));
            Assert.False(Principal(admin).CanDeleteUser(admin));
            // An owner may edit their own account but not the admin's.
            Assert.True(Principal(owner).CanEditUser(owner));
            Assert.False(Principal(owner).CanEditUser(admin));
        }
    }
}
