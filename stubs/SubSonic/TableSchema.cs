// Stands in for SubSonic 2's SubSonic.TableSchema (Table, TableColumn).
namespace SubSonic
{
    public static class TableSchema
    {
        public class Table
        {
            public Table(string name, string primaryKeyColumnName)
            {
                Name = name;
                PrimaryKey = new TableColumn { ColumnName = primaryKeyColumnName };
            }

            public string Name { get; private set; }
            public TableColumn PrimaryKey { get; private set; }
        }

        public class TableColumn
        {
            public string ColumnName { get; set; }
        }
    }
}
