using System.Linq;
using WeBlog.DataContext;
using WeBlog.Models;

namespace WeBlog.Repositories
{
    /// <summary>
    /// Each repository creates its own WeBlogContext, so entities loaded here are tracked only by
    /// this instance; pass them back to this repository, not to another one.
    /// </summary>
    public class CommentRepository : ICommentRepository
    {
        private readonly WeBlogContext _context;

        public CommentRepository()
        {
            _context = new WeBlogContext();
        }

        #region IRepository Members

        /// <summary>
        /// Find all comment (IQueryable).
        /// </summary>
        /// <returns></returns>
        public IQueryable<PostComment> FindAll()
        {
            // Returns the DbSet itself, so the query runs only when enumerated and must be
            // enumerated before Dispose.
            return _context.PostComments;
        }

        /// <summary>
        /// Find a comment by its Id.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public PostComment FindById(int id)
        {
            // Returns null when no comment has this id.
            return _context.PostComments.SingleOrDefault(x => x.PostCommentId == id);
        }

        /// <summary>
        /// Delete a comment.
        /// </summary>
        /// <param name="entity"></param>
        public void Delete(PostComment entity)
        {
            // Remove needs an entity this context already tracks, such as one from FindById;
            // nothing is deleted until Save.
            _context.PostComments.Remove(entity);
        }

        /// <summary>
        /// Add a comment.
        /// </summary>
        /// <param name="entity"></param>
        public void Add(PostComment entity)
        {            
            _context.PostComments.Add(entity);
        }

        /// <summary>
        /// Attach a comment.
        /// </summary>
        /// <param name="entity"></param>
        public void Attach(PostComment entity)
        {
            _context.PostComments.Attach(entity);
            // Marking the entity Modified makes SaveChanges write every column, not just the
            // changed ones.
            _context.Entry(entity).State = System.Data.EntityState.Modified;
        }

        /// <summary>
        /// Save all pending comments.
        /// </summary>
        /// <returns></returns>
        public int Save()
        {
            return _context.SaveChanges();
        }

        #endregion


        /// <summary>
        /// Dipose managed resources.
        /// </summary>
        public void Dispose()
        {
            _context.Dispose();
        }
    }
}
