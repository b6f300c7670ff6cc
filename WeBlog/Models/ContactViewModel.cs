/*
 * Carries the contact form's fields; all four are required, and Email must also pass the
 * EmailRegex check before the model counts as valid.
 */
using System.ComponentModel.DataAnnotations;
using WeBlog.Attributes;
using WeBlog.Resources;

namespace WeBlog.Models
{
    public class ContactViewModel
    {
        [WeBlogRequired]
        public string FullName { get; set; }

        [WeBlogRequired, EmailRegex]
        public string Email { get; set; }

        [WeBlogRequired]
        public string Subject { get; set; }
        
        [WeBlogRequired]
        public string Message { get; set; }
    }
}
