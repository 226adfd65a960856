using System;
using System.Collections.Generic;
using System.Data;
using valreza.AF.Common.Recognition;
using valreza.Recognition.LineItems.Learning;
using valreza.Recognition.Learning.Table;

namespace valreza.Recognition.Learning
{
    /// <summary>
    /// Static wrappers over LearningDBAdapter. Any ArgumentNullException that comes out of the
    /// adapter is thrown again as a null "connection", whichever argument was actually null. Other
    /// exceptions pass through unchanged.
    /// </summary>
    public class LearningTable
    {

        /// <summary>
        /// Checks whether or not the specified table exists in the connected database
        /// </summary> 
        /// <param name="tableName">The name of the table that is to be checked</param>
        /// <param name="connection">The connection to the DB beeing accessed</param>
        /// <returns>True, if the table exists</returns>
        public static bool TablenameExists(string tableName, IDbConnection connection)
        {
            try
            {
                // A null tableName that makes the adapter throw ArgumentNullException is also
                // reported as a null connection.
                return LearningDBAdapter.TableExist(tableName, connection);
            }
            catch (ArgumentNullException)
            {
                throw new ArgumentNullException("connection", "The connection cannot be null");
            }
        }

        /// <summary>
        /// Changes an existing table name to the specified one
        /// </summary>
        /// <param name="oldTableName">the table to be changed</param>
        /// <param name="newTableName">the new table name</param>
        /// <param name="connection">The connection to the DB beeing accessed</param>
        public static void UpdateTable(string oldTableName, string newTableName, IDbConnection connection)
        {
            // Both names are checked before the try block, so these exceptions keep their own
            // parameter names and are not rewritten as "connection".
            if (string.IsNullOrEmpty(oldTableName))
                throw new ArgumentNullException("oldTableName");
            if (string.IsNullOrEmpty(newTableName))
                throw new ArgumentNullException("newTableName");
            try
            {
                LearningDBAdapter.UpdateTable(oldTableName, newTableName, connection);
            }
            catch (ArgumentNullException)
            {
                throw new ArgumentNullException("connection", "The connection cannot be null");
            }
        }

        /// <summary>
        /// Returns all table names of the given DB
        /// </summary>
        /// <param name="connection">The connection to the DB beeing accessed</param>
        /// <returns>The list of all tablenames of the db</returns>
        public static List<string> GetTablenameList(IDbConnection connection)
        {
            try
            {
                // The list comes straight from the adapter and is not copied here.
                return LearningDBAdapter.GetTableList( connection);
            }
            catch (ArgumentNullException)
            {
                throw new ArgumentNullException("connection", "The connection cannot be null");
            }
        }

        /// <summary>
        /// Returns all Columnname of the given table
        /// </summary>
        /// <param name="connection">The connection to the DB beeing accessed</param>
        /// <param name="tableName">The name of the table</param>
        /// <returns>The list of all Columnnames of a table</returns>
        public static List<string> GetColumnList(IDbConnection connection, string tableName)
        {
            try
            {
                // The adapter takes the table name first, which is the reverse of this method's
                // parameter order.
                return LearningDBAdapter.GetColumnList(tableName, connection);
            }
            catch (ArgumentNullException)
            {
                throw new ArgumentNullException("connection", "The connection cannot be null");
            }
        }

        /// <summary>
        /// Creats a new table in the DB on the given connection with the logic columns
        /// </summary>
        /// <param name="tableName">The name of the new table</param>
        /// <param name="connection">The connection to the DB beeing accessed</param>
        public static void CreateNewTable(string tableName, IDbConnection connection)
        {
            // An empty or null name is rejected here with the parameter name "tableName", before
            // the adapter is called.
            if (string.IsNullOrEmpty(tableName))
                throw new ArgumentNullException("tableName");
            try
            {
                LearningDBAdapter.CreateNewTable(tableName, connection);
            }
            catch (ArgumentNullException)
            {
                throw new ArgumentNullException("connection", "The connection cannot be null");
            }
        }

        /// <summary>
        /// Returns the type of a Column of a Table
        /// </summary>
        /// <param name="tableName">The name of the table</param>
        /// <param name="columnName">The name of the column</param>
        /// <param name="connection">The connection to the DB beeing accessed</param>
        /// <returns>The Type of the Column</returns>
        public static FieldType GetColumnType(string tableName, string columnName, IDbConnection connection)
        {
            try
            {
                // The FieldType is returned exactly as the adapter reports it, with no mapping
                // done here.
                return LearningDBAdapter.GetColumnType(tableName, columnName, connection);
            }
            catch (ArgumentNullException)
            {
                throw new ArgumentNullException("connection", "The connection cannot be null");
            }
        }

