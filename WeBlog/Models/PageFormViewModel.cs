/*
 * Prepares the page create/edit form: a Page to bind and the list of authors to choose from. The
 * first constructor sets up a new page dated now and builds the author list. The id and slug
 * constructors run it first, then swap in the stored page or throw NotFoundException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using WeBlog.Repositories;

namespace WeBlog.Models
{
    public class PageFormViewModel
    {
        #region Fields
        private IPageRepository _pageRepository;
        private IUserRepository _userRepository;
        #endregion
        #region Properties
        public Page Page { get; set; }
        public IEnumerable<SelectListItem> Authors { get; private set; }
        #endregion
        #region Constructors
        public PageFormViewModel(IPageRepository pageRepository, IUserRepository userRepository, User user)
        {
            _pageRepository = pageRepository;
            _userRepository = userRepository;
            this.Page = new Page
            {
                PublishDate = DateTime.Now
            };

            // Editors and admins can pick any user in the Author, Admin, Editor or Contributor
            // roles; everyone else sees only themselves, preselected. Select is deferred and reads
            // this.Page when the list is enumerated, so once an id or slug constructor has
            // replaced Page, the stored page's AuthorId is the one marked selected.
            if (user.IsInRole("Editor") || user.IsInRole("Admin"))
                this.Authors = userRepository.FindUsersInRoles("Author", "Admin", "Editor", "Contributor")
                               .Select(x => new SelectListItem
                               {
                                   Text = x.FullName,
                                   Value = x.UserId.ToString(),
                                   Selected = x.UserId == (this.Page == null ? -1 : this.Page.AuthorId)
                               });
            else
                this.Authors = new List<SelectListItem> {
                               new SelectListItem() {
                                   Text = user.FullName, 
                                   Value = user.UserId.ToString(), 
                                   Selected = true
                               } };
        }

        public PageFormViewModel(IPageRepository pageRepository, IUserRepository userRepository, int id, User user)
            : this(pageRepository, userRepository, user)
        {
            // Replaces the blank page built by the chained constructor.
            this.Page = pageRepository.FindById(id);
            if (this.Page == null)
                throw new NotFoundException();
        }

        public PageFormViewModel(IPageRepository pageRepository, IUserRepository userRepository, string slug, User user)
            : this(pageRepository, userRepository, user)
        {
            this.Page = pageRepository.FindBySlug(slug);
            if (this.Page == null)
                throw new NotFoundException();
        }
        #endregion
    }
}
