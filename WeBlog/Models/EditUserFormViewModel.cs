/*
 * Fills the shared user form from the stored user with the given id and throws NotFoundException
 * when the repository returns null. The password fields stay empty.
 */
namespace WeBlog.Models
{
    using Repositories;

    /// <summary>
    /// form to edit users
    /// </summary>
    public class EditUserFormViewModel : UserFormViewModelBase
    {
        public EditUserFormViewModel(IUserRepository repository, int id)
        {
            var user = repository.FindById(id);
            if (user == null)
                throw new NotFoundException();

            this.Id = id;
            this.Email = user.Email;
            this.FirstName = user.FirstName;
            this.LastName = user.LastName;
            this.FullName = user.FullName;
            this.RoleFlag = user.RoleFlag;
        }
    }
}
