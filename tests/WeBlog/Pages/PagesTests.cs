/*
 * Runs the public-facing and account controllers against the seeded store, mostly through Web.For
 * to give them a request context. The constructor sets the root virtual path, creates the Mail
 * folder and sets the store initializer before any repository is used. Bind runs MVC's default
 * model binder over a form, so validation lands in ModelState as it would for a posted request,
 * and Model unwraps a view result's model. LastMailTo reads back the .eml files that mail leaves
 * in the Mail folder. Most tests that switch a shared Application.Configuration flag set it back
 * in finally.
 */
using System;
using System.Collections.Specialized;
using System.Data.Entity.Database;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using WeBlog;
using WeBlog.Core.Managers;
using WeBlog.Controllers;
using WeBlog.DataContext;
using WeBlog.Models;
using WeBlog.Repositories;
using WeBlog.Resources;
using WeBlog.Services;
using Xunit;
using Tests.WeBlog.Admin;

namespace Tests.WeBlog.Pages
{
    /// <summary>
    /// App.config's mail settings while they run (AppConfig); FormsAuthentication needs the app's virtual path.
    /// </summary>
    public class PagesTests : IClassFixture<AppConfig>
    {
        public PagesTests()
        {
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            // The Mail folder must exist before a test sends mail and before LastMailTo lists it.
            Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Mail"));
            DbDatabase.SetInitializer(new WeBlogContextInitializer());
        }

        static PostController Posts()
        {
            // A post controller with a real email service; each call returns a fresh controller.
            var controller = new PostController(new PostRepository(), new EmailService(Application.Configuration));
            Web.For(controller);
            return controller;
        }

        static T Bind<T>(Controller controller, FormCollection form)
        {
            // No model name is given, so fields are read without a prefix. Errors go into the
            // controller's own ModelState, so the action then sees an invalid model for a bad
            // form.
            var context = new ModelBindingContext
            {
                ModelMetadata = ModelMetadataProviders.Current.GetMetadataForType(null, typeof(T)),
                ModelState = controller.ModelState,
                ValueProvider = form
            };
            return (T)ModelBinders.Binders.DefaultBinder.BindModel(controller.ControllerContext, context);
        }

        static T Model<T>(ActionResult result)
        {
            return (T)((ViewResultBase)result).Model;
        }

        [Fact]
        public void HomeListsThePublishedPostsAndTheSidebarWidgetsInRowOrder()
        {
            var posts = Posts();
            // An empty FormCollection as the value provider, so Index's grid reads no filters from
            // the request.
            posts.ValueProvider = new FormCollection();
            Assert.Contains(Model<PostListViewModel>(posts.Index(new GridSettings())).Data, x => x.Title == "Welcome to WeBlog!");

            var widgets = new WidgetController(new WidgetRepository());
            var bar = Model<WidgetBarModel>(widgets.Bar(1));
            // Bar(1) lists the widget ids for column 1, and each id's view path is read in that
            // order.
            var views = bar.WidgetIds.Select(id => Model<WidgetViewModel>(widgets.View(id)).ViewName).ToList();
            var seeded = new[] { "~/Widgets/Search/View.ascx", "~/Widgets/Tags/View.ascx", "~/Widgets/Categories/View.ascx", "~/Widgets/FeaturedPosts/View.ascx" };
            // The four seeded view paths must appear in this order; Where drops any widget that
            // other tests added.
            Assert.Equal(seeded, views.Where(seeded.Contains));
        }

        [Fact]
        public void PostShowsByItsSlugAndPermalinkWhileUnknownOnesAreNotFound()
        {
            var posts = Posts();
            var model = Model<PostDetailsViewModel>(posts.Details("Welcome-To-WeBlog"));
            Assert.Equal("Welcome to WeBlog!", model.Post.Title);
            // An unknown slug throws NotFoundException rather than returning a view.
            Assert.Throws<NotFoundException>(() => posts.Details("No-Such-Post"));
            var visits = model.Post.PostVisits.Count;
            // Visits are counted only while TrackPostVisits is on. One Details call with it on
            // adds exactly one visit row, and the flag goes off again even if Details throws.
            Application.Configuration.TrackPostVisits = true;
            try { posts.Details("Welcome-To-WeBlog"); }
            finally { Application.Configuration.TrackPostVisits = false; }
            Assert.Equal(visits + 1, new PostRepository().FindBySlug("Welcome-To-WeBlog").PostVisits.Count);

            Assert.Equal("Welcome-To-WeBlog", ((RedirectToRouteResult)posts.Permalink(model.Post.PostId)).RouteValues["slug"]);
            // An unknown id gives the NotFound view rather than an exception, unlike Details.
            Assert.Equal("NotFound", ((ViewResult)posts.Permalink(-1)).ViewName);
        }

