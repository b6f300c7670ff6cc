/*
 * Manages static pages through an Admin-only grid, create and edit forms, a JSON delete, and a
 * public Details action reached by slug. Each form action builds a PageFormViewModel from the page
 * and user repositories and the current user. Posts write through IPageRepository and put a
 * success message in TempData for the next render. Create and Edit both stamp LastModified before
 * checking validity.
 */
using System;
using System.Web.Mvc;

using WeBlog.Models;
using WeBlog.Repositories;
using WeBlog.Resources;

namespace WeBlog.Controllers
{
    public class PageController : ApplicationController
    {
        private readonly IPageRepository _pageRepository;
        private readonly IUserRepository _userRepository;

        public PageController(IPageRepository pageRepository, IUserRepository userRepository)
        {
            _pageRepository = pageRepository;
            _userRepository = userRepository;
        }

        #region Create/Edit/Delete

        [WeBlogAuthorize("Admin")]
        public ActionResult Manage(GridSettings settings)
        {
            var viewModel = new PageListViewModel(settings, _pageRepository);
            TryUpdateModel(viewModel);

            return View(viewModel);
        }

        [WeBlogAuthorize("Admin")]
        [HttpGet]
        public ActionResult Create()
        {
            var viewModel = new PageFormViewModel(_pageRepository, _userRepository, CurrentUser);
            return View(viewModel);
        }

        /// <summary>
        /// Has no role attribute, so this is the public view; the slug comes from the Pages/{slug}
        /// route.
        /// </summary>
        public ActionResult Details(string slug)
        {
            var viewModel = new PageFormViewModel(_pageRepository, _userRepository, slug, CurrentUser);
            return View(viewModel);
        }

        [WeBlogAuthorize("Admin")]
        [HttpPost, ValidateInput(false)]
        public ActionResult Create(Page page)
        {
            page.LastModified = DateTime.Now;
            // A blank or whitespace-only slug is derived from the title, so a page posted without
            // a slug still gets one.
            if (string.IsNullOrWhiteSpace(page.Slug))
                page.Slug = Utils.RemoveIllegalCharacters(page.Title);

            if (ModelState.IsValid)
            {
                _pageRepository.Add(page);
                _pageRepository.Save();

                TempData.SetStatusMessage(Strings.Page_SavedSuccessfully, StatusMessageType.Success, StatusMessageFormat.BoldCenter);
                // Redirects to Edit using the PageId read after Save, so a browser refresh does
                // not post the form again; the TempData message survives the redirect.
                return RedirectToAction("Edit", new { id = page.PageId });
            }

            // Create view model
            var viewModel = new PageFormViewModel(_pageRepository, _userRepository, CurrentUser)
            {
                Page = page
            };

            // Invalid input re-renders the form with the posted page, so the user's entries and
            // the ModelState errors are shown.
            return View(viewModel);
        }

        [WeBlogAuthorize("Admin")]
        public ActionResult Edit(int id)
        {
            var viewModel = new PageFormViewModel(_pageRepository, _userRepository, id, CurrentUser);
            return View(viewModel);
        }

        [WeBlogAuthorize("Admin"), HttpPost, ValidateInput(false)]
        public ActionResult Edit(Page page)
        {
            // The posted page is attached before anything else, even when validation later fails,
            // but Save is only called when ModelState is valid.
            _pageRepository.Attach(page);
            page.LastModified = DateTime.Now;

            if (ModelState.IsValid)
            {
                _pageRepository.Save();
                
                TempData.SetStatusMessage(Strings.Page_SavedSuccessfully, StatusMessageType.Success, StatusMessageFormat.BoldCenter);
            }

            var viewModel = new PageFormViewModel(_pageRepository, _userRepository, CurrentUser) { Page = page };
            // Edit re-renders the form instead of redirecting, whether or not the save happened.
            return View(viewModel);
        }

        [WeBlogAuthorize("Admin"), HttpPost]
        public JsonResult Delete(int id)
        {
            try
            {
                var page = _pageRepository.FindById(id);
                // An unknown id deletes nothing and still reports Success true.
                if (page != null)
                {
                    _pageRepository.Delete(page);
                    _pageRepository.Save();
                }

                return Json(new JsonResponse { Success = true, Message = string.Empty });
            }
            catch (Exception e)
            {
                return Json(new JsonResponse { Message = e.Message, Success = false });
            }
        }

        #endregion
    }
}
