using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using WeBlog.Repositories;

namespace WeBlog.Models
{
    /// <summary>
    /// The post form: the post, the authors it may be given to and the categories to pick from.
    /// </summary>
    public class PostFormViewModel
    {
        public Post Post { get; set; }
        public IEnumerable<SelectListItem> Authors { get; private set; }
        public IEnumerable<Category> Categories { get; private set; }

        public PostFormViewModel(IPostRepository postRepository, User user)
        {
            this.Post = new Post
            {
                AuthorId = user.UserId,
                PublishDate = DateTime.Now,
                AreCommentsEnabled = true,
                Tags = new List<Tag>(),
                Categories = new List<Category>()
            };

            // Admins and editors may write under any author's name; others only under their own.
            var authors = (user.IsInRole("Admin") || user.IsInRole("Editor")) ? postRepository.FindAuthors() : new[] { user };
            this.Authors = authors.Select(x => new SelectListItem { Text = x.FullName, Value = x.UserId.ToString(), Selected = x.UserId == this.Post.AuthorId });
            this.Categories = postRepository.FindCategories().ToList();
        }

        public PostFormViewModel(IPostRepository postRepository, User user, int id)
            : this(postRepository, user)
        {
            this.Post = postRepository.FindById(id);
            if (this.Post == null)
                throw new NotFoundException();
        }
    }
}
