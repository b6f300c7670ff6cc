using System;
using System.Configuration;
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
            // Outside ASP.NET, Mono's System.Web puts in ConfigurationManager a web configuration that can't read App.config
            // (RecaptchaVerifyUrl, the stand-in on port 18091): undo it, as tests/ContactManager does.
            RuntimeHelpers.RunClassConstructor(typeof(HttpRuntime).TypeHandle);
            typeof(ConfigurationManager).GetMethod("ChangeConfigurationSystem", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null,
                new[] { Activator.CreateInstance(typeof(ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem"), true) });

            var verifier = Verifier.Start(18091, "seven");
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
