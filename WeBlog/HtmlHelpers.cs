/*
 * Extension methods for HtmlHelper that render blog fragments as markup: settings access, the
 * assembly version, Gravatar images, AddThis share links, half-star rating widgets and the
 * published-pages drop-down menu. Ratings and PageDropDown read the current HTTP request and
 * principal, so they need an active request. Both build their HTML by string formatting.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;
using WeBlog.Models;
using WeBlog.Resources;
using System.Text;
using System.IO;
using WeBlog.Repositories;
using WeBlog;

public static class HTMLHelpers
{
    #region HTML Helpers
    public static ISiteConfiguration GetSettings(this HtmlHelper helper)
    {
        // Returns the shared, lazily created configuration, not one resolved from the dependency
        // resolver.
        return Application.Configuration;
    }

    public static string CurrentVersion(this HtmlHelper helper)
    {
        
        try
        {
            var version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            return version.Major + "." + version.Minor + "." + version.Build + "." + version.Revision;
        }
        catch (Exception)
        {
            return "?.?.?";
        }
    }

    public static string GravatarImage(this HtmlHelper helper, string email, string title)
    {
        // The email reaches the image URL only as the hash from GetMD5Hash, and the title is
        // attribute-encoded for the alt text. Images are requested at 48 pixels.
        return string.Format(
            "<img src='http://www.gravatar.com/avatar/{0}.jpg?s=48' alt='{1}' />",
            email.GetMD5Hash(),
            helper.AttributeEncode(title));
    }

    public static MvcHtmlString AddThisLink(this HtmlHelper helper, Post post, string className)
    {
        var writer = new HtmlTextWriter(new StringWriter());
        var baseUrl = helper.GetBaseUri();
        // Setting Path replaces the base URI's path, so the link always points at /Posts/{slug} on
        // the site's host. The same absolute URL fills both href and addthis:url.
        var fullUrl = new UriBuilder(baseUrl);
        fullUrl.Path = "/Posts/" + post.Slug;			
        writer.AddAttribute(HtmlTextWriterAttribute.Href, fullUrl.Uri.AbsoluteUri);
        writer.AddAttribute("addthis:title", post.Title);
        writer.AddAttribute("addthis:url", fullUrl.Uri.AbsoluteUri);
        writer.AddAttribute(HtmlTextWriterAttribute.Class, className);
        writer.RenderBeginTag(HtmlTextWriterTag.A);
        writer.RenderEndTag();
        return MvcHtmlString.Create(writer.InnerWriter.ToString());
    }

    public static string Ratings(this HtmlHelper helper, Post post)
    {
        var config = GetSettings(helper);
        var authenticated = HttpContext.Current.Request.IsAuthenticated;
        var ratingScore = 0F;
        // A post with no ratings scores 0, so every star renders off.
        if (post.PostRatings.Any())
            ratingScore = post.PostRatings.Average(x => x.Rating);
        var ratings = new StringBuilder();

        string title = Strings.Post_StarRatingClickToVote;
        // Anonymous visitors get the login prompt only when the configuration disallows anonymous
        // ratings.
        if (!config.AllowAnonymousRatings)
        {
            if (!authenticated)
                title = Strings.Post_StarRatingLoginToVote;
        }

        ratings.AppendFormat("<span class='postRating' rating='{0}' post='{1}' title='{2}'>", ratingScore, post.PostId, title);
        var format = "<span class='rating stars star-{0}' value='{1}'></span>";
        // Ten half-star steps run from 0.5 to 5, and odd half-indexes (j*2 odd) are left halves.
        // For a score of 3.7, steps 0.5 through 3.5 render on (left_on, right_on, ... left_on) and
        // steps from 4.0 render off.
        for (double j = .5; j <= 5; j += .5)
        {
            if (j <= ratingScore)
            {
                ratings.AppendFormat(format, (j * 2 % 2 == 1) ? "left_on" : "right_on", j);
            }
            else
            {
                ratings.AppendFormat(format, (j * 2 % 2 == 1) ? "left_off" : "right_off", j);
            }

        }
        if (post.PostRatings.Any())
            ratings.AppendFormat("&nbsp;<span>" + Strings.Post_StarRatingText + "</span>",
                                 ratingScore, post.PostRatings.Count);
        else
            ratings.AppendFormat("&nbsp;<span>{0}</span>", Strings.Post_NotRatedYet);
        ratings.Append("</span>");
        return ratings.ToString();
    }

    public static MvcHtmlString PageDropDown(this HtmlHelper helper)
    {
        // Creates the repository directly rather than through the dependency resolver.
        var pageRespository = new PageRepository();
        var pages = pageRespository.FindAll().Where(x => x.Published);

        // Anonymous visitors with no published pages get nothing. Authenticated users always get
        // the menu, even when it is empty, and admins also get a create link.
        if (!pages.Any() && !HttpContext.Current.Request.IsAuthenticated)
            return MvcHtmlString.Empty;

        var pageDropDown = new System.Text.StringBuilder();
        pageDropDown.AppendLine("<ul id='jsddm'>");
        pageDropDown.AppendFormat("<li><a href='#'>{0}</a>", Strings.Pages);
        pageDropDown.AppendLine("<ul>");
        foreach (var item in pages)
            pageDropDown.AppendFormat("<li><a href='/Pages/{0}'>{1}</a></li>", item.Slug, item.Title);
        if (System.Threading.Thread.CurrentPrincipal.IsAdmin())
        {
            pageDropDown.AppendFormat("<li><a href='/Page/Create'><strong>{0}</strong></a></li>", Strings.Page_Create);
        }
        pageDropDown.AppendLine("</ul>");
        pageDropDown.AppendLine("</li>");
        pageDropDown.AppendLine("</ul>");
        return MvcHtmlString.Create(pageDropDown.ToString());
    }
    #endregion
}
