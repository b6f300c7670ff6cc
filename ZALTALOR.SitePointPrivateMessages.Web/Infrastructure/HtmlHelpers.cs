/*
 * Builds script and stylesheet tags as plain strings, resolving app-relative paths under Scripts
 * and Content against the application root.
 */
using System.Web;
using System.Web.Mvc;

namespace ZALTALOR.SitePointPrivateMessages.Web.Infrastructure
{
    public static class HtmlHelpers
    {
        public static string ReferenceScript(this HtmlHelper helper, string scriptName)
        {
            // For example, with the app at /pm, ReferenceScript("site") gives
            // src="/pm/Scripts/site.js"; names and media are inserted unescaped.
            var scriptUrl = VirtualPathUtility.ToAbsolute(string.Format("~/Scripts/{0}.js", scriptName));
            return string.Format("<script type=\"text/javascript\" src=\"{0}\" ></script>", scriptUrl);
        }

        public static string ReferenceStylesheet(this HtmlHelper helper, string styleSheetName, string media)
        {
            return
                string.Format(
                    "<link rel=\"stylesheet\" href=\"{0}\" media=\"{1}\" />",
                    VirtualPathUtility.ToAbsolute(string.Format("~/Content/{0}.css", styleSheetName)),
                    media
                );
        }
    }
}
