using System.Data.Entity;

namespace Eshopping.Models
{
    public class MyDataEntity : DbContext
    {
        static MyDataEntity()
        {
            // The schema ships as SQL (App_Data/schema.sql), so the database is never created or checked.
            Database.SetInitializer<MyDataEntity>(null);
        }

        public MyDataEntity() : base("name=MyDataEntity")
        {
        }

        public DbSet<Item> Items { get; set; }
        public DbSet<Category> Categories { get; set; }
        public DbSet<Account> Accounts { get; set; }
        public DbSet<Cart> Carts { get; set; }
        public DbSet<WishList> WishLists { get; set; }
    }
}
