/*
 * Declares wish-list operations: adding an item for an account, listing by account, removing and
 * fetching entries.
 */
using System.Collections.Generic;
using System.Web;

namespace Eshopping.Models
{
    public interface IWishListRepository
    {
        void AddW(int id, int accountId);
        List<WishList> ViewWishList(int id);
        void Remove(int id);
        WishList Buy(int id);
    }
}
