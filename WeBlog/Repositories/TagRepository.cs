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
    /// Exported to MEF as ITagRepository. It holds its own context, so a tag loaded here should be
    /// saved through this repository.
    /// </summary>
    [Export(typeof(ITagRepository))]
    public class TagRepository : ITagRepository
    {
        private readonly WeBlogContext _context;

        public TagRepository()
        {
            this._context = new WeBlogContext();
        }

        /// <summary>
        /// Finds all.
        /// </summary>
        public IQueryable<Tag> FindAll()
        {
            return this._context.Tags;
        }

        /// <summary>
        /// Finds the by name.
        /// </summary>
        /// <param name="name">The name.</param>
        public Tag FindByName(string name)
        {
            // Returns null when no tag has this name and throws if more than one does.
            return this._context.Tags.SingleOrDefault(x => x.Name == name);
        }

        /// <summary>
        /// Finds the by id.
        /// </summary>
        /// <param name="id">The id.</param>
        public Tag FindById(int id)
        {
            return this._context.Tags.SingleOrDefault(x => x.TagId == id);
        }

        #region Save Methods
        /// <summary>
        /// Deletes the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public void Delete(Tag entity)
        {
            //delete all children
            entity.Posts.Clear();
            // Clearing Posts first removes the post–tag links, so the posts stay in place when the
            // tag is deleted on Save.
            this._context.Tags.Remove(entity);
        }

        /// <summary>
        /// Adds the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public void Add(Tag entity)
        {
            this._context.Tags.Add(entity);
        }

        /// <summary>
        /// Attaches the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public void Attach(Tag entity)
        {
            this._context.Tags.Attach(entity);
            // Whole-entity update: Save writes every column of the tag.
            this._context.Entry(entity).State = System.Data.EntityState.Modified;
        }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        public int Save()
        {
            return this._context.SaveChanges();
        }
        #endregion

        /// <summary>
        /// Returns used tags (tags that actually have posts associated with them)
        /// </summary>
        public IOrderedQueryable<Tag> UsedTags()
        {
            // Tags without posts are excluded. The order is ascending by post count, so the
            // least-used tag comes first.
            return this._context.Tags.Where(x => x.Posts.Any()).OrderBy(x => x.Posts.Count);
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
    }
}
