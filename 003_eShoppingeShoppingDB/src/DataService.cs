using System;
using System.Configuration;
using System.Data.Services;
using System.Text;
using AuthenticationProvider;

namespace eShopping.eShoppingDB
{
    /// <summary>
    /// Publishes the NorthwindEntities sets over OData to requests that carry the Basic token made from
    /// the configured service user and password.
    /// </summary>
    public class DataService : DataService<NorthwindEntities>
    {
        public static void InitializeService(DataServiceConfiguration config)
        {
            config.SetEntitySetAccessRule("*", EntitySetRights.All);
        }

        protected override void OnStartProcessingRequest(ProcessRequestArgs args)
        {
            string user = Encryption.EncryptString(ConfigurationManager.AppSettings["service-user"]) + ":"
                + Encryption.EncryptString(ConfigurationManager.AppSettings["service-password"]);
            string expected = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(user));
            if (args.OperationContext.RequestHeaders["Authorization"] != expected)
                throw new DataServiceException(401, "Unauthorized");
            base.OnStartProcessingRequest(args);
        }
    }
}
