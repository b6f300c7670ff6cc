/*
 * Drives the post pages: public listing and details, author management, create and edit, and the
 * Ajax delete, rating and flag actions. Each action works through the shared post repository:
 * entities are loaded, changed in memory and persisted when Save is called, so recording a visit
 * or a rating ends with its own Save. Create and Edit check permissions through the principal's
 * security extensions and rebuild tags and categories from the form before validating. After a
 * successful save they mail Admins and Editors when the post is published. Successful form posts
 * redirect with a TempData status message, while Ajax actions answer with JsonResponse objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using MvcContrib;
using WeBlog.Helpers;
using WeBlog.Models;
using WeBlog.Repositories;
using WeBlog.Resources;
using WeBlog.Services;

namespace WeBlog.Controllers
{
	public class PostController : ApplicationController
	{
		private readonly IPostRepository _postRepository;
		private readonly IEmailService _emailService;

		public PostController(IPostRepository postRepository, IEmailService emailService)
		{
			this._postRepository = postRepository;
			this._emailService = emailService;
		}

		public ActionResult Index(GridSettings settings)
		{
			var posts = new PostListViewModel(settings, _postRepository);
            // UpdateModel throws when binding fails, whereas Manage uses TryUpdateModel and
            // renders the view regardless.
            UpdateModel(posts);
            return View(posts);
		}

		[Authorize]
		public ActionResult Manage(GridSettings settings)
		{
			var posts = new ManagePostsViewModel(settings, _postRepository, CurrentUser);
            TryUpdateModel(posts);
            return View(posts);
		}

		/// <summary>
		/// Runs after each successful save in Create and Edit, so every save of a published post,
		/// not only its first publication, mails all Admin and Editor addresses.
		/// </summary>
		private void ProcessPostNotifications(Post post)
		{
			if (post.Published)
			{
				var users = _postRepository.FindUsers()
					.Where(x => x.RoleFlag == RoleValues.Admin || x.RoleFlag == RoleValues.Editor)
					.Select(x => x.Email)
					.ToArray();
				
				_emailService.SendPostPublished(post, users);
			}
		}

		public ActionResult Details(string slug)
		{
			var viewModel = new PostDetailsViewModel(_postRepository, slug);

			// track statistics
			if (Application.Configuration.TrackPostVisits)
			{
				// The visit is saved before the view renders, so each page view, including repeat
				// views by the same visitor, adds one PostVisit.
				SaveVisit(viewModel.Post);
			}

			return View(viewModel);
		}

		public ActionResult Permalink(int id)
		{
			var post = _postRepository.FindById(id);
			// Maps a numeric id to the slug URL; an unknown id gives NotFound instead of a
			// redirect.
			return post == null ? NotFound() : RedirectToAction("Details", new {slug = post.Slug});
		}

		// used to capture the post and save the comment
		[HttpPost]
		public ActionResult Details(int id, FormCollection form)
		{
			var viewModel = new PostDetailsViewModel(_postRepository, id);
			// Only form fields prefixed with Comment are bound onto the comment. Update then
			// applies the current user and request to the model before ModelState is checked.
			TryUpdateModel(viewModel.Comment, "Comment");
			viewModel.Update(CurrentUser, Request);

			if (ModelState.IsValid)
			{
				viewModel.SaveComment();

				// The message follows the status the saved comment ended with: Approved shows the
				// submitted text, and any other status shows the pending-moderation text.
				TempData.SetStatusMessage(viewModel.Comment.CommentStatus == CommentStatuses.Approved ? Strings.Comment_Submitted : Strings.Comment_PendingModeration, StatusMessageType.Success, StatusMessageFormat.BoldCenter);
				return RedirectToAction("Details", "Post", new { slug = viewModel.Post.Slug });
			}

			return View(viewModel);
		}

		private void SaveVisit(Post post)
		{
			var visit = new PostVisit
			{
				DateTime = DateTime.Now
			};

			// When Request is null the visit is stored with only its timestamp. VisitorId is set
			// only for an authenticated request with a known CurrentUser.
			if (Request != null)
			{
				visit.IpAddress = Request.UserHostAddress;

				if (Request.IsAuthenticated && CurrentUser != null)
				{
					visit.VisitorId = CurrentUser.UserId;
				}
			}

			post.PostVisits.Add(visit);
			_postRepository.Save();
		}

		[HttpGet, Authorize]
		public ActionResult Create()
		{
			if (!User.CanCreatePost())
			{
				return PermissionDenied();
			}

			var viewModel = new PostFormViewModel(_postRepository, CurrentUser);
			return View(viewModel);
		}

		/// <summary>
		/// ValidateInput(false) lets HTML in the post fields through request validation. The
		/// permission check is repeated here because this POST can be sent without first loading
		/// the GET form.
		/// </summary>
		[HttpPost, Authorize, ValidateInput(false)]
		public ActionResult Create(Post post, string tagList, int[] categoryIds)
		{
			if (!User.CanCreatePost())
			{
				return PermissionDenied();
			}

			TryUpdateModel(post);
			post.LastModified = DateTime.Now;
			UpdateTags(post, tagList);
			UpdateCategories(post, categoryIds);

			// filter illegal chars from slug
			if (String.IsNullOrWhiteSpace(post.Slug))
			{
				// A blank slug is derived from the title; a slug the user typed is kept as
				// entered.
				post.Slug = Utils.RemoveIllegalCharacters(post.Title);
			}

			// we can't add this as a model meta data validation rule
			// since we can't seem to use a repository on the model
			if (_postRepository.FindAll().Any(x => x.Slug == post.Slug))
			{
				ModelState.AddModelError("Slug", Strings.Validation_NameAlreadyInUse);
			}

			// Titles must be unique too; both checks compare exact strings against every stored
			// post.
			if (_postRepository.FindAll().Any(x => x.Title == post.Title))
			{
				ModelState.AddModelError("Title", Strings.Validation_NameAlreadyInUse);
			}
			
			if (ModelState.IsValid)
			{
				_postRepository.Add(post);
				_postRepository.Save();
				TempData.SetStatusMessage(Strings.Post_SavedSuccessfully, StatusMessageType.Success, StatusMessageFormat.BoldCenter);
				ProcessPostNotifications(post);
				return RedirectToAction("Manage");
			}

			// On failure the form is rebuilt around the submitted post, so the entered values,
			// tags and categories are shown again.
			var viewModel = new PostFormViewModel(_postRepository, CurrentUser);
			viewModel.Post = post;
			return View(viewModel);
		}

		[Authorize]
		public ActionResult Edit(int id)
		{
			var viewModel = new PostFormViewModel(_postRepository, CurrentUser, id);

			if (!User.CanEditPost(viewModel.Post))
			{
				return PermissionDenied();
			}

			return View(viewModel);
		}

		[Authorize, HttpPost, ValidateInput(false)]
		public ActionResult Edit(int id, string tagList, int[] categoryIds)
		{
			var post = _postRepository.FindById(id);

			if (!User.CanEditPost(post))
			{
				return PermissionDenied();
			}

			// Only fields prefixed with Post are bound onto the loaded entity.
			TryUpdateModel(post, "Post");
			post.LastModified = DateTime.Now;
			UpdateTags(post, tagList);
			UpdateCategories(post, categoryIds);
			if (ModelState.IsValid)
			{
				_postRepository.Save();
				ProcessPostNotifications(post);
				TempData.SetStatusMessage(Strings.Post_SavedSuccessfully, StatusMessageType.Success, StatusMessageFormat.BoldCenter);
				return RedirectToAction("Manage");
			}

			var viewModel = new PostFormViewModel(_postRepository, CurrentUser, id);
			return View(viewModel);
		}

		/// <summary>
		/// Replaces the post's tags with those parsed from the input. Splitting on runs of non-word
		/// characters means "c#, asp.net" yields the tags c, asp and net, and empty pieces from
		/// leading separators are skipped. A stored tag with the exact name is reused; otherwise a
		/// new Tag is created. SingleOrDefault throws if two stored tags share that name.
		/// </summary>
		private void UpdateTags(Post post, string tagsString)
		{
			if (post.Tags == null) post.Tags = new List<Tag>();
			else post.Tags.Clear();

			tagsString = (tagsString ?? string.Empty).Trim();
			var tags = System.Text.RegularExpressions.Regex.Split(tagsString, @"\W+");

			foreach (string tag in tags)
			{
				if (string.IsNullOrWhiteSpace(tag)) continue;
				var t = _postRepository.FindTags().SingleOrDefault(x => x.Name == tag);
				if (t == null)
				{
					t = new Tag { Name = tag };
				}
				post.Tags.Add(t);
			}
		}

		/// <summary>
		/// Replaces the post's categories with those whose ids are given. A null array leaves the
		/// post with no categories, and ids that match no category are ignored.
		/// </summary>
		public void UpdateCategories(Post post, int[] categoryIds)
		{
			if (post.Categories == null) post.Categories = new List<Category>();
			else post.Categories.Clear();

			if (categoryIds == null) return;

			foreach (int id in categoryIds)
			{
				var category = _postRepository.FindCategories().SingleOrDefault(x => x.CategoryId == id);
				if (category != null) post.Categories.Add(category);
			}
		}
		
		#region Ajax Methods
		[HttpPost, Authorize]
		public JsonResult Delete(int id)
		{
			// Lack of permission is reported as a JSON failure rather than an error page, since
			// the caller is an Ajax request.
			if (!User.CanDeletePost())
			{
				return Json(new JsonResponse { Message = Strings.Validation_PermissionDenied, Success = false });
			}

			try
			{
				var post = _postRepository.FindById(id);
				_postRepository.Delete(post);
				_postRepository.Save();
				return Json(new JsonResponse { Success = true, Message = string.Empty });
			}
			catch (Exception ex)
			{
				// Any failure during lookup, delete or save is returned as the JSON message.
				return Json(new JsonResponse { Message = ex.Message, Success = false });
			}
		}

		[HttpPost]
		public JsonResult SaveRating(int postId, float rating)
		{
			try
			{
				var post = _postRepository.FindById(postId);
				if (post.PostRatings == null)
				{
					post.PostRatings = new List<PostRating>();
				}

				bool canVote;

				// Signed-in users are limited to one rating per post by their user id, and
				// anonymous clients by the vote cookie.
				if (Principal.Identity.IsAuthenticated)
				{
					canVote = !post.PostRatings.Any(x => x.UserId == CurrentUser.UserId);
				}
				else
				{
					canVote = CanUserVote(post, rating);
				}

				// Throwing inside the try sends the refusal through the catch, which returns it as
				// a failed JsonResponse.
				if (!canVote)
				{
					// can't add rating more than once for the same post by the same user (or non-authenticated client)
					throw new Exception("Sorry, you already voted.");
				}

				// The client IP is stored for every rating; UserId is stored only for signed-in
				// users.
				var postRating = new PostRating
				{
					PostId = postId,
					Rating = rating,
					DateTime = DateTime.Now,
					IpAddress = Request.UserHostAddress
				};

				if (Principal.Identity.IsAuthenticated)
				{
					postRating.UserId = CurrentUser.UserId;
				}

				post.PostRatings.Add(postRating);
				_postRepository.Save();
				// The reply carries the new average and count including this vote: ratings 4 and 5
				// give AverageRating 4.50 and RatingCount 2.
				return Json(new JsonResponse
				{
					Success = true,
					Message = Strings.Vote_Casted,
					Result = new
					             	{
					             		AverageRating = post.PostRatings.Average(x => x.Rating).ToString("0.00"),
					             		RatingCount = post.PostRatings.Count()
					             	}
				});
			}
			catch (Exception ex)
			{
				return Json(new JsonResponse { Success = false, Message = ex.Message });
			}
		}

		/// <summary>
		/// Checks and records an anonymous vote in one step. The WeBlog-Votes cookie holds one
		/// subkey per post id. A first vote of 3 on post 12 stores key 12 with value 3 and returns
		/// true. Any later call for post 12 finds that key and returns false.
		/// </summary>
		private bool CanUserVote(Post post, float rating)
		{
			// locate vote cookie and validate if cookie vote has been submitted already
			string key = post.PostId.ToString();
			var cookie = Request.Cookies["WeBlog-Votes"];
			if (cookie == null)
			{
				cookie = new HttpCookie("WeBlog-Votes");
			}

			if (cookie[key] != null)
			{
				return false;
			}

			cookie[key] = rating.ToString();
			// The cookie, new or from the request, goes back to the client with the new key.
			Response.Cookies.Add(cookie);
			return true;
		}

		/// <summary>
		/// Sends the flag mail and answers Success true once the mail call returns.
		/// </summary>
		public JsonResult Flag(int id)
		{
			var post = _postRepository.FindById(id);
			// The site's admins get the mail, as with the contact form.
			var users = _postRepository.FindUsers()
				.Where(x => x.RoleFlag == RoleValues.Admin)
				.Select(x => x.Email)
				.ToArray();
			_emailService.SendPostFlagged(post, users);
			return Json(new JsonResponse
			{
				Success = true,
				Message = Strings.Post_Flagged_Message
			});
		}
		#endregion
	}
}
