using System;
using System.Configuration;
using System.Data.Services;
using System.Text;
using AuthenticationProvider;

namespace eShopping.eShoppingDB
{
    /// <summary>
    /// Publishes the NorthwindEntities sets over OData to requests with the Basic token of the
    /// configured service user.
    /// </summary>
    public class DataService : DataService<NorthwindEntities>
    {
        static readonly string ExpectedAuthorization;

        // Read once, on the thread that starts the service.
        static DataService()
        {
            string user = Encryption.EncryptString(ConfigurationManager.AppSettings["service-user"]) + ":"
                + Encryption.EncryptString(ConfigurationManager.AppSettings["service-password"]);
            ExpectedAuthorization = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(user));
        }

        public static void InitializeService(DataServiceConfiguration config)
        {
            config.SetEntitySetAccessRule("*", EntitySetRights.All);
        }

        protected override void OnStartProcessingRequest(ProcessRequestArgs args)
        {
            if (args.OperationContext.RequestHeaders["Authorization"] != ExpectedAuthorization)
                throw new DataServiceException(401, "Unauthorized");
            base.OnStartProcessingRequest(args);
        }
    }
}
