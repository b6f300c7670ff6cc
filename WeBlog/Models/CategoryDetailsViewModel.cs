/*
 * Shows one category, looked up by name, as a sorted, paged grid of its published posts. It throws
 * NotFoundException when no category has that name, which ApplicationController turns into the
 * NotFound view.
 */
using System.Linq;
using WeBlog.Repositories;

namespace WeBlog.Models {
    public class CategoryDetailsViewModel : GridModel<Post> {
        private readonly ICategoryRepository _categoryRepository;
        public Category Category { get; private set; }

        public CategoryDetailsViewModel(GridSettings settings,  ICategoryRepository categoryRepository, string name) : base(settings) {
            _categoryRepository = categoryRepository;
            this.Category = _categoryRepository.FindByName(name);
            if (this.Category == null) throw new NotFoundException();
            // This overrides any default the caller put in settings, so a request without a sort
            // column orders by PublishDate.
            Settings.DefaultSortColumn = "PublishDate";
        }

        public override IQueryable<Post> GetSuperSet() {
            return Category.Posts.Where(x => x.Published).AsQueryable();
        }
    }
}
