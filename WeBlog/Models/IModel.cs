namespace WeBlog.Models
{
    /// <summary>
    /// Marks the entities the repositories work on.
    /// </summary>
    public interface IModel
    {
    }
}
