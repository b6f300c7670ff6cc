/*
 * Exposes the site configuration to the settings form along with two dropdown sources. One is the
 * fixed feed formats, the other the theme folders found on disk.
 */
namespace WeBlog.Models
{
    using System.Collections.Generic;
    using Helpers;
    using Repositories;
    using System.Web.Mvc;

    /// <summary>
    /// The site settings view model.
    /// </summary>
	public class SettingsViewModel
	{
		public ISiteConfiguration Settings { get; private set; }

        public SettingsViewModel(ISiteConfiguration siteConfiguration)
        {
            this.Settings = siteConfiguration;
        }

        /// <summary>
        /// Exactly one of the two fixed options is marked selected only when the stored FeedFormat
        /// matches it with exact, case-sensitive equality, so "rss" selects neither.
        /// </summary>
        public IEnumerable<SelectListItem> FeedFormats
        {
            get
            {
                var selectedValue = this.Settings.FeedFormat;
                yield return new SelectListItem { Selected = selectedValue == "RSS", Text = "RSS", Value = "RSS" };
                yield return new SelectListItem { Selected = selectedValue == "Atom", Text = "Atom", Value = "Atom" };
            }
        }

        /// <summary>
        /// Each enumeration lists the theme directory again, and no item is marked selected.
        /// </summary>
        public IEnumerable<SelectListItem> Themes
        {
            get
            {
                foreach (var item in FileManager.ThemeDirectory.EnumerateDirectories())
                {
                    yield return new SelectListItem { Text = item.Name, Value = item.Name };
                }
            }
        }
	}
}
