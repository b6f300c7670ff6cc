/*
 * Widget exported to MEF as IWidget, which gets its post repository through the importing
 * constructor. It cannot be edited and offers the featured posts as its view model.
 */
using System.ComponentModel.Composition;
using WeBlog.Repositories;

namespace WeBlog.Widgets
{
    [Export(typeof(IWidget))]
    public class FeaturedPostsWidget : IWidget
    {
        private readonly IPostRepository _postRepository;

        [ImportingConstructor]
        public FeaturedPostsWidget(IPostRepository postRepository)
        {
            _postRepository = postRepository;
        }

        public string Name
        {
            get { return "FeaturedPosts"; }
        }

        public bool IsEditable
        {
            get { return false; }
        }


        public object ViewModel
        {
            // Calls the repository on every read, so each caller gets a newly built query.
            get { return _postRepository.FeaturedPosts(); }
        }
    }
}
