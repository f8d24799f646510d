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
    public class ProductsRepository : IProductsRepository
    {
        #region Implementation of IProductsRepository

        public IQueryable<Product> Product
        {
            get { throw new NotImplementedException(); }
        }

        #endregion

        #region Implementation of IRepository<Product>

        public Product GetObject(string Id)
        {
            throw new NotImplementedException();
        }

        public void AddObject(Product obj)
        {
            throw new NotImplementedException();
        }

        public void DeleteObject(Product obj)
        {
            throw new NotImplementedException();
        }

        public void UpdateObject(Product obj)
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
