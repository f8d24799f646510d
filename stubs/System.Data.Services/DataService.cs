// Stand-in for the server side of WCF Data Services (Mono's is empty, none is served): the members that the
// data service calls, over an ObjectContext; sets with $filter (eq), $orderby (ascending), keys, POST, MERGE/PUT, DELETE.
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace System.Data.Services
{
    /// <summary>
    /// Only None and All exist, and any right other than None opens every method; in WCF Data
    /// Services the rights are flags checked separately for reads, inserts, updates and deletes.
    /// </summary>
    public enum EntitySetRights { None = 0, All = 63 }

    public class DataServiceConfiguration
    {
        readonly Dictionary<string, EntitySetRights> rules = new Dictionary<string, EntitySetRights>();

        public void SetEntitySetAccessRule(string name, EntitySetRights rights) => rules[name] = rights;

        internal EntitySetRights RightsOf(string set) =>
            rules.TryGetValue(set, out var rights) || rules.TryGetValue("*", out rights) ? rights : EntitySetRights.None;
    }

    public class DataServiceOperationContext
    {
        public WebHeaderCollection RequestHeaders { get; internal set; }
    }

    public class ProcessRequestArgs
    {
        public DataServiceOperationContext OperationContext { get; internal set; }
    }

    public class DataServiceException : InvalidOperationException
    {
        public DataServiceException(int statusCode, string message) : base(message) => StatusCode = statusCode;

        public int StatusCode { get; }
    }

    public class DataServiceHost
    {
        readonly Type serviceType;
        readonly Uri baseUri;
        readonly HttpListener listener = new HttpListener();
        readonly DataServiceConfiguration configuration = new DataServiceConfiguration();

        public DataServiceHost(Type serviceType, Uri[] baseAddresses)
        {
            this.serviceType = serviceType;
            baseUri = baseAddresses[0];
            listener.Prefixes.Add(baseUri.ToString());
        }

        public void Open()
        {
            serviceType.GetMethod("InitializeService").Invoke(null, new object[] { configuration });
            listener.Start();
            new Thread(() =>
            {
                while (true)
                    ((IDataService)Activator.CreateInstance(serviceType)).ProcessRequest(listener.GetContext(), baseUri, configuration);
            }) { IsBackground = true }.Start();
        }
    }

    interface IDataService
    {
        void ProcessRequest(HttpListenerContext http, Uri baseUri, DataServiceConfiguration configuration);
    }

    public class DataService<T> : IDataService
    {
        static readonly XNamespace Atom = "http://www.w3.org/2005/Atom", D = "http://schemas.microsoft.com/ado/2007/08/dataservices",
            M = "http://schemas.microsoft.com/ado/2007/08/dataservices/metadata";

        protected virtual void OnStartProcessingRequest(ProcessRequestArgs args) { }

        void IDataService.ProcessRequest(HttpListenerContext http, Uri baseUri, DataServiceConfiguration configuration)
        {
            var request = http.Request;
            var response = http.Response;
            try
            {
                OnStartProcessingRequest(new ProcessRequestArgs { OperationContext = new DataServiceOperationContext { RequestHeaders = (WebHeaderCollection)request.Headers } });
                // "Customers", "Customers()", "Customers('ALFKI')" or "Orders(10643)"
                var segment = Uri.UnescapeDataString(request.Url.AbsolutePath).Substring(baseUri.AbsolutePath.Length);
                var open = segment.IndexOf('(');
                var set = open < 0 ? segment : segment.Substring(0, open);
                var key = open < 0 ? "" : segment.Substring(open + 1, segment.Length - open - 2);
                var method = request.HttpMethod;
                var property = typeof(T).GetProperty(set);
                if (property == null || configuration.RightsOf(set) == EntitySetRights.None)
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
                        return new XElement(Atom + "entry", new XElement(Atom + "id", new Uri(baseUri, link)), new XElement(Atom + "link", new XAttribute("rel", "edit"), new XAttribute("href", link)),
                            new XElement(Atom + "content", new XAttribute("type", "application/xml"), new XElement(M + "properties",
                                type.GetProperties().Select(p => new XElement(D + p.Name, p.GetValue(item) == null
                                    ? (object)new XAttribute(M + "null", "true") : Convert.ToString(p.GetValue(item), CultureInfo.InvariantCulture))))));
                    };
                    if (key != "")
                        query = Where(query, keyName, key);
                    if (method == "GET")
                    {
                        var filter = request.QueryString["$filter"]?.Split(new[] { " eq " }, 2, StringSplitOptions.None);
                        if (filter != null)
                            query = Where(query, filter[0].Trim(), filter[1].Trim());
                        var orderby = request.QueryString["$orderby"];
                        if (orderby != null)
                        {
                            var x = Expression.Parameter(type, "x");
                            var lambda = Expression.Lambda(Expression.Property(x, orderby), x);
                            query = query.Provider.CreateQuery(Expression.Call(typeof(Queryable), "OrderBy",
                                new[] { type, lambda.Body.Type }, query.Expression, Expression.Quote(lambda)));
                        }
                        Send(response, 200, new XElement(Atom + "feed", new XAttribute(XNamespace.Xmlns + "d", D), new XAttribute(XNamespace.Xmlns + "m", M),
                            ((IEnumerable)query).Cast<object>().ToList().Select(entry)));
                        return;
                    }
                    var entity = method == "POST" ? Activator.CreateInstance(type) : ((IEnumerable)query).Cast<object>().FirstOrDefault()
                        ?? throw new DataServiceException(404, "Resource not found for the segment '" + segment + "'.");
                    if (method == "DELETE")
                        context.DeleteObject(entity);
                    else
                        foreach (var value in XDocument.Load(request.InputStream).Descendants(M + "properties").Elements())
                        {
                            // A PUT sets only the properties that were sent, as MERGE does; in WCF
                            // Data Services a PUT also resets each property left out.
                            var target = type.GetProperty(value.Name.LocalName);
                            target.SetValue(entity, (string)value.Attribute(M + "null") == "true" ? null : Parse(value.Value, target.PropertyType));
                        }
                    if (method == "POST")
                        context.AddObject(set, entity);
                    context.SaveChanges();
                    if (method != "POST")
                        Send(response, 204, null);
                    else
                    {
                        var created = entry(entity);
                        response.AddHeader("Location", created.Element(Atom + "id").Value);
                        Send(response, 201, created);
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are sent as plain text carrying the innermost message; WCF Data Services
                // writes an XML error document and hides the messages of other exceptions unless
                // verbose errors are on.
                Send(response, (e as DataServiceException)?.StatusCode ?? 500, e.GetBaseException().Message);
            }
        }

        static IQueryable Where(IQueryable query, string name, string literal)
        {
            var x = Expression.Parameter(query.ElementType, "x");
            var property = Expression.Property(x, name);
            var body = Expression.Equal(property, Expression.Constant(Parse(literal, property.Type), property.Type));
            return query.Provider.CreateQuery(Expression.Call(typeof(Queryable), "Where", new[] { query.ElementType }, query.Expression, Expression.Quote(Expression.Lambda(body, x))));
        }

        static string Literal(object value) =>
            value is string text ? "'" + text.Replace("'", "''") + "'" : Convert.ToString(value, CultureInfo.InvariantCulture);

        static object Parse(string text, Type type) => Convert.ChangeType(text.StartsWith("'") ? text.Substring(1, text.Length - 2).Replace("''", "'") : text,
            Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);

        static void Send(HttpListenerResponse response, int status, object body)
        {
            response.StatusCode = status;
            response.ContentType = body is XElement ? "application/atom+xml" : "text/plain";
            var bytes = Encoding.UTF8.GetBytes(body?.ToString() ?? "");
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }
}
