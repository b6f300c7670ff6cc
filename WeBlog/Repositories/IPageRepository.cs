/*
 * Repository contract for pages, adding lookups by slug and by id and a list of page authors.
 */
using System;
using System.Collections.Generic;
using WeBlog.Models;

namespace WeBlog.Repositories
{
    public interface IPageRepository : IRepository<Page>, IDisposable
    {
        Page FindBySlug(string slug);
        Page FindById(int id);
        IEnumerable<User> FindAuthors();
    }
}
