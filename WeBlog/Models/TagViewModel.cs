/*
 * Grid model for one tag's posts. The constructor loads the tag by name or throws
 * NotFoundException, and the source set is the tag's published posts, newest first, as an
 * in-memory queryable.
 */
using System.Linq;
using WeBlog.Repositories;

namespace WeBlog.Models
{
    public class TagViewModel : GridModel<Post>
    {
        public Tag Tag;
        public TagViewModel(ITagRepository tagRepository, GridSettings settings, string name)
            : base(settings)
        {
            this.Tag = tagRepository.FindByName(name);
            if (this.Tag == null)
                throw new NotFoundException();
        }

        public override System.Linq.IQueryable<Post> GetSuperSet()
        {
            return this.Tag.Posts.Where(x => x.Published).OrderByDescending(x => x.PublishDate).AsQueryable();

        }
    }
}
