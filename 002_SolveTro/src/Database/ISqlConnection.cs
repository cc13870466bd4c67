/*
 * Contract that supplies a sqlite-net SQLiteConnection.
 */
using SQLite;
namespace SolveTro.Database
{
    public interface ISqlConnection
    {
        SQLiteConnection GetConnection();
    }
}
