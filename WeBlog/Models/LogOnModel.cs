namespace WeBlog.Models
{
    using System.ComponentModel.DataAnnotations;
    using Attributes;

    /// <summary>
    /// simple model to support the login process
    /// </summary>
    public class LogOnModel
    {
        /// <summary>
        /// Email has no format check here, only the required check, so any non-empty text reaches
        /// sign-in.
        /// </summary>
        [WeBlogRequired]
        public string Email { get; set; }

        [WeBlogRequired, DataType(DataType.Password)]
        public string Password { get; set; }

        public bool RememberMe { get; set; }
    }
}
