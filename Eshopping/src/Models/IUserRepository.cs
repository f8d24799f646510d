/*
 * Declares account management: deleting, fetching a profile for viewing or editing, listing all
 * accounts, and saving edits.
 */
using System.Collections.Generic;
using System.Web;

namespace Eshopping.Models
{
    public interface IUserRepository
    {
        void DeleteUser(int id);
        Account viewProfile(int id);       
        List<Account> GetAll();
        Account EditProfile(int id);
        void Edit(Account a);    
        
    }
}
