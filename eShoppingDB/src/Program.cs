/*
 * Hosts the data service at the address in the service-address setting, then blocks the main
 * thread forever so the process keeps serving.
 */
using System;
using System.Configuration;
using System.Data.Services;
using System.Threading;

namespace eShopping.eShoppingDB
{
    static class Program
    {
        static void Main()
        {
            var address = new Uri(ConfigurationManager.AppSettings["service-address"]);
            var host = new DataServiceHost(typeof(DataService), new[] { address });
            host.Open();
            Console.WriteLine("Serving " + address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
