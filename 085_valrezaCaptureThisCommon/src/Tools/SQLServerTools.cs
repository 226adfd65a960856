/*
 * Backs up and restores a SQL Server database with BACKUP DATABASE and RESTORE DATABASE
 * statements. The string overloads build a connection from the stored connection string with the
 * initial catalog switched to master, and they default the database to the catalog originally
 * named there. They then pass that connection to the SqlConnection overloads, which open it only
 * if it is closed and close it again only in that case. A restore first puts the database into
 * single-user mode and afterwards always tries to set it back to multi-user.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;

namespace valreza.CaptureThis.Common.Tools
{
    public class SQLServerTools
    {
        private readonly string _connectionString;

        public SQLServerTools(string connectionString)
        {
            // Whitespace-only text is rejected the same way as null.
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                throw new ArgumentNullException("connectionString");
            }

            this._connectionString = connectionString;
        }

        /// <summary>
        /// Database names cannot be passed as parameters, so they are inlined as bracketed
        /// identifiers with every closing bracket doubled, so that a]b becomes [a]]b] and cannot
        /// end the identifier early.
        /// </summary>
        private static string QuoteName(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }

        public void RestoreBackup(SqlConnection con, string database, string filepath)
        {
            if (con == null)
                throw new ArgumentNullException("con");
            if ( string.IsNullOrWhiteSpace(database))
            {
                throw new ArgumentNullException("database");
            }
            if (string.IsNullOrWhiteSpace(filepath))
            {
                throw new ArgumentNullException("filepath");
            }

            if (!File.Exists(filepath))
                throw new FileNotFoundException(filepath);

            bool conWasOpen = false;
            if (con.State == ConnectionState.Closed)
            {
                // Open Connection now
                con.Open();
                // Set only when this method opened the connection, which is then closed at the
                // end.
                conWasOpen = true;
            }
            try
            {
                // Set the database to single user only
                using (SqlCommand sql = new SqlCommand("ALTER DATABASE " + QuoteName(database) + " SET SINGLE_USER WITH ROLLBACK IMMEDIATE ", con))
                {
                    sql.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                // A failure to switch to single-user mode is only written to the console, and the
                // restore is still attempted.
                Console.WriteLine(e);
            }

            bool restored = false;
            try
            {
                // The file path goes in as a parameter, and WITH REPLACE lets the restore
                // overwrite an existing database of that name.
                using (SqlCommand sql = new SqlCommand("USE MASTER RESTORE DATABASE " + QuoteName(database) + " FROM DISK=@filepath WITH REPLACE", con))
                {
                    sql.Parameters.AddWithValue("@filepath", filepath);
                    sql.CommandTimeout = 300; // 5 minutes
                    sql.ExecuteNonQuery();
                    restored = true;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
            finally
            {
                //we want to be sure to set multiuser back
                try
                {
                    using (SqlCommand sql = new SqlCommand("ALTER DATABASE " + QuoteName(database) + " SET MULTI_USER", con))
                    {
                        // Runs after success and failure alike; after a failed restore its own
                        // error is only logged so the restore exception propagates.
                        sql.ExecuteNonQuery();
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    if (restored)
                        throw;
                }
                finally
                {
                    // Closing sits in the inner finally, so the connection is closed even when the
                    // multi-user error is rethrown.
                    if (conWasOpen)
                    {
                        con.Close();
                    }
                }
            }
        }

        public void CreateBackup(SqlConnection con, string database, string filepath)
        {
            if (con == null)
                throw new ArgumentNullException("con");
            if (string.IsNullOrWhiteSpace(database))
            {
                throw new ArgumentNullException("database");
            }
            if (string.IsNullOrWhiteSpace(filepath))
            {
                throw new ArgumentNullException("filepath");
            }

            bool conWasOpen = false;
            if (con.State == ConnectionState.Closed)
            {
                // Open Connection now
                con.Open();
                conWasOpen = true;
            }

            // The parent folder of filepath is created if missing. When filepath names an existing
            // directory, the backup goes inside it as database name plus .bak, so D:\Backups with
            // database Sales gives D:\Backups\Sales.bak.
            string diskpath = Path.GetDirectoryName(filepath);
            if (!Directory.Exists(diskpath))
            {
                Directory.CreateDirectory(diskpath); //created when not there! Content a-ok!
            }

            if (filepath.IsDirectory())
            {
                filepath = Path.Combine(filepath, database + ".bak");                
            }

            using (SqlCommand sql = new SqlCommand("USE master BACKUP DATABASE " + QuoteName(database) + " TO DISK=@filepath", con))
            {
                sql.Parameters.AddWithValue("@filepath", filepath);
                sql.ExecuteNonQuery();
            }

            if (conWasOpen)
            {
                con.Close();
            }
        }

        public void CreateBackup(string filepath, string database = null)
        {
            if ( string.IsNullOrWhiteSpace(filepath))
            {
                throw new ArgumentNullException("filepath");
            }

            SqlConnectionStringBuilder connectionStringBuilder = new SqlConnectionStringBuilder(_connectionString);
            if (string.IsNullOrWhiteSpace(database))
            {                
                // An empty database argument falls back to the catalog from the connection string,
                // read before it is replaced by master.
                database = connectionStringBuilder.InitialCatalog;
            }
            connectionStringBuilder.InitialCatalog = "master";

            using (SqlConnection con = new SqlConnection(connectionStringBuilder.ConnectionString))
            {
                // Executes on Database -> MASTER
                this.CreateBackup(con, database, filepath);   
            }
        }

        public void RestoreBackup(string filepath, string database = null)
        {
            if (string.IsNullOrWhiteSpace(filepath))
            {
                throw new ArgumentNullException("filepath");
            }

            SqlConnectionStringBuilder connectionStringBuilder = new SqlConnectionStringBuilder(_connectionString);
            if (string.IsNullOrWhiteSpace(database))
            {
                database = connectionStringBuilder.InitialCatalog;
            }
            // The connection works in master, so it does not itself hold the target database in
            // use while the restore runs.
            connectionStringBuilder.InitialCatalog = "master";

            using (SqlConnection con = new SqlConnection(connectionStringBuilder.ConnectionString))
            {
                // Executes on Database -> MASTER
                this.RestoreBackup(con, database, filepath);
            }
        }
    }
}
