/*
 * AddW snapshots an item's fields into a new row, ViewWishList filters by account, and Remove and
 * Buy find entries by the entry's own Id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Eshopping.Models
{
    public class WishListRepository : IWishListRepository
    {
        MyDataEntity de = new MyDataEntity();

        /// <summary>
        /// Throws if the item id is unknown; nothing checks for an existing entry, so repeated
        /// calls add duplicate rows.
        /// </summary>
        public void AddW(int id, int accountId)
        {
            Item i = de.Items.First(x => x.Id == id);
            WishList wish = new WishList();

            wish.Name = i.Name;
            wish.Price = i.Price;
            wish.Category = i.Category;
            wish.Description = i.Description;
            wish.Image = i.Image;
            wish.ItemId = i.Id;
            wish.AccountId = accountId;

            de.WishLists.Add(wish);
            de.SaveChanges();
        }

        public List<WishList> ViewWishList(int id)
        {
            // An account with no entries gets an empty list.
            return de.WishLists.Where(x => x.AccountId == id).ToList();
        }

        public void Remove(int id)
        {
            WishList i = de.WishLists.First(x => x.Id == id);

            de.WishLists.Remove(i);
            de.SaveChanges();
        }

        public WishList Buy(int id)
        {
            // Only reads the entry; it is neither removed nor changed.
            return de.WishLists.First(x => x.Id == id);
        }
    }
}
