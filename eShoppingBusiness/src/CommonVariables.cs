/*
 * Holds fixed settings for the business layer: the data service address, the entity set names the
 * repositories use, and an n-tier flag read from application settings.
 */
using System;
using System.Configuration;
using eShopping.Common;

namespace eShopping.Business
{
    public static class CommonVariables
    {
        public static Uri DbServiceUrl
        {
            // Builds a new Uri on each read; GlobalObjects reads it only when it creates a
            // thread's context.
            get { return new Uri("http://localhost:49452/DataService.svc/"); }
        }

        public static string CustomerEntitySet
        {
            get { return "Customers"; }
        }

        public static string OrdersEntitySet
        {
            get { return "Orders"; }
        }

        public static string ProductsEntitySet
        {
            get { return "Products"; }
        }

        public static bool NTier
        {
            get { return CommonFunctions.To<bool>(ConfigurationManager.AppSettings["n-tier"]); }
        }
    }
}
