using Eshopping.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Eshopping.Controllers
{
    
    public class AdminController : Controller
    {
        // Admin Controller
        IAdminRepository repo;
        public AdminController(IAdminRepository obj)
        {
            repo= obj;
        }

        MyDataEntity de = new MyDataEntity();
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            if (Session["AdminId"] == null)
                filterContext.Result = RedirectToAction("Login", "Home");
        }
        public ActionResult Index()
        {           
            ViewBag.Category = de.Categories.ToList();
            return View();
        }
        /// <summary>
        /// To View All The Watches
        /// </summary>
        public ActionResult Watches()
        {
            List<Item> list = repo.Watches();
            return View(list);
        }
        /// <summary>
        /// To View All The Jewellery
        /// </summary>
        public ActionResult Jewellery()
        {
            List<Item> list=repo.Jewellery ();
            return View(list);
        }
        /// <summary>
        /// For Admin Signout
        /// </summary>
        public ActionResult SignOut()
        {
            Session.Remove("AdminId");
            return RedirectToAction ("Index","Home");
        }
        /// <summary>
        /// To View All The Clothes
        /// </summary>
        public ActionResult Clothes()
        {
            List<Item> list = repo.Clothes();
            return View(list);
        }
        /// <summary>
        /// To View All The Shoes
        /// </summary>
        public ActionResult Shoes()
        {
            List<Item> list = repo.Shoes();
            return View(list);
        }
        /// <summary>
        /// To View All The Bags 
        /// </summary>
        public ActionResult Bags()
        {            
            List<Item> list= repo.Bags();
            return View(list);
        }
        /// <summary>
        ///  To View New Items As Per Category Name
        /// </summary>
        public ActionResult New(string name)
        {            
            ViewBag.Category = de.Categories.ToList();

            List<Item> list = de.Items.Where(x => x.Category == name).ToList();
            
            return View(list);
        }

        /// <summary>
        /// To View Details Of A Particular Item As Per Item Id
        /// </summary>
        public ActionResult Details(int id)
        {             
             ViewBag.Category = de.Categories.ToList();
             Item item =repo.Details(id);
 
            Session["sId"] = item.Id;

            return View(item);
        }
    }

}
