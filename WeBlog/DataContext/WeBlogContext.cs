/*
 * Entity Framework context with one DbSet per model. The parameterless constructor uses the
 * default connection-string convention, and repositories such as UserRepository each create their
 * own instance.
 */
using System.Data.Entity;

using WeBlog.Models;

namespace WeBlog.DataContext
{
	public class WeBlogContext : DbContext
	{
        public WeBlogContext() { }

		public DbSet<Category> Categories { get; set; }
		public DbSet<Page> Pages { get; set; }
		public DbSet<PostComment> PostComments { get; set; }
		public DbSet<PostRating> PostRatings { get; set; }
		public DbSet<PostVisit> PostVisits { get; set; }
        public DbSet<Post> Posts { get; set; }
		public DbSet<Tag> Tags { get; set; }
		public DbSet<User> Users { get; set; }
		public DbSet<Widget> WidgetSettings { get; set; }
	}
}
