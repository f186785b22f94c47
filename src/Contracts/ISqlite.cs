/*
 * Declares a single method supplying a SQLite-net connection for database access.
 */
using SQLite;

namespace TelmeNo.Contracts
{
    public interface ISQLite
    {
        SQLiteConnection GetConnection();
    }
}