        [Fact]
        public void CommentIsSavedApprovedOrPendingAndABadEmailIsRefused()
        {
            var id = new PostRepository().FindBySlug("Welcome-To-WeBlog").PostId;
            PostController posts = null;
            // Each call makes a new controller, kept in posts so the test can read its TempData
            // afterwards; Details(id, null) is the post-back that saves the comment.
            Func<string, string, ActionResult> comment = (email, text) =>
            {
                posts = Posts();
                posts.ValueProvider = new FormCollection { { "Comment.Author", "Ann" }, { "Comment.Email", email }, { "Comment.Content", text } };
                return posts.Details(id, null);
            };

            // With moderation off the comment is stored Approved, and the redirect goes back to
            // the post's slug.
            Assert.Equal("Welcome-To-WeBlog", ((RedirectToRouteResult)comment("ann@mail.example", "Approved one")).RouteValues["slug"]);
            Assert.Equal(Strings.Comment_Submitted, posts.TempData["StatusMessageText"]);
            // With ModerateComments on, the same kind of form is stored Pending and gets a
            // different status message.
            Application.Configuration.ModerateComments = true;
            try { comment("ann@mail.example", "Pending one"); }
            finally { Application.Configuration.ModerateComments = false; }
            Assert.Equal(Strings.Comment_PendingModeration, posts.TempData["StatusMessageText"]);
            // A malformed email returns the view with one error on Comment.Email and saves
            // nothing.
            var refused = comment("not an email", "Refused one");

            Assert.Equal(Strings.Validation_InvalidEmail, ((ViewResult)refused).ViewData.ModelState["Comment.Email"].Errors.Single().ErrorMessage);
            var comments = new PostRepository().FindById(id).PostComments;
            Assert.Contains(comments, x => x.Content == "Approved one" && (CommentStatuses)x.CommentStatus == CommentStatuses.Approved);
            Assert.Contains(comments, x => x.Content == "Pending one" && (CommentStatuses)x.CommentStatus == CommentStatuses.Pending);
            Assert.DoesNotContain(comments, x => x.Content == "Refused one");
        }

        [Fact]
        public void SearchFindsPublishedPostsByTitleOrContent()
        {
            var home = new HomeController(new PostRepository(), null);
            // A lower-case query still finds the seeded post. No request context is set, and the
            // controller needs no email service to search.
            Assert.Contains(Model<SearchViewModel>(home.Search("welcome to weblog", new GridSettings())).Data, x => x.Slug == "Welcome-To-WeBlog");
        }

        [Fact]
        public void ThemeFromTheRequestFallsBackToDefaultWhenNoSuchFolder()
        {
            var context = Web.For(Posts());
            var engine = new WeBlogViewEngine();
            // The theme is taken from the query string of HttpContext.Current; no such folder
            // exists, so Default is used.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://127.0.0.1/", "theme=NoSuchTheme"), new HttpResponse(TextWriter.Null));
            try
            {
                var view = (WebFormView)engine.FindView(context, "Index", null, false).View;
                // The view path stays the controller's own; only the master page comes from the
                // theme.
                Assert.Equal("~/Views/Post/Index.aspx", view.ViewPath);
                Assert.Equal("~/Themes/Default/Theme.master", view.MasterPath);
            }
            finally { HttpContext.Current = null; }
        }

        [Fact]
        public void AnyOtherErrorShowsTheErrorView()
        {
            var error = new ExceptionContext(Posts().ControllerContext, new InvalidOperationException());
            // An InvalidOperationException is not a not-found case, so the filter sets the generic
            // Error view.
            new HandleErrorWithELMAHAttribute().OnException(error);
            Assert.Equal("Error", ((ViewResult)error.Result).ViewName);
        }

        static string LastMailTo(string email)
        {
            // Picks the latest .eml by write time whose text has the "To:" line. Last throws when
            // no mail to that address exists, which fails the test.
            return Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Mail"), "*.eml")
                .OrderBy(File.GetLastWriteTimeUtc).Select(File.ReadAllText).Last(x => x.Contains("To: " + email));
        }

