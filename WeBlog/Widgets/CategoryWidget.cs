/*
 * Widget exported to MEF as IWidget, which gets its category repository through the importing
 * constructor. It cannot be edited and offers the used categories as its view model.
 */
using System.ComponentModel.Composition;
using WeBlog.Repositories;

namespace WeBlog.Widgets
{
    [Export(typeof(IWidget))]
    public class CategoryWidget : IWidget
    {
        private readonly ICategoryRepository _categoryRepository;

        [ImportingConstructor]
        public CategoryWidget(ICategoryRepository categoryRepository)
        {
            _categoryRepository = categoryRepository;
        }

        public string Name
        {
            get { return "Categories"; }
        }

        public bool IsEditable
        {
            get { return false; }
        }


        public object ViewModel
        {
            // Calls the repository on every read, so each caller gets a newly built query.
            get { return _categoryRepository.UsedCategories(); }
        }
    }
}
