using System;
using System.Data.Entity.Database;
using System.Linq;
using WeBlog.DataContext;
using WeBlog.Models;
using WeBlog.Repositories;
using Xunit;

namespace Tests.WeBlog.Data
{
    /// <summary>
    /// The rules the blog's data rests on, through its repositories over the store seeded by
    /// WeBlogContextInitializer.
    /// </summary>
    public class DataTests
    {
        public DataTests()
        {
            DbDatabase.SetInitializer(new WeBlogContextInitializer());
        }

        private static Post NewPost(PostRepository posts, string title)
        {
            var post = new Post { Title = title, Slug = title, Content = "x", LastModified = DateTime.Now, Published = true, PublishDate = DateTime.Now,
                Author = new UserRepository().FindByEmail("admin@site.example") };
            posts.Add(post);
            Assert.Empty(post.Tags);
            return post;
        }

        [Fact]
        public void TheSeededPostIsTheAdminsPublishedAndFeaturedAndLinkedToItsTagsAndCategories()
        {
            var admin = new UserRepository().FindByEmail("admin@site.example");
            var posts = new PostRepository();
            var post = posts.PublishedPosts().Single(x => x.Slug == "Welcome-To-WeBlog");

            Assert.Same(admin, post.Author);
            Assert.Equal(admin.UserId, post.AuthorId);
            Assert.Contains(post, admin.Posts);
            Assert.Contains(post, posts.FeaturedPosts());
            Assert.Contains(post, new TagRepository().FindByName("Technology").Posts);
            Assert.Contains(post, new CategoryRepository().FindByName("Social Networking").Posts);
            Assert.Contains(new TagRepository().UsedTags(), x => x.Name == "Blogging");
        }

        [Fact]
        public void DeletingATagOrCategoryUnlinksItFromItsPostsAndDeletingAPostFromItsTags()
        {
            var name = "data" + Guid.NewGuid().ToString("N");
            var posts = new PostRepository();
            var post = NewPost(posts, name);
            post.Tags.Add(new Tag { Name = name });
            post.Categories.Add(new Category { Name = name });
            posts.Save();

            var tags = new TagRepository();
            var tag = tags.FindByName(name);
            var categories = new CategoryRepository();
            var category = categories.FindByName(name);
            Assert.Contains(post, tag.Posts);
            Assert.Contains(post, category.Posts);

            tags.Delete(tag);
            tags.Save();
            categories.Delete(category);
            categories.Save();
            Assert.Empty(post.Tags);
            Assert.Empty(post.Categories);
            Assert.Null(new TagRepository().FindByName(name));

            var again = new Tag { Name = name };
            post.Tags.Add(again);
            posts.Save();
            Assert.Contains(post, again.Posts);
            posts.Delete(post);
            posts.Save();
            Assert.Empty(again.Posts);
            Assert.DoesNotContain(post, post.Author.Posts);
        }

        [Fact]
        public void ACommentFollowsItsForeignKeyAndIsDeletedWithItsPost()
        {
            var name = "data" + Guid.NewGuid().ToString("N");
            var posts = new PostRepository();
            var first = NewPost(posts, name);
            var second = NewPost(posts, name + "b");
            var comment = new PostComment { Email = "a@site.example", Content = name, DateTime = DateTime.Now, CommentStatus = CommentStatuses.Pending };
            first.PostComments.Add(comment);
            posts.Save();
            Assert.Equal(first.PostId, comment.PostId);
            Assert.Same(first, comment.Post);

            var comments = new CommentRepository();
            comments.FindById(comment.PostCommentId).PostId = second.PostId;
            comments.Save();
            Assert.Same(second, comment.Post);
            Assert.Empty(first.PostComments);
            Assert.Contains(comment, second.PostComments);

            posts.Delete(second);
            posts.Save();
            Assert.Null(new CommentRepository().FindById(comment.PostCommentId));
        }
    }
}
