/*
 * Rebuilds the request's user from the forms-authentication cookie at the start of each request,
 * then later caches the matching user record in session. BeginRequest decrypts the cookie and
 * turns the ticket's comma-separated user data into roles for a generic principal.
 * PreRequestHandlerExecute then uses that principal's name as the email to look the user up.
 */
using System;
using System.Security.Principal;
using System.Web;
using System.Web.Security;
using WeBlog.Repositories;

namespace WeBlog.Modules
{
    public class AuthorizationModule : IHttpModule, System.Web.SessionState.IRequiresSessionState
    {
        public void Init(HttpApplication context)
        {
            context.BeginRequest += new EventHandler(context_BeginRequest);
            context.PreRequestHandlerExecute += new EventHandler(context_PreRequestHandlerExecute);
        }

        private void context_PreRequestHandlerExecute(object sender, EventArgs e)
        {
            var application = (HttpApplication)sender;
            HttpContext context = application.Context;
            if (context.Session != null)
            {
                var session = context.Session;
                // The lookup runs only while no user is cached, so if no user matches, it repeats
                // on later requests.
                if (session["User"] == null)
                {
                    using (var repository = new UserRepository())
                    {
                        var user = repository.FindByEmail(context.User.Identity.Name);
                        if (user != null)
                            session["User"] = user;
                    }
                }
            }
        }

        private void context_BeginRequest(object sender, EventArgs e)
        {
            var application = (HttpApplication)sender;
            HttpContext context = application.Context;

            var authCookie = context.Request.Cookies.Get(FormsAuthentication.FormsCookieName);
            if (authCookie != null)
            {

                FormsAuthenticationTicket authTicket;
                try
                {
                    authTicket = FormsAuthentication.Decrypt(authCookie.Value);
                }
                catch (Exception)
                {
                    // A cookie that fails to decrypt is ignored, leaving the request without this
                    // principal instead of failing it.
                    return;
                }
                if (authTicket == null || authTicket.Expired)
                    return;
                var userIdentity = new GenericIdentity(authTicket.Name);
                // Example: user data "Admin,Editor" yields roles Admin and Editor; empty user data
                // yields a single empty role.
                string[] roles = authTicket.UserData.Split(new char[] { ',' });
                var userPrincipal = new GenericPrincipal(userIdentity, roles);
                context.User = userPrincipal;
            }
        }

        public void Dispose() { }
    }
}
