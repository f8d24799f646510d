/*
 * Runs the Eshopping web shop's repositories directly against MyDataEntity, and its pages over
 * HTTP at localhost:8080, using the seeded catalogue. Items 1 and 2 are expected to be "Steel
 * Chronograph" and "Classic Gold Watch". Each repository test adds its own rows and deletes them
 * again. The page tests sign in and keep the session through the client's cookies, so the calls in
 * each test must run in the order written. The sign-up test posts a multipart form with a scraped
 * antiforgery token and then buys through the cart.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Eshopping.Models;
using Xunit;

public class ShopRepositoryTests
{
    [Fact]
    public void ItemsAreAddedEditedAndDeleted()
    {
        var items = new ItemRepository();
        var item = new Item { Name = "Test Ring", Price = 10 };
        items.AddItem(item);
        // UpdateItem returns the stored item for editing, not a changed one.
        Assert.Equal(10, items.UpdateItem(item.Id).Price);
        // Edits go through a fresh repository, and the price is also read back through another
        // fresh one, so the new price must come from the database.
        new ItemRepository().Edit(new Item { Id = item.Id, Name = "Test Ring", Price = 12 });
        Assert.Equal(12, new ItemRepository().GetAll().Single(i => i.Id == item.Id).Price);
        Assert.Equal(items.GetAll().Count, new AdminRepository().New().Count);
        items.DeleteItem(item.Id);
        // A second delete of the same Id throws InvalidOperationException.
        Assert.Throws<InvalidOperationException>(() => items.DeleteItem(item.Id));
        var category = new Category { Name = "Test Hats" };
        items.AddCategory(category);
        // The category is removed straight from the context because nothing here deletes it
        // through ItemRepository.
        var db = new MyDataEntity();
        db.Categories.Remove(db.Categories.Single(c => c.Id == category.Id));
        db.SaveChanges();
    }

    [Fact]
    public void UsersWishListsAndCartsWork()
    {
        var db = new MyDataEntity();
        // The account is added straight to the context, so UserRepository is only used to read,
        // edit and delete it.
        var account = db.Accounts.Add(new Account { Name = "Repo", Email = "repo@test.example" });
        db.SaveChanges();
        var users = new UserRepository();
        Assert.Contains(users.GetAll(), a => a.Id == account.Id);
        var profile = users.EditProfile(account.Id);
        profile.Name = "Renamed";
        users.Edit(profile);
        Assert.Equal("Renamed", new UserRepository().viewProfile(account.Id).Name);

        var wishes = new WishListRepository();
        wishes.AddW(1, account.Id);
        var wish = wishes.ViewWishList(account.Id).Single();
        Assert.Equal("Steel Chronograph", wishes.Buy(wish.Id).Name);
        wishes.Remove(wish.Id);
        Assert.Empty(wishes.ViewWishList(account.Id));

        var carts = new CartRepository();
        // Item 2, quantity 3: the single cart line's Price is 1200, which is the total for all
        // three.
        carts.AddCart(2, account.Id, 3);
        Assert.Equal(1200, carts.BuyCart(account.Id).Single().Price);

        users.DeleteUser(account.Id);
        // As with items, deleting an account that is already gone throws
        // InvalidOperationException.
        Assert.Throws<InvalidOperationException>(() => users.DeleteUser(account.Id));
    }
}

public class ShopPageTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own client. The default
    /// handler keeps cookies, so a sign-in holds for the rest of the test.
    /// </summary>
    readonly HttpClient client = new HttpClient { BaseAddress = new Uri("http://localhost:8080/") };

    /// <summary>
    /// GetStringAsync throws on a non-success status, so a page that errors fails the test.
    /// </summary>
    string Get(string path) => client.GetStringAsync(path).Result;

    string Post(string path, HttpContent content) => client.PostAsync(path, content).Result.Content.ReadAsStringAsync().Result;

    /// <summary>
    /// Every form posted this way also sends Quantity 3, which is the quantity Cart/AddCart uses
    /// below.
    /// </summary>
    string Post(string path, string email = "", string password = "") =>
        Post(path, new FormUrlEncodedContent(new[] { ("Email", email), ("Password", password), ("Quantity", "3") }.ToDictionary(p => p.Item1, p => p.Item2)));

    [Fact]
    public void PagesShowTheCatalogue()
    {
        Assert.Contains("Leather Boots", Get(""));
        Assert.Contains("/Home/New?name=Watches", Get("Home/Contact"));
        Assert.Contains("Eshopping sells", Get("Home/AboutUs"));
        Assert.Contains("Leather Tote", Get("Home/Search?Search=Leather"));
        Assert.DoesNotContain("Wool Coat", Get("Home/New?name=Bags"));
        Assert.Contains("Brown leather tote bag", Get("Home/Details/3"));
        // Without a sign-in, admin pages show the login form.
        Assert.Contains("name=\"Password\"", Get("Admin/Watches"));
        // Signs in as admin, so the admin pages below return their content instead of the login
        // form.
        Post("Home/SignIn", "admin@shop.example", "<ADMIN_PASSWORD>");
        Assert.Contains("/Admin/New?name=Shoes", Get("Admin/Index"));
        Assert.Contains("Running Shoes", Get("Admin/New?name=Shoes"));
        Assert.Contains("Light running shoes", Get("Admin/Details/9"));
        foreach (var page in new[] { "Watches", "Jewellery", "Clothes", "Shoes", "Bags" })
            Assert.Contains("/Admin/Details/", Get("Admin/" + page));
        Assert.Contains("name=\"Password\"", Get("Cart/Index"));
        // An email with no account gives the literal body "false". A registered one gives "true".
        Assert.Equal("false", Get("Home/CheckUserName?Email=nobody@test.example"));
    }

    [Fact]
    public void SignInsAreChecked()
    {
        Assert.Contains("name=\"Password\"", Get("Home/Login"));
        var wrong = Post("Home/SignIn", "nobody@test.example", "x");
        Assert.Contains("Your Email or Password is InCorrect.", wrong);
        Assert.Contains("Please Try Again!!!!", wrong);
        Assert.Contains("/Admin/Watches", Post("Home/SignIn", "admin@shop.example", "<ADMIN_PASSWORD>"));
        Assert.Contains("Steel Chronograph", Get("Admin/SignOut"));
    }

    [Fact]
    public void NewUserSignsUpAndBuys()
    {
        var email = Guid.NewGuid().ToString("N") + "@test.example";
        Func<byte[], string> signUp = picture =>
        {
            var form = new MultipartFormDataContent();
            // Each call fetches a fresh sign-up page and takes the antiforgery token from its
            // hidden input.
            form.Add(new StringContent(Regex.Match(Get("Home/SignUp"), "Token\" type=\"hidden\" value=\"([^\"]+)").Groups[1].Value), "__RequestVerificationToken");
            form.Add(new StringContent(email), "Email");
            form.Add(new StringContent("pw"), "Password");
            form.Add(new ByteArrayContent(picture), "picture", "me");
            return Post("Home/Account", form);
        };
        // Three bytes are not a picture, so the first sign-up is rejected and the account is only
        // created by the second call.
        Assert.Contains("Please choose a picture file.", signUp(new byte[] { 1, 2, 3 }));
        Assert.Contains("action=\"/Home/SignIn\"", signUp(File.ReadAllBytes("../../../Eshopping/src/images/bag.png")));
        // The stored password must not equal the plain text that was posted.
        Assert.NotEqual("pw", new MyDataEntity().Accounts.Single(a => a.Email == email).Password);
        Assert.Equal("true", Get("Home/CheckUserName?Email=" + email));

        // After sign-in, the page links the uploaded picture under a 32-hex-digit name.
        var image = Regex.Match(Post("Home/SignIn", email, "pw"), "/images/[0-9a-f]{32}\\.png").Value;
        Assert.NotEmpty(client.GetByteArrayAsync(image).Result);
        Assert.Contains("Empty cart", Get("Cart/Index"));
        // AddCart's form names no item, so this visit to item 2 is what the cart line below refers
        // to.
        Get("Home/Details/2");
        Assert.Contains("Classic Gold Watch x 3: 1200", Post("Cart/AddCart"));
        Assert.Contains("Total: 1200", Post("Cart/BuyCart"));
        // After the purchase the cart no longer lists the watch.
        Assert.DoesNotContain("Classic Gold Watch", Get("Cart/ViewCart"));
        Assert.Contains("Sign in", Get("Home/SignOut"));
    }
}
