/*
 * Wish-list row holding copies of an item's display fields taken when it was added, plus keys to
 * the item and owning account.
 */
namespace Eshopping.Models
{
    public class WishList
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int Price { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public string Image { get; set; }
        public int ItemId { get; set; }
        public int AccountId { get; set; }
    
        /// <summary>
        /// Virtual navigation properties let Entity Framework lazy-load the linked records.
        /// </summary>
        public virtual Account Account { get; set; }
        public virtual Item Item { get; set; }
    }
}
