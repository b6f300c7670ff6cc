// Stands in for Entity Framework code first's mapping attributes (net48 has them only under .Schema).
namespace System.ComponentModel.DataAnnotations
{
    /// <summary>Names the foreign key property of a reference navigation.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ForeignKeyAttribute : Attribute
    {
        public ForeignKeyAttribute(string name) { Name = name; }
        public string Name { get; private set; }
    }

    /// <summary>Column mapping; the in-memory store keeps every value whatever its column type.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ColumnAttribute : Attribute
    {
        public string TypeName { get; set; }
    }
}
