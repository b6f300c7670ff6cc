// Stands in for SubSonic 2's SubSonic.ActiveRecord<T>, the base of a table's record class.
namespace SubSonic
{
    /// <summary>
    /// A record class derives from ActiveRecord of itself; queries fill its public properties
    /// from the columns of the same name.
    /// </summary>
    public abstract class ActiveRecord<T> where T : ActiveRecord<T>, new()
    {
    }
}
