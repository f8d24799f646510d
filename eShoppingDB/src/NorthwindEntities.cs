using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Objects;

namespace eShopping.eShoppingDB
{
    #region Contexts
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    public class NorthwindEntities : ObjectContext
    {
        #region Constants and Fields
        
		/// <summary>
		/// The "name=" form makes Entity Framework look up the named entry in the application
		/// configuration file rather than treating this as a literal connection string.
		/// </summary>
		public const string ConnectionString = "name=NorthwindEntities";
		/// <summary>
		/// Must match the entity container name in the model, since each entity set name below is
		/// resolved against it.
		/// </summary>
		public const string ContainerName = "NorthwindEntities";

        #endregion
    
        #region Constructors
    
        /// <summary>
        /// Initializes a new NorthwindEntities object using the connection string found in the 'NorthwindEntities' section of the application configuration file.
        /// </summary>
        public NorthwindEntities() : base(ConnectionString, ContainerName)
        {
			this.ContextOptions.LazyLoadingEnabled = true;
			// With proxies off, entities are plain instances, so lazy loading of navigation
			// properties does not happen for them despite the setting above.
			this.ContextOptions.ProxyCreationEnabled = false;
        }
    
		/// <summary>
		/// Exposes this same instance typed as the base ObjectContext; disposing through it
		/// disposes this context.
		/// </summary>
		public ObjectContext context 
        { 
            get 
            { 
                return this; 
            } 
        }

        /// <summary>
        /// Initialize a new NorthwindEntities object.
        /// </summary>
        public NorthwindEntities(string connectionString) : base(connectionString, ContainerName)
        {
			// Unlike the parameterless constructor, this one leaves ProxyCreationEnabled at its
			// framework default, so entities loaded through this context may be proxies.
			this.ContextOptions.LazyLoadingEnabled = true;
        }

        /// <summary>
        /// Initialize a new NorthwindEntities object.
        /// </summary>
        public NorthwindEntities(EntityConnection connection) : base(connection, ContainerName)
        {
			this.ContextOptions.LazyLoadingEnabled = true;
        }

        #endregion

        #region ObjectSet Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<eShopping.Entities.Entities.Category> Categories
        {
            // Created on first access and cached, so every later call returns the same set; the
            // getter is not synchronized for concurrent first use.
            get { return _categories  ?? (_categories = CreateObjectSet<eShopping.Entities.Entities.Category>("Categories")); }
        }
        private ObjectSet<eShopping.Entities.Entities.Category> _categories;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<eShopping.Entities.Entities.Customer> Customers
        {
            get { return _customers  ?? (_customers = CreateObjectSet<eShopping.Entities.Entities.Customer>("Customers")); }
        }
        private ObjectSet<eShopping.Entities.Entities.Customer> _customers;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<eShopping.Entities.Entities.Order_Detail> Order_Details
        {
            get { return _order_Details  ?? (_order_Details = CreateObjectSet<eShopping.Entities.Entities.Order_Detail>("Order_Details")); }
        }
        private ObjectSet<eShopping.Entities.Entities.Order_Detail> _order_Details;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<eShopping.Entities.Entities.Order> Orders
        {
            get { return _orders  ?? (_orders = CreateObjectSet<eShopping.Entities.Entities.Order>("Orders")); }
        }
        private ObjectSet<eShopping.Entities.Entities.Order> _orders;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<eShopping.Entities.Entities.Product> Products
        {
            get { return _products  ?? (_products = CreateObjectSet<eShopping.Entities.Entities.Product>("Products")); }
        }
        private ObjectSet<eShopping.Entities.Entities.Product> _products;

        #endregion
    }

    #endregion
}
