/*
 * Serves the admin area: a dashboard for the Admin, Editor and Author roles, a slug helper, and a
 * settings page for Admin only. The settings form is built from the injected site configuration,
 * then bound, validated and saved, and finally pushed into the running application's
 * configuration.
 */
using System;
using System.Web;
using System.Web.Mvc;
using WeBlog.Models;

namespace WeBlog.Controllers
{
    [Authorize]
    public class AdminController : ApplicationController
    {
        private readonly ISiteConfiguration _configuration;

        public AdminController(ISiteConfiguration configuration)
        {
            _configuration = configuration;
        }

        [WeBlogAuthorize("Admin", "Editor", "Author")]
        public ActionResult Index()
        {
           return View();
        }

        /// <summary>
        /// Has no role attribute of its own, so any user who passes the class-level Authorize can
        /// call it; it returns the title passed through Utils.RemoveIllegalCharacters, the same
        /// helper PageController uses for blank slugs.
        /// </summary>
        public string ExtractSlug(string title)
        {
            return Utils.RemoveIllegalCharacters(title);
        }

        [WeBlogAuthorize("Admin")]
        public ActionResult Settings()
        {
            var viewModel = new SettingsViewModel(_configuration);
            
            return View(viewModel);
        }

        [WeBlogAuthorize("Admin"), HttpPost, ValidateInput(false)]
        public ActionResult Settings(FormCollection form)
        {
            var viewModel = new SettingsViewModel(_configuration);

            // Bind the posted settings
            TryUpdateModel(viewModel.Settings, "Settings");
            // Invalid input re-renders the same view model, so ModelState carries the binding
            // errors to the form.
            if (!ModelState.IsValid)
                return View(viewModel);

            // Otherwise save settings
            viewModel.Settings.Save();

            // Take care of the running instance
            Application.Configuration.Refresh();

            // Prepare for next view view
            TempData.SetStatusMessage(Resources.Strings.Settings_SavedSuccessfully, StatusMessageType.Success, StatusMessageFormat.BoldCenter);
            return View(viewModel);
        }
    }
}
