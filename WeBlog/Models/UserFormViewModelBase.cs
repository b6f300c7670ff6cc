/*
 * Holds the fields shared by the create, edit and my-account user forms. Email, names and role
 * carry validation attributes. The three password fields carry none, and MyAccountFormViewModel
 * checks them as a group.
 */
namespace WeBlog.Models
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Security.Cryptography;
    using System.Web.Security;
    using Attributes;

    public class UserFormViewModelBase
    {
        [Required, DataType(System.ComponentModel.DataAnnotations.DataType.EmailAddress), EmailRegex]
        public string Email { get; set; }

        [Required]
        public string FirstName { get; set; }

        [Required]
        public string LastName { get; set; }

        public string OldPassword { get; set; }

        public string NewPassword { get; set; }

        public string ConfirmNewPassword { get; set; }

        [Required]
        public int RoleFlag { get; set; }

        public string FullName { get; set; }

        public int Id { get; set; }

        /// <summary>
        /// Each read calls RoleRepository.FindRoles again, and nothing is cached on the model.
        /// </summary>
        public IEnumerable<Role> AvailableRoles
        {
            get
            {
                return RoleRepository.FindRoles();
            }
        }
    }
}
