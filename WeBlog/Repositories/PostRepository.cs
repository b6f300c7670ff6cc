using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using WeBlog.DataContext;
using WeBlog.Models;
using System.Data.Entity;

namespace WeBlog.Repositories
{
    /// <summary>
    /// Exported to MEF as IPostRepository. Each instance creates its own context, so Dispose must
    /// be called to release it.
    /// </summary>
    [Export(typeof(IPostRepository))]
    public class PostRepository : IPostRepository
    {
        private readonly WeBlogContext _context;

        public PostRepository()
        {
            this._context = new WeBlogContext();
        }

        /// <summary>
        /// Finds all.
        /// </summary>
        public IQueryable<Post> FindAll()
        {
            // Returns an unexecuted query, which must be enumerated before this repository is
            // disposed.
            return this._context.Posts;
        }

        /// <summary>
        /// Finds the by slug.
        /// </summary>
        /// <param name="slug">The slug.</param>
        public Post FindBySlug(string slug)
        {
            // Returns null when no post has this slug and throws if several do, so slugs are
            // expected to be unique.
            return this._context.Posts.SingleOrDefault(x => x.Slug == slug);
        }

        /// <summary>
        /// Finds the by id.
        /// </summary>
        /// <param name="id">The id.</param>
        public Post FindById(int id)
        {
            return this._context.Posts.SingleOrDefault(x => x.PostId == id);
        }

        /// <summary>
        /// Finds the categories.
        /// </summary>
        public IOrderedQueryable<Category> FindCategories()
        {
            return this._context.Categories.OrderBy(x => x.Name);
        }

        /// <summary>
        /// Finds the tags.
        /// </summary>
        public IOrderedQueryable<Tag> FindTags()
        {
            return this._context.Tags.OrderBy(x => x.Name);
        }

        #region Save Methods
        /// <summary>
        /// Deletes the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public void Delete(Post entity)
        {
            //delete all children
            entity.Categories.Clear();
            // Clearing both join collections first removes the post's links to categories and tags
            // on Save, while the categories and tags themselves stay.
            entity.Tags.Clear();
            this._context.Posts.Remove(entity);
        }

        /// <summary>
        /// Adds the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public void Add(Post entity)
        {
            this._context.Posts.Add(entity);
        }

        /// <summary>
        /// Attaches the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public void Attach(Post entity)
        {
            this._context.Posts.Attach(entity);
            // Marks every scalar property as modified, so Save writes all columns, not only the
            // changed ones.
            this._context.Entry(entity).State = System.Data.EntityState.Modified;
        }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        public int Save()
        {
            // Nothing reaches the database until this call. It returns the number of rows written.
            return this._context.SaveChanges();
        }
        #endregion
        /// <summary>
        /// Finds all published posts marked as "Featured"
        /// </summary>
        public IOrderedQueryable<Post> FeaturedPosts()
        {
            return this._context.Posts.Where(x => x.Published == true && x.Featured == true).OrderByDescending(x => x.PublishDate);
        }

        /// <summary>
        /// Finds all posts marked as "Published"
        /// </summary>
        public IOrderedQueryable<Post> PublishedPosts()
        {
            return this._context.Posts.Where(x => x.Published == true).OrderByDescending(x => x.PublishDate);
        }

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            this._context.Dispose();
        }

        #endregion

        /// <summary>
        /// Finds the authors.
        /// </summary>
        public IEnumerable<User> FindAuthors()
        {
            // ToList runs the query immediately, so the returned list stays usable after the
            // context is disposed.
            return this._context.Users.Where(x =>
                x.RoleFlag == RoleValues.Admin ||
                x.RoleFlag == RoleValues.Editor ||
                x.RoleFlag == RoleValues.Author)
                .OrderBy(x => x.LastName).ThenBy(x => x.FirstName).ToList();
        }

        /// <summary>
        /// Finds the users.
        /// </summary>
        public IQueryable<User> FindUsers()
        {
            return this._context.Users;
        }
    }
}
