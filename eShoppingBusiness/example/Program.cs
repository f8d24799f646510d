/*
 * Runs the business repositories against the database. It prints every customer, the orders of
 * customer ALFKI and every product, then adds, renames and deletes a customer EXMPL, saving after
 * each step.
 */
using System;
using eShopping.Business;
using eShopping.Business.IRepositoryServiceImpl;
using eShopping.Entities.Entities;

namespace eShopping.Example
{
    static class Program
    {
        static void Main()
        {
            var customers = new CustomersRepository();
            foreach (Customer c in customers.Customers)
                Console.WriteLine("Customer " + c.CustomerID + ": " + c.ContactName);
            foreach (Order o in customers.GetOrders("ALFKI"))
                Console.WriteLine("Order " + o.OrderID + " of ALFKI");
            foreach (Product p in new ProductsRepository().Product)
                Console.WriteLine("Product " + p.ProductID + ": " + p.ProductName);

            var customer = new Customer { CustomerID = "EXMPL", ContactName = "Example" };
            customers.AddObject(customer);
            customers.SaveChanges();
            // Reading EXMPL back by its key shows that the insert was saved.
            Console.WriteLine("Added " + customers.GetObject("EXMPL").ContactName);
            // The same object is changed and handed back, not a fresh copy.
            customer.ContactName = "Renamed";
            customers.UpdateObject(customer);
            customers.SaveChanges();
            customers.DeleteObject(customer);
            customers.SaveChanges();
            // Prints True if GetObject returns null for EXMPL after the delete.
            Console.WriteLine("Updated, then deleted: " + (customers.GetObject("EXMPL") == null));
            Console.WriteLine("n-tier: " + CommonVariables.NTier);
        }
    }
}
