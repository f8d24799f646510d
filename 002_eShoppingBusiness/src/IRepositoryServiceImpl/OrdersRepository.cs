using System;
using System.Linq;
using eShopping.Business.IRepository;
using eShopping.Entities.Entities;

namespace eShopping.Business.IRepositoryServiceImpl
{
    /// <summary>
    /// Every member throws NotImplementedException, so any caller gets an exception on first use
    /// rather than empty data or a silent no-op.
    /// </summary>
    public class OrdersRepository : IOrdersRepository
    {
        #region Implementation of IOrdersRepository

        public IQueryable<Order> Orders
        {
            get { throw new NotImplementedException(); }
        }

        #endregion

        #region Implementation of IRepository<Order>

        public Order GetObject(string Id)
        {
            throw new NotImplementedException();
        }

        public void AddObject(Order obj)
        {
            throw new NotImplementedException();
        }

        public void DeleteObject(Order obj)
        {
            throw new NotImplementedException();
        }

        public void UpdateObject(Order obj)
        {
            throw new NotImplementedException();
        }

        public void SaveChanges()
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
