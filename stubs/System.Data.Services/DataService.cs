// Part of the stand-in for WCF Data Services' server side (see DataServiceHost.cs).
using System;
using System.Collections;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

namespace System.Data.Services
{
    public class DataService<T> : IDataService
    {
        static readonly XNamespace Atom = "http://www.w3.org/2005/Atom";
        static readonly XNamespace D = "http://schemas.microsoft.com/ado/2007/08/dataservices";
        static readonly XNamespace M = "http://schemas.microsoft.com/ado/2007/08/dataservices/metadata";

        protected virtual void OnStartProcessingRequest(ProcessRequestArgs args)
        {
        }

        void IDataService.ProcessRequest(HttpListenerContext http, Uri baseUri, DataServiceConfiguration configuration)
        {
            var request = http.Request;
            var response = http.Response;
            response.AddHeader("DataServiceVersion", "1.0;");
            try
            {
                OnStartProcessingRequest(new ProcessRequestArgs(new DataServiceOperationContext((WebHeaderCollection)request.Headers)));
                // "Customers", "Customers()", "Customers('ALFKI')" or "Orders(10643)"
                var segment = Uri.UnescapeDataString(request.Url.AbsolutePath).Substring(baseUri.AbsolutePath.Length);
                var open = segment.IndexOf('(');
                var set = open < 0 ? segment : segment.Substring(0, open);
                var key = open < 0 ? "" : segment.Substring(open + 1, segment.Length - open - 2);
                var method = request.HttpMethod;
                var need = method == "GET" ? (key == "" ? EntitySetRights.ReadMultiple : EntitySetRights.ReadSingle)
                    : method == "POST" ? EntitySetRights.WriteAppend
                    : method == "DELETE" ? EntitySetRights.WriteDelete
                    : method == "PUT" ? EntitySetRights.WriteReplace : EntitySetRights.WriteMerge;
                var property = typeof(T).GetProperty(set);
                if (property == null || (configuration.RightsOf(set) & need) == 0)
                    throw new DataServiceException(404, "Resource not found for the segment '" + set + "'.");

                using (var context = (ObjectContext)Activator.CreateInstance(typeof(T)))
                {
                    var query = (IQueryable)property.GetValue(context);
                    var type = query.ElementType;
                    var keyName = context.MetadataWorkspace.GetEntityContainer(context.DefaultContainerName, DataSpace.CSpace)
                        .GetEntitySetByName(set, false).ElementType.KeyMembers[0].Name;
                    Func<object, XElement> entry = item =>
                    {
                        var link = set + "(" + Literal(type.GetProperty(keyName).GetValue(item)) + ")";
                        return new XElement(Atom + "entry",
                            new XElement(Atom + "id", new Uri(baseUri, link)),
                            new XElement(Atom + "title"),
                            new XElement(Atom + "updated", DateTime.UtcNow.ToString("o")),
                            new XElement(Atom + "link", new XAttribute("rel", "edit"), new XAttribute("href", link)),
                            new XElement(Atom + "content", new XAttribute("type", "application/xml"),
                                new XElement(M + "properties", type.GetProperties().Select(p =>
                                {
                                    var value = p.GetValue(item);
                                    return new XElement(D + p.Name, value == null ? (object)new XAttribute(M + "null", "true") : Convert.ToString(value, CultureInfo.InvariantCulture));
                                }))));
                    };
                    if (key != "")
                        query = Where(query, keyName, key);
                    if (method == "GET")
                    {
                        var filter = request.QueryString["$filter"];
                        if (filter != null)
                        {
                            var parts = filter.Split(new[] { " eq " }, 2, StringSplitOptions.None);
                            query = Where(query, parts[0].Trim(), parts[1].Trim());
                        }
                        var orderby = request.QueryString["$orderby"];
                        if (orderby != null)
                            foreach (var part in orderby.Split(',').Select((text, i) => new { words = text.Trim().Split(' '), first = i == 0 }))
                            {
                                var column = Expression.Parameter(type, "x");
                                var lambda = Expression.Lambda(Expression.Property(column, part.words[0]), column);
                                var name = (part.first ? "OrderBy" : "ThenBy") + (part.words.Length > 1 && part.words[1] == "desc" ? "Descending" : "");
                                query = query.Provider.CreateQuery(Expression.Call(typeof(Queryable), name, new[] { type, lambda.Body.Type }, query.Expression, Expression.Quote(lambda)));
                            }
                        var top = request.QueryString["$top"];
                        if (top != null)
                            query = query.Provider.CreateQuery(Expression.Call(typeof(Queryable), "Take", new[] { type }, query.Expression, Expression.Constant(int.Parse(top))));
                        Send(response, 200, new XElement(Atom + "feed", new XAttribute(XNamespace.Xmlns + "d", D), new XAttribute(XNamespace.Xmlns + "m", M),
                            new XElement(Atom + "id", new Uri(baseUri, segment)), new XElement(Atom + "title", set),
                            new XElement(Atom + "updated", DateTime.UtcNow.ToString("o")), ((IEnumerable)query).Cast<object>().ToList().Select(entry)));
                        return;
                    }
                    var entity = method == "POST" ? Activator.CreateInstance(type) : ((IEnumerable)query).Cast<object>().FirstOrDefault();
                    if (entity == null)
                        throw new DataServiceException(404, "Resource not found for the segment '" + segment + "'.");
                    if (method == "DELETE")
                        context.DeleteObject(entity);
                    else
                        foreach (var value in XDocument.Load(request.InputStream).Descendants(M + "properties").Elements())
                        {
                            var target = type.GetProperty(value.Name.LocalName);
                            target.SetValue(entity, (string)value.Attribute(M + "null") == "true" ? null : Parse(value.Value, target.PropertyType));
                        }
                    if (method == "POST")
                        context.AddObject(set, entity);
                    context.SaveChanges();
                    if (method != "POST")
                    {
                        Send(response, 204, null);
                        return;
                    }
                    var created = entry(entity);
                    response.AddHeader("Location", created.Element(Atom + "id").Value);
                    Send(response, 201, created);
                }
            }
            catch (DataServiceException e)
            {
                response.ContentType = "text/plain";
                Send(response, e.StatusCode, e.Message);
            }
            catch (Exception e)
            {
                Send(response, 500, e.ToString());
            }
        }

        static IQueryable Where(IQueryable query, string name, string literal)
        {
            var x = Expression.Parameter(query.ElementType, "x");
            var property = Expression.Property(x, name);
            var body = Expression.Equal(property, Expression.Constant(Parse(literal, property.Type), property.Type));
            return query.Provider.CreateQuery(Expression.Call(typeof(Queryable), "Where", new[] { query.ElementType }, query.Expression,
                Expression.Quote(Expression.Lambda(body, x))));
        }

        static string Literal(object value)
        {
            var text = value as string;
            return text != null ? "'" + text.Replace("'", "''") + "'" : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        static object Parse(string text, Type type)
        {
            if (text.StartsWith("'"))
                text = text.Substring(1, text.Length - 2).Replace("''", "'");
            return Convert.ChangeType(text, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
        }

        static void Send(HttpListenerResponse response, int status, object body)
        {
            response.StatusCode = status;
            if (body is XElement)
                response.ContentType = "application/atom+xml;charset=utf-8";
            if (body != null)
            {
                var bytes = Encoding.UTF8.GetBytes(body.ToString());
                response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            response.Close();
        }
    }
}
