/*
 * Declares catalogue maintenance: adding, deleting, fetching for update and saving items, adding
 * categories, and listing all items.
 */
using System.Collections.Generic;
using System.Web;

namespace Eshopping.Models
{
    public interface IItemRepository
    {
        void AddItem(Item i);
        void DeleteItem(int id);
        Item UpdateItem(int id);
        void Edit(Item i);
        void AddCategory(Category c);
        List<Item> GetAll();
    }
}
