/*
 * Loads a user by id through the repository and exposes that user together with the user's Posts.
 */
using System.Collections.Generic;
using WeBlog.Repositories;

namespace WeBlog.Models
{
	public class UserProfileModel
	{
		public User User { get; set; }
		public IEnumerable<Post> Posts { get; private set; }

		public UserProfileModel(IUserRepository repository, int id)
		{
			this.User = repository.FindById(id);
			Posts = this.User.Posts;
		}
	}
}
