using SELTEVO.ApiClasses;
using SQLite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SELTEVO.MobileApps.ViewModels
{
    ///\<summary>
    /// Класс соединение с локальной базой данных
    ///\</summary>
    public class LocalDatabase
    {
        /// <summary>
        /// Static, so every LocalDatabase instance replaces the one connection all instances share.
        /// </summary>
        static SQLiteAsyncConnection Database;
        public LocalDatabase()
        {
            Database = new SQLiteAsyncConnection(Constants.DatabasePath, Constants.Flags);
            // Blocks until the table exists, so later queries never run before it is created.
            var _ = Database.CreateTableAsync<PushNotificationMessage>().Result;
        }
        ///\<summary>
        /// Функция для вычитки всех сообщений из БД
        ///\</summary>
        public Task<List<PushNotificationMessage>> GetItemsAsync()
        {
            return Database.Table<PushNotificationMessage>().ToListAsync();
        }

        /// <summary>
        /// Newest first by Id; skip 10 and limit 10 give the 11th to 20th newest.
        /// </summary>
        public Task<List<PushNotificationMessage>> GetLimit(int skip, int limit)
        {
            return Database.Table<PushNotificationMessage>()
                .OrderByDescending(i => i.Id)
                .Skip(skip)
                .Take(limit)
                .ToListAsync();
        }

        ///\<summary>
        /// Функция для вычитки сообщения из БД по идентификатору
        ///\</summary>
        public Task<PushNotificationMessage> GetItemAsync(long id)
        {
            return Database.Table<PushNotificationMessage>().Where(i => i.Id == id).FirstOrDefaultAsync();
        }
        ///\<summary>
        /// Функция для записи сообщений в БД
        ///\</summary>
        public Task<int> SaveItemAsync(PushNotificationMessage item)
        {
                // A plain insert, so callers check GetItemAsync first to avoid saving a duplicate
                // Id.
                return Database.InsertAsync(item);
        }
        ///\<summary>
        /// Функция для поиска последнего идентификатора сообщения
        ///\</summary>
        public async Task<long> MaxId()
        {
            // Returns 0 when the table is empty.
            return (await Database.Table<PushNotificationMessage>().OrderByDescending(i => i.Id).FirstOrDefaultAsync())?.Id ?? 0;
        }
        ///\<summary>
        /// Функция для удаления сообщения из БД
        ///\</summary>
        public Task<int> DeleteItemAsync(PushNotificationMessage item)
        {
            return Database.DeleteAsync(item);
        }
    }
}
