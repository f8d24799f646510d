/*
 * A cart line of one account; Price holds the line total, unit price times Quantity, as
 * CartRepository sets it.
 */
namespace Eshopping.Models
{
    public class Cart
    {
        public int Id { get; set; }
        public int ItemId { get; set; }
        public int AccountID { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }
        public int Quantity { get; set; }
        public int Price { get; set; }
    }
}
