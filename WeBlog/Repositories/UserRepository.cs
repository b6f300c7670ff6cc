using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using WeBlog.DataContext;
using WeBlog.Models;

namespace WeBlog.Repositories
{
	/// <summary>
	/// The repository for the user model.
	/// </summary>
	public class UserRepository : IUserRepository
	{
		/// <summary>
		/// Each repository owns its own context; the entities it tracks belong to this instance,
		/// and Dispose releases it.
		/// </summary>
		private readonly WeBlogContext _context;

		/// <summary>
		/// Creates a new instance of the <see cref="UserRepository">UsersRepository</see> class.
		/// </summary>
		public UserRepository()
		{
			_context = new WeBlogContext();
		}

		/// <summary>
		/// Gets all users.
		/// </summary>
		/// <returns>A <see cref="IQueryable{T}">queryable</see> collection of users.</returns>
		public IQueryable<User> FindAll()
		{
			return _context.Users;
		}

		/// <summary>
		/// Gets a user that corresponds with the specified id.
		/// </summary>
		/// <param name="id">The id of the user.</param>
		/// <returns>A user that corresponds with the specified id.</returns>
		public User FindById(int id)
		{
			// Null when no user has the id; throws if several match.
			return _context.Users.SingleOrDefault(x => x.UserId == id);
		}

		/// <summary>
		/// Gets a user that corresponds with the specified email.
		/// </summary>
		/// <param name="email">The email of the user.</param>
		/// <returns>A user that corresponds with the specified email.</returns>
		public User FindByEmail(string email)
		{
			return _context.Users.SingleOrDefault(x => x.Email == email);
		}

        public IQueryable<User> FindByRole(string roleName)
        {
            // An unknown role name throws, as FindByName uses Single.
            var role = RoleRepository.FindByName(roleName);
            return _context.Users.Where(x => x.RoleFlag == role.RoleValue);
        }


		#region IDisposable and IRepository methods
		// These are just helpers and don't really do much in this case

		public void Delete(User entity)
		{
			_context.Users.Remove(entity);
		}

		public void Add(User entity)
		{
			_context.Users.Add(entity);
		}

		public void Attach(User entity)
		{
			_context.Users.Attach(entity);
			// The Modified state makes Save write every column of the entity.
			_context.Entry(entity).State = System.Data.EntityState.Modified;
		}

		public int Save()
		{
			// Add, Delete and Attach only stage changes until this call.
			return _context.SaveChanges();
		}

		public void Dispose()
		{
			_context.Dispose();
		}

		#endregion
	}

    public static class UserRepositoryExtensions
    {
        public static System.Net.Mail.MailAddressCollection FindEmailsByRole(this IUserRepository repo, params string[] roles)
        {
            // The query is passed as IEnumerable, so each role re-runs it and filters in memory.
            var users = FindUsersInRoles(repo.FindAll(), roles);
            var collection = new System.Net.Mail.MailAddressCollection();
            users.ToList().ForEach(
                x => collection.Add(new System.Net.Mail.MailAddress(x.Email, x.FullName)));
            return collection;
        }

        public static IEnumerable<User> FindUsersInRoles(this IUserRepository repo, params string[] rolenames)
        {
            var superset = repo.FindAll().ToList();
            return FindUsersInRoles(superset, rolenames);
        }

        public static IEnumerable<User> FindUsersInRoles(IEnumerable<User> superset, params string[] rolenames)
        {
            List<User> result = new List<User>();

            foreach (var role in rolenames)
            {
                result.AddRange(superset.Where(x => x.IsInRole(role)));

            }
            // Distinct uses reference equality, as User has no Equals override, so a user in
            // several roles is kept once.
            return result.Distinct().OrderBy(x => x.LastName).ThenBy(x => x.FirstName).ToList();
        }
    }
}
