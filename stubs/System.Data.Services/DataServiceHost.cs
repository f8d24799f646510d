// Stand-in for the server side of WCF Data Services (System.Data.Services), which Mono ships empty and no
// package registry here serves. Only the members that the data service calls, over an Entity Framework
// ObjectContext: a set with $filter (eq), $orderby and $top, a key lookup, POST, MERGE/PUT and DELETE,
// answered in Atom as the WCF Data Services client reads it.
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;

namespace System.Data.Services
{
    [Flags]
    public enum EntitySetRights
    {
        None = 0,
        ReadSingle = 1,
        ReadMultiple = 2,
        WriteAppend = 4,
        WriteReplace = 8,
        WriteDelete = 16,
        WriteMerge = 32,
        AllRead = 3,
        AllWrite = 60,
        All = 63
    }

    public class DataServiceConfiguration
    {
        readonly Dictionary<string, EntitySetRights> rules = new Dictionary<string, EntitySetRights>();

        public void SetEntitySetAccessRule(string name, EntitySetRights rights)
        {
            rules[name] = rights;
        }

        internal EntitySetRights RightsOf(string set)
        {
            EntitySetRights rights;
            return rules.TryGetValue(set, out rights) || rules.TryGetValue("*", out rights) ? rights : EntitySetRights.None;
        }
    }

    public class DataServiceOperationContext
    {
        internal DataServiceOperationContext(WebHeaderCollection headers)
        {
            RequestHeaders = headers;
        }

        public WebHeaderCollection RequestHeaders { get; private set; }
    }

    public class ProcessRequestArgs
    {
        internal ProcessRequestArgs(DataServiceOperationContext context)
        {
            OperationContext = context;
        }

        public DataServiceOperationContext OperationContext { get; private set; }
    }

    public class DataServiceException : InvalidOperationException
    {
        public DataServiceException(int statusCode, string message) : base(message)
        {
            StatusCode = statusCode;
        }

        public int StatusCode { get; private set; }
    }

    interface IDataService
    {
        void ProcessRequest(HttpListenerContext http, Uri baseUri, DataServiceConfiguration configuration);
    }

    /// <summary>
    /// Serves the service type at the first base address, one request at a time, until closed.
    /// </summary>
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
                while (listener.IsListening)
                {
                    HttpListenerContext http;
                    try { http = listener.GetContext(); }
                    catch (HttpListenerException) { return; }
                    catch (ObjectDisposedException) { return; }
                    ((IDataService)Activator.CreateInstance(serviceType)).ProcessRequest(http, baseUri, configuration);
                }
            }) { IsBackground = true }.Start();
        }

        public void Close()
        {
            listener.Close();
        }
    }
}
