/*
 * Declares account-keyed cart operations: add an item with a quantity, list, buy, empty, plus
 * category listing.
 */
using System.Collections.Generic;
using System.Web;

namespace Eshopping.Models
{
    public interface ICartRepository
    {
        void AddCart(int id,int accountId,int Quantity);
        List<Cart> ViewCart(int id);
        List<Cart> BuyCart(int accountId);
        void EmptyCart(int accountId);
        List<Category> Get();
    }
}
