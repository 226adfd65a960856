/*
 * Manages one script database that holds keyword tables, with a registry table named KeywordTables
 * listing each table's Name, Prefix and Suffix. Tables are created, dropped and read through the
 * shared db connection, and the registry is kept in step with each CREATE and DROP. GetDataTable
 * loads a table once and caches it in dbManagerTables, and callers then edit that instance in
 * memory. UpdatedTable marks a table for writing, and DropTable(name, false) queues it for
 * dropping. CommitChanges writes each marked cached table and then runs the queued drops.
 */
using System;
using System.IO;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using valreza.Data;
using valreza.Recognition;
using valreza.AF.Common;
using valreza.AF.Common.Static;
using valreza.AF.Common.Fuzzy;
using valreza.AF.Common.Extensions;

namespace valreza.Data.ScriptDB
{
    /// <summary>
    /// This Class is the manager of a DB with Keywordtables in it.
    /// The Name of the DB which correspondents to the Application isn't known or is implicit
    /// It works on the basis of a known scriptfile and so it receives this in the Ctor.
    /// </summary>
    public class KeywordDBManager : IDisposable
    {
        /// <summary>
        /// The open script database. Every query in this class runs through it, and Dispose
        /// releases it.
        /// </summary>
        private Database db = null;
        /// <summary>
        /// For the two-argument constructor this comes from GetFilename, so it is null when the
        /// application name climbs past the root.
        /// </summary>
        private string databaseFile = "";
        /// <summary>
        /// Stays null until GetKeywordContainer or the setter fills it. CreateKeywordTable and
        /// DropTable only keep it in step once it exists.
        /// </summary>
        private List<string> tableNames =null;
        internal KeywordDBManager(string applicationName, string scriptPath)
        {
            db = DatabaseFactory.CreateDatabase(applicationName, scriptPath, DatabaseType.ScriptDatabase, DatabaseProvider.valreza_Database_Engine);
            databaseFile = GetFilename(applicationName, scriptPath);
        }
        internal KeywordDBManager(string fileName)
        {
            db = DatabaseFactory.CreateDatabase(fileName, DatabaseType.ScriptDatabase, DatabaseProvider.valreza_Database_Engine);
            databaseFile = fileName;
        }
        #region Properties
        public string DatabaseFile { get { return databaseFile; } }
        /// <summary>
        /// Each leading "..\\" on the application name climbs one parent folder above the script
        /// path. For example "..\\..\\App" with "C:\\a\\b\\c\\" gives
        /// "C:\\a\\database\\valreza_App_scriptDB.vdb3". Returns null when there are more levels
        /// than parent folders.
        /// </summary>
        public static string GetFilename(string applicationName, string scriptPath)
        {
            int appCount = 0;
            while (applicationName.StartsWith("..\\"))
            {
                applicationName = applicationName.Substring(3);
                appCount++;
            }
            // Trimming matters because Directory.GetParent on "C:\a\b\c\" returns "C:\a\b\c"
            // itself, which would make the first climb a no-op.
            scriptPath = scriptPath.TrimEnd('\\');
            for (int i = 0; i < appCount; i++)
            {
                DirectoryInfo info = Directory.GetParent(scriptPath);
                if (info == null) return null;
                scriptPath = info.FullName;
            }
            return scriptPath + @"\database\valreza_" + applicationName + "_scriptDB.vdb3";
        }
        #endregion
        #region Variables
        /// <summary>
        /// Holds at most one entry per name, added by GetDataTable. CommitChanges walks it, and
        /// Dispose disposes each table in it.
        /// </summary>
        private List<DBManagerWithTable> dbManagerTables = new List<DBManagerWithTable>();
        /// <summary>
        /// Names queued by DropTable(name, false). CommitChanges drops them and clears the list.
        /// </summary>
        private List<String> deletes = new List<String>();
        private List<String> inserts = new List<String>();
        /// <summary>
        /// Names marked by UpdatedTable. At commit, only names that also have a cached table are
        /// written, and the rest are discarded.
        /// </summary>
        private List<String> updates = new List<String>();
        #endregion
        #region TableManager
        public void CreateKeywordTable(string tableName)
        {
            // Uses an empty prefix and suffix. The name is added to tableNames only if that list
            // has been loaded and does not already contain it.
            CreateKeywordTable(tableName, "", "");
            if(tableNames != null && !tableNames.Contains(tableName))
                tableNames.Add(tableName);
        }

