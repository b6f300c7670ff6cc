/*
 * Holds application-wide objects that are created on first access and reused afterwards: the
 * widget manager, built over FileManager.WidgetDirectory, and the site configuration.
 */
using System.Web;
using WeBlog.Models;
using WeBlog.Helpers;

namespace WeBlog 
{
    public static class Application 
    {
        static WidgetManager _widgetManager;
        public static WidgetManager WidgetManager
        {
            get
            {
                if (_widgetManager != null)
                    return _widgetManager;

                _widgetManager = new WidgetManager(FileManager.WidgetDirectory);
                return _widgetManager;
            }
        }

        static ISiteConfiguration _configuration;
        public static ISiteConfiguration Configuration
        {
            get
            {
                if (_configuration != null)
                    return _configuration;
                // This instance is created directly, not resolved from the Ninject kernel, so it
                // is separate from the kernel's singleton SiteConfiguration.
                _configuration = new SiteConfiguration();
                return _configuration;
            }
        }
    }
}
