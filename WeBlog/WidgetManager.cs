/*
 * Finds IWidget implementations through MEF. The constructor builds a catalog from every
 * *Widget.dll in the given directory plus the running assembly, then composes this instance, and
 * the container fills RegisteredWidgets. FindBySlug then picks one widget by name, ignoring case.
 * The container and catalog are static, so each new manager replaces those built by the previous
 * one.
 */
using System.IO;
using System.Reflection;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.Linq;

using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;

using WeBlog.Widgets;
using System;

namespace WeBlog
{
    public class WidgetManager
    {
        private const string WidgetPattern = "*Widget.dll";

        // We keep these privates so that they don't get re-composed
        private static CompositionContainer _container;
        private static AggregateCatalog _catalog;
        private readonly DirectoryInfo _rootDirectory;

        /// <summary>
        /// AllowRecomposition lets the container refresh this list if the catalog's contents change
        /// after composition.
        /// </summary>
        [ImportMany(typeof(IWidget), AllowRecomposition = true)]
        public IEnumerable<IWidget> RegisteredWidgets { get; set; }

        public IWidget FindBySlug(string slug)
        {
            // Returns null when no name matches, and throws when two widgets share a name under
            // case-insensitive comparison.
            return RegisteredWidgets.SingleOrDefault(x => x.Name.Equals(slug, StringComparison.CurrentCultureIgnoreCase));
        }

        public WidgetManager(DirectoryInfo rootDirectory)
        {
            _rootDirectory = rootDirectory;
            this.DiscoverWidgets();
        }

        private void DiscoverWidgets() {
            _catalog = new AggregateCatalog(
                new DirectoryCatalog(_rootDirectory.FullName, WidgetPattern),
                new AssemblyCatalog(Assembly.GetExecutingAssembly())
            );

            _container = new CompositionContainer(_catalog);
            // Fills the import on this instance; RegisteredWidgets stays null until this call
            // runs.
            _container.ComposeParts(this);
        }
    }
}
