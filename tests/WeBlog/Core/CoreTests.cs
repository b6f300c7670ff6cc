using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using MvcContrib.Sorting;
using WeBlog.Helpers;
using WeBlog.Models;
using Xunit;

namespace Tests.WeBlog.Core
{
    /// <summary>
    /// The rules under accounts, roles, settings, grids and mails.
    /// </summary>
    public class CoreTests
    {
        [Fact]
        public void ValidateChecksSaltedAndOlderHashes()
        {
            var user = new User { Password = "secret" };
            Assert.StartsWith("pbkdf2$", user.PasswordHash);
            Assert.True(user.Validate("secret"));
            Assert.False(user.Validate("Secret"));

            // The older format: the MD5 bytes of the ASCII password read as UTF-8; a match is rehashed.
            var older = Encoding.UTF8.GetString(MD5.Create().ComputeHash(Encoding.ASCII.GetBytes("secret")));
            user.PasswordHash = older;
            Assert.False(user.Validate("wrong"));
            Assert.Equal(older, user.PasswordHash);
            Assert.True(user.Validate("secret"));
            Assert.StartsWith("pbkdf2$", user.PasswordHash);
            Assert.True(user.Validate("secret"));
        }

        private static IPrincipal Principal(User user)
        {
            return new GenericPrincipal(new GenericIdentity(user.Email), user.GetRoles());
        }

        [Fact]
        public void RoleChecksFollowEachRole()
        {
            var owner = new User { Email = "author@site.example", RoleFlag = RoleValues.Author };
            var post = new Post { Author = owner };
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

            Assert.True(Principal(owner).CanEditPost(post));
            var admin = new User { Email = "admin@site.example", RoleFlag = RoleValues.Admin };
            Assert.True(Principal(admin).CanDeleteUser(owner));
            Assert.False(Principal(admin).CanDeleteUser(admin));
            Assert.True(Principal(owner).CanEditUser(owner));
            Assert.False(Principal(owner).CanEditUser(admin));
        }

        [Fact]
        public void SiteConfigurationIsSavedAndReadBack()
        {
            var file = Path.Combine(FileManager.DataDirectory.FullName, "SiteConfiguration.xml");
            var saved = File.Exists(file) ? File.ReadAllText(file) : null;
            try
            {
                var configuration = new SiteConfiguration { SiteName = "Test Site", PostsPerPage = 7, ModerateComments = true };
                configuration.Save();

                var read = new SiteConfiguration();
                Assert.Equal("Test Site", read.SiteName);
                Assert.Equal(7, read.PostsPerPage);
                Assert.True(read.ModerateComments);
            }
            finally
            {
                if (saved == null) File.Delete(file); else File.WriteAllText(file, saved);
            }
        }

        private class NamesGrid : GridModel<Tag>
        {
            public NamesGrid(GridSettings settings) : base(settings) { settings.DefaultSortColumn = "Name"; }

            public override IQueryable<Tag> GetSuperSet()
            {
                return new[] { "c", "a", "e", "b", "d" }.Select(x => new Tag { Name = x }).AsQueryable();
            }
        }

        [Fact]
        public void GridModelSortsThenPages()
        {
            var grid = new NamesGrid(new GridSettings { Column = "Name", Direction = SortDirection.Descending, Page = 2, PageSize = 2 });
            Assert.Equal(new[] { "c", "b" }, grid.Data.Select(x => x.Name));
            Assert.Equal(5, grid.PagingInfo.TotalItems);

            // A blank column sorts by the default one, ascending unless asked otherwise.
            var byDefault = new NamesGrid(new GridSettings { PageSize = 3 });
            Assert.Equal(new[] { "a", "b", "c" }, byDefault.Data.Select(x => x.Name));
        }

        [Fact]
        public void MailTemplateFillsItsVariables()
        {
            var file = new FileInfo(Path.GetTempFileName());
            try
            {
                File.WriteAllText(file.FullName, "Welcome to [SiteName]\n\nOpen [ActivationUrl] to activate; [Unknown] stays.\n");
                var template = new MailMessageTemplate(file);
                template.AssignVariable("SiteName", "WeBlog");
                template.AssignVariable("ActivationUrl", "http://127.0.0.1/Account/Activate/3");

                var mail = template.Execute();
                Assert.Equal("Welcome to WeBlog", mail.Subject);
                Assert.Equal("Open http://127.0.0.1/Account/Activate/3 to activate; [Unknown] stays.\n", mail.Body);
            }
            finally
            {
                file.Delete();
            }
        }
    }
}
