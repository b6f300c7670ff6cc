/*
 * Tag repository adding lookups by name and by id, plus an ordered query of used tags.
 */
using System;
using System.Linq;
using WeBlog.Models;

namespace WeBlog.Repositories
{
    public interface ITagRepository : IRepository<Tag>, IDisposable
    {
        Tag FindByName(string name);
        Tag FindById(int id);
        IOrderedQueryable<Tag> UsedTags();
    }
}
