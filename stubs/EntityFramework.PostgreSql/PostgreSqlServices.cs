// Stand-in for an Entity Framework 6 provider for PostgreSQL, which no package registry here serves.
// It writes PostgreSQL SQL for the command trees that this project's queries and saves produce and hands
// it to Npgsql; every value, constants included, reaches the database as a typed parameter.
// A kind of expression that the project does not produce throws NotSupportedException.
using System;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Linq;
using System.Xml;
using Npgsql;

namespace EntityFramework.PostgreSql
{
    public sealed class PostgreSqlServices : DbProviderServices
    {
        public static readonly PostgreSqlServices Instance = new PostgreSqlServices();

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return "15";
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return new PostgreSqlManifest();
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var command = new NpgsqlCommand();
            command.CommandText = new SqlWriter(command).Write(commandTree);
            foreach (var parameter in commandTree.Parameters)
                command.Parameters.Add(new NpgsqlParameter(parameter.Key, SqlWriter.DbTypeOf(parameter.Value)));
            return CreateCommandDefinition(command);
        }
    }

    class PostgreSqlManifest : DbXmlEnabledProviderManifest
    {
        public PostgreSqlManifest()
            : base(XmlReader.Create(typeof(PostgreSqlManifest).Assembly.GetManifestResourceStream("Manifest.xml")))
        {
        }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            return Usage(PrimitiveType.GetEdmPrimitiveType(SqlWriter.Kind(storeType)));
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            return Usage(StoreTypeNameToStorePrimitiveType[SqlWriter.StoreTypeName(edmType)]);
        }

        static TypeUsage Usage(PrimitiveType type)
        {
            return type.PrimitiveTypeKind == PrimitiveTypeKind.String
                ? TypeUsage.CreateStringTypeUsage(type, true, false)
                : TypeUsage.CreateDefaultTypeUsage(type);
        }

        protected override XmlReader GetDbInformation(string informationType)
        {
            throw new NotSupportedException(informationType);
        }

        public override bool SupportsEscapingLikeArgument(out char escapeCharacter)
        {
            escapeCharacter = '~';
            return true;
        }

        public override string EscapeLikeArgument(string argument)
        {
            return argument.Replace("~", "~~").Replace("%", "~%").Replace("_", "~_");
        }
    }
}
