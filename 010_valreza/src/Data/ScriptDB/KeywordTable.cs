using System;
using System.Data;
using System.Collections.Generic;
using valreza.Recognition;
using valreza.AF.Common;
using valreza.AF.Common.Fuzzy;
using valreza.AF.Common.Static;
using valreza.AF.Common.Extensions;
using System.Linq;

namespace valreza.Data.ScriptDB
{
    /// <summary>
    /// This DataTable object has been created with the functionality to fill a 
    /// Keyword table, and the possibility to record all changes.
	/// It overrides the datatablenewrow event, to set standards as well
    /// </summary>
    public class KeywordTable : DataTable
    {
        #region Ctors
        /// <summary>
        /// Records inserts, changes and deletes in lists so that UpdateTable can replay them as SQL
        /// statements.
        /// </summary>
        public KeywordTable()
        {
            this.TableNewRow += new DataTableNewRowEventHandler(KeywordTable_TableNewRow);
            this.RowDeleting += new DataRowChangeEventHandler(KeywordTable_RowDeleting);
        }
        void KeywordTable_RowDeleting(object sender, DataRowChangeEventArgs e)
        {
        }
        void KeywordTable_TableNewRow(object sender, DataTableNewRowEventArgs e)
        {
        }
        #endregion
        #region Update Counter
        #region Variables
        private string text = "";
        private string targetname = "";
        private bool initializing = false;

        public bool Initializing
        {
            get { return initializing; }
            set { initializing = value; }
        }
        private int lcid = 0;
        private int useLike = 0;
        private int useLcid = 0;
        private int isSafe=0;
        private int id = 0;

        /// <summary>
        /// Doubles single quotes so the value can be placed inside a quoted SQL literal.
        /// </summary>
        internal static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Fills up all private variable in order to save them into the database
        /// </summary>
        /// <param name="row">The Row with the correct data</param>
        private Keyword FillVariables(DataRow row)
        {
            Keyword key = new Keyword();
            if (row.RowState != DataRowState.Deleted && row.RowState!=DataRowState.Detached)
            {
                // ReSharper disable EmptyGeneralCatchClause
                try { id = row["KeywordId"] != null && row["KeywordId"].GetType() != typeof(DBNull) ? (int)row["KeywordId"] : 0; }
                catch { id = -1; }
                // ReSharper restore EmptyGeneralCatchClause
                text = row["Value"] != null && row["Value"].GetType() != typeof(DBNull) ? row["Value"].ToString() : "";
                // A null Lcid defaults to 1031, the same value OnTableNewRow gives new rows.
                lcid = row["Lcid"] != null && row["Lcid"].GetType() != typeof(DBNull) ? (int)row["Lcid"] : (int)1031;
                isSafe = row["isSafe"] != null && row["isSafe"].GetType() != typeof(DBNull) ? (int)row["isSafe"] : (int)KeywordType.All;
                bool l = false;
                useLike = 0;
                l = row["useLike"] != null && row["useLike"].GetType() != typeof(DBNull) ? (bool)row["useLike"] : false;
                if (l)
                {
                    useLike = 1;
                    key.UseLike = l;
                }
                else { key.UseLike = l; }
                useLcid = 0;
                l = false;
                l = row["useLcid"] != null && row["useLcid"].GetType() != typeof(DBNull) ? (bool)row["useLcid"] : false;
                if (l) useLcid = 1;
                key.UseLcid = l;
                targetname = row["TargetName"] != null && row["TargetName"].GetType() != typeof(DBNull) ? row["TargetName"].ToString() : "";
                key.Targetname = targetname;
                key.LCID = lcid;
                key.Keywordtype = (KeywordType)isSafe;
                key.Text = text;    
            }
            return key;
        }


        /// <summary>
        /// Rows are matched on every value column because KeywordId is not kept, so a delete also
        /// removes identical duplicates.
        /// </summary>
        private string BuildDeleteQuery(Keyword keyword)
        {
            if (keyword.UseLcid)
                useLcid = 1;
            else useLcid = 0;
            if (keyword.UseLike)
                useLike = 1;
            else useLike = 0;
            return "Delete from " + this.TableName
                + " where Value='" + EscapeSql(keyword.Text)
                + "' AND Lcid='" + keyword.LCID.ToString()
                + "' AND isSafe=" + ((int)keyword.Keywordtype).ToString()
                + " AND useLike=" + useLike.ToString()
                + " AND useLcid=" + useLcid.ToString()
                + " AND TargetName='" + EscapeSql(keyword.Targetname.ToString()) + "'";
        }

