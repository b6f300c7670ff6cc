/*
 * Loads a post by id or by slug and prepares a blank comment and the post's approved comments for
 * the details page. A caller then calls Update to set the comment's status, author and IP, and
 * then SaveComment, which adds it to the post and saves through the repository. Dispose disposes
 * that repository, so this model owns it once constructed.
 */
namespace WeBlog.Models
{
    using System;
    using System.Threading;
    using System.Collections.Generic;
    using System.Web;
    using Repositories;

    /// <summary>
    /// the model for viewing post details
    /// </summary>
    public class PostDetailsViewModel : IDisposable
    {
        private readonly IPostRepository _repository;

        private PostDetailsViewModel(IPostRepository repository)
        {
            _repository = repository;
        }

        public Post Post { get; private set; }

        public PostComment Comment { get; private set; }

        public IEnumerable<PostComment> ApprovedComments { get; private set; }

        public PostDetailsViewModel(IPostRepository repository, int id)
            : this(repository) 
        {
            this.Post = repository.FindById(id);
            this.Hydrate();
        }

        public PostDetailsViewModel(IPostRepository repository, string slug)
            : this(repository)
        {
            this.Post = repository.FindBySlug(slug);
            this.Hydrate();
        }

        /// <summary>
        /// Both public constructors end here, so a missing post throws NotFoundException before any
        /// comment is prepared.
        /// </summary>
        private void Hydrate()
        {
            if (this.Post == null)
                throw new NotFoundException();

            // The comment is stamped with local time when the page model is built, not when it is
            // saved.
            this.Comment = new PostComment { DateTime = DateTime.Now };
            ApprovedComments = this.Post.ApprovedComments;
        }

        public void Update(User user, HttpRequestBase request)
        {
            // Admin and Editor comments are always approved. Other comments are pending only while
            // ModerateComments is on. user must be non-null here because IsInRole is called on it
            // first.
            if (user.IsInRole("Admin") || user.IsInRole("Editor"))
                Comment.CommentStatus = CommentStatuses.Approved;
            else
                Comment.CommentStatus = (Application.Configuration.ModerateComments) ? CommentStatuses.Pending : CommentStatuses.Approved;
            
            // Authentication is read from the thread's principal rather than from user, and UserId
            // stays unset for anonymous requests.
            if (Thread.CurrentPrincipal.Identity.IsAuthenticated)
                Comment.UserId = user.UserId;

            // A null request is allowed and leaves the IP address unset.
            if (request != null)
                Comment.IpAddress = request.UserHostAddress;
        }

        public void SaveComment()
        {
            this.Post.PostComments.Add(Comment);
            _repository.Save();
        }

        public void Dispose()
        {
            _repository.Dispose();
        }
    }
}
