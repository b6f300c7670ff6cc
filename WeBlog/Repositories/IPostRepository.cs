/*
 * Post repository that also exposes related categories, tags and users. Its ordered queries run
 * only when enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WeBlog.Models;

namespace WeBlog.Repositories
{
    public interface IPostRepository : IRepository<Post>, IDisposable
    {
        Post FindBySlug(string slug);
        Post FindById(int id);
        IOrderedQueryable<Post> FeaturedPosts();
        /// <summary>
        /// SyndicationManager pages this query with Skip and Take.
        /// </summary>
        IOrderedQueryable<Post> PublishedPosts();
        IOrderedQueryable<Category> FindCategories();
        IOrderedQueryable<Tag> FindTags();
        IQueryable<User> FindUsers();
        IEnumerable<User> FindAuthors();
    }
}
