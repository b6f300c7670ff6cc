using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using WeBlog.DataContext;
using WeBlog.Models;

namespace WeBlog.Repositories
{
    /// <summary>
    /// Maps blog post categories to the database using EntityFramework/SQL Server.
    /// </summary>
    [Export(typeof(ICategoryRepository))]
    public class CategoryRepository : ICategoryRepository
    {
        private readonly WeBlogContext _context;


        public CategoryRepository()
        {
            _context = new WeBlogContext();
        }

        #region IRepository Members

        /// <summary>
        /// Find all categories.
        /// </summary>
        /// <returns></returns>
        public IQueryable<Category> FindAll()
        {
            return _context.Categories;
        }

        /// <summary>
        /// Find a single category by the given name.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public Category FindByName(string name)
        {
            // Throws if more than one category has this name and returns null if none do.
            return _context.Categories.SingleOrDefault(x => x.Name == name);
        }

        /// <summary>
        /// Find a single category by the given id.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Category FindById(int id)
        {
            return _context.Categories.SingleOrDefault(x => x.CategoryId == id);
        }

        /// <summary>
        /// Delete a category.
        /// </summary>
        /// <param name="entity"></param>
        public void Delete(Category entity)
        {
            // Clearing Posts removes the post-category links, so SaveChanges deletes those link
            // rows together with the category.
            entity.Posts.Clear(); // Disconnect from all posts.

            _context.Categories.Remove(entity);
        }

        /// <summary>
        /// Add a category.
        /// </summary>
        /// <param name="entity"></param>
        public void Add(Category entity)
        {
            _context.Categories.Add(entity);
        }

        /// <summary>
        /// Attach a category.
        /// </summary>
        /// <param name="entity"></param>
        public void Attach(Category entity)
        {
            _context.Categories.Attach(entity);
            // Marks every column as changed, so the entity's current values overwrite the stored
            // row on Save.
            _context.Entry(entity).State = System.Data.EntityState.Modified;
        }

        /// <summary>
        /// Save a category.
        /// </summary>
        /// <returns></returns>
        public int Save()
        {
            return _context.SaveChanges();
        }

        #endregion


        #region ICategoryRepository Members

       
        /// <summary>
        /// Get only the categories that are currently being used.
        /// </summary>
        /// <returns></returns>
        public IOrderedQueryable<Category> UsedCategories()
        {
            // Deferred query: categories with at least one post, fewest posts first; enumerate it
            // before Dispose.
            return _context.Categories
                            .Where(x => x.Posts.Any())
                            .OrderBy(x => x.Posts.Count);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Dipose managed resources.
        /// </summary>
        public void Dispose()
        {            
            _context.Dispose();
        }

        #endregion
    }
}
