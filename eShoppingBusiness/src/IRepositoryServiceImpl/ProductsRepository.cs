/*
 * Gives product access over the per-thread context. The Product query is unsorted and also backs
 * GetObject. Writes are only recorded in the context until SaveChanges runs.
 */
using System;
using System.Linq;
using eShopping.Business.IRepository;
using eShopping.Common;
using eShopping.Entities.Entities;

namespace eShopping.Business.IRepositoryServiceImpl
{
    /// <summary>
    /// Reads and writes products through the shared context of GlobalObjects, like CustomersRepository.
    /// </summary>
    public class ProductsRepository : IProductsRepository
    {
        #region Implementation of IProductsRepository

        public IQueryable<Product> Product
        {
            get { return GlobalObjects.DbSContext.CreateQuery<Product>(CommonVariables.ProductsEntitySet); }
        }

        #endregion

        #region Implementation of IRepository<Product>

        public Product GetObject(string Id)
        {
            // ProductID is an int, so the string Id goes through CommonFunctions.To first; "7" is
            // looked up as ProductID 7.
            int id = CommonFunctions.To<int>(Id);
            return (from x in Product
                    where x.ProductID == id
                    select x).SingleOrDefault();
        }

        public void AddObject(Product obj)
        {
            GlobalObjects.DbSContext.AddObject(CommonVariables.ProductsEntitySet, obj);
        }

        public void DeleteObject(Product obj)
        {
            // obj must already be tracked by this thread's context, for instance loaded through
            // it; the delete is sent on SaveChanges.
            GlobalObjects.DbSContext.DeleteObject(obj);
        }

        public void UpdateObject(Product obj)
        {
            GlobalObjects.DbSContext.UpdateObject(obj);
        }

        public void SaveChanges()
        {
            // Flushes all pending changes on the shared context, including customers and orders
            // queued on the same thread.
            GlobalObjects.DbSContext.SaveChanges();
        }

        #endregion
    }
}