        /// <summary>
        /// Checks if the specified Column does exists in the table of the db
        /// </summary>
        /// <param name="connection">The connection to the DB beeing accessed</param>
        /// <param name="columnName">The columnname that will be tested</param>
        /// <param name="tableName">The name of the table</param>
        /// <returns>True, if the column exists</returns>
        public static bool ColumnExists(string columnName, string tableName, IDbConnection connection)
        {
            try
            {
                return LearningDBAdapter.ColumnExist(columnName, tableName, connection);
            }
            catch (ArgumentNullException)
            {
                throw new ArgumentNullException("connection", "The connection cannot be null");
            }
        }

        /// <summary>
        /// sets the name and the type of a column of the selected table in the db
        /// </summary>
        /// <param name="oldName">the current name</param>
        /// <param name="newName">the new name</param>
        /// <param name="tableName">The name of the table</param>
        /// <param name="type">the new type</param>
        /// <param name="connection">The connection to the DB beeing accessed</param>
        public static void UpdateColumn(string oldName, string newName, string tableName, FieldType type, IDbConnection connection)
        {
            try
            {
                // The name is checked the same way as a null connection. The adapter receives the
                // type before the table name, unlike this method's signature.
                LearningDBAdapter.UpdateColumn(oldName, newName, type, tableName, connection);
            }
            catch (ArgumentNullException)
            {
                throw new ArgumentNullException("connection", "The connection cannot be null");
            }
        }

        /// <summary>
        /// creates a new column on the database
        /// </summary>
        /// <param name="newName">the name of the column</param>
        /// <param name="tableName">The name of the table</param>
        /// <param name="type">the new type</param>
        /// <param name="connection">The connection to the DB beeing accessed</param>
        public static void CreateNewColumn( string newName, string tableName, FieldType type, IDbConnection connection)
        {
            try
            {
                // No name check is done here, so a null newName that makes the adapter throw
                // ArgumentNullException is reported as a null connection.
                LearningDBAdapter.CreateNewColumn( newName, type, tableName, connection);
            }
            catch (ArgumentNullException)
            {
                throw new ArgumentNullException("connection", "The connection cannot be null");
            }
        }

        /// <summary>
        /// Gets the header configuration files from the database depending on the database and a filename
        /// </summary>
        /// <param name="tableName">The name of the table</param>
        /// <param name="identifier">the identifier for cross identifier separation</param>
        /// <param name="filename">the filename</param>
        /// <param name="supplierid">the id of the supplier</param>
        /// <param name="connection">The connection to the DB beeing accessed</param>
        /// <returns>A key(int) value(HeaderCache) pair</returns>
        public static Dictionary<int, HeaderCache> GetHeaderConfigurationFiles(string tableName, string identifier, string filename, string supplierid, IDbConnection connection, string datatableName)
        {
            
            try
            {
                Dictionary<int, HeaderCache> list = new Dictionary<int, HeaderCache>();
                // The adapter result is cast to Dictionary<int, object>. Any other runtime type
                // throws InvalidCastException, which is not caught here.
                Dictionary<int, object> temp = (Dictionary<int, object>)LearningDBAdapter.GetHeaderConfigurationFiles(tableName, identifier, filename, supplierid, connection, datatableName); 
                foreach (var b in temp)
                {
                    // Each value must be a HeaderCache, or InvalidCastException is thrown partway
                    // through the loop. Keys come from a dictionary, so Add cannot meet a
                    // duplicate.
                    list.Add(b.Key, (HeaderCache)b.Value);
                }
                return list;
            }
            catch (ArgumentNullException)
            {
                throw new ArgumentNullException("connection", "The connection cannot be null");
            }
        }

        /// <summary>
        /// Gets the header configuration files from the database depending on the database
        /// </summary>
        /// <param name="tableName">The name of the table</param>
        /// <param name="connection">The connection to the DB beeing accessed</param>
        /// <returns>A key(int) value(HeaderCache) pair</returns>
        public static Dictionary<int, HeaderCache> GetHeaderConfigurationFiles(string tableName, string identifier, IDbConnection connection, string datatableName)
        {
            try
            {
                Dictionary<int, HeaderCache> list = new Dictionary<int, HeaderCache>();
                // This overload loads without filtering by filename or supplier id. The same cast
                // rules apply as in the overload above.
                Dictionary<int, object> temp = (Dictionary<int, object>)LearningDBAdapter.GetHeaderConfigurationFiles(tableName, identifier, connection, datatableName);
                foreach (var b in temp)
                {
                    list.Add(b.Key, (HeaderCache)b.Value);
                }
                return list;
            }
            catch (ArgumentNullException)
            {
                throw new ArgumentNullException("connection", "The connection cannot be null");
            }
        }

