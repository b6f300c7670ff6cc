/*
 * Gives the GridModel every user from the repository as its superset and makes LastName the
 * default sort column; Roles is filled by the caller.
 */
using System.Collections.Generic;
using System.Linq;
using WeBlog.Repositories;

namespace WeBlog.Models
{
	// user
	public class ManageAccountsViewModel : GridModel<User>
	{
		private IUserRepository _userRepository;
		public ManageAccountsViewModel(GridSettings settings, IUserRepository userRepository)
			: base(settings)
		{
			_userRepository = userRepository;
			Settings.DefaultSortColumn = "LastName";
		}

		public IEnumerable<Role> Roles { get; set; }

		public override IQueryable<User> GetSuperSet()
		{
			return _userRepository.FindAll();
		}
	}
}
