/*
 * Category repository adding lookups by name and id, plus the ordered used-category query that
 * CategoryWidget shows.
 */
using System;
using System.Linq;
using WeBlog.Models;

namespace WeBlog.Repositories
{
    public interface ICategoryRepository : IRepository<Category>, IDisposable
    {
        Category FindByName(string name);
        Category FindById(int id);
        IOrderedQueryable<Category> UsedCategories();
    }
}
