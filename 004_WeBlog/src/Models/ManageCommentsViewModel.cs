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
            SelectedStatus = (int)CommentStatuses.Pending;
            Settings.DefaultPageSize = 25;
            Settings.DefaultSortColumn = "DateTime";
        }

        #endregion 
        #region Methods

        public IEnumerable<SelectListItem> Statuses
        {
            get
            {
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
