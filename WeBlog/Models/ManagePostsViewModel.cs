/*
 * Lists posts for the management screen as a paged grid, 25 per page by default. The list can be
 * filtered by a free-text Query, an optional AuthorId and the current user's roles. The
 * constructor also fills the author drop-down: admins and editors get every author with at least
 * one post, and other users get only themselves, preselected.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using WeBlog.Repositories;

namespace WeBlog.Models {
    public class ManagePostsViewModel : GridModel<Post> {
        private readonly IPostRepository _postRepository;
        private readonly User _currentUser;

        public string Query { get; set; }
        public IEnumerable<SelectListItem> Authors { get; set; }
        public int? AuthorId { get; set; }

        public ManagePostsViewModel(GridSettings settings, IPostRepository postRepository, User user) : base(settings) {
            _postRepository = postRepository;
            _currentUser = user;
            // These write to the same settings object the base constructor just stored, so
            // Settings sees the changes.
            settings.DefaultPageSize = 25;
            settings.DefaultSortColumn = "PublishDate";
            if (user.IsInRole("Admin") || user.IsInRole("Editor")) {
                // ToList runs the author query before the projection, so the ToString calls happen
                // in memory.
                Authors = _postRepository
                    .FindAuthors()
                    .Where(x => x.Posts.Any())
                    .ToList().Select(x => new SelectListItem {Text = x.FullName, Value = x.UserId.ToString()});
            }
            else {
                Authors = new List<SelectListItem> {
                                                       new SelectListItem {
                                                                              Text = user.FullName,
                                                                              Value = user.UserId.ToString(),
                                                                              Selected = true
                                                                          }
                                                   };
            }
        }

        public override IQueryable<Post> GetSuperSet() {            
            var query = _postRepository.FindAll();
                        
            // The text is matched against title, content and the author's first and last names.
            if (!string.IsNullOrWhiteSpace(Query)) {
                query = query.Where(x => x.Title.Contains(Query) || x.Content.Contains(Query) || x.Author.FirstName.Contains(Query) || x.Author.LastName.Contains(Query));
            }                       
            // Users in the Subscriber or Author role only get posts whose AuthorId is their own
            // UserId, whatever Query or AuthorId hold.
            if (_currentUser.IsInRole("Subscriber") || _currentUser.IsInRole("Author")) {
                query = query.Where(x => x.AuthorId == _currentUser.UserId);
            }
            if (AuthorId.HasValue) query = query.Where(x => x.Author.UserId == AuthorId);
                        
            // Data applies its own OrderBy with the grid's sort column, which replaces this
            // ordering.
            return query.OrderByDescending(x => x.PublishDate);
        }        
    }
}