		/// <summary>
		/// Creates the seven keyword columns, makes KeywordId the primary key, turns it into an
		/// IDENTITY(1,1) column so inserts can omit it, and registers the table in KeywordTables.
		/// The steps run in order, so if one throws, the later ones, including the registry row,
		/// are skipped.
		/// </summary>
		public void CreateKeywordTable(string tableName, string prefix, string suffix)
		{
			string query = "CREATE TABLE " + tableName + 
				" ([KeywordId] INT ENCRYPTED,[Value] NVARCHAR (1000) NOT NULL ENCRYPTED,[Lcid] INT ENCRYPTED,[isSafe] INT ENCRYPTED,[useLike] BIT ENCRYPTED,[useLcid] BIT ENCRYPTED,[TargetName] NVARCHAR (1000) ENCRYPTED)";
			db.ExecuteNonQuery(query);
			query = "ALTER TABLE [" + tableName + "] ADD CONSTRAINT [Primary Key] PRIMARY KEY ([KeywordId]);";
			db.ExecuteNonQuery(query);
			query = "ALTER TABLE [" + tableName + "] ALTER COLUMN [KeywordId] INT NOT NULL ENCRYPTED IDENTITY (1, 1);";
			db.ExecuteNonQuery(query);
			query = "insert into KeywordTables (Name,Prefix,Suffix) values ('" + KeywordTable.EscapeSql(tableName) + "','" + KeywordTable.EscapeSql(prefix) + "','" + KeywordTable.EscapeSql(suffix) + "')";
			db.ExecuteNonQuery(query);
			// Recreating a name that is queued for dropping removes it from the queue, so a later
			// CommitChanges will not drop the new table.
			if (deletes.Contains(tableName)) deletes.Remove(tableName);
		}

