/*
 * Handles comment moderation and flagging. The admin grid builds its view model from the comment
 * repository and the grid settings. The AJAX actions UpdateStatus, Approve and Delete load
 * comments by id, change or remove them, call Save once, and report the outcome as a JsonResponse
 * instead of an error page. Flag emails a flagged comment to each user whose role flag is Admin.
 */
using System;
using System.Linq;
using System.Web.Mvc;
using System.Web.Security;
using WeBlog.ActionResults;
using WeBlog.Models;
using WeBlog.Repositories;
using WeBlog.Services;

namespace WeBlog.Controllers
{
    public class CommentController : ApplicationController
    {
        private readonly ICommentRepository _commentRepository;
        private readonly IEmailService _emailService;
        private readonly IUserRepository _userRepository;

        public CommentController(ICommentRepository commentRepository, IEmailService emailService, IUserRepository userRepository)
        {
            _userRepository = userRepository;
            _commentRepository = commentRepository;
            _emailService = emailService;
        }

        #region Manage Comments

        // GET: /Comment/Manage
        [WeBlogAuthorize(Roles = "Admin")]
        public ActionResult Manage(GridSettings settings)
        {
            // UpdateModel, unlike TryUpdateModel, throws if the request values cannot be bound
            // onto the view model.
            var viewModel = new ManageCommentsViewModel(_commentRepository, settings);
            UpdateModel(viewModel);

            return View(viewModel);
        }

        // POST: /Comment/UpdateStatus
        [HttpPost]
        [Authorize(Roles = "Admin")]
        public JsonResult UpdateStatus(int[] keys, int status)
        {
            // Save runs only after every key has been updated, so an exception on any id skips the
            // save, and its message goes back with Success false.
            try
            {
                foreach (var commentId in keys)
                {
                    var comment = _commentRepository.FindById(commentId);
                    comment.CommentStatus = (CommentStatus)status;
                }

                _commentRepository.Save();

                return Json(new JsonResponse { Success = true });
            }
            catch (Exception ex)
            {
                return Json(new JsonResponse { Success = false, Message = ex.Message });
            }
        }

        [HttpPost]
        [Authorize(Roles = "Admin")]
        public JsonResult Approve(int commentId)
        {
            try
            {
                var comment = _commentRepository.FindById(commentId);
                comment.CommentStatus = CommentStatuses.Approved;

                _commentRepository.Save();

                return Json(new JsonResponse { Success = true });
            }
            catch (Exception ex)
            {
                return Json(new JsonResponse { Success = false, Message = ex.Message });
            }
        }

        [HttpPost]
        [Authorize(Roles = "Admin")]
        public JsonResult Delete(int commentId)
        {
            try
            {
                var comment = _commentRepository.FindById(commentId);
                _commentRepository.Delete(comment);
                _commentRepository.Save();

                return Json(new JsonResponse { Success = true });
            }
            catch (Exception ex)
            {
                return Json(new JsonResponse { Success = false, Message = ex.Message });
            }
        }
        #endregion
        /// <summary>
        /// Unlike the moderation actions above, it has no try/catch, so an exception from the
        /// lookup or the email send is not turned into a JsonResponse.
        /// </summary>
        public JsonResult Flag(int commentId)
        {
            var comment = _commentRepository.FindById(commentId);
            // The site's admins get the mail, as with the contact form.
            var users = _userRepository.FindAll()
                .Where(x => x.RoleFlag == RoleValues.Admin)
                .Select(x => x.Email)
                .ToArray();
            _emailService.SendCommentFlagged(comment, users);

            var result = new JsonResponse
            {
                Success = true,
                Message = Resources.Strings.Comment_FlaggedMessage
            };

            // Success is always true here, because any failure throws before this point.
            return Json(result);
        }
    }
}
