/*
 * Shows one category's posts in a grid. The view model is built from the grid settings, the
 * repository and the category name, and UpdateModel then binds posted values onto it, throwing if
 * binding fails.
 */
using System.Web.Mvc;
using WeBlog.Models;
using WeBlog.Repositories;

namespace WeBlog.Controllers
{
    public class CategoryController : ApplicationController
    {
        private readonly ICategoryRepository _repository;

        public CategoryController(ICategoryRepository repository)
        {
            _repository = repository;
        }

        public ActionResult Details(GridSettings settings, string name)
        {
            var viewModel = new CategoryDetailsViewModel(settings, _repository, name);
            UpdateModel(viewModel);

            return View(viewModel);
        }
    }
}
