/*
 * Implements account access over one Entity Framework context created per repository instance;
 * every lookup uses First, so an unknown id throws InvalidOperationException instead of returning
 * null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data.SqlClient;
using System.Data.Entity;

namespace Eshopping.Models
{
    public class UserRepository : IUserRepository
    {
        MyDataEntity de = new MyDataEntity();
        public void DeleteUser(int id)
        {
            Account a = de.Accounts.First(x => x.Id == id);
            de.Accounts.Remove(a);
            de.SaveChanges();
        }

        public Account viewProfile(int id)
        {
            return de.Accounts.First(x => x.Id == id);
        }

        public List<Account> GetAll()
        {
            return de.Accounts.ToList();
        }

        public Account EditProfile(int id)
        {
            return de.Accounts.First(x => x.Id == id);
        }

        public void Edit(Account a)
        {
            // Marking the passed account Modified makes SaveChanges write every mapped column from
            // its values.
            de.Entry(a).State = System.Data.Entity.EntityState.Modified;
            de.SaveChanges();
        }


    }
}
