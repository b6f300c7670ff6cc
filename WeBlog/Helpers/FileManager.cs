/*
 * Resolves the site's working folders under the application base directory, creating each one the
 * first time it is missing. It also offers helpers for uploads: spotting images by extension,
 * finding a free file name in a folder, looking up the MIME type, and making HTML that links an
 * uploaded image or file.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;

namespace WeBlog.Helpers
{
    /// <summary>
    /// The folders under the web root that hold data, mail templates, widgets, themes and uploads.
    /// </summary>
    public static class FileManager
    {
        private static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".gif", ".png", ".bmp" };

        /// <summary>
        /// Each property read calls GetDirectory again, so the existence check and a possible
        /// create run on every access.
        /// </summary>
        public static DirectoryInfo DataDirectory { get { return GetDirectory("App_Data"); } }
        public static DirectoryInfo EmailDirectory { get { return GetDirectory(Path.Combine("App_Data", "Emails")); } }
        public static DirectoryInfo WidgetDirectory { get { return GetDirectory("Widgets"); } }
        public static DirectoryInfo ThemeDirectory { get { return GetDirectory("Themes"); } }
        public static DirectoryInfo ImageDirectory { get { return GetDirectory("Images"); } }
        public static DirectoryInfo FileDirectory { get { return GetDirectory("Files"); } }

        /// <summary>
        /// The named folder under the web root, created when missing.
        /// </summary>
        public static DirectoryInfo GetDirectory(string name)
        {
            // DirectoryInfo.Create also makes missing parent folders, so "App_Data\Emails" is
            // created even when App_Data is absent.
            var directory = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name));
            if (!directory.Exists)
                directory.Create();
            return directory;
        }

        public static bool IsImage(string fileName)
        {
            // The extension is lower-cased before the comparison, so "Photo.PNG" counts as an
            // image. A name with no extension gives "", which is not in the list.
            return ImageExtensions.Contains(Path.GetExtension(fileName).ToLowerInvariant());
        }

        public static bool IsImage(FileInfo file)
        {
            return IsImage(file.Name);
        }

        /// <summary>
        /// The file's name in the folder, numbered when taken: "a.png", then "a_1.png", "a_2.png".
        /// </summary>
        public static FileInfo GetUniqueFile(DirectoryInfo directory, FileInfo file)
        {
            var name = Path.GetFileNameWithoutExtension(file.Name);
            var unique = new FileInfo(Path.Combine(directory.FullName, file.Name));
            // The loop stops at the first free name, so the result can be the original name
            // itself.
            for (var i = 1; unique.Exists; i++)
                unique = new FileInfo(Path.Combine(directory.FullName, name + "_" + i + file.Extension));
            return unique;
        }

        public static string GetContentType(string path)
        {
            return MimeMapping.GetMimeMapping(path);
        }

        public static string GetImageMarkup(FileInfo file)
        {
            // The name is URL-path-encoded for src and attribute-encoded for alt, so "a b.png"
            // gives src "/Images/a%20b.png".
            return string.Format("<img src=\"/Images/{0}\" alt=\"{1}\" />", HttpUtility.UrlPathEncode(file.Name), HttpUtility.HtmlAttributeEncode(file.Name));
        }

        public static string GetFileMarkup(FileInfo file)
        {
            return string.Format("<a href=\"/Files/{0}\">{1}</a>", HttpUtility.UrlPathEncode(file.Name), HttpUtility.HtmlEncode(file.Name));
        }
    }
}
