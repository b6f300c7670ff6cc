/*
 * A non-editable widget named "Tags", exported for MEF. The container builds it with an
 * ITagRepository, and each read of ViewModel queries the repository's used tags again, so nothing
 * is cached.
 */
using System.ComponentModel.Composition;
using System.Linq;
using WeBlog.Models;
using WeBlog.Repositories;

namespace WeBlog.Widgets
{
    [Export(typeof(IWidget))]
    public class TagWidget : IWidget
    {
        private readonly ITagRepository _tagRepository;

        /// <summary>
        /// The container must be able to supply an ITagRepository export, or composition of this
        /// widget fails.
        /// </summary>
        [ImportingConstructor]
        public TagWidget(ITagRepository tagRepository)
        {
            _tagRepository = tagRepository;
        }

        public string Name
        {
            get { return "Tags"; }
        }

        public bool IsEditable
        {
            get { return false; }
        }

        public object ViewModel
        {
            get { return _tagRepository.UsedTags().AsEnumerable<Tag>(); }
        }
    }
}
