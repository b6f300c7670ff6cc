/*
 * Generic contract for IModel entities, where Add, Delete and Attach stage changes that Save then
 * commits.
 */
using System.Linq;
using WeBlog.Models;

namespace WeBlog.Repositories
{
    public interface IRepository<T> where T : class, IModel
    {
        IQueryable<T> FindAll();
        void Delete(T entity);
        void Add(T entity);
        void Attach(T entity);
        int Save();
    }
}
