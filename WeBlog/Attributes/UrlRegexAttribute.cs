using System.ComponentModel.DataAnnotations;

namespace WeBlog.Attributes
{
    public class UrlRegexAttribute : RegularExpressionAttribute
    {
        /// <summary>
        /// Only http or https, a host, an optional port, and a path without whitespace.
        /// </summary>
        public UrlRegexAttribute()
            : base(@"^https?://[\w\-]+(\.[\w\-]+)*(:\d+)?(/\S*)?$")
        {
            this.ErrorMessageResourceType = typeof(Resources.Strings);
            this.ErrorMessageResourceName = "Validation_InvalidUrl";
        }
    }
}
