/*
 * Serves page widgets from a repository of stored widget rows, each with a column, a row and a
 * name that is looked up as a slug in Application.WidgetManager. Bar and View are child actions:
 * Bar lists one column's widget ids in row order and View resolves one id to the registered
 * widget's partial view. Delete, Add, Edit and SavePosition are limited to the Admin role, change
 * the stored rows and persist them with _repository.Save(). Delete and SavePosition return a
 * JsonResponse and catch exceptions into Success = false with the exception message.
 */
namespace WeBlog.Controllers
{
    using System;
    using System.Linq;
    using System.Web.Mvc;
    using Models;
    using Repositories;
    using Widgets;

    public class WidgetController : ApplicationController
    {
        private readonly IWidgetRepository _repository;

        public WidgetController(IWidgetRepository repository)
        {
            _repository = repository;
        }

        [ChildActionOnly]
        public ActionResult Bar(int column = 1)
        {
            // WidgetIds is a deferred LINQ query, so it runs when the view enumerates it. Text and
            // Value of each registered widget are both its name, the same string Add and View pass
            // to FindBySlug.
            var viewModel = new WidgetBarModel
            {
                Column = column,
                WidgetIds = _repository.FindAll().Where(x => x.Column == column).OrderBy(x => x.Row).Select(x => x.WidgetId),
                RegisteredWidgets = Application.WidgetManager.RegisteredWidgets.OrderBy(x => x.Name).Select(x => new SelectListItem { Text = x.Name, Value = x.Name })
            };
            return PartialView(viewModel);
        }

        [ChildActionOnly]
        public ActionResult View(int id)
        {
            // The id must name a stored widget whose Name matches a registered slug, since both
            // results are dereferenced without checks.
            var widget = _repository.FindById(id);
            var registeredWidget = Application.WidgetManager.FindBySlug(widget.Name);
            // A hidden title becomes null, and the view path is built from the registered name,
            // e.g. "Archive" gives "~/Widgets/Archive/View.ascx".
            var viewModel = new WidgetViewModel
            {
                Id = widget.WidgetId,
                Title = widget.ShowTitle ? widget.Title : null,
                ViewName = "~/Widgets/" + registeredWidget.Name + "/View.ascx",
                ViewData = registeredWidget.ViewModel,
                IsEditable = registeredWidget.IsEditable
            };

            return PartialView(viewModel);
        }

        [WeBlogAuthorize(Roles = "Admin")]
        public JsonResult Delete(int id)
        {
            try
            {
                var widget = _repository.FindById(id);
                _repository.Delete(widget);
                _repository.Save();
                return Json(new JsonResponse { Success = true });
            }
            catch(Exception x)
            {
                return Json(new JsonResponse { Message = x.Message, Success = false });
            }
        }

        [WeBlogAuthorize(Roles = "Admin")]
        public ActionResult Add(string slug, int column)
        {
            var registeredWidget = Application.WidgetManager.FindBySlug(slug);
            // The new widget takes the registered name as both title and name, and the column
            // comes from the request.
            var widget = new Models.Widget
            {
                Title = registeredWidget.Name,
                Name = registeredWidget.Name,
                Column = column
            };

            _repository.Add(widget);
            _repository.Save();
            return RedirectToRoute("Default", new { controller = "Post", action = "Index" });
        }

        [WeBlogAuthorize(Roles = "Admin")]
        public ActionResult Edit(int id)
        {
            var widget = _repository.FindById(id);
            return (widget == null) ? NotFound() : View(widget);
        }

        [WeBlogAuthorize(Roles = "Admin"), HttpPost]
        public ActionResult Edit(int id, FormCollection formValues)
        {
            var widget = _repository.FindById(id);
            if (widget == null)
                return NotFound();

            // UpdateModel binds the posted form values onto the tracked widget before the save.
            this.UpdateModel(widget);
            _repository.Save();
            return View(widget);
        }

        [WeBlogAuthorize(Roles = "Admin")]
        public JsonResult SavePosition(int id, int col, int row)
        {
            try
            {
                // Rows are renumbered over the widgets of col; the moved widget is put in col and
                // inserted at the requested index.
                var ids = _repository.FindAll().Where(x => x.WidgetId != id && x.Column == col).OrderBy(x => x.Row).Select(x => x.WidgetId).ToList();
                // A row greater than the count of the other widgets throws
                // ArgumentOutOfRangeException, which the catch turns into a failure response
                // before Save runs. Example: col holds 5, 7 and 9, and moving 3 to row 1 gives 5,
                // 3, 7, 9, numbered 0 to 3.
                ids.Insert(row, id);
                _repository.FindById(id).Column = col;
                var rowCount = 0;
                foreach (var widgetId in ids)
                {
                    var widget = _repository.FindById(widgetId);
                    // Only widgets whose row differs are assigned a new value.
                    if (widget.Row != rowCount)
                    {
                        widget.Row = rowCount;
                    }
                    rowCount++;
                }

                _repository.Save();
                return Json(new JsonResponse { Success = true });
            }
            catch (Exception x)
            {
                return Json(new JsonResponse { Success = false, Message = x.Message });
            }
        }
    }
}
