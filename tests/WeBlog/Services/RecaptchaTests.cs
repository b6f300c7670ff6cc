using System.Collections.Specialized;
using System.Configuration;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Web;
using System.Web.Mvc;
using RecaptchaVerifier;
using WeBlog.Core;
using Xunit;

namespace Tests.WeBlog.Services
{
    public class RecaptchaTests
    {
        static string Answer(JsonResult result)
        {
            var type = result.Data.GetType();
            return type.GetProperty("valid").GetValue(result.Data) + " " + type.GetProperty("message").GetValue(result.Data);
        }

        [Fact]
        public void ValidateRecaptchaAsksTheVerifierOfTheSetting()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // As in the blog, ASP.NET's configuration serves appSettings: one collection, set here for the run.
            RuntimeHelpers.RunClassConstructor(typeof(HttpRuntime).TypeHandle);
            var settings = ConfigurationManager.AppSettings;
            typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(settings, false);
            settings["RecaptchaVerifyUrl"] = "http://127.0.0.1:" + port + "/verify";

            var verifier = Verifier.Start(port, "seven");
            try
            {
                Assert.Equal("True success", Answer(RecaptchaUtils.ValidateRecaptcha("key", "127.0.0.1", "challenge", "seven")));
                Assert.Equal("False incorrect-captcha-sol", Answer(RecaptchaUtils.ValidateRecaptcha("key", "127.0.0.1", "challenge", "eight")));
            }
            finally
            {
                verifier.Close();
            }
            Assert.StartsWith("False ", Answer(RecaptchaUtils.ValidateRecaptcha("key", "127.0.0.1", "challenge", "seven")));
        }
    }
}
