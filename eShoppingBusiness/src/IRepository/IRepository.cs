/*
 * Defines the per-entity contract: lookup by a string ID, add, delete, update and saving the
 * changes.
 */
namespace eShopping.Business.IRepository
{
    public interface IRepository<T>
    {

        T GetObject(string Id);
        void AddObject(T obj);
        void DeleteObject(T obj);
        void UpdateObject(T obj);
        void SaveChanges();
    }
}
