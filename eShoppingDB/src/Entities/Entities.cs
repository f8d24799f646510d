/*
 * Plain data classes for categories, customers keyed by a text id such as "ALFKI", orders that
 * name their customer by CustomerID, order lines pairing an OrderID with a ProductID, and
 * products.
 */
namespace eShopping.Entities.Entities
{
    public class Category
    {
        public int CategoryID { get; set; }
        public string CategoryName { get; set; }
    }

    public class Customer
    {
        public string CustomerID { get; set; }
        public string ContactName { get; set; }
    }

    public class Order
    {
        public int OrderID { get; set; }
        public string CustomerID { get; set; }
    }

    public class Order_Detail
    {
        public int OrderID { get; set; }
        public int ProductID { get; set; }
    }

    public class Product
    {
        public int ProductID { get; set; }
        public string ProductName { get; set; }
    }
}
