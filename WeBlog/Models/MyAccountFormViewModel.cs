/*
 * Prefills the user form from an already loaded User. The password fields stay empty until posted,
 * and IsPasswordBeingChanged decides whether a password change was requested.
 */
namespace WeBlog.Models
{
    using System.Security.Cryptography;
    using System.Web;
    using System.Web.Security;
    using Helpers;
    using Repositories;

    /// <summary>
    /// form to edit users
    /// </summary>
    public class MyAccountFormViewModel : UserFormViewModelBase
    {
        public MyAccountFormViewModel(IUserRepository repository, User user)
        {
            this.Id = user.UserId;
            this.Email = user.Email;
            this.FirstName = user.FirstName;
            this.LastName = user.LastName;
            this.FullName = user.FullName;
            this.RoleFlag = user.RoleFlag;
        }

        public bool IsPasswordBeingChanged()
        {
            // All three fields must be non-blank. For example, a new and a confirmed password with
            // an empty old one gives false, so a partial entry counts as no change.
            return !string.IsNullOrWhiteSpace(NewPassword) && !string.IsNullOrWhiteSpace(OldPassword) && !string.IsNullOrWhiteSpace(ConfirmNewPassword);
        }
    }
}
