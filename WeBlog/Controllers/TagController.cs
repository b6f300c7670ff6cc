/*
 * Handles administering and browsing tags through a repository passed in at construction. Manage
 * and Details build a view model from grid settings and the repository, bind request values onto
 * it and render a view. Delete, Create and Edit change tags and then commit them with the
 * repository's Save. Create and Edit report the outcome as JSON. TagSuggestion returns matching
 * tag names as a JSON array.
 */
using System;
using System.Collections;
using System.Web.Mvc;
using System.Xml.Linq;
using WeBlog.Models;
using WeBlog.Repositories;

namespace WeBlog.Controllers
{
    public class TagController : ApplicationController
    {
        /// <summary>
        /// Every action reads, changes and saves tags through this one repository.
        /// </summary>
        private readonly ITagRepository _repository;

        public TagController(ITagRepository repository)
        {
            _repository = repository;
        }

        #region Managing Tags

        [WeBlogAuthorize("Admin", "Author", "Editor"), Authorize]
        public ActionResult Manage(GridSettings settings)
        {
            var viewModel = new ManageTagsViewModel(settings, _repository);
            // Request values are bound onto the view model after it is built; UpdateModel throws
            // if the bound model fails validation.
            UpdateModel(viewModel);

            return View(viewModel);
        }

        [HttpPost]
        [WeBlogAuthorize("Admin", "Author", "Editor")]
        public ActionResult Delete(int[] tagIds)
        {
            // When no tagIds are posted the array is null, so the loop runs over an empty array
            // and Save still runs before the redirect.
            foreach (var id in tagIds ?? new int[0])
            {
                var tag = _repository.FindById(id);

                // Ids that match no tag are skipped without an error.
                if (tag != null)
                {
                    // Remove relations
                    foreach (var post in tag.Posts)
                    {
                        post.Tags.Remove(tag);
                    }

                    _repository.Delete(tag);
                }
            }

            // One save covers every deletion in the batch.
            _repository.Save();

            // Redirecting after the POST sends the browser back to the tag list instead of leaving
            // it on the delete request.
            return RedirectToAction("Manage");
        }
        #endregion

        public ActionResult Details(GridSettings settings, string name)
        {
            var viewModel = new TagViewModel(_repository, settings, name);
            UpdateModel(viewModel);

            return View(viewModel);
        }

        [HttpPost, WeBlogAuthorize("Admin", "Author", "Editor")]
        public JsonResult Create(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                return Json(new JsonResponse { Success = false, Message = "Name is required" });
            
            try
            {
                // First we need to make sure it doesn't already exist
                var exists = _repository.FindByName(name) != null;
                // If the name is already used, a failure message quoting it is returned and
                // nothing is added.
                if (exists)
                    return Json(new JsonResponse { Success = false, Message = string.Format("A tag with the name \"{0}\" already exists.", name) });

                var tag = new Tag { Name = name };
                _repository.Add(tag);
                _repository.Save();

                return Json(new JsonResponse { Success = true });
            }
            catch (Exception ex)
            {
                // Any exception from the lookup, Add or Save becomes a failed JSON response
                // carrying the exception's message.
                return Json(new JsonResponse { Success = false, Message = ex.Message });
            }
        }

        [HttpPost, WeBlogAuthorize("Admin", "Author", "Editor")]
        public ActionResult Edit(int id, string name)
        {
            // A blank name is rejected before any lookup, so the tag keeps its old name.
            if (string.IsNullOrWhiteSpace(name))
                return Json(new JsonResponse { Success = false, Message = Resources.Strings.Required });

            try
            {
                var tag = _repository.FindById(id);
                tag.Name = name;
                // Save commits the new name on the tag that was fetched; any exception here is
                // returned as a failed JSON message.
                _repository.Save();
                return Json(new JsonResponse { Success = true });
            }
            catch (Exception ex)
            {
                return Json(new JsonResponse { Success = false, Message = ex.Message });
            }
        }

        /// <summary>
        /// Every tag is loaded and filtered in memory, matching names that start with the typed
        /// text regardless of case. GET is allowed so autocomplete can call it.
        /// </summary>
        public JsonResult TagSuggestion(string tag)
        {
            var names = new ArrayList();
            // For example, typing "as" matches "ASP.NET" and "Async" but not "Class".
            foreach (var existingTag in _repository.FindAll())
                if (existingTag.Name.StartsWith(tag, StringComparison.InvariantCultureIgnoreCase))
                    names.Add(existingTag.Name);

            return Json(names, JsonRequestBehavior.AllowGet);
        }
    }
}
