/*
 * Hands the repositories a lazily created data service context for the current thread, pointed at
 * CommonVariables.DbServiceUrl, and adds a Basic Authorization header to each request that context
 * sends.
 */
using System;
using System.Data.Services.Client;
using System.Text;
using AuthenticationProvider;

namespace eShopping.Business
{
    public static class GlobalObjects
    {
        /// <summary>
        /// One context a thread, shared by every repository on it, so tracked entities and pending
        /// changes are shared across them.
        /// </summary>
        public static DataServiceContext DbSContext
        {
            get
            {
                if (context == null)
                {
                    context = new DataServiceContext(CommonVariables.DbServiceUrl);
                    // Hooked once at creation, so every query and SaveChanges on this context
                    // passes through OnSendingRequest.
                    context.SendingRequest += OnSendingRequest;
                }
                return context;
            }
        }

        [ThreadStatic]
        static DataServiceContext context;

        internal static void OnSendingRequest(object sender, SendingRequestEventArgs e)
        {
            string user = Encryption.EncryptString("<service-user>") + ":" + Encryption.EncryptString("<service-password>");
            byte[] data = Encoding.ASCII.GetBytes(user);
            // Follows the Basic authentication form, base64 of "name:password", with both parts
            // taken from Encryption.EncryptString results.
            string authenticationToken = Convert.ToBase64String(data);

            e.RequestHeaders.Add("Authorization", "Basic " + authenticationToken);
        }
    }
}
