/*
 * Read-only shop-front queries: all items, the items of one category name, a name search, one item
 * by id, and the category list.
 */
using System.Collections.Generic;
using System.Linq;

namespace Eshopping.Models
{
    public class HomeRepository : IHomeRepository
    {
        MyDataEntity de = new MyDataEntity();

        public List<Item> Index()
        {
            return de.Items.ToList();
        }

        public List<Item> New(string name)
        {
            return de.Items.Where(x => x.Category == name).ToList();
        }

        public List<Item> Search(string Search)
        {
            // The substring test runs in the database, so letter case follows its collation.
            return de.Items.Where(x => x.Name.Contains(Search)).ToList();
        }

        public Item Details(int id)
        {
            return de.Items.First(x => x.Id == id);
        }

        public List<Category> Get()
        {
            return de.Categories.ToList();
        }
    }
}
