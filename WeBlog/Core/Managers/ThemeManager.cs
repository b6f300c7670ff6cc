/*
 * Builds dropdown items for choosing a theme, one per immediate subfolder of the root folder given
 * to the constructor, marking the item whose folder name equals the passed value as selected.
 */
using System.Collections.Generic;
using System.IO;
using System.Web.Mvc;
using WeBlog.Helpers;

namespace WeBlog.Core.Managers
{
    public class ThemeManager
    {
        private readonly DirectoryInfo _rootDirectory;

        public ThemeManager(DirectoryInfo rootDirectory)
        {
            this._rootDirectory = rootDirectory;
        }

        /// <summary>
        /// Lists all themes.
        /// </summary>
        /// <param name="selectedValue">The selected value.</param>
        public IEnumerable<SelectListItem> Themes(string selectedValue)
        {
            // Folders are read lazily, only when the result is iterated, and the name match is
            // case-sensitive.
            foreach (var directory in this._rootDirectory.EnumerateDirectories())
            {
                yield return new SelectListItem()
                {
                    Selected = directory.Name == selectedValue,
                    Text = directory.Name,
                    Value = directory.Name
                };
            }
        }
    }
}
