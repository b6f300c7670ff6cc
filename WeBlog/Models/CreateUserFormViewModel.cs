/*
 * Starts a blank user form with the Subscriber role preselected.
 */
namespace WeBlog.Models
{
    public class CreateUserFormViewModel : UserFormViewModelBase
    {
        public CreateUserFormViewModel()
        {
            RoleFlag = Models.RoleValues.Subscriber;
        }
    }
}
