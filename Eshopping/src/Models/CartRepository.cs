/*
 * Stores each account's cart lines in the Carts set. AddCart copies an item into a new line,
 * ViewCart and BuyCart list an account's lines, and EmptyCart removes them; each write saves at
 * once.
 */
using System.Collections.Generic;
using System.Linq;

namespace Eshopping.Models
{
    public class CartRepository : ICartRepository
    {
        MyDataEntity de = new MyDataEntity();

        /// <summary>
        /// Adding an item that is already in the cart makes a second line rather than raising the
        /// quantity.
        /// </summary>
        public void AddCart(int id, int accountId, int Quantity)
        {
            Item i = de.Items.First(x => x.Id == id);
            Cart c = new Cart();

            c.ItemId = i.Id;
            c.AccountID = accountId;
            c.Name = i.Name;
            c.Image = i.Image;
            c.Quantity = Quantity;
            // Line total: a price of 250 and a quantity of 3 give 750.
            c.Price = i.Price * Quantity;

            de.Carts.Add(c);
            de.SaveChanges();
        }

        public List<Cart> ViewCart(int id)
        {
            return de.Carts.Where(x => x.AccountID == id).ToList();
        }

        public List<Cart> BuyCart(int accountId)
        {
            return ViewCart(accountId);
        }

        public void EmptyCart(int accountId)
        {
            de.Carts.RemoveRange(ViewCart(accountId));
            de.SaveChanges();
        }

        public List<Category> Get()
        {
            return de.Categories.ToList();
        }
    }
}