		public void CommitChanges()
		{
			//then alle updates
			foreach (DBManagerWithTable tbl in dbManagerTables)
			{
				if (updates.Contains(tbl.TableName))
				{
					UpdateTable(tbl.Table);
				}
			}
			updates.Clear();
			//and then all deletes
			foreach (string s in deletes)
			{
				// Enumerating deletes here works because DropTable with commit set to true never
				// modifies that list. The list is cleared after the loop.
				DropTable(s, true);
			}
			deletes.Clear();
		}
		/// <summary>
		/// When commit is false, the table is only queued for the next CommitChanges. When it is
		/// true, it is dropped now together with its registry row and cached entries.
		/// </summary>
		public void DropTable(string tableName, bool commit)
        {
            if (commit)
            {
                // The DROP runs first, so if it throws, the registry row and all cached state
                // remain.
                string query = "Drop Table " + tableName;
                db.ExecuteNonQuery(query);
                query = "delete from KeywordTables where Name='" + KeywordTable.EscapeSql(tableName) + "'";
                db.ExecuteNonQuery(query);
                if (tableNames != null) tableNames.Remove(tableName);
                // Removing the cache entry makes a later GetDataTable reload from the database.
                dbManagerTables.RemoveAll(c => c.TableName == tableName);
                // Unmarks the table so CommitChanges will not try to write a table that has been
                // dropped.
                updates.Remove(tableName);
            }
            //remove the table itself
            else if (!deletes.Contains(tableName))
                deletes.Add(tableName);
        }
        /// <summary>
        /// Returns the same cached instance on every call, so edits accumulate there until
        /// CommitChanges or Dispose.
        /// </summary>
        public KeywordTable GetDataTable(string tableName)
        {
            //Return the data from the table
            DBManagerWithTable manager = null;
            if (dbManagerTables.Where(c => c.TableName == tableName).Count() > 0)
                manager =
                    dbManagerTables.Where(c => c.TableName == tableName).ElementAt(0);
            if (manager == null)
            {
                KeywordTable table = new KeywordTable();
                // While Initializing is true, KeywordTable.OnRowChanged skips recording, so rows
                // loaded here are not queued as updates.
                table.Initializing = true;
                table.Load(GetTableContents(tableName));
                table.Initializing = false;
                // TableName is set after Load because KeywordTable.UpdateTable builds its UPDATE,
                // DELETE and INSERT statements from it.
                table.TableName = tableName;
                manager = new DBManagerWithTable(table, tableName);
                dbManagerTables.Add(manager);
            }
            return manager.Table;
        }
        /// <summary>
        /// The reader is returned open, and the caller owns it and must dispose it.
        /// </summary>
        public IDataReader GetTableContents(string tableName)
        {
            return db.ExecuteReader(CreateKeywordSelect(tableName));
        }
        #endregion
        #region QueryStatements
        internal string CreateTablesSelect()
        {
            return "select * from KeywordTables";
        }
        internal string CreateKeywordSelect(string tableName)
        {
            return "select KeywordId,Value,Lcid,isSafe,useLike,useLcid,TargetName from " + tableName;
        }
        #endregion
        #region DataProviding
        /// <summary>
        /// Updates the table that is given into the system, through the proper Query
        /// </summary>
        /// <param name="table">The DataTable to update</param>
        public void UpdateTable(DataTable table)
        {
            if (table == null) return;
            // Other DataTable types are ignored. A KeywordTable writes its own pending updates,
            // deletes and inserts and then clears them.
            if (table is KeywordTable) (table as KeywordTable).UpdateTable(db);
        }
        /// <summary>
        /// Retrieves all keywordtables from the Database
        /// </summary>
        /// <returns>List of strings containing the names of the keywordtables in the database</returns>
        public List<string> TableNames { 
            get {
                // receivedTables only becomes true once at least one registry row has been read.
                // With an empty registry, every get re-queries and returns an empty list. Until
                // that flag is set, a value assigned through the setter is replaced on the next
                // get.
                if(!receivedTables)
                    GetKeywordContainer(); //Makes sure that there will be tablenames..
                    
                return tableNames; 
            }
            set
            {
                tableNames = value;
            }
        }

		private bool receivedTables = false;

        /// <summary>
        /// Rebuilds tableNames from scratch and returns one container per registry row, turning
        /// null or DBNull into "". Unlike GetTableNames, empty names are kept in both lists.
        /// </summary>
        public List<ScriptKeywordContainer> GetKeywordContainer()
        {
            tableNames = new List<string>();
            using (IDataReader reader = db.ExecuteReader(CreateTablesSelect()))
            {
                List<ScriptKeywordContainer> names = new List<ScriptKeywordContainer>();
                while (reader.Read())
                {
                    ScriptKeywordContainer container = new ScriptKeywordContainer();    
                    object v = null;
                    v = reader["Name"];
                    container.ShortName = v == null || v.GetType() == typeof(DBNull) ? "" : v.ToString();
                    tableNames.Add(container.ShortName);
                    v = reader["Prefix"];
                    container.Prefix = v == null || v.GetType() == typeof(DBNull) ? "" : v.ToString();
                    v = reader["Suffix"];   
                    container.Suffix = v == null || v.GetType() == typeof(DBNull) ? "" : v.ToString();
                    names.Add(container);
					receivedTables = true;
                }
                return names;
            }
        }

