/*
 * Catalogue reads for the admin side over the repository's own MyDataEntity context. The five
 * category methods keep items whose Category text equals a fixed name exactly, New returns every
 * item, and Details returns one item by id. Each list is loaded at once.
 */
using System.Collections.Generic;
using System.Linq;

namespace Eshopping.Models
{
    public class AdminRepository : IAdminRepository
    {
        MyDataEntity de = new MyDataEntity();

        List<Item> InCategory(string name)
        {
            return de.Items.Where(x => x.Category == name).ToList();
        }

        public List<Item> Watches()
        {
            return InCategory("Watches");
        }

        public List<Item> Bags()
        {
            return InCategory("Bags");
        }

        public List<Item> Clothes()
        {
            return InCategory("Clothes");
        }

        public List<Item> Jewellery()
        {
            return InCategory("Jewellery");
        }

        public List<Item> Shoes()
        {
            return InCategory("Shoes");
        }

        public List<Item> New()
        {
            return de.Items.ToList();
        }

        public Item Details(int id)
        {
            // First throws when no item has this id.
            return de.Items.First(x => x.Id == id);
        }
    }
}
