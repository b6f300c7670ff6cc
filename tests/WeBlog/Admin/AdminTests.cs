/*
 * Drives the admin controllers for settings, posts, ratings, pages, tags, comments, widgets and
 * uploads against the seeded in-memory store. Most controllers are built by Make with a chosen
 * signed-on user and posted form values. The constructor sets the store's initializer and looks up
 * the seeded administrator, whom most tests act as. Records get a fresh name from NewName so
 * repeated runs on the shared store do not collide. Results are read back through new
 * repositories, so the assertions see what was saved rather than what the controller holds. The
 * settings and upload tests remove the file and images they write.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data.Entity.Database;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using WeBlog;
using WeBlog.Controllers;
using WeBlog.DataContext;
using WeBlog.Helpers;
using WeBlog.Models;
using WeBlog.Repositories;
using WeBlog.Resources;
using WeBlog.Services;
using Xunit;
using static Tests.WeBlog.Admin.AdminWeb;

namespace Tests.WeBlog.Admin
{
    /// <summary>
    /// The blog's administration jobs through their controllers, over the repositories and the
    /// seeded in-memory store.
    /// </summary>
    public class AdminTests
    {
        /// <summary>
        /// The seeded administrator, looked up by email; xUnit builds a new instance for each test,
        /// so it is found again per test.
        /// </summary>
        private readonly User _admin;

        public AdminTests()
        {
            // Set before the first repository opens the store, so the store FindByEmail reads is
            // the one WeBlogContextInitializer prepares.
            DbDatabase.SetInitializer(new WeBlogContextInitializer());
            _admin = new UserRepository().FindByEmail("admin@site.example");
        }

        /// <summary>
        /// Builds a PostController acting as user, with form as its posted values. Each call gives
        /// a fresh controller and ModelState, which the tests rely on when they check one action's
        /// validation errors.
        /// </summary>
        private PostController Posts(User user, NameValueCollection form = null)
        {
            return Make(user, () => new PostController(new PostRepository(), new EmailService(Application.Configuration)), form);
        }

        private static string NewName()
        {
            // "admin" plus a GUID in "N" format (32 hex digits, no dashes) gives a 37-character
            // name, so titles, tags and file names from earlier runs are not reused.
            return "admin" + Guid.NewGuid().ToString("N");
        }

        [Fact]
        public void SettingsAreSavedToTheFileAndTheRunningConfiguration()
        {
            // The file Settings writes into the data directory; the finally block deletes it.
            var file = Path.Combine(FileManager.DataDirectory.FullName, "SiteConfiguration.xml");
            var name = NewName();
            // The form keys carry the "Settings." prefix. PostsPerPage arrives as the string "7"
            // and is checked below as the int 7 on the running configuration.
            var admin = Make(_admin, () => new AdminController(Application.Configuration),
                new NameValueCollection { { "Settings.SiteName", name }, { "Settings.PostsPerPage", "7" } });
            try
            {
                Assert.IsType<ViewResult>(admin.Settings(new FormCollection()));
                // A new SiteConfiguration reads the saved file, which shows the save reached disk;
                // Application.Configuration shows the running instance changed too.
                Assert.Equal(name, new SiteConfiguration().SiteName);
                Assert.Equal(7, Application.Configuration.PostsPerPage);
                Assert.Equal(Strings.Settings_SavedSuccessfully, admin.TempData["StatusMessageText"]);
            }
            finally
            {
                File.Delete(file);
                // Refresh runs after the delete, so the running configuration drops the test's
                // site name and page size before other tests read it.
                Application.Configuration.Refresh();
            }
        }

        [Fact]
        public void PostIsCreatedWithTagsAndCategoriesEditedListedAndDeleted()
        {
            var title = NewName();
            // The first seeded category, so the post has a known category to check against.
            var category = new PostRepository().FindCategories().First();
            // Tags arrive as one comma-separated string mixing "Technology" with the new unique
            // title.
            var create = Posts(_admin).Create(new Post { Title = title, Content = "<p>text</p>", AuthorId = _admin.UserId }, "Technology, " + title, new[] { category.CategoryId });
            Assert.Equal("Manage", ((RedirectToRouteResult)create).RouteValues["action"]);

            var post = new PostRepository().FindBySlug(Utils.RemoveIllegalCharacters(title));
            // OrderBy on a bool puts false first: x != "Technology" is false only for
            // "Technology", so it sorts ahead of title whatever order the tags were stored in.
            Assert.Equal(new[] { "Technology", title }, post.Tags.Select(x => x.Name).OrderBy(x => x != "Technology"));
            // Exactly one Technology tag after the create, so a name given in the list is not
            // stored a second time.
            Assert.Single(new TagRepository().FindAll().Where(x => x.Name == "Technology"));
            Assert.Equal(category.CategoryId, post.Categories.Single().CategoryId);

            // A title or slug already in use is refused.
            var again = Posts(_admin);
            // Empty tags and null categories. The action returns the form view and marks both
            // Title and Slug invalid, because the same title gives the same derived slug as the
            // stored post.
            Assert.IsType<ViewResult>(again.Create(new Post { Title = title, Content = "x", AuthorId = _admin.UserId }, "", null));
            Assert.False(again.ModelState.IsValidField("Title"));
            Assert.False(again.ModelState.IsValidField("Slug"));

            // Edit binds the post from "Post."-prefixed form keys. The tag "Blogging" and null
            // categories replace the old sets, so the post ends with only that tag and no
            // category.
            var edit = Posts(_admin, new NameValueCollection { { "Post.Title", title + " edited" }, { "Post.Content", "<p>new</p>" } });
            Assert.IsType<RedirectToRouteResult>(edit.Edit(post.PostId, "Blogging", null));
            post = new PostRepository().FindById(post.PostId);
            Assert.Equal(title + " edited", post.Title);
            Assert.Equal("Blogging", post.Tags.Single().Name);
            Assert.Empty(post.Categories);
            // A refused edit leaves the stored post as it was.
            var refused = Posts(_admin, new NameValueCollection { { "Post.Title", "" }, { "Post.Content", "<p>new</p>" } });
            // The empty Post.Title is what fails validation here, so the view comes back in place
            // of a redirect.
            Assert.IsType<ViewResult>(refused.Edit(post.PostId, "Blogging", null));
            Assert.Equal(title + " edited", new PostRepository().FindById(post.PostId).Title);

            var manage = Posts(_admin, new NameValueCollection { { "Query", title } });
            // The Query form value filters the manage grid; the unique title matches just this
            // post, so Single holds.
            Assert.Equal(post.PostId, ((ManagePostsViewModel)((ViewResult)manage.Manage(new GridSettings())).Model).Data.Single().PostId);
            // A visitor who has not logged on is not let in.
            var anonymous = Posts(new User { Email = "" });
            // Going through ControllerActionInvoker runs the action's filters, which calling
            // Manage directly would skip. An empty email gives an identity that is not signed on,
            // so the request is answered 401.
            new ControllerActionInvoker().InvokeAction(anonymous.ControllerContext, "Manage");
            Assert.Equal(401, anonymous.Response.StatusCode);

            // Delete answers JSON, whose Success flag the Success helper reads.
            Assert.True(Success(Posts(_admin).Delete(post.PostId)));
            Assert.Null(new PostRepository().FindById(post.PostId));
        }

        [Fact]
        public void AnAuthorEditingAnothersPostAndASubscriberCreatingOneAreRefused()
        {
            var welcome = new PostRepository().FindBySlug("Welcome-To-WeBlog");
            // UserId -1 differs from the seeded post's author, so Edit treats the welcome post as
            // someone else's and answers the PermissionDenied view.
            var author = new User { UserId = -1, FirstName = "An", LastName = "Author", Email = "author@site.example", RoleFlag = RoleValues.Author };
            Assert.Equal("PermissionDenied", ((ViewResult)Posts(author).Edit(welcome.PostId)).ViewName);

            var subscriber = new User { UserId = -2, FirstName = "A", LastName = "Reader", Email = "reader@site.example", RoleFlag = RoleValues.Subscriber };
            Assert.Equal("PermissionDenied", ((ViewResult)Posts(subscriber).Create()).ViewName);
            // Delete answers JSON with Success false rather than a view.
            Assert.False(Success(Posts(subscriber).Delete(welcome.PostId)));
        }

        [Fact]
        public void ASecondRatingBySameUserOrVisitorCookieIsRefused()
        {
            var posts = new PostRepository();
            // Two fresh published posts, so neither the user rating nor the cookie votes start
            // with existing rows; Save gives them their ids.
            var post = new Post { Title = NewName(), Content = "x", AuthorId = _admin.UserId, LastModified = DateTime.Now, Published = true };
            var other = new Post { Title = NewName(), Content = "x", AuthorId = _admin.UserId, LastModified = DateTime.Now, Published = true };
            posts.Add(post);
            posts.Add(other);
            posts.Save();

            Assert.True(Success(Posts(_admin).SaveRating(post.PostId, 4)));
            // The same signed-on user rates twice: the first 4 is kept and the second 5 is
            // refused. The read-back shows exactly one rating row, holding 4.
            Assert.False(Success(Posts(_admin).SaveRating(post.PostId, 5)));
            Assert.Equal(4, new PostRepository().FindById(post.PostId).PostRatings.Single().Rating);

            // A visitor sends back the vote cookie of the last answer.
            var cookie = new HttpCookie("WeBlog-Votes");
            // Each vote uses a new controller with no signed-on user and no email service, sends
            // the cookie held so far, and keeps the cookie the response set. Trace: votes on post
            // and then other both succeed, and the cookie passed on makes a second vote on other
            // fail.
            Func<int, bool> vote = id =>
            {
                var controller = new PostController(new PostRepository(), null);
                var context = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(new StringWriter()));
                context.Request.Cookies.Add(cookie);
                controller.ControllerContext = new ControllerContext(new HttpContextWrapper(context), new System.Web.Routing.RouteData(), controller);
                var success = Success(controller.SaveRating(id, 3));
                cookie = context.Response.Cookies["WeBlog-Votes"];
                return success;
            };
            Assert.True(vote(post.PostId));
            Assert.True(vote(other.PostId));
            Assert.False(vote(other.PostId));
        }

        [Fact]
        public void PageIsCreatedEditedAndDeleted()
        {
            // A fresh PageController for each step, so each action gets its own context and
            // ModelState.
            Func<PageController> pages = () => Make(_admin, () => new PageController(new PageRepository(), new UserRepository()));
            var title = NewName();
            var page = new Page { Title = title, Content = "<p>page</p>", Published = true, AuthorId = _admin.UserId };
            // The test relies on Create filling in PageId and Slug on the page object it is given,
            // because Edit and Delete below reuse them.
            Assert.IsType<RedirectToRouteResult>(pages().Create(page));
            Assert.Equal(title, new PageRepository().FindBySlug(Utils.RemoveIllegalCharacters(title)).Title);

            // A new Page with the stored id and slug, changing only the title.
            pages().Edit(new Page { PageId = page.PageId, Title = title + " edited", Slug = page.Slug, Content = "<p>new</p>", Published = true, AuthorId = _admin.UserId });
            Assert.Equal(title + " edited", new PageRepository().FindById(page.PageId).Title);

            Assert.True(Success(pages().Delete(page.PageId)));
            Assert.Null(new PageRepository().FindById(page.PageId));
        }

        [Fact]
        public void TagsAreCreatedRenamedSuggestedAndDeleted()
        {
            Func<TagController> tags = () => Make(_admin, () => new TagController(new TagRepository()));
            var name = NewName();
            Assert.True(Success(tags().Create(name)));
            // A second create with the same name and a whitespace-only name are both refused.
            Assert.False(Success(tags().Create(name)));
            Assert.False(Success(tags().Create(" ")));

            var tag = new TagRepository().FindByName(name);
            // An empty new name is refused; renaming to name + "x" succeeds.
            Assert.False(Success(tags().Edit(tag.TagId, "")));
            Assert.True(Success(tags().Edit(tag.TagId, name + "x")));
            // Suggesting by the old name returns only the renamed tag, because the GUID makes it
            // unique. The lower-case "te" still lists "Technology".
            Assert.Equal(new[] { name + "x" }, ((ArrayList)tags().TagSuggestion(name).Data).Cast<string>());
            Assert.Contains("Technology", ((ArrayList)tags().TagSuggestion("te").Data).Cast<string>());

            // Delete takes an array of ids and its result is not checked; the read-back shows the
            // tag gone.
            tags().Delete(new[] { tag.TagId });
            Assert.Null(new TagRepository().FindById(tag.TagId));
        }

        [Fact]
        public void CommentsAreFilteredApprovedGivenAStatusAndDeleted()
        {
            var posts = new PostRepository();
            var text = NewName();
            // A pending comment with unique text, added through the welcome post's collection so
            // that the save stores it under that post.
            var comment = new PostComment { Email = "reader@site.example", Author = "Reader", Content = text, DateTime = DateTime.Now, CommentStatus = CommentStatuses.Pending };
            posts.FindBySlug("Welcome-To-WeBlog").PostComments.Add(comment);
            posts.Save();
            Func<NameValueCollection, CommentController> comments = form => Make(_admin, () => new CommentController(new CommentRepository(), new EmailService(Application.Configuration), new UserRepository()), form);
            // Builds a controller with the given form, runs Manage and returns its grid model.
            Func<NameValueCollection, ManageCommentsViewModel> manage = form => (ManageCommentsViewModel)((ViewResult)comments(form).Manage(new GridSettings())).Model;

            Assert.Contains(manage(null).Data, x => x.PostCommentId == comment.PostCommentId);
            // Filtering by SelectedStatus "2" and the unique text finds nothing now; the same
            // filter finds the comment only after Approve.
            Assert.Empty(manage(new NameValueCollection { { "SelectedStatus", "2" }, { "Query", text } }).Data);

            Assert.True(Success(comments(null).Approve(comment.PostCommentId)));
            Assert.Single(manage(new NameValueCollection { { "SelectedStatus", "2" }, { "Query", text } }).Data);
            // Setting the one real id back to Pending succeeds.
            Assert.True(Success(comments(null).UpdateStatus(new[] { comment.PostCommentId }, (int)CommentStatuses.Pending)));
            // A batch that includes an id absent from the store fails. The read-back shows the
            // real comment still Pending, so no part of the batch was applied.
            Assert.False(Success(comments(null).UpdateStatus(new[] { comment.PostCommentId, 99999 }, (int)CommentStatuses.Approved)));
            Assert.Equal((int)CommentStatuses.Pending, new CommentRepository().FindById(comment.PostCommentId).CommentStatus.Value);

            Assert.True(Success(comments(null).Delete(comment.PostCommentId)));
            // Deleting an id that is not stored answers Success false.
            Assert.False(Success(comments(null).Delete(99999)));
            Assert.Null(new CommentRepository().FindById(comment.PostCommentId));
        }

        [Fact]
        public void WidgetIsAddedMovedEditedAndDeleted()
        {
            Func<NameValueCollection, WidgetController> widgets = form => Make(_admin, () => new WidgetController(new WidgetRepository()), form);
            // Add answers a redirect to the Post controller rather than JSON.
            Assert.Equal("Post", ((RedirectToRouteResult)widgets(null).Add("Tags", 2)).RouteValues["controller"]);
            // The highest WidgetId is taken to be the widget just added.
            var added = new WidgetRepository().FindAll().OrderByDescending(x => x.WidgetId).First();
            Assert.Equal("Tags", added.Title);

            // Moved to column 1: its rows are renumbered 0, 1, 2..., the moved one at the index asked for.
            Assert.True(Success(widgets(null).SavePosition(added.WidgetId, 1, 1)));
            // Column 1 is read back in row order; its rows must run 0 to Count-1 with no gaps. For
            // example, three widgets give rows 0, 1, 2, with the moved one at rows[1].
            var rows = new WidgetRepository().FindAll().Where(x => x.Column == 1).OrderBy(x => x.Row).ToList();
            Assert.Equal(Enumerable.Range(0, rows.Count).Cast<int?>(), rows.Select(x => x.Row));
            Assert.Equal(added.WidgetId, rows[1].WidgetId);
            // A row index past the end of the column (Count + 1) is refused.
            Assert.False(Success(widgets(null).SavePosition(added.WidgetId, 1, rows.Count + 1)));

            // Title and ShowTitle come from the value provider; the FormCollection passed is
            // empty.
            widgets(new NameValueCollection { { "Title", "Cloud" }, { "ShowTitle", "false" } }).Edit(added.WidgetId, new FormCollection());
            Assert.Equal("Cloud", new WidgetRepository().FindById(added.WidgetId).Title);

            Assert.True(Success(widgets(null).Delete(added.WidgetId)));
            Assert.False(Success(widgets(null).Delete(99999)));
            Assert.Null(new WidgetRepository().FindById(added.WidgetId));
        }

        [Fact]
        public void UploadStoresUnderAUniqueNameAndPathsLeavingTheFolderAnswer404()
        {
            var name = NewName();
            // Each call gets a new controller whose HttpContext posts the same three-byte file
            // named name.png.
            Func<HomeController> home = () => Make(_admin, () => new HomeController(new PostRepository(), new EmailService(Application.Configuration)),
                httpContext: new UploadContext(name + ".png", new byte[] { 1, 2, 3 }));

            // The first upload keeps the file's own name.
            Assert.Contains("/Images/" + name + ".png", home().Upload());
            // The second upload finds the name taken and gets "_1" before the extension; its JSON
            // text reports Success true.
            var second = home().Upload();
            Assert.Contains("\"Success\":true", second);
            Assert.Contains("/Images/" + name + "_1.png", second);

            var image = (FileStreamResult)home().GetImage(name + "_1.png");
            // The stream is disposed at once so the cleanup below can delete the file.
            image.FileStream.Dispose();
            Assert.Equal("image/png", image.ContentType);
            // Names that leave the folder with ".." answer 404. This holds even when the target
            // exists, as with the uploaded image reached from the files folder below.
            Assert.Equal(404, Assert.Throws<HttpException>(() => home().GetImage("../Web.config")).GetHttpCode());
            Assert.Equal(404, Assert.Throws<HttpException>(() => home().GetFile("../Images/" + name + ".png")).GetHttpCode());

            // Removes both name.png and name_1.png by pattern.
            foreach (var file in FileManager.ImageDirectory.GetFiles(name + "*")) file.Delete();
        }
    }
}
