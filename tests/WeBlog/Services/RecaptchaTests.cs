/*
 * Checks that ValidateRecaptcha asks the verifier on port 18091 and reports its reply. While the
 * verifier is running with the expected answer, the call gives valid true and the message success;
 * once the verifier is closed, the same call gives valid false.
 */
using System.Web.Mvc;
using RecaptchaVerifier;
using WeBlog.Core;
using Xunit;

namespace Tests.WeBlog.Services
{
    /// <summary>App.config's RecaptchaVerifyUrl (AppConfig) points at the stand-in verifier on port 18091.</summary>
    public class RecaptchaTests : IClassFixture<AppConfig>
    {
        static string Answer(JsonResult result)
        {
            var type = result.Data.GetType();
            // Data is read by reflection because it is typed only as object; the valid and message
            // values are joined with a space.
            return type.GetProperty("valid").GetValue(result.Data) + " " + type.GetProperty("message").GetValue(result.Data);
        }

        [Fact]
        public void ValidateRecaptchaAsksTheVerifierOfTheSetting()
        {
            var verifier = Verifier.Start(18091, "seven");
            try
            {
                Assert.Equal("True success", Answer(RecaptchaUtils.ValidateRecaptcha("key", "127.0.0.1", "challenge", "seven")));
            }
            finally
            {
                // Closing in finally frees the port even when the assertion fails, and the check
                // that follows needs the verifier gone.
                verifier.Close();
            }
            Assert.StartsWith("False ", Answer(RecaptchaUtils.ValidateRecaptcha("key", "127.0.0.1", "challenge", "seven")));
        }
    }
}
