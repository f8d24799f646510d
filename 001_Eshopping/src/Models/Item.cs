namespace Eshopping.Models
{
    public class Item
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int Price { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// The name of the item's category.
        /// </summary>
        public string Category { get; set; }
        public string Image { get; set; }
    }
}
