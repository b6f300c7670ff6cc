/*
 * Builds the Ninject kernel that MVC uses to resolve dependencies. Start creates a StandardKernel,
 * RegisterServices binds each repository and service interface to its concrete class, and the
 * kernel is then installed as the MVC DependencyResolver, so the bindings are in place before any
 * resolution happens.
 */
using System.Web.Mvc;
using Ninject;
using Ninject.Mvc3;
using WeBlog.Repositories;
using WeBlog.Services;
using WeBlog.Models;
namespace WeBlog
{
    public static class AppStart_NinjectMVC3
    {
        /// <summary>
        /// Load your modules or register your services here!
        /// </summary>
        /// <param name="kernel">The kernel.</param>
        public static void RegisterServices(IKernel kernel)
        {
            kernel.Bind<ICategoryRepository>().To<CategoryRepository>();
            kernel.Bind<ICommentRepository>().To<CommentRepository>();
            kernel.Bind<IPageRepository>().To<PageRepository>();
            kernel.Bind<IPostRepository>().To<PostRepository>();
            kernel.Bind<ITagRepository>().To<TagRepository>();
            kernel.Bind<IUserRepository>().To<UserRepository>();
            kernel.Bind<IWidgetRepository>().To<WidgetRepository>();
            kernel.Bind<IEmailService>().To<EmailService>();
            // Only the site configuration is a singleton; the other bindings use Ninject's default
            // transient scope, which gives a new instance on every resolution.
            kernel.Bind<ISiteConfiguration>().To<SiteConfiguration>().InSingletonScope();
        }

        /// <summary>
        ///     Starts the application
        /// </summary>
        public static void Start()
        {
            var kernel = new StandardKernel();
            RegisterServices(kernel);
            DependencyResolver.SetResolver(new NinjectServiceLocator(kernel));
            
        }
    }
}
