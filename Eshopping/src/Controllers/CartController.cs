/*
 * Handles a logged-in user's cart: adding an item, listing it, placing the order and emptying it.
 * Every action first passes OnActionExecuting, which redirects to Home/Login when the session has
 * no "Id". The item to add is read from session "sId", which the Details action sets when an item
 * is shown. Cart operations go through the injected repository, while BuyCart also totals prices
 * through its own MyDataEntity.
 */
using Eshopping.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Eshopping.Controllers
{    
    public class CartController : Controller
    {
        // User Cart Cotroller
        ICartRepository repo;

        public CartController(ICartRepository obj)
        {
            repo = obj;
        }

        MyDataEntity de = new MyDataEntity();
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // Setting filterContext.Result stops the action from running, so no cart action runs
            // without a user id.
            if (Session["Id"] == null)
                filterContext.Result = RedirectToAction("Login", "Home");
        }
      
        /// <summary>
        /// For Default Cart Page
        /// </summary>
        public ActionResult Index()
        {
            return View();
        }
        /// <summary>
        ///  To Add Items To Cart
        /// </summary>
        [HttpPost]
        public ActionResult AddCart(int Quantity)
        {
            List<Category> list = repo.Get();
            ViewBag.Category = list;
            // Convert.ToInt32 turns a missing session value into 0, so without a prior Details
            // view the item id is 0.
            int id =Convert.ToInt32( Session["sId"]);
            int accountId= Convert.ToInt32(Session["Id"]);
            repo.AddCart(id,accountId,Quantity);
           
            // Redirecting after the post means a browser refresh does not add the item again.
            return RedirectToAction("ViewCart");
        }
        /// <summary>
        /// To View Cart Per User 
        /// </summary>
        public ActionResult ViewCart()
        {
            List<Category> list = repo.Get();
            ViewBag.Category = list;

            int accountId= Convert.ToInt32(Session["Id"]);
            List<Cart> cart=repo.ViewCart(accountId);

            return View(cart);
        }
        /// <summary>
        /// To Place Order
        /// </summary>
        [HttpPost]
        public ActionResult BuyCart()
        {
            List<Category> list = repo.Get();
            ViewBag.Category = list;

            int accountId = Convert.ToInt32(Session["Id"]);
            // The cart is read before EmptyCart so the order page can still list what was bought.
            List<Cart> cart = repo.ViewCart(accountId);

            // The total is taken before the cart is emptied; prices 200 and 350 give ViewBag.Sum
            // 550.
            int sum = de.Carts.Where(x=> x.AccountID == accountId).ToList().Select(x => x.Price).Sum();
            ViewBag.Sum = sum;

            repo.EmptyCart(accountId);
            return View(cart);
        }
        /// <summary>
        /// To Empty Cart As Per Session User Id
        /// </summary>
        public ActionResult EmptyCart()
        {          
            int accountId= Convert.ToInt32(Session["Id"]);
            repo.EmptyCart(accountId);
            return View();
        }
    }
}
