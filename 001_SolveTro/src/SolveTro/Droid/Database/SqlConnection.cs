/*
 * Android implementation of ISqlConnection, registered with the Forms DependencyService, that
 * opens a new SQLite connection to QOderDB.db in the app's personal folder on each call.
 */
using SolveTro.Database;

using SQLite;

using System.IO;

using SEnvironment = System.Environment;

[assembly: Xamarin.Forms.Dependency(typeof(SolveTro.Droid.Database.SqlConnection))]

namespace SolveTro.Droid.Database
{
    class SqlConnection : ISqlConnection
    {
        public SQLiteConnection GetConnection()
        {
            string path = Path.Combine(SEnvironment.GetFolderPath(SEnvironment.SpecialFolder.Personal), "QOderDB.db");
            return new SQLiteConnection(path);
        }
    }
}
