using System;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.Mvc;
using WeBlog.Models;

namespace WeBlog
{
    public static class UrlHelpers
    {
        /// <summary>
        /// The absolute address of a path of the site: under the current request's host, or the
        /// SiteUrl setting outside a request.
        /// </summary>
        public static Uri GetPermalink(string path)
        {
            var context = HttpContext.Current;
            var root = context != null
                ? new Uri(context.Request.Url, VirtualPathUtility.AppendTrailingSlash(context.Request.ApplicationPath))
                : new Uri(VirtualPathUtility.AppendTrailingSlash(Application.Configuration.SiteUrl));
            return new Uri(root, path);
        }

        public static Uri GetPermalink(this Post post)
        {
            return GetPermalink("Posts/" + post.Slug);
        }

        /// <summary>
        /// The scheme, host and port of the current request.
        /// </summary>
        public static Uri GetBaseUri(this HtmlHelper helper)
        {
            return new Uri(helper.ViewContext.HttpContext.Request.Url.GetLeftPart(UriPartial.Authority));
        }

        /// <summary>
        /// The MD5 hash of the text's UTF-8 bytes in lower-case hex.
        /// </summary>
        public static string GetMD5Hash(this string text)
        {
            var hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text));
            var sb = new StringBuilder();
            foreach (var b in hash)
                sb.Append(b.ToString("x2"));
            return sb.ToString();
        }
    }
}
