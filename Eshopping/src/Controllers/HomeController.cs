/*
 * Serves the shop's public pages. Each action first loads the category list from the injected
 * repository into ViewBag.Category, then renders items or a form. Item queries go through the
 * repository, while accounts are read and saved directly through a MyDataEntity context. Sign-up
 * stores the uploaded picture under ~/images with a random name and saves the password as a
 * "salt:hash" string, which SignIn splits to recompute the hash. Sign-in state lives in session
 * keys ("uname", "image", "Id", or "email" and "AdminId" for the admin), and Details records the
 * shown item under "sId".
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;
using System.Web.Routing;

using Eshopping.Models;
using System.Web.UI;

namespace Eshopping.Controllers
{
    public class HomeController : Controller
    {
        IHomeRepository repo;
        /// <summary>
        /// One context per controller instance, shared by SignIn, Account and CheckUserName for
        /// account lookups and inserts.
        /// </summary>
        MyDataEntity de = new MyDataEntity();
        public HomeController(IHomeRepository obj)
        {
            repo = obj;
        }
        
    
        public ActionResult Index()
        {
            List<Item> i = repo.Index();
            List<Category> list = repo.Get();
            ViewBag.Category = list;
            return View(i);
        }
        public ActionResult Login() 
        {
            List<Category> list = repo.Get();
            ViewBag.Category = list;
            return View();
        }
        [ValidateInput(false)]
        public ActionResult SignIn(string Email,string Password)
        {
            List<Category> list = repo.Get();
            ViewBag.Category = list;
            Account a = new Account();
            string adminPassword = WebConfigurationManager.AppSettings["AdminPassword"] ?? "";
            try
            {
                 // First throws InvalidOperationException when no row matches, which the catch
                 // below turns into the failed-login view.
                 a = de.Accounts.First(x => x.Email == Email || (Email == "admin@shop.example" && Password == adminPassword));
                // The stored password is "salt:hash", so the salt is decoded from the part before
                // the colon and the supplied password is hashed with it. The strings are equal
                // only when the derived bytes agree.
                if (a.Email == Email && a.Password == Hash(Password, Convert.FromBase64String(a.Password.Split(':')[0])))
                {
                    Session["uname"] = a.Name;
                    Session["image"] = a.Image;
                    Session["Id"] = a.Id;

                    return RedirectToAction("Index");
                }
                else if (Email == "admin@shop.example" && Password == adminPassword)
                {
                    // Reached when the account check fails but the admin credentials match. The
                    // admin view is rendered directly instead of redirecting.
                    Session["email"] = Email;
                    Session["AdminId"] = 100;
                    return View("~/Views/Admin/Index.cshtml");
                }
            }
            catch(InvalidOperationException e)
            {
                Console.WriteLine("Error");
            }

            ViewBag.error = "Your Email or Password is InCorrect.";
            ViewBag.error1 = "Please Try Again!!!!";
            return View("Login");
        }
        public ActionResult SignUp() 
        {
            List<Category> list = repo.Get();
            ViewBag.Category = list;

            return View();
        }
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Account(Account a)
        {
            List<Category> list = repo.Get();
            ViewBag.Category = list;
            // The picture comes from the first posted file, and its decoded contents, not its file
            // name, decide the saved extension.
            HttpPostedFileBase h = Request.Files[0];
            string extension = ImageExtension(h.InputStream);
            if (extension == null)
            {
                ModelState.AddModelError("Image", "Please choose a picture file.");
            }
            else
            {
                string fileName = Guid.NewGuid().ToString("N") + extension;
                // ImageExtension has already read the stream to decode it, so the position is
                // reset to the start before saving.
                h.InputStream.Position = 0;
                h.SaveAs(Server.MapPath("~/images/" + fileName));
                a.Image = "/images/" + fileName;
            }
            if (ModelState.IsValid)
            {
                // A fresh 16-byte random salt per account. Hash prefixes it to the result so
                // SignIn can recover it.
                byte[] salt = new byte[16];
                new RNGCryptoServiceProvider().GetBytes(salt);
                a.Password = Hash(a.Password, salt);
                de.Accounts.Add(a);
                de.SaveChanges();
               
                return View("Login");
            }
            else
            {
                return View("SignUp");
            }
        }
        private static string ImageExtension(Stream s)
        {
            try
            {
                using (System.Drawing.Image img = System.Drawing.Image.FromStream(s))
                {
                    // Matches the decoded image's raw format against the installed decoders. For
                    // example, JPEG's "*.JPG;*.JPEG;*.JPE;*.JFIF" becomes ".jpg" through the
                    // split, trim and lower-casing below.
                    ImageCodecInfo codec = ImageCodecInfo.GetImageDecoders().FirstOrDefault(c => c.FormatID == img.RawFormat.Guid);
                    if (codec == null || string.IsNullOrEmpty(codec.FilenameExtension))
                        return null;
                    return codec.FilenameExtension.Split(';')[0].TrimStart('*').ToLowerInvariant();
                }
            }
            catch (ArgumentException)
            {
                // Image.FromStream throws ArgumentException for data it cannot decode as an image,
                // so non-images yield null and Account adds a model error.
                return null;
            }
        }
        // The salt, a colon, then the PBKDF2 hash.
        private static string Hash(string password, byte[] salt)
        {
            // Uses 10000 PBKDF2 iterations and 32 output bytes, and a null password is hashed as
            // empty. A 16-byte salt encodes to 24 Base64 characters and the hash to 44, so the
            // stored string is 69 characters long.
            using (var kdf = new Rfc2898DeriveBytes(password ?? "", salt, 10000))
                return Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(kdf.GetBytes(32));
        }
        public ActionResult SignOut()
        {
            // Only "Id" is removed; "uname", "image" and the admin keys remain in the session.
            Session.Remove("Id");
            return RedirectToAction("Index");
        }
        public ActionResult Search(string Search)
        {
            
            List<Category> list = repo.Get();
            ViewBag.Category = list;
            List<Item> i = repo.Search(Search);
            return View(i);
        }
        public ActionResult Contact()
        {
            
            List<Category> list = repo.Get();
            ViewBag.Category = list;
            return View();
        }
        public ActionResult New(string name)
        {
            List<Category> list = repo.Get();
            ViewBag.Category = list;
            List<Item> i= repo.New(name);
            return View(i);
        }
        public ActionResult AboutUs()
        {
            
            List<Category> list = repo.Get();
            ViewBag.Category = list;
            return View();
        }
        
        public ActionResult Details(int id)
        {
            List<Category> list = repo.Get();
            ViewBag.Category = list;
            Item i = repo.Details(id);
            Session["sId"] = i.Id;
            return View(i);
        }
        
        public JsonResult CheckUserName()
        {
            
            string Email = Request["Email"];
            // The Email value is read from the request, and the action answers true when that
            // address is already registered and false when it is free.
            Account res = de.Accounts.FirstOrDefault(x => x.Email == Email);
            if (res == null)
                return Json(false, JsonRequestBehavior.AllowGet);
            else
                return Json(true, JsonRequestBehavior.AllowGet);
        }

    }
}
