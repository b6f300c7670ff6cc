/*
 * Repository contract for post comments that adds only a lookup by id.
 */
using System;
using WeBlog.Models;

namespace WeBlog.Repositories
{
    public interface ICommentRepository : IRepository<PostComment>, IDisposable
    {
        PostComment FindById(int id);
    }
}
