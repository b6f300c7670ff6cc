/*
 * Seeds the database with one admin user, two tags, two categories, one welcome post linked to all
 * of them, and four sidebar widgets. Because the class derives from
 * DropCreateDatabaseIfModelChanges, the database is dropped and recreated whenever the model
 * changes, and Seed then fills the empty store. The post refers to the same user, tag and category
 * objects already added to their sets, so it links to those rows.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Database;
using WeBlog.Models;

namespace WeBlog.DataContext
{
    /// <summary>
    /// Initializes the database with default values.
    /// </summary>
    public class WeBlogContextInitializer : DropCreateDatabaseIfModelChanges<WeBlogContext>
    {
        /// <summary>
        /// Seeds the database with default values.
        /// </summary>
        /// <param name="context"></param>
        protected override void Seed(WeBlogContext context)
        {
            // This instance is reused below as the post's Author, so the welcome post belongs to
            // this activated Admin-role user.
            var admin = new User
            {
                FirstName = "WeBlog",
                LastName = "Administrator",
                Activated = true,
                Email = "admin@site.example",
                Password = "admin",
                RoleFlag = RoleValues.Admin
            };

            // Seed never calls SaveChanges; the base initializer saves everything added here after
            // Seed returns.
            context.Users.Add(admin);

            // Tags are held in variables so the post can reference the same objects; building new
            // Tag objects in the post's list would add separate entities with the same names.
            var tag1 = new Tag { Name = "Technology" };
            var tag2 = new Tag { Name = "Blogging" };

            context.Tags.Add(tag1);
            context.Tags.Add(tag2);

            var category1 = new Category { Name = "Web Development", Description = "Articles about web development." };
            var category2 = new Category { Name = "Social Networking", Description = "Articles about social networking." };

            context.Categories.Add(category1);
            context.Categories.Add(category2);

            var posts = new List<Post>();
            // PublishDate and LastModified each call DateTime.Now separately, so the two values
            // can differ slightly.
            posts.Add(new Post
            {
                Title = "Welcome to WeBlog!",
                Content = @"<p>WeBlog (pronounced We Blog) is a blogging platform based on MVC and jQuery.</p>
                                <p><strong>Login:</strong>admin@site.example</p>",
                Slug = "Welcome-To-WeBlog",
                AreCommentsEnabled = true,
                Description = "Welcome to WeBlog",
                Featured = true,
                Author = admin,
                PublishDate = DateTime.Now,
                Published = true,
                LastModified = DateTime.Now,
                Tags = new List<Tag> { tag1, tag2 },
                Categories = new List<Category> { category1, category2 }
            });
            posts.ForEach(p => context.Posts.Add(p));

            var widgetSettings = new List<Widget>();
            // All default widgets go in column 1; Row sets their top-to-bottom order (1 to 4).
            widgetSettings.Add(new Widget
            {
                Name = "Search",
                Column = 1,
                Row = 1,
                Title = "Search",
                ShowTitle = true
            });
            widgetSettings.Add(new Widget
            {
                Name = "Tags",
                Column = 1,
                Row = 2,
                Title = "Tags",
                ShowTitle = true
            });

            widgetSettings.Add(new Widget
            {
                Name = "Categories",
                Column = 1,
                Row = 3,
                Title = "Categories",
                ShowTitle = true
            });

            // Name must stay within the 50-char limit on Widget.Name.
            widgetSettings.Add(new Widget
            {
                Name = "FeaturedPosts",
                Column = 1,
                Row = 4,
                Title = "Featured Posts",
                ShowTitle = true
            });

            // Adds each of the four widgets to context.WidgetSettings, in the same order as their
            // Row values.
            widgetSettings.ForEach(ws => context.WidgetSettings.Add(ws));
        }
    }
}
