/*
 * Supplies just enough of ASP.NET's HTTP types for the private-message controllers to run outside
 * a web server. Controller<T> gives each new controller its own context and therefore its own
 * empty session. Imports are handed in as a posted file that exposes only its stream.
 */
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace Tests.PrivateMessages
{
    // The least of an HttpContext the controllers touch: the session and an uploaded file.
    class FakeHttpContext : HttpContextBase
    {
        readonly FakeSession session = new FakeSession();
        public override HttpSessionStateBase Session { get { return session; } }

        /// <summary>
        /// Each call creates a new context and session, so a controller made here never sees
        /// another's imported data.
        /// </summary>
        public static T Controller<T>() where T : Controller, new()
        {
            var controller = new T();
            controller.ControllerContext = new ControllerContext(new FakeHttpContext(), new RouteData(), controller);
            return controller;
        }
    }

    class FakeSession : HttpSessionStateBase
    {
        readonly Dictionary<string, object> items = new Dictionary<string, object>();
        public override object this[string name]
        {
            // A missing key gives null, as a session does, rather than KeyNotFoundException.
            get { object value; items.TryGetValue(name, out value); return value; }
            set { items[name] = value; }
        }
    }

    class FakePostedFile : HttpPostedFileBase
    {
        readonly Stream stream;
        public FakePostedFile(Stream stream) { this.stream = stream; }
        /// <summary>
        /// Only InputStream is overridden; HttpPostedFileBase's other members throw
        /// NotImplementedException.
        /// </summary>
        public override Stream InputStream { get { return stream; } }
    }
}
