/*
 * Declares read-only item queries: per-category lists, a newest-items list, and single-item lookup
 * by id.
 */
using System.Collections.Generic;
using System.Web;

namespace Eshopping.Models
{
    public interface IAdminRepository
    {               
        List<Item> Watches();
        List<Item> Bags();
        List<Item> Clothes();
        List<Item> Jewellery();
        List<Item> Shoes();
        List<Item> New();
        Item Details(int id);
    }
}
