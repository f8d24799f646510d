/*
 * Admin writes to the catalogue, each saved at once: adding, deleting and editing items and adding
 * categories, plus reading one item or all of them.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Eshopping.Models
{
    public class ItemRepository : IItemRepository
    {
        MyDataEntity de = new MyDataEntity();

        public void AddItem(Item i)
        {
            de.Items.Add(i);
            de.SaveChanges();
        }

        public void DeleteItem(int id)
        {
            Item i = de.Items.First(x => x.Id == id);
            de.Items.Remove(i);
            de.SaveChanges();
        }

        public Item UpdateItem(int id)
        {
            return de.Items.First(x => x.Id == id);
        }

        public void Edit(Item i)
        {
            // Marks every column of the passed item as changed, so the whole row is overwritten;
            // this throws if the context already tracks another item with that id.
            de.Entry(i).State = EntityState.Modified;
            de.SaveChanges();
        }

        public void AddCategory(Category c)
        {
            de.Categories.Add(c);
            de.SaveChanges();
        }

        public List<Item> GetAll()
        {
            return de.Items.ToList();
        }
    }
}
