/*
 * Builds blog controllers outside a server, reads their JSON results, and fakes a request that
 * posts one file. Make creates a real HttpContext with a fresh in-process session holding the user
 * and a principal named by the user's email with no roles. It publishes that context as
 * HttpContext.Current only while the controller is constructed. It then attaches either that
 * context or a caller's one, along with the form values. UploadContext nests a request, a file
 * collection and a posted file that override only Files, Count, the indexer, FileName and SaveAs.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Security.Principal;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.SessionState;
using WeBlog.Models;

namespace Tests.WeBlog.Admin
{
    /// <summary>
    /// Runs a blog controller outside a server: the signed-on user in the session and as the
    /// principal (as AuthorizationModule leaves them), and the posted form as its values.
    /// </summary>
    static class AdminWeb
    {
        public static T Make<T>(User user, Func<T> create, NameValueCollection form = null, HttpContextBase httpContext = null) where T : Controller
        {
            var context = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            // user must not be null, since its Email names the identity on the next line.
            context.Session["User"] = user;
            context.User = new GenericPrincipal(new GenericIdentity(user.Email), new string[0]);
            HttpContext.Current = context;

            var controller = create();
            // Only the controller's constructor reads the current context; Mono's configuration would read it later.
            HttpContext.Current = null;
            // An httpContext given by the caller replaces the one built above, so the session user
            // and principal set there are not seen through the controller's context.
            controller.ControllerContext = new ControllerContext(httpContext ?? new HttpContextWrapper(context), new RouteData(), controller);
            // A null form gives an empty value provider, so bound fields read as missing.
            controller.ValueProvider = new NameValueCollectionValueProvider(form ?? new NameValueCollection(), CultureInfo.InvariantCulture);
            return controller;
        }

        public static bool Success(ActionResult result)
        {
            // Casts directly, so a result that is not a JsonResult carrying a JsonResponse throws
            // InvalidCastException rather than returning false.
            return ((JsonResponse)((JsonResult)result).Data).Success;
        }
    }

    /// <summary>
    /// A request that posts one file, for Home/Upload.
    /// </summary>
    class UploadContext : HttpContextBase
    {
        private readonly UploadRequest _request;
        public UploadContext(string name, byte[] bytes) { _request = new UploadRequest { File = new UploadFile { Name = name, Bytes = bytes } }; }
        public override HttpRequestBase Request { get { return _request; } }

        class UploadRequest : HttpRequestBase
        {
            public UploadFile File;
            /// <summary>
            /// Each read of Files makes a new collection, and every one points at the same file.
            /// </summary>
            public override HttpFileCollectionBase Files { get { return new UploadFiles { File = File }; } }
        }

        class UploadFiles : HttpFileCollectionBase
        {
            public UploadFile File;
            /// <summary>
            /// Count is always 1, and any index returns the one file.
            /// </summary>
            public override int Count { get { return 1; } }
            public override HttpPostedFileBase this[int index] { get { return File; } }
        }

        class UploadFile : HttpPostedFileBase
        {
            public string Name;
            public byte[] Bytes;
            public override string FileName { get { return Name; } }
            /// <summary>
            /// Writes the bytes to whatever path the controller picks, so the upload really lands
            /// on disk.
            /// </summary>
            public override void SaveAs(string filename) { File.WriteAllBytes(filename, Bytes); }
        }
    }
}
