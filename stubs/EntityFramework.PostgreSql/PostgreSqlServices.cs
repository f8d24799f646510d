// Stand-in for an Entity Framework 6 provider for PostgreSQL (none is served): SQL for the project's own
// queries and saves, run by Npgsql, every value a typed parameter; other expression kinds throw.
using System;
using System.Collections.Generic;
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

        /// <summary>
        /// The manifest token is a fixed "15" and the connection is never opened to ask for it,
        /// whereas Npgsql's EF6 provider takes the token from the server's version.
        /// </summary>
        protected override string GetDbProviderManifestToken(DbConnection connection) => "15";

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken) => new PostgreSqlManifest();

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
        public PostgreSqlManifest() : base(XmlReader.Create(typeof(PostgreSqlManifest).Assembly.GetManifestResourceStream("Manifest.xml"))) { }

        public override TypeUsage GetEdmType(TypeUsage storeType) => Usage(PrimitiveType.GetEdmPrimitiveType(SqlWriter.Kind(storeType)));

        public override TypeUsage GetStoreType(TypeUsage edmType) => Usage(StoreTypeNameToStorePrimitiveType[SqlWriter.StoreTypeName(edmType)]);

        static TypeUsage Usage(PrimitiveType type) => type.PrimitiveTypeKind == PrimitiveTypeKind.String
            ? TypeUsage.CreateStringTypeUsage(type, true, false) : TypeUsage.CreateDefaultTypeUsage(type);

        /// <summary>
        /// Any request for store schema information throws here, while a full EF6 provider returns
        /// the store schema definition and mapping documents.
        /// </summary>
        protected override XmlReader GetDbInformation(string informationType) => throw new NotSupportedException(informationType);

        public override bool SupportsEscapingLikeArgument(out char escapeCharacter)
        {
            escapeCharacter = '~';
            return true;
        }

        public override string EscapeLikeArgument(string argument) => argument.Replace("~", "~~").Replace("%", "~%").Replace("_", "~_");
    }

    class SqlWriter
    {
        /// <summary>
        /// Only equality, AND and OR are written as operators, so a LINQ comparison such as &lt; or
        /// &gt; reaches the throw below, where a full provider would translate it.
        /// </summary>
        static readonly Dictionary<DbExpressionKind, string> Operators = new Dictionary<DbExpressionKind, string>
        {
            { DbExpressionKind.Equals, " = " }, { DbExpressionKind.And, " AND " }, { DbExpressionKind.Or, " OR " }
        };

        readonly NpgsqlCommand command;
        // A sort lifted into the select above it answers to that select's variable.
        readonly Dictionary<string, string> aliases = new Dictionary<string, string>();

        public SqlWriter(NpgsqlCommand command) => this.command = command;

        public static PrimitiveTypeKind Kind(TypeUsage type) => ((PrimitiveType)type.EdmType).PrimitiveTypeKind;

        /// <summary>
        /// Every primitive type other than Int32 and Boolean maps to text, so decimals, dates and
        /// similar values are declared and bound as strings, unlike a full provider's type mapping.
        /// </summary>
        public static string StoreTypeName(TypeUsage type) => Kind(type) == PrimitiveTypeKind.Int32 ? "int4" : Kind(type) == PrimitiveTypeKind.Boolean ? "bool" : "text";

        public static DbType DbTypeOf(TypeUsage type) => Kind(type) == PrimitiveTypeKind.Int32 ? DbType.Int32 : Kind(type) == PrimitiveTypeKind.Boolean ? DbType.Boolean : DbType.String;

        static string Quote(string name) => "\"" + name + "\"";

        static string Column(DbModificationClause clause) => Quote(((DbPropertyExpression)((DbSetClause)clause).Property).Property.Name);

        string Value(DbModificationClause clause) => Sql(((DbSetClause)clause).Value);

        public string Write(DbCommandTree tree)
        {
            switch (tree)
            {
                case DbQueryCommandTree query:
                    return Sql(query.Query);
                case DbInsertCommandTree insert:
                    return "INSERT INTO " + From(insert.Target) + " (" + string.Join(", ", insert.SetClauses.Select(Column)) + ") VALUES ("
                        + string.Join(", ", insert.SetClauses.Select(Value)) + ")" + Returning(insert.Returning);
                case DbUpdateCommandTree update:
                    return "UPDATE " + From(update.Target) + " SET " + string.Join(", ", update.SetClauses.Select(c => Column(c) + " = " + Value(c)))
                        + " WHERE " + Sql(update.Predicate);
                default:
                    var delete = (DbDeleteCommandTree)tree;
                    return "DELETE FROM " + From(delete.Target) + " WHERE " + Sql(delete.Predicate);
            }
        }

        string Returning(DbExpression returning) => returning == null ? "" : " RETURNING " + Columns(returning);

        string From(DbExpressionBinding binding) => From(binding.Expression, binding.VariableName);

        string From(DbExpression input, string variable) => (input is DbScanExpression scan
            ? Quote(scan.Target.Schema ?? "dbo") + "." + Quote(scan.Target.Table ?? scan.Target.Name) : "(" + Sql(input) + ")") + " AS " + Quote(variable);

        string Columns(DbExpression projection)
        {
            if (!(projection is DbNewInstanceExpression row))
                return Sql(projection);
            var names = ((RowType)row.ResultType.EdmType).Properties;
            return string.Join(", ", row.Arguments.Select((a, i) => Sql(a) + " AS " + Quote(names[i].Name)));
        }

        string OrderBy(DbSortExpression sort) => " ORDER BY " + string.Join(", ", sort.SortOrder.Select(k => Sql(k.Expression) + (k.Ascending ? "" : " DESC")));

        string Parameter(object value, TypeUsage type)
        {
            var name = "c" + command.Parameters.Count;
            command.Parameters.Add(new NpgsqlParameter(name, DbTypeOf(type)) { Value = value });
            return "@" + name;
        }

        string Sql(DbExpression e)
        {
            if (e is DbBinaryExpression binary && Operators.ContainsKey(e.ExpressionKind))
                return "(" + Sql(binary.Left) + Operators[e.ExpressionKind] + Sql(binary.Right) + ")";
            switch (e)
            {
                case DbFilterExpression filter:
                    return "SELECT * FROM " + From(filter.Input) + " WHERE " + Sql(filter.Predicate);
                case DbProjectExpression project:
                    // ORDER BY and LIMIT of the input move up to this select, so that the order holds.
                    var input = project.Input.Expression;
                    var tail = "";
                    if (input is DbLimitExpression limit && limit.Argument is DbSortExpression)
                    {
                        tail = " LIMIT " + Sql(limit.Limit);
                        input = limit.Argument;
                    }
                    if (input is DbSortExpression sort)
                    {
                        aliases[sort.Input.VariableName] = project.Input.VariableName;
                        tail = OrderBy(sort) + tail;
                        input = sort.Input.Expression;
                    }
                    return "SELECT " + Columns(project.Projection) + " FROM " + From(input, project.Input.VariableName) + tail;
                case DbSortExpression sorted:
                    return "SELECT * FROM " + From(sorted.Input) + OrderBy(sorted);
                case DbLimitExpression limited:
                    return (limited.Argument is DbSortExpression ? Sql(limited.Argument) : "SELECT * FROM " + From(limited.Argument, "t")) + " LIMIT " + Sql(limited.Limit);
                case DbPropertyExpression property:
                    return Sql(property.Instance) + "." + Quote(property.Property.Name);
                case DbVariableReferenceExpression variable:
                    return Quote(aliases.ContainsKey(variable.VariableName) ? aliases[variable.VariableName] : variable.VariableName);
                case DbParameterReferenceExpression parameter:
                    return "@" + parameter.ParameterName;
                case DbConstantExpression constant:
                    return Parameter(constant.Value, e.ResultType);
                case DbNullExpression _:
                    return "NULL";
                case DbNotExpression not:
                    return "(NOT " + Sql(not.Argument) + ")";
                case DbIsNullExpression isNull:
                    return "(" + Sql(isNull.Argument) + " IS NULL)";
                case DbLikeExpression like:
                    return "(" + Sql(like.Argument) + " LIKE " + Sql(like.Pattern) + (like.Escape is DbNullExpression ? "" : " ESCAPE " + Sql(like.Escape)) + ")";
                case DbCastExpression cast:
                    return "CAST(" + Sql(cast.Argument) + " AS " + StoreTypeName(e.ResultType) + ")";
                default:
                    throw new NotSupportedException(e.ExpressionKind.ToString());
            }
        }
    }
}
