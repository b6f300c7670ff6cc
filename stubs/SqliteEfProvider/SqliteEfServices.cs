// Stands in for SQL Server's EF 4 provider services: store commands for the model's functions (stored procedures).
using System;
using System.Data;
using System.Data.Common;
using System.Data.Common.CommandTrees;
using System.Data.Metadata.Edm;
using System.IO;
using System.Xml;
using Mono.Data.Sqlite;

namespace SqliteEfProvider
{
    public sealed class SqliteEfServices : DbProviderServices
    {
        public static readonly SqliteEfServices Instance = new SqliteEfServices();

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            // A fixed token, where SQL Server's provider derives it from the connected server's
            // version.
            return "3";
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return new SqliteEfManifest();
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var function = commandTree as DbFunctionCommandTree;
            // Only function trees (stored procedure calls) get a command here; query, insert,
            // update and delete trees throw, where SQL Server's provider generates SQL for them.
            if (function == null) throw new NotSupportedException(commandTree.GetType().Name);
            var command = new ProcedureCommand { CommandType = CommandType.StoredProcedure, CommandText = function.EdmFunction.Name };
            foreach (var parameter in function.Parameters)
                command.Parameters.Add(new SqliteParameter(parameter.Key));
            return CreateCommandDefinition(command);
        }
    }

    // The store types the SSDL uses.
    public sealed class SqliteEfManifest : DbXmlEnabledProviderManifest
    {
        const string Types =
@"<ProviderManifest Namespace='SQLite' xmlns='http://schemas.microsoft.com/ado/2006/04/edm/providermanifest'>
  <Types>
    <Type Name='int' PrimitiveTypeKind='Int32' />
    <Type Name='nvarchar' PrimitiveTypeKind='String'>
      <FacetDescriptions>
        <MaxLength Minimum='1' Maximum='2147483647' DefaultValue='2147483647' Constant='false' />
        <Unicode DefaultValue='true' Constant='true' />
        <FixedLength DefaultValue='false' Constant='true' />
      </FacetDescriptions>
    </Type>
  </Types>
</ProviderManifest>";

        public SqliteEfManifest() : base(XmlReader.Create(new StringReader(Types))) { }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            return TypeUsage.CreateDefaultTypeUsage(PrimitiveType.GetEdmPrimitiveType(((PrimitiveType)storeType.EdmType).PrimitiveTypeKind));
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            throw new NotSupportedException();
        }

        protected override XmlReader GetDbInformation(string informationType)
        {
            throw new NotSupportedException(informationType);
        }
    }
}
