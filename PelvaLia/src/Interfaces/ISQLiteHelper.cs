/*
 * Hands out an SQLiteAsyncConnection from the SQLite library to its callers.
 */
namespace PelvaLia.Interfaces
{
    using SQLite;

    public interface ISQLiteHelper
    {
        SQLiteAsyncConnection GetAsyncConnection();
    }
}
