/*
 * Grid model for the comment moderation screen. It filters the repository's comments by status and
 * search text to form the grid's source set, and it supplies the status options for a selector.
 * The constructor's defaults show pending comments, 25 per page, sorted by DateTime.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using WeBlog.Repositories;

namespace WeBlog.Models
{
    public class ManageCommentsViewModel : GridModel<PostComment>
    {
        private readonly ICommentRepository _repository;
        #region Properties
        public int[] CommentIds { get; set; }
        public int SelectedStatus { get; set; }
        public string Query { get; set; }
        #endregion
        #region Constructors
        public ManageCommentsViewModel(ICommentRepository repository, GridSettings settings)
            : base(settings)
        {
            _repository = repository;
            // Starts on pending comments; setting SelectedStatus to Any turns off the status
            // filter.
            SelectedStatus = (int)CommentStatuses.Pending;
            Settings.DefaultPageSize = 25;
            Settings.DefaultSortColumn = "DateTime";
        }

        #endregion 
        #region Methods

        /// <summary>
        /// Comments of the selected status (Any gives all) whose content, author or email holds
        /// the query text.
        /// </summary>
        public override IQueryable<PostComment> GetSuperSet()
        {
            var comments = _repository.FindAll();
            if (SelectedStatus != (int)CommentStatuses.Any)
                comments = comments.Where(x => x.CommentStatus.Value == SelectedStatus);
            if (!string.IsNullOrWhiteSpace(Query))
                comments = comments.Where(x => x.Content.Contains(Query) || (x.Author != null && x.Author.Contains(Query)) || x.Email.Contains(Query));
            return comments;
        }

        public IEnumerable<SelectListItem> Statuses
        {
            get
            {
                // Builds one item per CommentStatuses value, including Any, with the enum name as
                // text and its numeric value as the option value, matching the integer kept in
                // SelectedStatus.
                return from status in System.Enum.GetValues(typeof (CommentStatuses)).Cast<object>()
                       select new SelectListItem
                                  {
                                      Text = status.ToString(),
                                      Value = ((int) status).ToString()
                                  };
            }
        }

        #endregion
    }
}
