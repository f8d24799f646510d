/*
 * Declares customer access: a customer query plus the orders that belong to one customer ID.
 */
using System.Linq;
using eShopping.Entities.Entities;

namespace eShopping.Business.IRepository
{
    public interface ICustomersRepository : IRepository<Customer>
    {

        IQueryable<Customer> Customers { get; }
        IQueryable<Order> GetOrders(string customerID);
    }
}
