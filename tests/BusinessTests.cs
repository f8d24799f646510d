/*
 * Checks the eShopping business repositories against the eShoppingDB service, which the static
 * constructor starts once in its own process before any test in the class runs. The tests read
 * seeded customers, orders and products, and write through repositories that share
 * GlobalObjects.DbSContext. Each test removes the rows it adds. The last two tests check that a
 * request with wrong Basic credentials is refused and that NTier is false.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using eShopping.Business;
using eShopping.Business.IRepositoryServiceImpl;
using eShopping.Entities.Entities;
using Xunit;

public class BusinessTests
{
    static BusinessTests()
    {
        // Runs the compiled service under mono, with a path relative to the test's working
        // directory, and captures its standard output.
        var service = Process.Start(new ProcessStartInfo("mono", "../../../eShoppingDB/src/bin/Debug/eShoppingDB.exe") { UseShellExecute = false, RedirectStandardOutput = true });
        // Blocks until the service writes its first line, so that no test calls the service before
        // it is up.
        service.StandardOutput.ReadLine();
        AppDomain.CurrentDomain.DomainUnload += (sender, e) => service.Kill();
    }

    [Fact]
    public void CustomersAreSortedAndCarryTheirOrders()
    {
        var customers = new CustomersRepository();
        var names = customers.Customers.ToList().Select(c => c.ContactName).ToList();
        // Sorting with the ordinal comparer and comparing the two sequences fails if the
        // repository returns the names in any other order.
        Assert.Equal(names.OrderBy(n => n, StringComparer.Ordinal), names);
        // The IDs are sorted before comparing because the assertion should not depend on the order
        // GetOrders returns them in.
        Assert.Equal(new[] { 1, 2, 6 }, customers.GetOrders("ALFKI").ToList().Select(o => o.OrderID).OrderBy(i => i));
        Assert.Equal("Maria Anders", customers.GetObject("ALFKI").ContactName);
        Assert.Null(customers.GetObject("NOONE"));
    }

    [Fact]
    public void CustomerIsAddedUpdatedAndDeleted()
    {
        var customers = new CustomersRepository();
        var customer = new Customer { CustomerID = "TESTC", ContactName = "Test" };
        customers.AddObject(customer);
        customers.SaveChanges();
        customer.ContactName = "Changed";
        customers.UpdateObject(customer);
        customers.SaveChanges();
        // Detaching the customer first means the value checked below is not simply the same
        // in-memory object this test changed.
        GlobalObjects.DbSContext.Detach(customer);
        customer = customers.GetObject("TESTC");
        Assert.Equal("Changed", customer.ContactName);
        customers.DeleteObject(customer);
        customers.SaveChanges();
        Assert.Null(customers.GetObject("TESTC"));
        // A long-running task gets its own thread, so this asserts that the shared context is kept
        // per thread, not once for the process.
        Assert.NotSame(GlobalObjects.DbSContext, Task.Factory.StartNew(() => GlobalObjects.DbSContext, TaskCreationOptions.LongRunning).Result);
    }

    [Fact]
    public void OrdersAndProductsAreReadAndWritten()
    {
        var orders = new OrdersRepository();
        Assert.Equal("ANATR", orders.GetObject("3").CustomerID);
        Assert.True(orders.Orders.ToList().Count >= 6);
        var products = new ProductsRepository();
        Assert.Equal("Chai", products.GetObject("1").ProductName);
        var product = new Product { ProductName = "Test Tea" };
        products.AddObject(product);
        products.SaveChanges();
        // ProductID is read after SaveChanges, which is when the saved row's key is known.
        Assert.Equal("Test Tea", products.Product.ToList().Single(p => p.ProductID == product.ProductID).ProductName);
        products.DeleteObject(product);
        products.SaveChanges();
        Assert.Null(products.GetObject(product.ProductID.ToString()));
    }

    [Fact]
    public void WrongAuthorizationIsRefused()
    {
        var request = new HttpRequestMessage(HttpMethod.Get, new Uri(CommonVariables.DbServiceUrl, "Customers"));
        // A Basic header with credentials that the service must reject with 401.
        request.Headers.Add("Authorization", "Basic d3Jvbmc6d3Jvbmc=");
        Assert.Equal(HttpStatusCode.Unauthorized, new HttpClient().SendAsync(request).Result.StatusCode);
    }

    [Fact]
    public void NTierIsFalseWithoutTheSetting()
    {
        Assert.False(CommonVariables.NTier);
    }
}
