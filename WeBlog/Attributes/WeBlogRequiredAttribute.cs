/*
 * A required-field validation attribute whose error message comes from the "Required" entry of the
 * Strings resource class instead of literal text.
 */
using System.ComponentModel.DataAnnotations;

namespace WeBlog.Attributes
{
    public class WeBlogRequiredAttribute : RequiredAttribute
    {
        public WeBlogRequiredAttribute()
        {
            this.ErrorMessageResourceType = typeof(Resources.Strings);
            this.ErrorMessageResourceName = "Required";
        }
    }
}
