// Stand-in for the reCAPTCHA verify server: answers the verify POST on loopback in the verify API's form.
// Rule: "true\nsuccess" when privatekey is given and the response equals the word the verifier was started with;
// "false\ninvalid-site-private-key" without privatekey; else "false\nincorrect-captcha-sol".
// Usage: mono RecaptchaVerifier.exe <port> <word>   (verify address http://127.0.0.1:<port>/verify)
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace RecaptchaVerifier
{
    public static class Verifier
    {
        public static void Main(string[] args)
        {
            Start(int.Parse(args[0]), args[1]);
            Console.WriteLine("verifier on http://127.0.0.1:{0}/verify", args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public static HttpListener Start(int port, string word)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    string body;
                    using (var reader = new StreamReader(context.Request.InputStream))
                        body = reader.ReadToEnd();
                    var form = HttpUtility.ParseQueryString(body);
                    var answer = string.IsNullOrEmpty(form["privatekey"]) ? "false\ninvalid-site-private-key"
                        : form["response"] == word ? "true\nsuccess" : "false\nincorrect-captcha-sol";
                    var bytes = Encoding.ASCII.GetBytes(answer);
                    context.Response.ContentType = "text/plain";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return listener;
        }
    }
}
