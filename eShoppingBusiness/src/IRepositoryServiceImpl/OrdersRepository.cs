/*
 * Gives order access over the per-thread context. The Orders query is unsorted and is also the
 * source GetObject filters, so any change to it affects lookups too. Writes are held in the
 * context until SaveChanges.
 */
using System;
using System.Linq;
using eShopping.Business.IRepository;
using eShopping.Common;
using eShopping.Entities.Entities;

namespace eShopping.Business.IRepositoryServiceImpl
{
    /// <summary>
    /// Reads and writes orders through the shared context of GlobalObjects, like CustomersRepository.
    /// </summary>
    public class OrdersRepository : IOrdersRepository
    {
        #region Implementation of IOrdersRepository

        public IQueryable<Order> Orders
        {
            get { return GlobalObjects.DbSContext.CreateQuery<Order>(CommonVariables.OrdersEntitySet); }
        }

        #endregion

        #region Implementation of IRepository<Order>

        public Order GetObject(string Id)
        {
            // OrderID is compared as an int, so the string Id goes through CommonFunctions.To
            // first; "10248" is looked up as OrderID 10248.
            int id = CommonFunctions.To<int>(Id);
            return (from x in Orders
                    where x.OrderID == id
                    select x).SingleOrDefault();
        }

        public void AddObject(Order obj)
        {
            // Marks the order as Added under the Orders set; it is inserted only when SaveChanges
            // runs.
            GlobalObjects.DbSContext.AddObject(CommonVariables.OrdersEntitySet, obj);
        }

        public void DeleteObject(Order obj)
        {
            GlobalObjects.DbSContext.DeleteObject(obj);
        }

        public void UpdateObject(Order obj)
        {
            GlobalObjects.DbSContext.UpdateObject(obj);
        }

        public void SaveChanges()
        {
            // Sends every pending change on this thread's context, not just orders.
            GlobalObjects.DbSContext.SaveChanges();
        }

        #endregion
    }
}
