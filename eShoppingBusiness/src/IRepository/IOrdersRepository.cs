/*
 * Declares order access: the generic repository operations plus a queryable order set.
 */
using System.Linq;
using eShopping.Entities.Entities;

namespace eShopping.Business.IRepository
{
    public interface IOrdersRepository : IRepository<Order>
    {

        IQueryable<Order> Orders { get; }
    }
}
