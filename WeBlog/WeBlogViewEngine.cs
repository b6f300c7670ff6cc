/*
 * A Web Forms view engine that looks for views, partials and master pages first in the current
 * theme's folder, then in the standard Views folders. If a general name is still not found, it
 * retries with the Default theme. The theme comes from a valid theme request parameter or else the
 * site configuration. FindView and FindPartialView work out the theme and controller, then call
 * GetPath, which checks the location cache, expands each location format and tests the files on
 * disk, caching hits.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace WeBlog
{
    public class WeBlogViewEngine : WebFormViewEngine
    {
        public WeBlogViewEngine()
        {
            // Placeholders: {0} is the view or master name, {1} the controller and {2} the theme.
            // Theme folders are listed before the shared Views folders, so a theme's file
            // overrides the default one.
            MasterLocationFormats = new[]
            {
                "~/Themes/{2}/{0}.master",
                "~/Themes/{2}/Views/Shared/{0}.master",
                "~/Views/Shared/{0}.master"
            };

            ViewLocationFormats = new[]
            {
                "~/Themes/{2}/Views/{1}/{0}.aspx",
                "~/Themes/{2}/Views/Shared/{0}.aspx",
                "~/Themes/{2}/Views/{1}/{0}.ascx",
                "~/Themes/{2}/Views/Shared/{0}.ascx",
                "~/Views/{1}/{0}.aspx",
                "~/Views/Shared/{0}.aspx",
                "~/Views/{1}/{0}.ascx",
                "~/Views/Shared/{0}.ascx"
            };

            // Partials use the same search order as views, including .aspx files.
            PartialViewLocationFormats = ViewLocationFormats;
        }

        private static string GetTheme(ControllerContext controllerContext)
        {
            HttpContext context = HttpContext.Current;
            if (context == null)
            {
                throw new InvalidOperationException("Http Context cannot be null.");
            }
            string requestedTheme = context.Request["theme"];
            // A missing or unusable theme parameter falls back to the configured theme. For
            // example, ?theme=Blue selects ~/Themes/Blue, while ?theme=.. falls back.
            return (string.IsNullOrWhiteSpace(requestedTheme) || !IsThemeFolderName(requestedTheme)) ? Application.Configuration.Theme : requestedTheme;
        }

        private static bool IsThemeFolderName(string theme)
        {
            // Accepts only a single folder name: no invalid filename characters, no slash or
            // tilde, and not made only of dots, so "." and ".." are rejected.
            return theme.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                && theme.IndexOfAny(new[] { '/', '\\', '~' }) < 0
                && theme.Trim('.').Length > 0;
        }

        private string GetPath(ControllerContext controllerContext, string[] locations, string name, string theme, string controller, string cacheKeyPrefix, bool useCache, out string[] searchedLocations)
        {
            // Starts empty, so a cache hit or an empty name reports no searched locations.
            searchedLocations = new string[0];
            if (string.IsNullOrEmpty(name))
            {
                return string.Empty;
            }
            if ((locations == null) || (locations.Length == 0))
            {
                throw new InvalidOperationException("locations must not be null or emtpy.");
            }
            bool isSpecificPath = IsSpecificPath(name);
            // The key holds the prefix, the name, the controller (left blank for specific paths,
            // which do not use it) and the requested theme, so each theme is cached separately.
            string key = CreateCacheKey(cacheKeyPrefix, name, (isSpecificPath) ? string.Empty : controller, theme);
            if (useCache)
            {
                string cachedPath = base.ViewLocationCache.GetViewLocation(controllerContext.HttpContext, key);
                if (cachedPath != null)
                {
                    return cachedPath;
                }
            }
            if (!isSpecificPath)
            {
                string path = GetPathFromGeneralName(controllerContext, locations, name, controller, theme, key, ref searchedLocations);
                if (string.IsNullOrEmpty(path))
                {
                    // Retries with the Default theme. Its result is cached under the requested
                    // theme's key, and on a second miss searchedLocations lists only the
                    // Default-theme attempt. Nothing is cached when both passes miss.
                    path = GetPathFromGeneralName(controllerContext, locations, name, controller, "Default", key, ref searchedLocations);
                }
                return path;
            }
            return GetPathFromSpecificName(controllerContext, name, key, ref searchedLocations);
        }

        private static bool IsSpecificPath(string name)
        {
            // Indexing is possible here because GetPath has already returned for an empty name.
            // Names starting with ~ or / are treated as full paths.
            char ch = name[0];
            if (ch != '~')
            {
                return (ch == '/');
            }
            return true;
        }

        private string CreateCacheKey(string prefix, string name, string controllerName, string theme)
        {
            // Keys include the runtime type's assembly-qualified name alongside the prefix, name,
            // controller and theme.
            return string.Format(CultureInfo.InvariantCulture, ":ViewCacheEntry:{0}:{1}:{2}:{3}:{4}", base.GetType().AssemblyQualifiedName, prefix, name, controllerName, theme);
        }

        private string GetPathFromGeneralName(ControllerContext controllerContext, string[] locations, string name, string controller, string theme, string cacheKey, ref string[] searchedLocations)
        {
            string result = string.Empty;
            searchedLocations = new string[locations.Length];
            // Tries each format in order with the name, controller and theme. For example, Index
            // for Home in theme Blue first tries ~/Themes/Blue/Views/Home/Index.aspx. The first
            // file that exists is cached and returned with no searched locations, and each miss is
            // recorded.
            for (int i = 0; i < locations.Length; i++)
            {
                string path = string.Format(CultureInfo.InvariantCulture, locations[i], name, controller, theme);
                if (FileExists(controllerContext, path))
                {
                    searchedLocations = new string[0];
                    result = path;
                    base.ViewLocationCache.InsertViewLocation(controllerContext.HttpContext, cacheKey, result);
                    return result;
                }
                searchedLocations[i] = path;
            }
            return result;
        }

        private string GetPathFromSpecificName(ControllerContext controllerContext, string name, string cacheKey, ref string[] searchedLocations)
        {
            string result = name;
            if (!FileExists(controllerContext, name))
            {
                result = string.Empty;
                searchedLocations = new[] { name };
            }
            // Specific paths are cached even when missing, as an empty string, so later cached
            // lookups return that empty result.
            base.ViewLocationCache.InsertViewLocation(controllerContext.HttpContext, cacheKey, result);
            return result;
        }

        protected override bool FileExists(ControllerContext controllerContext, string virtualPath)
        {
            try
            {
                // Checks the physical file behind the virtual path. An HttpException with code 404
                // means not found, any other HttpException is rethrown, and any other exception
                // also counts as not found.
                return File.Exists(controllerContext.HttpContext.Server.MapPath(virtualPath));
            }
            catch (HttpException exception)
            {
                if (exception.GetHttpCode() != 404) throw;
                return false;
            }
            catch { return false; }
        }

        public override ViewEngineResult FindPartialView(ControllerContext controllerContext, string partialViewName, bool useCache)
        {
            if (controllerContext == null)
            {
                throw new ArgumentNullException("controllerContext");
            }
            if (string.IsNullOrEmpty(partialViewName))
            {
                throw new ArgumentException("partialViewName");
            }
            string[] searchedLocations;
            string theme = GetTheme(controllerContext);
            // GetRequiredString throws when the route has no controller value.
            string controllerName = controllerContext.RouteData.GetRequiredString("controller");
            string path = GetPath(controllerContext, base.PartialViewLocationFormats, partialViewName, theme, controllerName, "Partial", useCache, out searchedLocations);
            if (string.IsNullOrEmpty(path))
            {
                return new ViewEngineResult(searchedLocations);
            }
            return new ViewEngineResult(CreatePartialView(controllerContext, path), this);
        }

        public override ViewEngineResult FindView(ControllerContext controllerContext, string viewName, string masterName, bool useCache)
        {
            if (controllerContext == null)
            {
                throw new ArgumentNullException("controllerContext");
            }
            if (string.IsNullOrEmpty(viewName))
            {
                throw new ArgumentException("viewName");
            }
            string[] searchedLocations;
            string theme = GetTheme(controllerContext);
            string controllerName = controllerContext.RouteData.GetRequiredString("controller");
            string viewPath = GetPath(controllerContext, base.ViewLocationFormats, viewName, theme, controllerName, "View", useCache, out searchedLocations);
            string[] masterSearchedLocations;
            if (string.IsNullOrEmpty(masterName))
            {
                // Views get the Theme master unless another is named, and the Widget controller's
                // View view gets no master at all.
                masterName = "Theme";
            }
            if (controllerName == "Widget" && viewName == "View") masterName = "";
            string masterPath = GetPath(controllerContext, MasterLocationFormats, masterName, theme, controllerName, "Master", useCache, out masterSearchedLocations);
            // Succeeds when the view exists and either the master exists or none was wanted.
            // Otherwise it reports the combined, de-duplicated locations searched for both.
            if (!string.IsNullOrEmpty(viewPath) && (!string.IsNullOrEmpty(masterPath) || string.IsNullOrEmpty(masterName)))
            {
                return new ViewEngineResult(CreateView(controllerContext, viewPath, masterPath), this);
            }
            return new ViewEngineResult(searchedLocations.Union(masterSearchedLocations));
        }
    }
}
