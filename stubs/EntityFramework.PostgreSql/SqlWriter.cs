// Part of the stand-in Entity Framework 6 provider for PostgreSQL (see PostgreSqlServices.cs).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Linq;
using Npgsql;

namespace EntityFramework.PostgreSql
{
    class SqlWriter
    {
        readonly NpgsqlCommand command;
        // A sort lifted into the select above it answers to that select's variable.
        readonly Dictionary<string, string> aliases = new Dictionary<string, string>();

        public SqlWriter(NpgsqlCommand command)
        {
            this.command = command;
        }

        public static PrimitiveTypeKind Kind(TypeUsage type)
        {
            return ((PrimitiveType)type.EdmType).PrimitiveTypeKind;
        }

        public static string StoreTypeName(TypeUsage type)
        {
            var kind = Kind(type);
            return kind == PrimitiveTypeKind.Int32 ? "int4" : kind == PrimitiveTypeKind.Boolean ? "bool" : "text";
        }

        public static DbType DbTypeOf(TypeUsage type)
        {
            var kind = Kind(type);
            return kind == PrimitiveTypeKind.Int32 ? DbType.Int32 : kind == PrimitiveTypeKind.Boolean ? DbType.Boolean : DbType.String;
        }

        public string Write(DbCommandTree tree)
        {
            var query = tree as DbQueryCommandTree;
            if (query != null)
                return Sql(query.Query);
            var insert = tree as DbInsertCommandTree;
            if (insert != null)
                return "INSERT INTO " + From(insert.Target) + " (" + string.Join(", ", insert.SetClauses.Cast<DbSetClause>().Select(c => Column(c.Property)))
                    + ") VALUES (" + string.Join(", ", insert.SetClauses.Cast<DbSetClause>().Select(c => Sql(c.Value))) + ")" + Returning(insert.Returning);
            var update = tree as DbUpdateCommandTree;
            if (update != null)
                return "UPDATE " + From(update.Target) + " SET " + string.Join(", ", update.SetClauses.Cast<DbSetClause>().Select(c => Column(c.Property) + " = " + Sql(c.Value)))
                    + " WHERE " + Sql(update.Predicate) + Returning(update.Returning);
            var delete = (DbDeleteCommandTree)tree;
            return "DELETE FROM " + From(delete.Target) + " WHERE " + Sql(delete.Predicate);
        }

        string Returning(DbExpression returning)
        {
            return returning == null ? "" : " RETURNING " + Columns(returning);
        }

        static string Quote(string name)
        {
            return "\"" + name + "\"";
        }

        static string Column(DbExpression property)
        {
            return Quote(((DbPropertyExpression)property).Property.Name);
        }

        string From(DbExpressionBinding binding)
        {
            return From(binding.Expression, binding.VariableName);
        }

        string From(DbExpression input, string variable)
        {
            var scan = input as DbScanExpression;
            if (scan == null)
                return "(" + Sql(input) + ") AS " + Quote(variable);
            return Quote(scan.Target.Schema ?? "dbo") + "." + Quote(scan.Target.Table ?? scan.Target.Name) + " AS " + Quote(variable);
        }

        string Columns(DbExpression projection)
        {
            var row = projection as DbNewInstanceExpression;
            if (row == null)
                return Sql(projection);
            var names = ((RowType)row.ResultType.EdmType).Properties;
            return string.Join(", ", row.Arguments.Select((a, i) => Sql(a) + " AS " + Quote(names[i].Name)));
        }

        string OrderBy(DbSortExpression sort)
        {
            return " ORDER BY " + string.Join(", ", sort.SortOrder.Select(k => Sql(k.Expression) + (k.Ascending ? "" : " DESC")));
        }

        static readonly Dictionary<DbExpressionKind, string> Operators = new Dictionary<DbExpressionKind, string>
        {
            { DbExpressionKind.Equals, " = " }, { DbExpressionKind.NotEquals, " <> " }, { DbExpressionKind.LessThan, " < " },
            { DbExpressionKind.LessThanOrEquals, " <= " }, { DbExpressionKind.GreaterThan, " > " },
            { DbExpressionKind.GreaterThanOrEquals, " >= " }, { DbExpressionKind.And, " AND " }, { DbExpressionKind.Or, " OR " }
        };

        string Parameter(object value, TypeUsage type)
        {
            var name = "c" + command.Parameters.Count;
            command.Parameters.Add(new NpgsqlParameter(name, DbTypeOf(type)) { Value = value });
            return "@" + name;
        }

        string Sql(DbExpression e)
        {
            var binary = e as DbBinaryExpression;
            if (binary != null && Operators.ContainsKey(e.ExpressionKind))
                return "(" + Sql(binary.Left) + Operators[e.ExpressionKind] + Sql(binary.Right) + ")";
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Filter:
                    var filter = (DbFilterExpression)e;
                    return "SELECT * FROM " + From(filter.Input) + " WHERE " + Sql(filter.Predicate);
                case DbExpressionKind.Project:
                    // ORDER BY and LIMIT of the input move up to this select, so that the order holds.
                    var project = (DbProjectExpression)e;
                    var input = project.Input.Expression;
                    var tail = "";
                    var limit = input as DbLimitExpression;
                    if (limit != null && limit.Argument is DbSortExpression)
                    {
                        tail = " LIMIT " + Sql(limit.Limit);
                        input = limit.Argument;
                    }
                    var sort = input as DbSortExpression;
                    if (sort != null)
                    {
                        aliases[sort.Input.VariableName] = project.Input.VariableName;
                        tail = OrderBy(sort) + tail;
                        input = sort.Input.Expression;
                    }
                    return "SELECT " + Columns(project.Projection) + " FROM " + From(input, project.Input.VariableName) + tail;
                case DbExpressionKind.Sort:
                    var sorted = (DbSortExpression)e;
                    return "SELECT * FROM " + From(sorted.Input) + OrderBy(sorted);
                case DbExpressionKind.Limit:
                    var limited = (DbLimitExpression)e;
                    return (limited.Argument is DbSortExpression ? Sql(limited.Argument) : "SELECT * FROM " + From(limited.Argument, "t"))
                        + " LIMIT " + Sql(limited.Limit);
                case DbExpressionKind.Property:
                    var property = (DbPropertyExpression)e;
                    return Sql(property.Instance) + "." + Quote(property.Property.Name);
                case DbExpressionKind.VariableReference:
                    var name = ((DbVariableReferenceExpression)e).VariableName;
                    return Quote(aliases.ContainsKey(name) ? aliases[name] : name);
                case DbExpressionKind.ParameterReference:
                    return "@" + ((DbParameterReferenceExpression)e).ParameterName;
                case DbExpressionKind.Constant:
                    return Parameter(((DbConstantExpression)e).Value, e.ResultType);
                case DbExpressionKind.Null:
                    return "NULL";
                case DbExpressionKind.Not:
                    return "(NOT " + Sql(((DbNotExpression)e).Argument) + ")";
                case DbExpressionKind.IsNull:
                    return "(" + Sql(((DbIsNullExpression)e).Argument) + " IS NULL)";
                case DbExpressionKind.Like:
                    var like = (DbLikeExpression)e;
                    return "(" + Sql(like.Argument) + " LIKE " + Sql(like.Pattern)
                        + (like.Escape is DbNullExpression ? "" : " ESCAPE " + Sql(like.Escape)) + ")";
                case DbExpressionKind.Cast:
                    return "CAST(" + Sql(((DbCastExpression)e).Argument) + " AS " + StoreTypeName(e.ResultType) + ")";
                default:
                    throw new NotSupportedException(e.ExpressionKind.ToString());
            }
        }
    }
}