        /// <summary>
        /// This call is not wrapped, so an ArgumentNullException from the adapter reaches the
        /// caller with its original parameter name.
        /// </summary>
        public static void DeleteLineItemsForIdentifier(string identifier, IDbConnection connection)
        {
            LearningDBAdapter.DeleteLineItemsForIdentifier(identifier, connection);
        }

        /// <summary>
        /// Also unwrapped; whether rows are matched by fileName alone or by fileName together with
        /// identifier is decided in the adapter.
        /// </summary>
        public static void DeleteLineItemsForFile(string fileName, string identifier, IDbConnection connection)
        {
         LearningDBAdapter.DeleteLineItemsForFile(fileName, identifier, connection);
        }

        /// <summary>
        /// Stores the header configuration files in the database
        /// </summary>
        /// <param name="tableName">The name of the table</param>
        /// <param name="config">The HeaderCache instance that is to be stored</param>
        /// <param name="identifier">the identifier for cross identifier separation</param>
        /// <param name="filename">the filename</param>
        /// <param name="supplierid">the id of the supplier</param>
        /// <param name="connection">The connection to the DB beeing accessed</param>
        public static void WriteHeaderConfigurationFiles(string tableName, HeaderCache config, string identifier, string filename, string supplierid, IDbConnection connection)
        {
            try
            {
                // The adapter takes identifier, filename and supplier id before the config, which
                // is a different order from this method's parameters.
                LearningDBAdapter.WriteHeaderConfigurationFiles(tableName, identifier, filename, supplierid, config, connection);
            }
            catch (ArgumentNullException)
            {
                throw new ArgumentNullException("connection", "The connection cannot be null");
            }
        }

        /// <summary>
        /// Stores the lineitem formats in the database
        /// </summary>
        /// <param name="tableName">The name of the table</param>
        /// <param name="formats">the formats to be stored</param>
        /// <param name="identifier">the identifier for cross identifier separation</param>
        /// <param name="connection">The connection to the DB beeing accessed</param>
        public static void WriteLineItemFormats(string tableName, Dictionary<string, List<string>> formats, string identifier, IDbConnection connection)
        {
            try
            {
                // The formats map each key to a list of strings and is passed to the adapter as it
                // is.
                LearningDBAdapter.WriteLineItemFormats(tableName, identifier, formats, connection);
            }
            catch (ArgumentNullException)
            {
                throw new ArgumentNullException("connection", "The connection cannot be null");
            }
        }


        /// <summary>
        /// Stores the lineitem bad formats in the database
        /// </summary>
        /// <param name="tableName">The name of the table</param>
        /// <param name="formats">the formats to be stored</param>
        /// <param name="identifier">the identifier for cross identifier separation</param>
        /// <param name="connection">The connection to the DB beeing accessed</param>
        public static void WriteLineItemBadFormats(string tableName, Dictionary<string, List<string>> formats, string identifier, IDbConnection connection)
        {
            try
            {
                // Stored separately from the normal formats through its own adapter call, but with
                // the same argument shape.
                LearningDBAdapter.WriteLineItemBadFormats(tableName, identifier, formats, connection);
            }
            catch (ArgumentNullException)
            {
                throw new ArgumentNullException("connection", "The connection cannot be null");
            }
        }

        /// <summary>
        /// Update the the headerconfig of the current db
        /// </summary>
        /// <param name="workingObject">the HeaderCache</param>
        /// <param name="updateIndex">the id of the element</param>
        /// <param name="connection">The connection to the DB beeing accessed</param>
        public static void UpdateHeaderConfiguration(HeaderCache workingObject, int updateIndex, IDbConnection connection)
        {
            try
            {
                // updateIndex is the key of an entry as returned by GetHeaderConfigurationFiles.
                LearningDBAdapter.UpdateHeaderConfiguration(workingObject, updateIndex, connection);
            }
            catch (ArgumentNullException)
            {
                throw new ArgumentNullException("connection", "The connection cannot be null");
            }
        }