        /// <summary>
        /// Applies all updates, deletes and inserts from the local naked Rows to the database itself!
        /// </summary>
        /// <param name="db"></param>
        public void UpdateTable(Database db)
        {
            string query = "";
            foreach (DataRow row in updates)
            {
                FillVariables(row);
                query = "update " + this.TableName
                   + " Set Value='" + EscapeSql(text) + "',Lcid='" + lcid.ToString()
                   + "',isSafe=" + isSafe.ToString()
                   + ",useLike=" + useLike.ToString()
                   + ",useLcid=" + useLcid.ToString() +
                   ",TargetName='" + EscapeSql(targetname.ToString()) + "'" +
                   "where KeywordId = '" + id.ToString() + "'";
                db.ExecuteNonQuery(query);
            }
            foreach (Keyword rowstate in deletedRows)
            {
                query = BuildDeleteQuery(rowstate);
                db.ExecuteNonQuery(query);
            }
            foreach (DataRow row in inserts)
            {
                // Rows removed after being recorded as inserts are skipped.
                if (row.RowState == DataRowState.Detached || row.RowState == DataRowState.Deleted)
                    continue;
                FillVariables(row);
                query = "insert into " + this.TableName
                + " (Value,Lcid,isSafe,useLike,useLcid,TargetName) values ('" +
                EscapeSql(text) + "','" + lcid.ToString() + "','" + isSafe.ToString() + "'," + useLike.ToString() + "," +
                useLcid.ToString() + ",'" + EscapeSql(targetname) + "')";
                db.ExecuteNonQuery(query);
            }
            inserts.Clear();
            deletes.Clear();
            updates.Clear();
            deletedRows.Clear();
        }
        #endregion
        #endregion
        #region Updates

        /// <summary>
        /// Holds the values captured at delete time, since the row's current values can no longer
        /// be read once it is deleted.
        /// </summary>
        private List<Keyword> deletedRows = new List<Keyword>();
        private List<Keyword> toDelete = new List<Keyword>();
        private List<DataRow> deletes = new List<DataRow>();
        /// <summary>
        /// Contains a list of rows that have been updated
        /// </summary>
        private List<DataRow> updates = new List<DataRow>();
        /// <summary>
        /// Contains a list of rows that have been inserted
        /// </summary>
        private List<DataRow> inserts = new List<DataRow>();

        /// <summary>
        /// Make sure the changes are added to the proper lists.
        /// </summary>
        /// <param name="row">The row to update in the lists</param>
        private void AddUpdate(DataRow row)
        {
            
            if(!updates.Contains(row))
                updates.Add(row);
        }
        private void AddDelete(DataRow row)
        {
            if (!deletes.Contains(row))
            {
                deletes.Add(row);
                try
                {
                    // FillVariables is called while the row is still readable, because
                    // OnRowDeleting runs before the state changes.
                    deletedRows.Add(FillVariables(row));
                }
                catch
                {
                }
            }
        }
        private void AddInsert(DataRow row)
        {
            if(!inserts.Contains(row))
                inserts.Add(row);
        }
        #endregion
        #region EventTriggers
		/// <summary>
		/// Changes are ignored while loading. New and deleted rows are not recorded as updates,
		/// because their inserts and deletes already carry their values.
		/// </summary>
		protected override void OnRowChanged(System.Data.DataRowChangeEventArgs e)
		{
			if (!Initializing)
			{
				//Determine the specific action that has been done.
				DataRow row = e.Row;
				//Only update rows that were not added newly
				if (!inserts.Contains(row) && !deletes.Contains(row))
					AddUpdate(row);
			}
			base.OnRowChanged(e);
		}

        /// <summary>
        /// Deleting a row that was never saved only drops its pending insert; no delete statement
        /// is produced.
        /// </summary>
        protected override void OnRowDeleting(System.Data.DataRowChangeEventArgs e)
        {
            DataRow row = e.Row;
            
            if(updates.Contains(row))    
                updates.Remove(row);
            if(inserts.Contains(row))
                inserts.Remove(row);
            else
                AddDelete(row);
            base.OnRowDeleting(e);
        }

        /// <summary>
        /// Removes inserts whose rows were never added to the table, for example rows created by
        /// NewRow and then discarded.
        /// </summary>
        public void ClearCorruptRows()
        {
            List<DataRow> RemoveOfList = new List<DataRow>();
            foreach (DataRow r in inserts)
            {
                if (r.RowState == DataRowState.Detached)
                    RemoveOfList.Add(r);
            }
            foreach (DataRow r in RemoveOfList)
            {
                inserts.Remove(r);
            }
        }
		
		// Also, if a new row is created, also make sure the UseLike and UseLcid and isSafe values are filled with defaults.
        protected override void OnTableNewRow(DataTableNewRowEventArgs e)
        {
            DataRow row = e.Row;
			e.Row["Lcid"] = 1031; //German
			e.Row["isSafe"] = 1; //Is safe word
			e.Row["UseLike"] = false;
			e.Row["UseLcid"] = false;
			AddInsert(row);
            base.OnTableNewRow(e);
        }
        #endregion
    }
}
