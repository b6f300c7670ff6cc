// Stands in for SQL Server's ADO.NET provider under EF 4: a store provider over a SQLite file (Mono.Data.Sqlite).
using System;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace SqliteEfProvider
{
    // Registered in <system.data><DbProviderFactories> under the invariant name the SSDL gives as Provider.
    public sealed class SqliteEfFactory : DbProviderFactory, IServiceProvider
    {
        public static readonly SqliteEfFactory Instance = new SqliteEfFactory();

        // Mono's System.Data.Entity has no embedded EDM schemas; this assembly carries them (see the csproj).
        static SqliteEfFactory()
        {
            AppDomain.CurrentDomain.ResourceResolve += (s, e) =>
                e.Name.StartsWith("System.Data.Resources.", StringComparison.Ordinal) ? typeof(SqliteEfFactory).Assembly : null;
        }

        public override DbConnection CreateConnection()
        {
            return new SqliteConnection();
        }

        public object GetService(Type serviceType)
        {
            return serviceType == typeof(DbProviderServices) ? SqliteEfServices.Instance : null;
        }
    }
}
