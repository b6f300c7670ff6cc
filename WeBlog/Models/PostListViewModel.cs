/*
 * Grid model listing published posts, newest first by default: the constructor sets PublishDate
 * descending on the settings, and the source set comes from the repository's published posts.
 */
using System.Linq;
using WeBlog.Repositories;

namespace WeBlog.Models
{

    public class PostListViewModel : GridModel<Post>
    {
        readonly IPostRepository _postRepository;
        public PostListViewModel(GridSettings settings, IPostRepository postRepository)
            : base(settings)
        {
            settings.DefaultSortColumn = "PublishDate";
            settings.Direction = MvcContrib.Sorting.SortDirection.Descending;
            _postRepository = postRepository;
        }

        public override IQueryable<Post> GetSuperSet()
        {
            return _postRepository.PublishedPosts();
        }
    }
}
