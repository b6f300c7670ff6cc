/*
 * Serves the contact form, post search, and file upload and download for the blog. Contact mail
 * goes through the email service with a copy to every Admin-role user. Uploads are sorted by
 * FileManager into an Images or Files directory and answered with JSON holding markup for the
 * saved file. GetImage and GetFile read back from those same directories, and both pass the
 * requested name through ResolvePath, so a request can only reach files under the matching
 * directory.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using WeBlog.Helpers;
using WeBlog.Models;
using WeBlog.Repositories;
using WeBlog.Services;

namespace WeBlog.Controllers
{
	public class HomeController : ApplicationController
	{

		private readonly IPostRepository _postRepository;
		private readonly IEmailService _emailService;

		public HomeController(IPostRepository postRepository, IEmailService emailService)
		{
			this._postRepository = postRepository;
			this._emailService = emailService;
		}

		public ActionResult Contact()
		{
			var viewModel = new ContactViewModel();
			return View(viewModel);
		}

		[HttpPost]
		public ActionResult Contact(ContactViewModel contact)
		{
			if (ModelState.IsValid)
			{
				// retrieve administrators to send them a copy
				var users = _postRepository.FindUsers()
					.Where(x => x.RoleFlag == RoleValues.Admin)
					.Select(x => x.Email)
					.ToArray();

				// The prefix and subject are joined with a space, and Trim drops that leading
				// space when the prefix is empty.
				string title = string.Format("{0} {1}", Application.Configuration.CommentEmailSubjectPrefix, contact.Subject);
				_emailService.SendContactMail(contact.Email, contact.FullName, title.Trim(), contact.Message, users);
				TempData.SetStatusMessage(Resources.Strings.Contact_EmailSentSucessfully, StatusMessageType.Success, StatusMessageFormat.BoldCenter);
				// Redirecting after the send lets the TempData status message show on the next
				// page and keeps a browser refresh from posting the form again.
				return RedirectToRoute("Default");
			}
			return View(contact);
		}

		public ActionResult Search(string query, GridSettings settings)
		{
			var searchResults = new SearchViewModel(settings, _postRepository);
			searchResults.Query = query;
			return View(searchResults);
		}

		/// <summary>
		/// Returns a JSON string rather than a JsonResult. Only the first posted file is handled,
		/// and any failure, including a request with no file, comes back as Success false with the
		/// exception message.
		/// </summary>
		[HttpPost, WeBlogAuthorize("Admin", "Author", "Editor")]
		public string Upload()
		{
			var serializer = new JavaScriptSerializer();
			try
			{
				HttpFileCollectionBase uploadedFiles = HttpContext.Request.Files;
				var fileInfo = new FileInfo(uploadedFiles[0].FileName);
				bool isImage = FileManager.IsImage(fileInfo);

				// retrieve correspondant directory
				var destDir = isImage ? FileManager.GetDirectory("Images") : FileManager.GetDirectory("Files");
				// The file is written under the name GetUniqueFile returns, and the markup is
				// built from that saved file.
				var destFile = FileManager.GetUniqueFile(destDir, fileInfo);

				// save file to disk
				uploadedFiles[0].SaveAs(destFile.FullName);

				// format response
				string markup = "";
				if (isImage) markup = FileManager.GetImageMarkup(destFile);
				else markup = FileManager.GetFileMarkup(destFile);

				return serializer.Serialize(new JsonResponse
				{
					Success = true,
					Result = markup
				});
			}
			catch (Exception ex)
			{
				return serializer.Serialize(new JsonResponse
				{
					Success = false,
					Result = "",
					Message = ex.Message,
				});
			}
		}

		public FileResult GetImage(string id)
		{
			var destDir = FileManager.GetDirectory("Images");
			string path = ResolvePath(destDir.FullName, id);

			var fs = new FileStream(path, FileMode.Open);

			string contentType = FileManager.GetContentType(path);
			return new FileStreamResult(fs, contentType);
		}

		/// <summary>
		/// Responses are cached for 600 seconds, with one cache entry per id value.
		/// </summary>
		[OutputCache(Duration = 600, VaryByParam = "id")]
		public FileResult GetFile(string id)
		{
			var destDir = FileManager.GetDirectory("Files");
			string path = ResolvePath(destDir.FullName, id);

			string contentType = FileManager.GetContentType(path);
			return File(path, contentType);
		}

		/// <summary>
		/// Turns a requested name into a full path inside baseDir or throws a 404. The root gets
		/// exactly one trailing separator, so a sibling such as Images2 cannot pass the prefix test
		/// for Images. With root D:\blog\Images\, the name ..\web.config resolves to
		/// D:\blog\web.config and is rejected. An absolute name, which Path.Combine returns
		/// unchanged, fails the same test.
		/// </summary>
		private static string ResolvePath(string baseDir, string name)
		{
			string root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string path = Path.GetFullPath(Path.Combine(root, name));
			if (!path.StartsWith(root, StringComparison.OrdinalIgnoreCase))
			{
				throw new HttpException(404, "Not Found");
			}
			return path;
		}
	}
}
