/*
 * Holds the registration form's input: first and last names, email, and the password entered
 * twice. All five fields are required, the email is also checked by EmailRegex, and both passwords
 * carry the Password data type.
 */
using WeBlog.Attributes;
using System.ComponentModel.DataAnnotations;
using WeBlog.Resources;

namespace WeBlog.Models
{
    public class RegisterModel
    {
        [WeBlogRequired]
        public string FirstName { get; set; }

        [WeBlogRequired]
        public string LastName { get; set; }

        [WeBlogRequired, EmailRegex]
        public string Email { get; set; }

        [WeBlogRequired, DataType(DataType.Password)]
        public string Password { get; set; }

        [WeBlogRequired, DataType(DataType.Password)]
        public string ConfirmPassword { get; set; }
    }
}
