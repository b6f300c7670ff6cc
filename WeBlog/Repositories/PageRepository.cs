using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using WeBlog.DataContext;
using WeBlog.Models;

namespace WeBlog.Repositories
{
    /// <summary>
    /// Maps Pages to the database using EntityFramework/SQL Server.
    /// </summary>
    [Export(typeof(IPageRepository))]
    public class PageRepository : IPageRepository
    {
        private readonly WeBlogContext _context;

        public PageRepository()
        {
            _context = new WeBlogContext();
        }

        #region IRepository

        /// <summary>
        /// Find all pages.
        /// </summary>
        /// <returns></returns>
        public IQueryable<Page> FindAll()
        {
            return _context.Pages;
        }

        /// <summary>
        /// Deletes a page.
        /// </summary>
        /// <param name="entity"></param>
        public void Delete(Page entity)
        {
            // Nothing is deleted until Save; the entity must be tracked by this context.
            _context.Pages.Remove(entity);
        }

        /// <summary>
        /// Adds a page.
        /// </summary>
        /// <param name="entity"></param>
        public void Add(Page entity)
        {
            _context.Pages.Add(entity);
        }

        /// <summary>
        /// Attaches a page.
        /// </summary>
        /// <param name="entity"></param>
        public void Attach(Page entity)
        {
            // Attach puts the entity in the Unchanged state, so the state must be set to Modified
            // or SaveChanges writes nothing.
            _context.Pages.Attach(entity);
            _context.Entry(entity).State = System.Data.EntityState.Modified;
        }

        /// <summary>
        /// Saves changes.
        /// </summary>
        /// <returns></returns>
        public int Save()
        {
            return _context.SaveChanges();
        }

        #endregion

        /// <summary>
        /// Find all admin/editor authos.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<User> FindAuthors()
        {
            // Uses exact equality on RoleFlag, so only users whose value is exactly Admin or
            // exactly Editor match.
            return _context.Users
                               .Where(x => x.RoleFlag == RoleValues.Admin
                                   || x.RoleFlag == RoleValues.Editor)
                               .OrderBy(x => x.LastName)
                               .ThenBy(x => x.FirstName)
                               .ToList();
        }

        /// <summary>
        /// Finds a Page by its Slug.
        /// </summary>
        /// <param name="slug"></param>
        /// <returns></returns>
        public Page FindBySlug(string slug)
        {
            // SingleOrDefault throws if two pages share a slug and returns null if none match.
            return _context.Pages.SingleOrDefault(x => x.Slug == slug);
        }

        /// <summary>
        /// Find a Page by its Id.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Page FindById(int id)
        {
            return _context.Pages.SingleOrDefault(x => x.PageId == id);
        }

        /// <summary>
        /// Dispose the DbContext.
        /// </summary>
        public void Dispose()
        {
            _context.Dispose();
        }
    }
}
