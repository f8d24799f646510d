/*
 * Reads and writes customers through the thread's shared context from GlobalObjects. Queries are
 * built here and run against the data service only when enumerated. Add, delete and update only
 * mark entities in the context, and nothing is sent until SaveChanges. SaveChanges flushes every
 * pending change on that context, including ones made through the other repositories on the same
 * thread.
 */
using System;
using System.Data.Services.Client;
using System.Linq;
using eShopping.Business.IRepository;
using eShopping.Entities.Entities;

namespace eShopping.Business.IRepositoryServiceImpl
{
    public class CustomersRepository : ICustomersRepository
    {
        public IQueryable<Customer> Customers
        {
            get { return getCustomers(); }
        }

        private IQueryable<Customer> getCustomers()
        {
            // Sorted by ContactName; each read of Customers builds a new query.
            return from x in GlobalObjects.DbSContext.CreateQuery<Customer>(CommonVariables.CustomerEntitySet)
                orderby x.ContactName
                select x;
        }

        #region Implementation of ICustomersRepository

        public IQueryable<Order> GetOrders(string customerID)
        {
            DataServiceQuery<Order> cmd = GlobalObjects.DbSContext.CreateQuery<Order>(
                CommonVariables.OrdersEntitySet);
            // The filter becomes part of the request to the service, so only that customer's
            // orders are fetched.
            return from x in cmd
                where x.CustomerID == customerID
                select x;
        }

        #endregion

        #region Implementation of IRepository<Customer>

        public Customer GetObject(string Id)
        {
            DataServiceQuery<Customer> cmd = GlobalObjects.DbSContext.CreateQuery<Customer>(
                CommonVariables.CustomerEntitySet);
            // Expects at most one customer with this ID; SingleOrDefault throws if more than one
            // comes back.
            return (from x in cmd
                    where x.CustomerID == Id
                    select x).SingleOrDefault();
        }

        public void AddObject(Customer obj)
        {
            GlobalObjects.DbSContext.AddObject(CommonVariables.CustomerEntitySet, obj);
        }

        public void DeleteObject(Customer obj)
        {
            // obj must already be tracked by this thread's context, for instance loaded through
            // it; the delete goes out on SaveChanges.
            GlobalObjects.DbSContext.DeleteObject(obj);
        }

        public void UpdateObject(Customer obj)
        {
            // obj must already be tracked by the shared context; it is sent on SaveChanges.
            GlobalObjects.DbSContext.UpdateObject(obj);
        }

        public void SaveChanges()
        {
            GlobalObjects.DbSContext.SaveChanges();
        }

        #endregion
    }
}
