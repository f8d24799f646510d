/*
 * Declares product access: the generic repository operations plus a queryable product set.
 */
using System.Linq;
using eShopping.Entities.Entities;

namespace eShopping.Business.IRepository
{
    public interface IProductsRepository : IRepository<Product>
    {

        IQueryable<Product> Product { get; }
    }
}
