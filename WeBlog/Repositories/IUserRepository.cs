/*
 * User lookups; UserRepository returns null when no user has the given id or email.
 */
using System;
using WeBlog.Models;

namespace WeBlog.Repositories
{
    public interface IUserRepository : IRepository<User>, IDisposable
    {
        User FindById(int id);
        User FindByEmail(string email);
    }
}
