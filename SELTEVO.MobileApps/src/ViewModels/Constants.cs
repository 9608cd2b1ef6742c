using System;
using System.IO;
using SELTEVO.ApiClasses;
using SQLite;

namespace SELTEVO.MobileApps.ViewModels
{
    public static class Constants
    {
        public const string DatabaseFilename = "SELTEVODatabase.db3";

        /// <summary>
        /// SharedCache lets several connections in this process share one cache.
        /// </summary>
        public const SQLiteOpenFlags Flags =
            // open the database in read/write mode
            SQLiteOpenFlags.ReadWrite |
            // create the database if it doesn't exist
            SQLiteOpenFlags.Create |
            // enable multi-threaded database access
            SQLiteOpenFlags.SharedCache;

        /// <summary>
        /// Built each time it is read from the local application data folder, for example that
        /// folder plus "SELTEVODatabase.db3".
        /// </summary>
        public static string DatabasePath
        {
            get
            {
                var path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                return Path.Combine(path, DatabaseFilename);
            }
        }

        /// <summary>
        /// Produces "number, address", e.g. 1234 and "Main St 5" give "1234, Main St 5".
        /// </summary>
        public static string GetShotName(int occId, string addres)
        {
            return string.Format("{0}, {1}", occId, addres);
        }

        public static string GetShotName(UserPersonalAccountViewModel sourse)
        {
            return GetShotName(sourse.OccId, sourse.Addres);
        }
        public static string GetShotName(LinkedAccount sourse)
        {
            return GetShotName(sourse.OccId, sourse.Addres);
        }
        public static string GetShotName(PaymentReceipt sourse)
        {
            return GetShotName(sourse.OccId, sourse.Addres);
        }
    }
}
