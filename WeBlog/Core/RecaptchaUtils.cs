/*
 * Checks a reCAPTCHA answer with the verification service and wraps the outcome for the client.
 * ValidateRecaptcha URL-encodes the key, client IP, challenge and response into a form body and
 * POSTs it through the system proxy. It turns the reply into a JsonResult whose Data holds a valid
 * flag and a message, and it reports every failure in that same shape instead of throwing.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Mvc;

namespace WeBlog.Core
{
    public static class RecaptchaUtils
    {
        public static JsonResult ValidateRecaptcha(string privateKey, string remoteip, string challenge, string response)
        {
            var requestBody = string.Format(
                    "privatekey={0}&remoteip={1}&challenge={2}&response={3}",
                    HttpUtility.UrlEncode(privateKey), HttpUtility.UrlEncode(remoteip), HttpUtility.UrlEncode(challenge), HttpUtility.UrlEncode(response));
            var result = new JsonResult();
            var requestBytes = Encoding.ASCII.GetBytes(requestBody);
            // The RecaptchaVerifyUrl app setting overrides the built-in verify address.
            var verifyPath = new Uri(System.Configuration.ConfigurationManager.AppSettings["RecaptchaVerifyUrl"] ?? "http://api-verify.recaptcha.net/verify");

            try
            {
                // Send web request
                var request = (HttpWebRequest)WebRequest.Create(verifyPath);
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = requestBytes.Length;
                request.Method = "POST";

                var proxy = WebRequest.GetSystemWebProxy();
                // The system proxy authenticates with the process's default credentials.
                proxy.Credentials = CredentialCache.DefaultCredentials;
                request.Proxy = proxy;

                var requestStream = request.GetRequestStream();
                requestStream.Write(requestBytes, 0, requestBytes.Length);

                var webResponse = (HttpWebResponse)request.GetResponse();
                var responseString = string.Empty;

                using (StreamReader stream = new StreamReader(webResponse.GetResponseStream()))
                    responseString = stream.ReadToEnd();

                // The reply is read as two newline-separated lines: "true" or another word, then a
                // message. Any other part count, for example three when a trailing newline follows
                // the message, yields the fixed invalid-response result.
                var verified = responseString.Split('\n');
                if (verified.Length == 2)
                {
                    var valid = verified[0].Equals("true", StringComparison.CurrentCulture);
                    result.Data = new {valid = valid, message = verified[1]};
                }
                else
                {
                    result.Data = new
                                      {
                                          valid = false,
                                          message = "Invalid response returned"
                                      };
                }

            }
            catch (Exception ex)
            {
                // Any exception, such as a network failure or an HTTP error status thrown by
                // GetResponse, becomes valid = false carrying the exception's message.
                result.Data = new
                                  {
                                      valid = false,
                                      message = ex.Message
                                  };
            }



            return result;
        }
    }
}
