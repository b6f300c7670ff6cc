/*
 * A fixed, non-editable widget named "Search", exported so that MEF discovery finds it. It
 * supplies no view model, so ViewModel returns null.
 */
using System.ComponentModel.Composition;

namespace WeBlog.Widgets
{
    [Export(typeof(IWidget))]
    public class SearchWidget : IWidget
    {
        public string Name
        {
            get { return "Search"; }
        }

        public bool IsEditable
        {
            get { return false; }
        }

        public object ViewModel
        {
            get { return null; }
        }
    }
}
