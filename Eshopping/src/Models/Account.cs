/*
 * One user account row of the Accounts set, with name, email, password text and image.
 */
namespace Eshopping.Models
{
    public class Account
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string Image { get; set; }
    }
}