        static AccountController Accounts()
        {
            var controller = new AccountController(new UserRepository(), new EmailService(Application.Configuration));
            Web.For(controller, "", "Account");
            return controller;
        }

        [Fact]
        public void VisitorRegistersActivatesLogsOnAndGetsANewPasswordByMail()
        {
            var form = new FormCollection { { "FirstName", "Vera" }, { "LastName", "Visitor" }, { "Email", "vera@mail.example" }, { "Password", "secret1" }, { "ConfirmPassword", "secret1" } };
            var accounts = Accounts();
            Application.Configuration.AllowOpenRegistration = false;
            // With open registration off, Register answers PermissionDenied.
            Assert.Equal("PermissionDenied", ((ViewResult)accounts.Register(Bind<RegisterModel>(accounts, form))).ViewName);
            Application.Configuration.AllowOpenRegistration = true;
            // The same form succeeds once the flag is on; the flag is set off again in finally.
            try { Assert.Equal("LogOn", ((RedirectToRouteResult)accounts.Register(Bind<RegisterModel>(accounts, form))).RouteValues["action"]); }
            finally { Application.Configuration.AllowOpenRegistration = false; }

            Func<string, ActionResult> logOn = text => Accounts().LogOn(new LogOnModel { Email = "vera@mail.example", Password = text }, null);
            // Before activation the right password still gets the view back rather than a
            // redirect, so a new account cannot log on yet.
            Assert.IsType<ViewResult>(logOn("secret1"));
            // The activation id is the number after Account/Activate/ in the latest mail to the
            // address; Activate then mails a confirmation.
            var link = System.Text.RegularExpressions.Regex.Match(LastMailTo("vera@mail.example"), @"Account/Activate/(\d+)");
            Assert.True(link.Success);
            Accounts().Activate(int.Parse(link.Groups[1].Value));
            Assert.Contains("Subject: Your WeBlog account is active", LastMailTo("vera@mail.example"));

            // After activation a wrong password still returns the view.
            Assert.IsType<ViewResult>(logOn("wrong"));
            accounts = Accounts();
            Assert.IsType<RedirectToRouteResult>(accounts.LogOn(new LogOnModel { Email = "vera@mail.example", Password = "secret1" }, null));
            // A good logon sets the forms cookie. Decrypting it shows the email as the name and
            // "Subscriber", the self-registered user's role, as the user data.
            var ticket = System.Web.Security.FormsAuthentication.Decrypt(accounts.Response.Cookies[System.Web.Security.FormsAuthentication.FormsCookieName].Value);
            Assert.Equal("vera@mail.example", ticket.Name);
            Assert.Equal("Subscriber", ticket.UserData);
            // AuthorizationModule reads a valid ticket's roles; an expired or malformed one leaves the request anonymous.
            Func<string, System.Security.Principal.IPrincipal> begin = value =>
            {
                var context = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(TextWriter.Null));
                context.Request.Cookies.Add(new HttpCookie(System.Web.Security.FormsAuthentication.FormsCookieName, value));
                var application = new HttpApplication();
                // An HttpApplication gets its context from the runtime, so reflection sets its
                // private field. The module's private BeginRequest handler is then called directly
                // with that application.
                typeof(HttpApplication).GetField("context", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(application, context);
                typeof(global::WeBlog.Modules.AuthorizationModule).GetMethod("context_BeginRequest", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(new global::WeBlog.Modules.AuthorizationModule(), new object[] { application, EventArgs.Empty });
                return context.User;
            };
            // A ticket issued two hours ago that ends the given number of hours from now: 1 gives
            // a live ticket, and -1 one that ended an hour ago.
            Func<int, string> ticketEnding = hours => System.Web.Security.FormsAuthentication.Encrypt(
                new System.Web.Security.FormsAuthenticationTicket(1, "vera@mail.example", DateTime.Now.AddHours(-2), DateTime.Now.AddHours(hours), false, "Subscriber"));
            Assert.True(begin(ticketEnding(1)).IsInRole("Subscriber"));
            // An expired ticket and an undecryptable cookie value both leave User null.
            Assert.Null(begin(ticketEnding(-1)));
            Assert.Null(begin("abc"));

            Accounts().ForgotPassword("vera@mail.example");
            // ForgotPassword mails a new password of six capital letters. Logging on with it
            // redirects, so it has replaced the old one.
            var password = System.Text.RegularExpressions.Regex.Match(LastMailTo("vera@mail.example"), @"Password: ([A-Z]{6})").Groups[1].Value;
            Assert.IsType<RedirectToRouteResult>(logOn(password));
            Accounts().ForgotUsername("vera@mail.example");
            // ForgotUsername mails the email back as the username.
            Assert.Contains("Your username at WeBlog is: vera@mail.example", LastMailTo("vera@mail.example"));
        }

        [Fact]
        public void AdminManagesAccountsAndUserChangesOwnPassword()
        {
            var admin = new UserRepository().FindByEmail("admin@site.example");
            Func<User, NameValueCollection, AccountController> make = (user, form) =>
            {
                var c = AdminWeb.Make(user, () => new AccountController(new UserRepository(), new EmailService(Application.Configuration)), form);
                // Make's principal has no roles, so this one carries the user's real roles for the
                // controller's permission checks.
                c.ControllerContext.HttpContext.User = new System.Security.Principal.GenericPrincipal(new System.Security.Principal.GenericIdentity(user.Email), user.GetRoles());
                return c;
            };
            try
            {
                var create = make(admin, null);
                // The form has no password field; the new account's password arrives by mail and
                // is read back below.
                create.Create(Bind<CreateUserFormViewModel>(create, new FormCollection { { "FirstName", "Eve" }, { "LastName", "Editor" }, { "Email", "eve@mail.example" }, { "RoleFlag", "4" } }));
                var eve = new UserRepository().FindByEmail("eve@mail.example");
                Assert.Contains(Model<ManageAccountsViewModel>(make(admin, null).Manage(new GridSettings())).Data, x => x.Email == "eve@mail.example");
                var password = System.Text.RegularExpressions.Regex.Match(LastMailTo("eve@mail.example"), @"Password: ([A-Z]{6})").Groups[1].Value;

                make(admin, new NameValueCollection { { "FirstName", "Eve" }, { "LastName", "Editor" }, { "Email", "eve@mail.example" }, { "RoleFlag", "2" } }).Edit(eve.UserId, null);
                // After the edit, GetRoles gives exactly Editor.
                Assert.Equal(new[] { "Editor" }, new UserRepository().FindById(eve.UserId).GetRoles());

                var own = new NameValueCollection { { "FirstName", "Eve" }, { "LastName", "Editor" }, { "Email", "eve@mail.example" }, { "OldPassword", "wrong" }, { "NewPassword", "newpass1" }, { "ConfirmNewPassword", "newpass1" } };
                // A wrong old password keeps the view and changes nothing.
                Assert.IsType<ViewResult>(make(eve, own).MyAccount(null));
                own["OldPassword"] = password;
                // With the mailed password the change redirects, and the new password validates.
                Assert.IsType<RedirectToRouteResult>(make(eve, own).MyAccount(null));
                Assert.True(new UserRepository().FindById(eve.UserId).Validate("newpass1"));

                Assert.Equal(eve.UserId, Model<UserProfileModel>(make(admin, null).Details(eve.UserId)).User.UserId);
                // Deleting oneself is refused; deleting another user succeeds and removes the row.
                Assert.False(AdminWeb.Success(make(admin, null).Delete(admin.UserId)));
                Assert.True(AdminWeb.Success(make(admin, null).Delete(eve.UserId)));
                Assert.Null(new UserRepository().FindById(eve.UserId));
            }
            finally { HttpContext.Current = null; }
        }

        [Fact]
        public void CategoryListsItsPublishedPostsAndAnUnknownOneIsNotFound()
        {
            var categories = new CategoryController(new CategoryRepository());
            Web.For(categories, "", "Category");
            categories.ValueProvider = new FormCollection();
            // The category is looked up by its displayed name, space included; an unknown name
            // throws NotFoundException.
            Assert.Contains(Model<CategoryDetailsViewModel>(categories.Details(new GridSettings(), "Web Development")).Data, x => x.Slug == "Welcome-To-WeBlog");
            Assert.Throws<NotFoundException>(() => categories.Details(new GridSettings(), "No Such Category"));
        }

        [Fact]
        public void ContactMailsTheAdminsAndRefusesAMalformedEmail()
        {
            var home = new HomeController(new PostRepository(), new EmailService(Application.Configuration));
            Web.For(home, "", "Home");
            var bad = new FormCollection { { "FullName", "Kim" }, { "Email", "kim-at-mail" }, { "Subject", "Hi" }, { "Message", "Hello" } };
            // An email with no @ fails validation during binding, so Contact returns the form
            // view.
            Assert.IsType<ViewResult>(home.Contact(Bind<ContactViewModel>(home, bad)));

            // A fresh controller, so the first attempt's ModelState errors do not carry over.
            home = new HomeController(new PostRepository(), new EmailService(Application.Configuration));
            Web.For(home, "", "Home");
            bad["Email"] = "kim@mail.example";
            bad["Subject"] = "Contact from pages test";
            // With a valid email the action redirects, and the mail to the seeded admin address
            // holds the subject and the message body.
            Assert.IsType<RedirectToRouteResult>(home.Contact(Bind<ContactViewModel>(home, bad)));
            var mail = LastMailTo("admin@site.example");
            Assert.Contains("Contact from pages test", mail);
            Assert.Contains("Hello", mail);
        }

        [Fact]
        public void FlaggingAPostOrACommentMailsTheAdmins()
        {
            var posts = new PostRepository();
            var post = posts.FindBySlug("Welcome-To-WeBlog");
            // Flag answers JSON and mails the admins a notice naming the post's title.
            Assert.True(((JsonResponse)Posts().Flag(post.PostId).Data).Success);
            Assert.Contains("has been flagged: Welcome to WeBlog!", LastMailTo("admin@site.example"));

            // An approved comment is saved on the welcome post first, so it has an id to flag.
            var comment = new PostComment { Email = "reader@site.example", Content = "flag me", DateTime = DateTime.Now, CommentStatus = CommentStatuses.Approved };
            post.PostComments.Add(comment);
            posts.Save();
            var controller = new CommentController(new CommentRepository(), new EmailService(Application.Configuration), new UserRepository());
            Web.For(controller);
            Assert.True(((JsonResponse)controller.Flag(comment.PostCommentId).Data).Success);
            Assert.Contains("A comment has been flagged", LastMailTo("admin@site.example"));
        }

        [Fact]
        public void HelpersTheViewsUse()
        {
            // 1536 bytes is 1.5 × 1024, shown as "1.5 KB".
            Assert.Equal("1.5 KB", 1536L.FormatBytes());
            // Three items sorted and paged leave two on the page asked for.
            var page = new[] { "b", "c", "a" }.AsQueryable().SortAndPage(new GridOptions("Length", 1, 2));
            Assert.Equal(2, page.Count());

            var context = Web.For(Posts());
            var routes = new RouteCollection();
            // Routes come from the app's own RegisterRoutes, so generated links match the site's
            // URLs.
            MvcApplication.RegisterRoutes(routes);
            var html = new HtmlHelper(new ViewContext(context, new WebFormView(context, "~/Views/Post/Index.aspx"), new ViewDataDictionary(), new TempDataDictionary(), TextWriter.Null), new ViewPage(), routes);
            // The regex back-reference \1 ties the GUID id of the emitted link to the id the
            // button's onclick reads the href from.
            Assert.Matches("onclick=\"document.location.href=\\$\\('#([0-9a-f-]+)'\\).attr\\('href'\\)\".*<a href=\"/Account/Manage\" id=\"\\1\">", html.CancelButton("Manage", "Account").ToString());
            // Extra route values end up in the link's path.
            Assert.Contains("<a href=\"/Post/Edit/5\" id=", html.CancelButton("Edit", "Post", new RouteValueDictionary { { "id", 5 } }).ToString());
            Assert.Contains("avatar/4da7a16237e0856bf3b286dd3f43a9fb.jpg", html.GravatarImage("ann@mail.example", "Ann"));
            // The alt text is HTML-encoded: the apostrophe becomes &#39; and < becomes &lt;.
            Assert.Contains("alt='O&#39;Brien &lt;b>'", html.GravatarImage("ann@mail.example", "O'Brien <b>"));
            Assert.Contains("href=\"http://127.0.0.1:8081/Posts/Welcome-To-WeBlog\"", html.AddThisLink(new Post { Slug = "Welcome-To-WeBlog", Title = "Welcome" }, "addthis").ToString());
            // CurrentVersion reports the version of the assembly that holds Application.
            Assert.Equal(typeof(Application).Assembly.GetName().Version.ToString(), html.CurrentVersion());
            // Only the theme passed as current, Default, comes back Selected.
            Assert.Equal(new[] { "Default" }, new ThemeManager(new DirectoryInfo(Path.Combine(Web.Root, "Themes"))).Themes("Default").Where(x => x.Selected).Select(x => x.Text));
        }
    }
}
