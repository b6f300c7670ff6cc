/*
 * Validates a property as an email address by regular expression and takes its error text from the
 * Validation_InvalidEmail resource string.
 */
using System.ComponentModel.DataAnnotations;

namespace WeBlog.Attributes
{
    public class EmailRegexAttribute : RegularExpressionAttribute
    {
        public EmailRegexAttribute()
            : base(@"^[\w\.\-\+']+@[\w\-]+(\.[\w\-]+)*\.[A-Za-z]{2,}$")
        {
            this.ErrorMessageResourceType = typeof(Resources.Strings);
            this.ErrorMessageResourceName = "Validation_InvalidEmail";
        }
    }
}
