/*
 * Wraps one sqlite-net SQLiteConnection, opened on the cache file path that IFileService supplies,
 * behind the IDatabase methods. Each method forwards to the connection while holding the same lock
 * object, so threads that share one instance take turns. The parameterless CreateTable takes the
 * lock and then calls the flagged overload, which takes it again; this works because a C# lock can
 * be re-entered by the thread that already holds it.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using MELLERIX.Models;
using MELLERIX.Services;

namespace MELLERIX.Data
{
    public class Database : IDatabase
    {
        /// <summary>
        /// Code that uses this field directly does not take _locker, so its calls are not
        /// serialized with the wrapper methods.
        /// </summary>
        internal SQLiteConnection _databaseConnection;

        public Database(IFileService fileService) 
        { 
            this._databaseConnection = new SQLiteConnection(fileService.GetCacheFilePath(), true); /*storeDateTimeAsTicks: true*/
        }

        private readonly object _locker = new object();

        public int CreateTable<T>()
        {
            lock (_locker)
            {
                return CreateTable<T>(CreateFlags.None);
            }
        }

        public int CreateTable<T>(CreateFlags flags)
        {
            lock (_locker)
            {
                // The cast turns the connection's result into the int that this interface returns.
                return (int)this._databaseConnection.CreateTable<T>(flags);
            }
        }

        public List<T> All<T>() where T : new()
        {
            lock (_locker)
            {
                return _databaseConnection.Table<T>().ToList();
            }
        }

        public T FindWithQuery<T>(string query, params object[] args) where T : new()
        {
            lock (_locker)
            {
                return _databaseConnection.FindWithQuery<T>(query, args);
            }
        }

        public List<T> Query<T>(string query, params object[] args) where T : new()
        {
            lock (_locker)
            {
                return _databaseConnection.Query<T>(query, args);
            }
        }

        public int DropTable<T>()
        {
            lock (_locker)
            {
                return _databaseConnection.DropTable<T>();
            }
        }

        public int Insert(object obj, Type objType)
        {
            lock (_locker)
            {
                return _databaseConnection.Insert(obj, objType);
            }
        }

        public int Delete(object objectToDelete)
        {
            lock (_locker)
            {
                return _databaseConnection.Delete(objectToDelete);
            }
        }

        public int Update(object obj, Type objType)
        {
            lock (_locker)
            {
                return _databaseConnection.Update(obj, objType);
            }
        }
    }
}
