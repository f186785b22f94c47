/*
 * Opens a SQLite connection to the local database file and creates seven tables, blocking on each.
 * Initialize must run before Instance is read. Calling Initialize again disposes the old
 * connection and builds a new repository.
 */
using System;
using SQLite;
using TelmeNo.Model;
using TelmeNo.Helper;

namespace TelmeNo.Repositories
{
    public class BaseRepository
    {
        public string StatusMessage { get; set; }
        protected SQLiteAsyncConnection conn;
        private static BaseRepository instance = null;

        /// <summary>
        /// Field initializers run before the constructor body, so the path is set when the
        /// connection opens.
        /// </summary>
        public string dbFileName = StorageHelper.GetLocalDBPath();
        public BaseRepository ()
        {
            conn = new SQLiteAsyncConnection (dbFileName, storeDateTimeAsTicks: true);

            // Wait() blocks the calling thread until each table exists.
            conn.CreateTableAsync<Categories> ().Wait ();
            conn.CreateTableAsync<Townships> ().Wait ();
            conn.CreateTableAsync<Divisions> ().Wait ();
            conn.CreateTableAsync<Businesses> ().Wait ();
            conn.CreateTableAsync<BusinessCategory>().Wait ();
            conn.CreateTableAsync<LastUpdatedDate> ().Wait ();
            conn.CreateTableAsync<BackgroundSync> ().Wait ();
        }
         /// <summary>
        /// Gets the repository instance.
        /// </summary>
        /// <exception cref="Exception">
        /// Thrown this if Initialize was not called first.
        /// </exception>
        public static BaseRepository Instance
        {
            get
            {
                if (instance == null)
                {
                    throw new Exception("You must call Initialize before retrieving the singleton for the BaseRepository.");
                }

                return instance;
            }
        }

        public static void Initialize()
        {
            if (instance != null)
            {
                // Any reference to the old instance held elsewhere is left with a disposed
                // connection.
                instance.conn.GetConnection().Dispose();
            }
            instance = new BaseRepository();
        }
    }
}
