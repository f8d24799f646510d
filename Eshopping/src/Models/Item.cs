/*
 * A catalogue item; Category is a category name as text, which the repositories match by exact
 * equality.
 */
namespace Eshopping.Models
{
    public class Item
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int Price { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public string Image { get; set; }
    }
}