        /// <summary>
        /// Update the the HeaderCached of the current db
        /// </summary>
        /// <param name="workingObject">the HeaderCache</param>
        /// <param name="updateIndex">the id of the element</param>
        /// <param name="connection">The connection to the DB beeing accessed</param>
        public static void UpdateHeaderConfigurationFiles(HeaderCache workingObject, int updateIndex, IDbConnection connection)
        {
            try
            {
                // This uses a different adapter method from UpdateHeaderConfiguration, although
                // the arguments are the same.
                LearningDBAdapter.UpdateHeaderConfigurationFiles(workingObject, updateIndex, connection);
            }
            catch (ArgumentNullException)
            {
                throw new ArgumentNullException("connection", "The connection cannot be null");
            }
        }

        /// <summary>
        /// Updates the lineitemformats of the current db
        /// </summary>
        /// <param name="formats">the new formats</param>
        /// <param name="updateIndex">the id of the element</param>
        /// <param name="connection">The connection to the DB beeing accessed</param>
        public static void UpdateLineItemFormats(Dictionary<string, List<string>> formats, int updateIndex, IDbConnection connection)
        {
            try
            {
                // updateIndex is a key from GetLineItemFormats.
                LearningDBAdapter.UpdateLineItemFormats(formats, updateIndex, connection);
            }
            catch (ArgumentNullException)
            {
                throw new ArgumentNullException("connection", "The connection cannot be null");
            }
        }

        /// <summary>
        /// Updates the lineitem bad formats of the current db
        /// </summary>
        /// <param name="formats">the new formats</param>
        /// <param name="updateIndex">the id of the element</param>
        /// <param name="connection">The connection to the DB beeing accessed</param>
        public static void UpdateLineItemBadFormats(Dictionary<string, List<string>> formats, int updateIndex, IDbConnection connection)
        {
            try
            {
                // updateIndex is a key from GetLineItemBadFormats.
                LearningDBAdapter.UpdateLineItemBadFormats(formats, updateIndex, connection);
            }
            catch (ArgumentNullException)
            {
                throw new ArgumentNullException("connection", "The connection cannot be null");
            }
        }


        /// <summary>
        /// Returns the Lineitem bad formats of the db
        /// </summary>
        /// <param name="tableName">The name of the table</param>
        /// <param name="identifier">the identifier for cross identifier separation</param>
        /// <param name="connection">The connection to the DB beeing accessed</param>
        /// <returns>A key(id) value(formats) pair</returns>
        public static Dictionary<int, Dictionary<string, List<string>>> GetLineItemBadFormats(
            string tableName, string identifier, IDbConnection connection )
        {
            try
            {
                Dictionary<int, Dictionary<string, List<string>>> list = new Dictionary<int, Dictionary<string, List<string>>>();
                // Unlike GetLineItemFormats, this overload takes no datatableName.
                Dictionary<int, object> temp = (Dictionary<int, object>)LearningDBAdapter.GetLineItemBadFormats(tableName, identifier, connection );
                foreach (var b in temp)
                {
                    // Each value must be a Dictionary<string, List<string>>. Any other type throws
                    // InvalidCastException, which is not caught here.
                    list.Add(b.Key, (Dictionary<string, List<string>>)b.Value);
                }
                return list;
            }
            catch (ArgumentNullException)
            {
                throw new ArgumentNullException("connection", "The connection cannot be null");
            }
        }


        /// <summary>
        /// Returns the Lineitemformats of the db
        /// </summary>
        /// <param name="tableName">The name of the table</param>
        /// <param name="identifier">the identifier for cross identifier separation</param>
        /// <param name="connection">The connection to the DB beeing accessed</param>
        /// <returns>A key(id) value(formats) pair</returns>
        public static Dictionary<int, Dictionary<string, List<string>>> GetLineItemFormats(
            string tableName, string identifier, IDbConnection connection, string datatableName)
        {
            try
            {
                Dictionary<int, Dictionary<string, List<string>>> list = new Dictionary<int, Dictionary<string, List<string>>>();
                // The datatableName is passed on to the adapter; the cast rules are the same as
                // for bad formats.
                Dictionary<int, object> temp = (Dictionary<int, object>)LearningDBAdapter.GetLineItemFormats(tableName, identifier, connection, datatableName);
                foreach (var b in temp)
                {
                    list.Add(b.Key, (Dictionary<string, List<string>>)b.Value);
                }
                return list;
            }
            catch (ArgumentNullException)
            {
                throw new ArgumentNullException("connection", "The connection cannot be null");
            }
        }

