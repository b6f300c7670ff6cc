namespace WeBlog.Widgets
{
    /// <summary>
    /// A sidebar widget; its view is ~/Widgets/{Name}/View.ascx and gets ViewModel.
    /// </summary>
    public interface IWidget
    {
        string Name { get; }
        bool IsEditable { get; }
        object ViewModel { get; }
    }
}
