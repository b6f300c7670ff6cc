/*
 * Holds the three password fields of the change-password form; each one is required through
 * WeBlogRequired and marked with the Password data type so editors render masked inputs.
 */
using WeBlog.Attributes;
using System.ComponentModel.DataAnnotations;
using WeBlog.Resources;

namespace WeBlog.Models
{
    public class ChangePasswordViewModel
    {
        [WeBlogRequired, DataType(DataType.Password)]
        public string Password { get; set; }

        [WeBlogRequired, DataType(DataType.Password)]
        public string NewPassword { get; set; }

        [WeBlogRequired, DataType(DataType.Password)]
        public string ConfirmNewPassword { get; set; }
    }
}
