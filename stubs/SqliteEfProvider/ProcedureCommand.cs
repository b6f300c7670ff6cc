// Stands in for SQL Server's stored procedures and database creation, over SQLite.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace SqliteEfProvider
{
    // SQLite has no procedures: the table __procedures(name, definition) holds each as a SQLite expression that, with the
    // call's parameters bound, gives the SQL to run (T-SQL's EXEC(@sql)). SqliteCommand is sealed, hence the wrapper;
    // DbCommandDefinition clones it for each execution.
    sealed class ProcedureCommand : DbCommand, ICloneable
    {
        readonly SqliteCommand inner;

        public ProcedureCommand() : this(new SqliteCommand()) { }
        ProcedureCommand(SqliteCommand inner) { this.inner = inner; }

        public override string CommandText { get { return inner.CommandText; } set { inner.CommandText = value; } }
        public override int CommandTimeout { get { return inner.CommandTimeout; } set { inner.CommandTimeout = value; } }
        public override CommandType CommandType { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        public override bool DesignTimeVisible { get; set; }
        protected override DbConnection DbConnection { get { return inner.Connection; } set { inner.Connection = (SqliteConnection)value; } }
        protected override DbTransaction DbTransaction { get { return inner.Transaction; } set { inner.Transaction = (SqliteTransaction)value; } }
        protected override DbParameterCollection DbParameterCollection { get { return inner.Parameters; } }
        protected override DbParameter CreateDbParameter() { return inner.CreateParameter(); }
        public override void Cancel() { inner.Cancel(); }
        public override void Prepare() { }
        public object Clone() { return new ProcedureCommand((SqliteCommand)inner.Clone()) { CommandType = CommandType }; }

        public override int ExecuteNonQuery() { return Statement().ExecuteNonQuery(); }
        public override object ExecuteScalar() { return Statement().ExecuteScalar(); }
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return Statement().ExecuteReader(behavior); }

        SqliteCommand Statement()
        {
            if (CommandType != CommandType.StoredProcedure) return inner;
            CreateDatabase();
            var definition = new SqliteCommand("SELECT definition FROM __procedures WHERE name = @name", inner.Connection, inner.Transaction);
            definition.Parameters.Add(new SqliteParameter("@name", inner.CommandText));
            var expression = definition.ExecuteScalar() as string;
            if (expression == null) throw new InvalidOperationException("Could not find stored procedure '" + inner.CommandText + "'.");
            var statement = (SqliteCommand)inner.Clone();
            statement.CommandText = "SELECT " + expression;
            statement.CommandText = (string)statement.ExecuteScalar();
            return statement;
        }

        // A database without tables is new: it is built from the SQL file of the same name beside it, when there is one.
        void CreateDatabase()
        {
            using (var command = new SqliteCommand("SELECT file FROM pragma_database_list WHERE name = 'main'", inner.Connection, inner.Transaction))
            {
                var script = Path.ChangeExtension((string)command.ExecuteScalar(), ".sql");
                command.CommandText = "SELECT COUNT(*) FROM sqlite_master";
                if (!File.Exists(script) || Convert.ToInt32(command.ExecuteScalar()) > 0) return;
                command.CommandText = File.ReadAllText(script);
                command.ExecuteNonQuery();
            }
        }
    }
}