        /// <summary>
        /// Gets the table cache files from the database depending on the database and a filename
        /// </summary>
        /// <param name="tableName">The name of the table</param>
        /// <param name="identifier">the identifier for cross identifier separation</param>
        /// <param name="filename">the filename</param>
        /// <param name="supplierid">the id of the supplier</param>
        /// <param name="connection">The connection to the DB beeing accessed</param>
        /// <returns>A key(int) value(TableCache) pair</returns>
        public static Dictionary<int, TableCache> GetTableCacheFiles(string tableName, string identifier, string filename, string supplierid, IDbConnection connection, string prefix)
        {
            try
            {
                Dictionary<int, TableCache> list = new Dictionary<int, TableCache>();
                // The prefix argument goes into the slot that the other overloads use for
                // datatableName.
                Dictionary<int, object> temp = (Dictionary<int, object>)LearningDBAdapter.GetTableCacheFiles(tableName, identifier, filename, supplierid, connection, prefix);
                foreach (var b in temp)
                {
                    // Each value must be a TableCache, or InvalidCastException is thrown.
                    list.Add(b.Key, (TableCache)b.Value);
                }
                return list;
            }
            catch (ArgumentNullException)
            {
                throw new ArgumentNullException("connection", "The connection cannot be null");
            }
        }

        /// <summary>
        /// Gets the table cache files from the database depending on the database
        /// </summary>
        /// <param name="tableName">The name of the table</param>
        /// <param name="connection">The connection to the DB beeing accessed</param>
        /// <returns>A key(int) value(TableCache) pair</returns>
        public static Dictionary<int, TableCache> GetTableCacheFiles(string tableName, string identifier, IDbConnection connection, string datatableName)
        {
            try
            {
                Dictionary<int, TableCache> list = new Dictionary<int, TableCache>();
                // This overload loads without filtering by filename or supplier id.
                Dictionary<int, object> temp = (Dictionary<int, object>)LearningDBAdapter.GetTableCacheFiles(tableName, identifier, connection, datatableName);
                foreach (var b in temp)
                {
                    list.Add(b.Key, (TableCache)b.Value);
                }
                return list;
            }
            catch (ArgumentNullException)
            {
                throw new ArgumentNullException("connection", "The connection cannot be null");
            }
        }

        /// <summary>
        /// Stores the table cache files in the database
        /// </summary>
        /// <param name="tableName">The name of the table</param>
        /// <param name="cache">The TableCache instance that is to be stored</param>
        /// <param name="identifier">the identifier for cross identifier separation</param>
        /// <param name="filename">the filename</param>
        /// <param name="supplierId">the id of the supplier</param>
        /// <param name="connection">The connection to the DB beeing accessed</param>
        public static void WriteTableCacheFiles(string tableName, TableCache cache, string identifier, string filename, string supplierId, IDbConnection connection)
        {
            try
            {
                // As with header caches, the adapter takes the cache after identifier, filename
                // and supplier id.
                LearningDBAdapter.WriteTableCacheFiles(tableName, identifier, filename, supplierId, cache, connection);
            }
            catch (ArgumentNullException)
            {
                throw new ArgumentNullException("connection", "The connection cannot be null");
            }
        }

        /// <summary>
        /// Update the the TableCache of the current db
        /// </summary>
        /// <param name="workingObject">the TableCache</param>
        /// <param name="updateIndex">the id of the element</param>
        /// <param name="connection">The connection to the DB beeing accessed</param>
        public static void UpdateTableCacheFiles(TableCache workingObject, int updateIndex, IDbConnection connection)
        {
            try
            {
                // updateIndex is a key from GetTableCacheFiles.
                LearningDBAdapter.UpdateTableCacheFiles(workingObject, updateIndex, connection);
            }
            catch (ArgumentNullException)
            {
                throw new ArgumentNullException("connection", "The connection cannot be null");
            }
        }

        public static void UpdateTableConfiguration(TableConfiguration config, string tableName, IDbConnection connection)
        {
            try
            {
                // The config is written for tableName. It is not looked up by an index the way the
                // caches are.
                LearningDBAdapter.UpdateTableConfiguration(config, tableName, connection);
            }
            catch (ArgumentNullException)
            {
                throw new ArgumentNullException("connection", "The connection cannot be null");
            }
        }

        public static TableConfiguration GetTableConfiguration(string tableName, IDbConnection connection, string datatableName)
        {
            try
            {
                // A direct cast: a null result stays null, and a result of any other type throws
                // InvalidCastException, which is not caught here.
                return (TableConfiguration)LearningDBAdapter.GetTableConfiguration(tableName, connection, datatableName);
            }
            catch (ArgumentNullException)
            {
                throw new ArgumentNullException("connection", "The connection cannot be null");
            }
        }
    }
}