        /// <summary>
        /// Runs a fresh query on each call without touching the cache or tableNames, and skips
        /// empty or null names.
        /// </summary>
        public List<string> GetTableNames()
        {
            using (IDataReader reader = db.ExecuteReader(CreateTablesSelect()))
            {
                List<string> names = new List<string>();
                while (reader.Read())
                {
                    object v = null;
                    v = reader["Name"];
                    string name = v == null || v.GetType() == typeof(DBNull) ? "" : v.ToString();
                    if (!string.IsNullOrEmpty(name))
                        names.Add(name);
                }
                return names;
            }
        }
        #endregion
        #region Keyword Manager
        /// <summary>
        /// Sets up records for the manager, to apply changes
        /// </summary>
        /// <param name="tableName"></param>
        public void UpdatedTable(string tableName)
        {
            // Marking is idempotent, and nothing is written until CommitChanges, and then only if
            // the table is cached.
            if (!updates.Contains(tableName)) updates.Add(tableName);
        }
        /// <summary>
        /// Retrieves a list of keywords from the keyword table
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public List<Keyword> GetKeywordList(string tableName)
        {
            //Select data
            string query = CreateKeywordSelect(tableName);
            using (IDataReader reader = db.ExecuteReader(query))
            {
                List<Keyword> list = new List<Keyword>();
                while (reader.Read())
                {
                    Keyword key = new Keyword();
                    object v = null;
                    v = reader["Value"];
                    key.Text = v == null || v.GetType() == typeof(DBNull) ? "" : v.ToString();
                    v = reader["Lcid"];
                    // The unboxing cast requires the INT column to come back as a boxed int.
                    key.LCID = v == null || v.GetType() == typeof(DBNull) ? 0 : (int)v;
                    v = reader["isSafe"];
                    key.Keywordtype = v == null || v.GetType() == typeof(DBNull) ? KeywordType.All : (KeywordType)v;
                    v = reader["useLike"];
                    key.UseLike = v != null && v.GetType() != typeof(DBNull) ? (bool)v : false;
                    v = reader["useLcid"];
                    key.UseLcid = v != null && v.GetType() != typeof(DBNull) ? (bool)v : false;
                    v = reader["TargetName"];
                    key.Targetname = v == null || v.GetType() == typeof(DBNull) ? "" : v.ToString();
                    // Soundex is computed with the current culture's LCID, not with the keyword's
                    // own LCID.
                    key.Soundex = SoundexCreator.ToSoundex(key.Text, System.Globalization.CultureInfo.CurrentCulture.LCID);
                    // CorrectedText is the upper-cased text with every match of
                    // Statics.SoundexReplacement removed.
                    key.CorrectedText = System.Text.RegularExpressions.Regex.Replace(key.Text.ToUpper(),valreza.AF.Common.Static.Statics.SoundexReplacement, "");
                    list.Add(key);
                }
                return list;
            }
        }
        /// <summary>
        /// Inserts immediately, bypassing any cached KeywordTable for the same name, which will not
        /// contain the row until it is reloaded. KeywordId is left to the identity column, and the
        /// booleans are written unquoted as bool.ToString().
        /// </summary>
        public void AddNewKeyword(Keyword keyword, string tableName)
        {
            string query = "insert into " + tableName 
                + " (Value,Lcid,isSafe,useLike,useLcid,TargetName) values ('" 
                + KeywordTable.EscapeSql(keyword.Text) 
                + "','" 
                + keyword.LCID.ToString() 
                + "','" 
                + ((int)keyword.Keywordtype).ToString() 
                + "'," 
                + keyword.UseLike.ToString() 
                + "," 
                + keyword.UseLcid.ToString() 
                + ",'" 
                + KeywordTable.EscapeSql(keyword.Targetname)
                + "')";
            db.ExecuteNonQuery(query);
        }
        #endregion
        #region IDisposable Members
        /// <summary>
        /// Releases the database, clears every list and disposes each cached KeywordTable, so
        /// uncommitted changes are lost. KeywordDBManagerFactory.ReloadManager relies on this
        /// before it opens a fresh manager.
        /// </summary>
        public void Dispose()
        {
            if(db!=null)
                db.Dispose();
            if (updates != null) updates.Clear();
            if (deletes != null) deletes.Clear();
            if (inserts != null) inserts.Clear();
            if (tableNames != null) tableNames.Clear();
            databaseFile = null;
            if (dbManagerTables != null)
            {
                foreach (DBManagerWithTable db in dbManagerTables)
                    db.Table.Dispose();
                dbManagerTables.Clear();
            }
        }
        #endregion
    }
}
