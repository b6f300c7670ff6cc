/*
 * Defines three grid view models whose rows come from a repository query: tags, published-post
 * search results, and pages. Each one passes its GridSettings to GridModel and then sets a default
 * sort column on that same settings object. GetSuperSet returns the full, unsorted and unpaged
 * query for the grid.
 */
using System.Linq;
using WeBlog.Repositories;

namespace WeBlog.Models
{
    public class ManageTagsViewModel : GridModel<Tag>
    {
        private readonly ITagRepository _tagRepository;

        public ManageTagsViewModel(GridSettings settings, ITagRepository tagRepository)
            : base(settings)
        {
            settings.DefaultSortColumn = "Name";
            _tagRepository = tagRepository;
        }

        public override System.Linq.IQueryable<Tag> GetSuperSet()
        {
            return _tagRepository.FindAll();
        }
    }

    public class SearchViewModel : GridModel<Post>
    {
        private IPostRepository _postRepository;

        public SearchViewModel(GridSettings settings, IPostRepository postRepository) 
            : base(settings)
        {
            _postRepository = postRepository;
            settings.DefaultSortColumn = "Title";
        }

        public string Query { get; set; }

        public override IQueryable<Post> GetSuperSet()
        {
            // Query is read when GetSuperSet runs, so it must be set after construction; a post
            // matches when its title or its content contains the query text.
            return _postRepository.PublishedPosts().Where(x => x.Title.Contains(Query) || x.Content.Contains(Query)); ;
        }
    }

    public class PageListViewModel : GridModel<Page>
    {
        private IPageRepository _pageRepository;

        public PageListViewModel(GridSettings settings, IPageRepository pageRepository)
            : base(settings)
        {
            settings.DefaultSortColumn = "Title";
            _pageRepository = pageRepository;
        }

        public override IQueryable<Page> GetSuperSet()
        {
            return _pageRepository.FindAll();
        }
    }
}
