using System.Collections.Generic;
using SQLite;

namespace MELLERIX.Models
{
    /// <summary>
    /// Thin wrapper over SQLite-net. T needs a parameterless constructor because rows are built by
    /// creating T and filling its columns.
    /// </summary>
    public interface IDatabase
    {
        /// <summary>
        /// Create a table based on a template
        /// </summary>
        /// <typeparam name="T">Template for table</typeparam>
        /// <returns>0 on success, SQLiteException on error</returns>
        int CreateTable<T>();

        /// <summary>
        /// Create a table based on a template but allow different properties using SQLiteFlags
        /// </summary>
        /// <typeparam name="T">Template for table</typeparam>
        /// <param name="flags">SQLiteFlags</param>
        /// <returns>0 on success, SQLiteException on error</returns>
        int CreateTable<T>(CreateFlags flags);

        /// <summary>
        /// Returns a list of all results in a table
        /// </summary>
        /// <typeparam name="T">Data type to expect back</typeparam>
        /// <returns>List of T type items</returns>
        List<T> All<T>() where T : new();

        /// <summary>
        /// Gets the first match by a query for the given SQLite statement
        /// </summary>
        /// <typeparam name="T">Data type to expect back</typeparam>
        /// <param name="query">SQLite statement, such as 'SELECT * FROM [table_name] WHERE [id] = ?'</param>
        /// <param name="args">Parameters to include in the statement</param>
        /// <returns>Object of type T</returns>
        T FindWithQuery<T>(string query, params object[] args) where T : new();

        /// <summary>
        /// Gets a list of items by a query for the given SQLite statement
        /// </summary>
        /// <typeparam name="T">Data type to expect back</typeparam>
        /// <param name="query">SQLite statement, such as 'SELECT * FROM [table_name] WHERE [id] = ?'</param>
        /// <param name="args">Parameters to include in the statement</param>
        /// <returns>List of T type</returns>
        List<T> Query<T>(string query, params object[] args) where T : new();

        /// <summary>
        /// Drops a table from the database
        /// </summary>
        /// <typeparam name="T">Table name</typeparam>
        /// <returns>0 on success, SQLiteException otherwise</returns>
        int DropTable<T>();

        /// <summary>
        /// Inserts a new row with the given values
        /// </summary>
        /// <param name="obj">Object to insert</param>
        /// <param name="objType">Type of the given object</param>
        /// <returns>0 on success, SQLiteException otherwise</returns>
        int Insert(object obj, System.Type objType);

        /// <summary>
        /// Deletes a given row
        /// </summary>
        /// <param name="objectToDelete">Object to remove</param>
        /// <returns>0 on success, SQLiteException otherwise</returns>
        int Delete(object objectToDelete);

        /// <summary>
        /// Updates a row with new values
        /// </summary>
        /// <param name="obj">Object with new values</param>
        /// <param name="objType">Object type</param>
        /// <returns>0 on success, SQLiteException otherwise</returns>
        int Update(object obj, System.Type objType);
    }
}
