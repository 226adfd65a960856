/*
 * Stores and reads recognition settings in relational tables through static ADO.NET helpers that
 * all follow one pattern: build SQL, pass it through Database.AdjustSqlCommandForOracle, log it,
 * bind named parameters and run it with a retry wrapper on the caller's connection. The methods
 * cover five areas: links between fields and value lists, learned field rows keyed by identifier,
 * per-field fixed values and page restrictions, per-field addition patterns, and deletion of
 * line-item schema rows. GetPageRestrictionForField reads a field's type and stored page text,
 * then GetTestPages turns them into the ordered page numbers to test, calling GetPagesToTest to
 * parse the text. CopyAllData chooses a copy routine from the target connection's type and copies
 * each table listed by the source.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.OracleClient;
using valreza.Data;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Recognition;
using System.Linq;
using System.Text.RegularExpressions;
namespace valreza.Recognition.Learning
{
    public static partial class LearningDBAdapter
    {
        #region Field-List
        /// <summary>
        /// Looks up the value-list file name through a subquery from the field's link row to
        /// cado_ValueLists; returns null when the field has no link or the Filename column is NULL.
        /// </summary>
        public static string GetAssignedListName(int fieldId, IDbConnection connection)
        {
            string retValue = null;
            string cmd = Database.AdjustSqlCommandForOracle("SELECT Filename FROM cado_ValueLists WHERE Id IN (SELECT ListId FROM cado_FieldValueLists WHERE FieldId=@fieldId);", connection);
            using (IDbCommand dbCommand = Statics.GetCommand(cmd, connection))
            {
                DbParameter id = Database.GetDbParameter("fieldId", fieldId, connection);
                dbCommand.Parameters.Add(id);
                object result = dbCommand.ExecuteScalarWithRetry();
                // ExecuteScalar yields the first column of the first row, so only one list name
                // comes back even if several links match; a non-string value also gives null
                // because of the as cast.
                if (result != null && (result != DBNull.Value))
                    retValue = result as string;
            }
            return retValue;
        }
        /// <summary>
        /// Resolves both names to ids and delegates; note the argument order (field first, list
        /// second), which differs from the name-based AddFieldListRelation and
        /// RemoveFieldListRelation overloads (file first).
        /// </summary>
        public static bool FieldListRelationExists(string fieldName, string filename, IDbConnection connection)
        {
            int fieldId = GetFieldId(fieldName, connection);
            int listId = GetValueListId(filename, connection);
            return FieldListRelationExists(fieldId, listId, connection);
        }

        /// <summary>
        /// Returns true when at least one cado_FieldValueLists row joins this field and list.
        /// </summary>
        public static bool FieldListRelationExists(int fieldId, int listId, IDbConnection connection)
        {
            // Ids of zero or below, which the name lookups may yield for unknown names, skip the
            // query and give false.
            if (fieldId > 0 && listId > 0)
            {
                string cmd = Database.AdjustSqlCommandForOracle("SELECT COUNT(*) FROM cado_FieldValueLists WHERE FieldId=@fieldId AND ListId=@listId;", connection);
                WriteToLog(cmd);
                using (IDbCommand dbCommand = Statics.GetCommand(cmd, connection))
                {
                    DbParameter id = Database.GetDbParameter("fieldId", fieldId, connection);
                    dbCommand.Parameters.Add(id);
                    id = Database.GetDbParameter("listId", listId, connection);
                    dbCommand.Parameters.Add(id);
                    // Convert.ToInt32 turns the provider's COUNT result, whose numeric type varies
                    // by database, into an int.
                    int c = Convert.ToInt32(dbCommand.ExecuteScalarWithRetry());
                    if (c > 0) return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks whether any field at all is linked to the list; a listId of zero or below returns
        /// false without querying.
        /// </summary>
        public static bool FieldListRelationExists(int listId, IDbConnection connection)
        {
            if (listId > 0)
            {
                string cmd = Database.AdjustSqlCommandForOracle("SELECT COUNT(*) FROM cado_FieldValueLists WHERE ListId=@listId;", connection);
                WriteToLog(cmd);
                using (IDbCommand dbCommand = Statics.GetCommand(cmd, connection))
                {
                    DbParameter id = Database.GetDbParameter("listId", listId, connection);
                    dbCommand.Parameters.Add(id);
                    int c = Convert.ToInt32(dbCommand.ExecuteScalarWithRetry());
                    if (c > 0) return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Takes the file name first and the field name second, the reverse of
        /// FieldListRelationExists(string, string).
        /// </summary>
        public static void AddFieldListRelation(string filename, string fieldname, IDbConnection connection)
        {
            int fieldId = GetFieldId(fieldname, connection);
            int listId = GetValueListId(filename, connection);
            AddFieldListRelation(listId, fieldId, connection);
        }

        /// <summary>
        /// Parameter order here is list then field, while FieldListRelationExists takes field then
        /// list; the call below swaps them accordingly.
        /// </summary>
        public static void AddFieldListRelation(int listId, int fieldId, IDbConnection connection)
        {
            // Nothing happens when either id is not positive or the exact link already exists, so
            // repeated calls do not rewrite the row.
            if (fieldId > 0 && listId > 0 && !FieldListRelationExists(fieldId, listId, connection))
            {
                // Every earlier link of this field is removed before the insert, so a field ends
                // up linked to a single list; for example, linking field 7 to list 3 after it was
                // linked to list 2 leaves only the row (7, 3).
                string cmd = Database.AdjustSqlCommandForOracle("DELETE FROM cado_FieldValueLists WHERE FieldId=@fieldId;", connection);
                WriteToLog(cmd);
                using (IDbCommand dbCommand = Statics.GetCommand(cmd, connection))
                {
                    DbParameter id = Database.GetDbParameter("fieldId", fieldId, connection);
                    dbCommand.Parameters.Add(id);
                    dbCommand.ExecuteNonQueryWithRetry();
                }

                // Runs as a separate command after the delete; if it fails, the field is left with
                // no list link.
                cmd = Database.AdjustSqlCommandForOracle("INSERT INTO cado_FieldValueLists (FieldId, ListId) VALUES(@fieldId,@listId);", connection);
                WriteToLog(cmd);
                using (IDbCommand dbCommand = Statics.GetCommand(cmd, connection))
                {
                    DbParameter id = Database.GetDbParameter("fieldId", fieldId, connection);
                    dbCommand.Parameters.Add(id);
                    id = Database.GetDbParameter("listId", listId, connection);
                    dbCommand.Parameters.Add(id);
                    dbCommand.ExecuteNonQueryWithRetry();
                }
            }
        }

        /// <summary>
        /// Returns the list id linked to the field, or -1 when there is none or the column is NULL;
        /// with several rows only the first returned is used.
        /// </summary>
        public static int GetAssignedListId(int fieldId, IDbConnection connection)
        {
            int retValue = -1;
            string cmd = Database.AdjustSqlCommandForOracle("SELECT ListId FROM cado_FieldValueLists WHERE FieldId=@fieldid;", connection);
            WriteToLog(cmd);
            using (IDbCommand dbCommand = Statics.GetCommand(cmd, connection))
            {
                DbParameter did = Database.GetDbParameter("fieldid", fieldId, connection);
                dbCommand.Parameters.Add(did);
                object result = dbCommand.ExecuteScalarWithRetry();
                if (result != null && (result != DBNull.Value))
                    retValue = Convert.ToInt32(result);
            }
            return retValue;
        }

        /// <summary>
        /// Resolves names to ids (file first, field second) and removes only that one link.
        /// </summary>
        public static void RemoveFieldListRelation(string filename, string fieldname, IDbConnection connection)
        {
            int fieldId = GetFieldId(fieldname, connection);
            int listId = GetValueListId(filename, connection);
            RemoveFieldListRelation(fieldId, listId, connection);
        }

        /// <summary>
        /// Deletes the single field-list pair; ids of zero or below make it a no-op.
        /// </summary>
        public static void RemoveFieldListRelation(int fieldId, int listId, IDbConnection connection)
        {
            if (fieldId > 0 && listId > 0)
            {
                string cmd = Database.AdjustSqlCommandForOracle("DELETE FROM cado_FieldValueLists WHERE FieldId=@fieldId AND ListId=@listId;", connection);
                WriteToLog(cmd);
                using (IDbCommand dbCommand = Statics.GetCommand(cmd, connection))
                {
                    DbParameter id = Database.GetDbParameter("fieldId", fieldId, connection);
                    dbCommand.Parameters.Add(id);
                    id = Database.GetDbParameter("listId", listId, connection);
                    dbCommand.Parameters.Add(id);
                    dbCommand.ExecuteNonQueryWithRetry();
                }
            }
        }

        /// <summary>
        /// Removes every link pointing at the named list, leaving the list row itself in place.
        /// </summary>
        public static void RemoveFieldListRelations(string filename, IDbConnection connection)
        {
            int listId = GetValueListId(filename, connection);
            RemoveFieldListRelations(listId, connection);
        }

        /// <summary>
        /// A listId of zero or below, as from an unknown file name, skips the delete.
        /// </summary>
        public static void RemoveFieldListRelations(int listId, IDbConnection connection)
        {
            if (listId > 0)
            {
                string cmd = Database.AdjustSqlCommandForOracle("DELETE FROM cado_FieldValueLists WHERE ListId=@listId;", connection);
                WriteToLog(cmd);
                using (IDbCommand dbCommand = Statics.GetCommand(cmd, connection))
                {
                    DbParameter id = Database.GetDbParameter("listId", listId, connection);
                    dbCommand.Parameters.Add(id);
                    dbCommand.ExecuteNonQueryWithRetry();
                }
            }
        }

        /// <summary>
        /// Clears all list links of a field; a fieldId of zero or below does nothing.
        /// </summary>
        public static void RemoveFieldListRelationsByFieldId(int fieldId, IDbConnection connection)
        {
            if (fieldId > 0)
            {
                string cmd = Database.AdjustSqlCommandForOracle("DELETE FROM cado_FieldValueLists WHERE FieldId=@fieldId;", connection);
                WriteToLog(cmd);
                using (IDbCommand dbCommand = Statics.GetCommand(cmd, connection))
                {
                    DbParameter id = Database.GetDbParameter("fieldId", fieldId, connection);
                    dbCommand.Parameters.Add(id);
                    dbCommand.ExecuteNonQueryWithRetry();
                }
            }
        }
        #endregion

        #region ValueList
        /// <summary>
        /// Deletes the list's link rows before the list row, so no cado_FieldValueLists row is left
        /// pointing at a removed list.
        /// </summary>
        public static void RemoveValueList(string filename, IDbConnection connection)
        {
            int listId = GetValueListId(filename, connection);
            // If the file name is unknown, the link delete is skipped by its own id check, but the
            // delete below still runs with that id.
            RemoveFieldListRelations(listId, connection);
            string cmd = Database.AdjustSqlCommandForOracle("DELETE FROM cado_ValueLists WHERE Id=@listId;", connection);
            WriteToLog(cmd);
            using (IDbCommand dbCommand = Statics.GetCommand(cmd, connection))
            {
                DbParameter id = Database.GetDbParameter("listId", listId, connection);
                dbCommand.Parameters.Add(id);
                dbCommand.ExecuteNonQueryWithRetry();
            }
        }
        #endregion

        #region Learning Data
        /// <summary>
        /// Returns each distinct Identifier from cado_Fieldtable in the order the reader returns
        /// them.
        /// </summary>
        public static List<string> LoadIdentifiers(IDbConnection connection)
        {
            List<string> retValue = new List<string>();
            string cmd = Database.AdjustSqlCommandForOracle("SELECT DISTINCT Identifier FROM cado_Fieldtable;", connection);
            WriteToLog(cmd);
            using (IDbCommand dbCommand = Statics.GetCommand(cmd, connection))
            {
                using (IDataReader reader = dbCommand.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        // The as cast stores null for a NULL identifier, unlike GetAllIdentifiers,
                        // which stores an empty string via ToString.
                        retValue.Add(reader["Identifier"] as string);
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// Writes one column of a learned field row by Id; a null value is stored as database NULL.
        /// </summary>
        public static void UpdateLearningField(int id, string columnName, object value, IDbConnection connection)
        {
            // columnName is placed into the SQL text rather than bound, so it must be a literal
            // column name of cado_Fieldtable; only the value and Id are parameters.
            string cmd = Database.AdjustSqlCommandForOracle("UPDATE cado_Fieldtable SET " + columnName + "=@value WHERE Id=@Id;", connection);
            WriteToLog(cmd);
            using (IDbCommand dbCommand = Statics.GetCommand(cmd, connection))
            {
                DbParameter did = Database.GetDbParameter("Id", id, connection);
                dbCommand.Parameters.Add(did);
                did = Database.GetDbParameter("value", value == null ? Convert.DBNull : value, connection);
                dbCommand.Parameters.Add(did);
                dbCommand.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Removes one learned field row by its Id; a missing Id affects no rows and raises nothing
        /// here.
        /// </summary>
        public static void DeleteLearningField(int id, IDbConnection connection)
        {
            string cmd = Database.AdjustSqlCommandForOracle("DELETE FROM cado_Fieldtable WHERE Id=@Id;", connection);
            WriteToLog(cmd);
            using (IDbCommand dbCommand = Statics.GetCommand(cmd, connection))
            {
                DbParameter did = Database.GetDbParameter("Id", id, connection);
                dbCommand.Parameters.Add(did);
                dbCommand.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Same query as LoadIdentifiers, but each value goes through ToString, so a NULL
        /// identifier becomes an empty string instead of null.
        /// </summary>
        public static List<string> GetAllIdentifiers(IDbConnection connection)
        {
            List<string> retValue = new List<string>();
            string cmd = Database.AdjustSqlCommandForOracle("SELECT DISTINCT Identifier FROM cado_Fieldtable;", connection);
            WriteToLog(cmd);
            using (IDbCommand dbCommand = Statics.GetCommand(cmd, connection))
            {
                using (IDataReader reader = dbCommand.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        retValue.Add(reader["Identifier"].ToString());
                    }
                }
            }
            return retValue;
        }
        #endregion

        #region Fix Field

        /// <summary>
        /// Returns the field's FixedValue as text, or null when the field is unknown or the column
        /// is NULL.
        /// </summary>
        public static string GetFixedValue(string fieldname, IDbConnection connection)
        {
            string retValue = null;
            string cmd = Database.AdjustSqlCommandForOracle("SELECT FixedValue FROM cado_Fields WHERE Fieldname=@name;", connection);
            WriteToLog(cmd);
            using (IDbCommand dbCommand = Statics.GetCommand(cmd, connection))
            {
                DbParameter name = Database.GetDbParameter("name", fieldname, connection);
                dbCommand.Parameters.Add(name);
                object result = dbCommand.ExecuteScalarWithRetry();
                if (result != null && (result != DBNull.Value))
                {
                    retValue = result.ToString();
                }
            }
            return retValue;
        }

        /// <summary>
        /// True only when the field name resolves to a positive id and cado_Fieldtable has at least
        /// one row for that field and identifier.
        /// </summary>
        public static bool LearningFieldRelationExists(string fieldname, string identifier, IDbConnection connection)
        {
            int id = GetFieldId(fieldname, connection);
            if (id > 0)
            {
                string cmd = Database.AdjustSqlCommandForOracle("SELECT COUNT(Id) FROM cado_Fieldtable WHERE FieldId=@fieldid AND Identifier=@ident;", connection);
                WriteToLog(cmd);
                using (IDbCommand dbCommand = Statics.GetCommand(cmd, connection))
                {
                    DbParameter fid = Database.GetDbParameter("fieldid", id, connection);
                    dbCommand.Parameters.Add(fid);
                    fid = Database.GetDbParameter("ident", identifier, connection);
                    dbCommand.Parameters.Add(fid);
                    int c = Convert.ToInt32(dbCommand.ExecuteScalarWithRetry());
                    if (c > 0) return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Stores the page-restriction text in the field's Pages column; an empty or null res
        /// writes NULL, which clears the restriction, and an empty fieldname does nothing.
        /// </summary>
        public static void AddPageRestrictionForFields(string fieldname, string res, IDbConnection connection)
        {
            if (!string.IsNullOrEmpty(fieldname))
            {
                string cmd = Database.AdjustSqlCommandForOracle("UPDATE cado_Fields SET Pages=@pages WHERE Fieldname=@name;", connection);
                WriteToLog(cmd);
                using (IDbCommand dbCommand = Statics.GetCommand(cmd, connection))
                {
                    // The text is stored unparsed; it is only checked for format later by
                    // GetPagesToTest when pages are read.
                    DbParameter pages = Database.GetDbParameter("pages", string.IsNullOrEmpty(res) ? Convert.DBNull : res, connection);
                    dbCommand.Parameters.Add(pages);
                    pages = Database.GetDbParameter("name", fieldname, connection);
                    dbCommand.Parameters.Add(pages);
                    dbCommand.ExecuteNonQueryWithRetry();
                }
            }
        }

        /// <summary>
        /// Returns null for an empty fieldname; otherwise the field type and stored Pages text feed
        /// GetTestPages, and a missing or NULL Pages value passes as an empty string.
        /// </summary>
        public static List<int> GetPageRestrictionForField(string fieldname, int pageCount, int learnedPage, IDbConnection connection)
        {
            if (!string.IsNullOrEmpty(fieldname))
            {
                string result = "";
                // Read before the Pages query because header fields ignore any stored restriction
                // in GetTestPages.
                FieldType ftype = GetFieldType(fieldname, connection);
                string cmd = Database.AdjustSqlCommandForOracle("SELECT Pages FROM cado_Fields WHERE Fieldname=@name;", connection);
                WriteToLog(cmd);
                using (IDbCommand dbCommand = Statics.GetCommand(cmd, connection))
                {
                    DbParameter pages = Database.GetDbParameter("name", fieldname, connection);
                    dbCommand.Parameters.Add(pages);
                    object res = dbCommand.ExecuteScalarWithRetry();
                    if (res != null && (res != DBNull.Value))
                    {
                        result = res.ToString();
                    }
                }
                // Any ArgumentException from parsing a malformed stored restriction surfaces here
                // to the caller.
                return GetTestPages(ftype, pageCount, learnedPage, result);
            }
            else
                return null;
        }

        /// <summary>
        /// Decides which pages a field is searched on: all pages for header fields or when no page
        /// was learned, else the parsed restriction, else the learned page.
        /// </summary>
        private static List<int> GetTestPages(FieldType fieldType, int pageCount, int learnedPage, string restrictPages)
        {
            List<int> res = new List<int>();
            // For example, pageCount 3 with learnedPage 0 gives [1, 2, 3]; a pageCount of zero or
            // below gives an empty list.
            if (fieldType == FieldType.Header || learnedPage <= 0)
            {
                for (int i = 1; i <= pageCount; i++)
                {
                    res.Add(i);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(restrictPages))
                {
                    // Parsed pages beyond the document are dropped and the rest sorted ascending;
                    // duplicates from overlapping parts such as "3,1-3" stay, giving [1, 2, 3, 3].
                    var x = GetPagesToTest(restrictPages, pageCount).Where(v => v <= pageCount).OrderBy(v => v);
                    res = x.ToList();
                }
                else
                {
                    // A learned page past the end of a shorter document falls back to page 1; for
                    // example, learnedPage 5 with pageCount 3 gives [1].
                    if (learnedPage <= pageCount)
                        res.Add(learnedPage);
                    else
                        res.Add(1);
                }
            }
            return res;
        }

        /// <summary>
        /// Zahlen wie 1,3,5-10,17+).
        /// </summary>
        private static List<int> GetPagesToTest(string pageRestriction, int pageCount)
        {
            // Parses a comma-separated list of single pages, ranges a-b and a final open range n+
            // into page numbers in written order; for example, "1,3,5-7,9+" with pageCount 10
            // gives 1, 3, 5, 6, 7, 9, 10.
            List<int> retValue = new List<int>();
            // An empty string or a negative pageCount is rejected with the same format
            // ArgumentException used for malformed text.
            if (string.IsNullOrEmpty(pageRestriction) || (pageCount < 0))
                throw new ArgumentException("Die Seitenangaben haben das falsche Format");
            // pre marks where the current number starts, and range records that the last separator
            // was a dash, so the next number closes a range.
            int pre = 0;
            bool range = false;
            try
            {
                for (int i = 0; i < pageRestriction.Length; i++)
                {
                    if (pageRestriction[i] == ',')
                    {
                        // A comma at the very start or end is rejected; the text between pre and
                        // the comma is the number just ended.
                        if (i == 0 || i == (pageRestriction.Length - 1))
                            throw new ArgumentException("Die Seitenangaben haben das falsche Format");
                        int pageNumber = Convert.ToInt32(pageRestriction.Substring(pre, i - pre));
                        if (!range)
                            retValue.Add(pageNumber);
                        else
                        {
                            // The range start was already added when the dash was read, so filling
                            // continues from the last added value plus one; with "5-7," that adds
                            // 6 and 7. A descending range such as "7-5," adds nothing beyond 7.
                            int start = (retValue.Last() + 1);
                            for (int j = start; j <= pageNumber; j++)
                            {
                                retValue.Add(j);
                            }
                        }
                        pre = i + 1;
                        range = false;
                    }
                    else if (pageRestriction[i] == '-')
                    {
                        // The number before a dash is added now as the range start, and range is
                        // set so the following separator or the end of the string fills the rest.
                        if (i == 0 || i == (pageRestriction.Length - 1))
                            throw new ArgumentException("Die Seitenangaben haben das falsche Format");
                        retValue.Add(Convert.ToInt32(pageRestriction.Substring(pre, i - pre)));
                        pre = i + 1;
                        range = true;
                    }
                    else if (pageRestriction[i] == '+')
                    {
                        // A plus is only accepted as the final character; it adds its number and
                        // every page after it up to pageCount, then stops parsing.
                        if (i < pageRestriction.Length - 1)
                            throw new ArgumentException("Die Seitenangaben haben das falsche Format");
                        retValue.Add(Convert.ToInt32(pageRestriction.Substring(pre, i - pre)));
                        // With "9+" and pageCount 10 this adds 10; when the number already equals
                        // or exceeds pageCount, nothing more is added.
                        for (int j = (retValue.Last() + 1); j <= pageCount; j++)
                        {
                            retValue.Add(j);
                        }
                        break;
                    }
                    else if ((i + 1) == pageRestriction.Length)
                    {
                        // Reached on the last character when it is a digit, so the final number
                        // runs from pre through i inclusive, hence the + 1 in the length.
                        if (range)
                        {
                            int start = (retValue.Last() + 1);
                            int pnr = Convert.ToInt32(pageRestriction.Substring(pre, i - pre + 1));
                            // Only a range that ends the string is capped at pageCount; ranges
                            // closed by a comma are not capped here, and GetTestPages filters them
                            // afterwards.
                            pnr = pnr > pageCount ? pageCount : pnr;
                            for (int j = start; j <= pnr; j++)
                            {
                                retValue.Add(j);
                            }
                        }
                        else
                        {
                            retValue.Add(Convert.ToInt32(pageRestriction.Substring(pre, i - pre + 1)));
                        }
                    }
                }
            }
            catch (FormatException)
            {
                // Non-numeric pieces such as an empty number between separators raise
                // FormatException in Convert.ToInt32, which is reported as the same
                // ArgumentException as the other format errors.
                throw new ArgumentException("Die Seitenangaben haben das falsche Format");
            }
            return retValue;
        }
        #endregion

        #region Addition
        /// <summary>
        /// An empty fieldname throws; otherwise the name is resolved to an id and the id overload
        /// enforces its own checks.
        /// </summary>
        public static void AddAdditionToField(string fieldname, string addition, IDbConnection connection)
        {
            if (string.IsNullOrEmpty(fieldname))
                throw new ArgumentNullException("fieldname");
            int id = GetFieldId(fieldname, connection);
            AddAdditionToField(id, addition, connection);
        }

        /// <summary>
        /// Extends the field's stored Addition pattern with the new value as an anchored
        /// alternative, unless the stored pattern already matches it; the connection must be
        /// non-null and open, and fieldId must be positive.
        /// </summary>
        public static void AddAdditionToField(int fieldId, string addition, IDbConnection connection)
        {
            if (fieldId <= 0)
                throw new ArgumentNullException("fieldId");
            if (connection == null)
                throw new ArgumentNullException("connection");
            if (connection.State != ConnectionState.Open)
                throw new InvalidOperationException("The connection isn't open");

            string actual = null;
            string cmd = Database.AdjustSqlCommandForOracle("SELECT Addition FROM cado_Fields WHERE Id=@fieldid;", connection);
            WriteToLog(cmd);
            using (IDbCommand dbCommand = Statics.GetCommand(cmd, connection))
            {
                DbParameter fid = Database.GetDbParameter("fieldid", fieldId, connection);
                dbCommand.Parameters.Add(fid);
                object result = dbCommand.ExecuteScalarWithRetry();
                if (result != null && (result != DBNull.Value))
                {
                    actual = result.ToString();
                }
            }
            bool doUpdate = true;
            // The value is passed through CorrectRegex before being matched against the stored
            // pattern and embedded in it.
            addition = addition.CorrectRegex();
            // With no stored pattern, the value becomes "^value$"; for example, "ABC" is stored as
            // "^ABC$", and an empty value leaves an empty string that is written as NULL.
            if (string.IsNullOrEmpty(actual))
            {
                if (string.IsNullOrEmpty(addition))
                    actual = "";
                else
                    actual = "^" + addition + "$";
            }
            else
            {
                // The new value is the input text matched against the stored pattern, ignoring
                // case; with "^ABC$" stored, "abc" matches and nothing is written, while "XYZ"
                // makes the stored pattern "^ABC$|^XYZ$".
                if (!Regex.IsMatch(addition, actual, RegexOptions.IgnoreCase))
                {
                    actual = actual + "|^" + addition + "$";
                }
                else
                    doUpdate = false;
            }
            if (doUpdate)
            {
                // Any exception from the update is caught and discarded, so a failed write leaves
                // the old pattern and the caller gets no signal.
                try
                {
                    cmd = Database.AdjustSqlCommandForOracle("UPDATE cado_Fields SET Addition=@addition WHERE Id=@fieldid;", connection);
                    WriteToLog(cmd);
                    using (IDbCommand dbCommand = Statics.GetCommand(cmd, connection))
                    {
                        DbParameter fid = Database.GetDbParameter("fieldid", fieldId, connection);
                        dbCommand.Parameters.Add(fid);
                        fid = Database.GetDbParameter("addition", string.IsNullOrEmpty(actual) ? Convert.DBNull : actual, connection);
                        dbCommand.Parameters.Add(fid);
                        dbCommand.ExecuteNonQueryWithRetry();
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Resolves the field name to an id and returns that field's Addition pattern through the
        /// id overload, which throws when the id is not positive.
        /// </summary>
        public static string GetAddition(string fieldname, IDbConnection connection)
        {
            if (string.IsNullOrEmpty("fieldname"))
                throw new ArgumentNullException("fieldname");
            int id = GetFieldId(fieldname, connection);
            return GetAddition(id, connection);
        }

        /// <summary>
        /// Returns the stored Addition pattern as text, or null when it is NULL; requires a
        /// positive fieldId and an open, non-null connection.
        /// </summary>
        public static string GetAddition(int fieldId, IDbConnection connection)
        {
            if (fieldId <= 0)
                throw new ArgumentNullException("fieldId");
            if (connection == null)
                throw new ArgumentNullException("connection");
            if (connection.State != ConnectionState.Open)
                throw new InvalidOperationException("The connection isn't open");

            string retValue = null;
            string cmd = Database.AdjustSqlCommandForOracle("SELECT Addition FROM cado_Fields WHERE Id=@fieldid;", connection);
            WriteToLog(cmd);
            using (IDbCommand dbCommand = Statics.GetCommand(cmd, connection))
            {
                DbParameter fid = Database.GetDbParameter("fieldid", fieldId, connection);
                dbCommand.Parameters.Add(fid);
                object result = dbCommand.ExecuteScalarWithRetry();
                if (result != null && (result != DBNull.Value))
                {
                    retValue = result.ToString();
                }

            }

            return retValue;
        }
        #endregion

        /// <summary>
        /// Removes all rows for one identifier from four schema and format tables, each as its own
        /// command, so a failure partway leaves earlier deletes applied.
        /// </summary>
        public static void DeleteLineItemsForIdentifier(string identifier, IDbConnection connection)
        {
            string cmd = Database.AdjustSqlCommandForOracle("Delete from cado_HeaderSchema_Files WHERE Identifier=@ident;", connection);
            WriteToLog(cmd);
            using (IDbCommand dbCommand = Statics.GetCommand(cmd, connection))
            {
                DbParameter ident = Database.GetDbParameter("ident", identifier, connection);
                dbCommand.Parameters.Add(ident);
                dbCommand.ExecuteNonQueryWithRetry();
            }

            cmd = Database.AdjustSqlCommandForOracle("Delete from cado_TableSchema_Files WHERE Identifier=@ident;", connection);
            WriteToLog(cmd);
            using (IDbCommand dbCommand = Statics.GetCommand(cmd, connection))
            {
                DbParameter ident = Database.GetDbParameter("ident", identifier, connection);
                dbCommand.Parameters.Add(ident);
                dbCommand.ExecuteNonQueryWithRetry();
            }

            cmd = Database.AdjustSqlCommandForOracle("Delete from cado_LineItemFormats WHERE Identifier=@ident;", connection);
            WriteToLog(cmd);
            using (IDbCommand dbCommand = Statics.GetCommand(cmd, connection))
            {
                DbParameter ident = Database.GetDbParameter("ident", identifier, connection);
                dbCommand.Parameters.Add(ident);
                dbCommand.ExecuteNonQueryWithRetry();
            }

            cmd = Database.AdjustSqlCommandForOracle("Delete from cado_LineItemBadFormats WHERE Identifier=@ident;", connection);
            WriteToLog(cmd);
            using (IDbCommand dbCommand = Statics.GetCommand(cmd, connection))
            {
                DbParameter ident = Database.GetDbParameter("ident", identifier, connection);
                dbCommand.Parameters.Add(ident);
                dbCommand.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Narrower than DeleteLineItemsForIdentifier: removes only the header and table schema
        /// rows for one file under the identifier and leaves the format tables untouched.
        /// </summary>
        public static void DeleteLineItemsForFile(string fileName, string identifier, IDbConnection connection)
        {
            string cmd = Database.AdjustSqlCommandForOracle("Delete from cado_HeaderSchema_Files WHERE Identifier=@ident and Filename=@file;", connection);
            WriteToLog(cmd);
            using (IDbCommand dbCommand = Statics.GetCommand(cmd, connection))
            {
                DbParameter ident = Database.GetDbParameter("ident", identifier, connection);
                dbCommand.Parameters.Add(ident);
                ident = Database.GetDbParameter("file", fileName, connection);
                dbCommand.Parameters.Add(ident);
                dbCommand.ExecuteNonQueryWithRetry();
            }

            cmd = Database.AdjustSqlCommandForOracle("Delete from cado_TableSchema_Files WHERE Identifier=@ident and Filename=@file;", connection);
            WriteToLog(cmd);
            using (IDbCommand dbCommand = Statics.GetCommand(cmd, connection))
            {
                DbParameter ident = Database.GetDbParameter("ident", identifier, connection);
                dbCommand.Parameters.Add(ident);
                ident = Database.GetDbParameter("file", fileName, connection);
                dbCommand.Parameters.Add(ident);
                dbCommand.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Picks the copy routine from the target connection's type, testing SQL Server, then
        /// Oracle, then VistaDB; any other target returns false with an error message.
        /// </summary>
        public static bool CopyAllData(out string error, IDbConnection sourceConnection, IDbConnection targetConnection, DBConnection targetConnectionData)
        {
            if (targetConnection is SqlConnection)
                return CopyAllDataToSQLServer(out error, sourceConnection, targetConnection);
            if (targetConnection is OracleConnection)
                return CopyAllDataToOracle(out error, sourceConnection, targetConnection, targetConnectionData);
            if (VistaDBDatabase.IsVistaDbConnection(targetConnection))
                return CopyAllDataToVistaDB(out error, sourceConnection, targetConnection);
            error = "Database not supported";
            return false;
        }

        /// <summary>
        /// Always fails with a message; VistaDB targets are routed here by CopyAllData.
        /// </summary>
        public static bool CopyAllDataToVistaDB(out string error, IDbConnection sourceConnection, IDbConnection targetConnection)
        {
            error = "Not implemented";
            return false;
        }

        /// <summary>
        /// Copies each source table to a same-named Oracle table in list order; a null table list
        /// (unsupported source) or an empty one fails before any copy.
        /// </summary>
        public static bool CopyAllDataToOracle(out string error, IDbConnection sourceConnection, IDbConnection targetConnection, DBConnection targetConnectionData)
        {
            try
            {
                List<string> tables = GetAllDatabaseTables(sourceConnection);
                if (tables == null)
                {
                    error = "Source Database not supported";
                    return false;
                }
                if (tables.Count <= 0)
                {
                    error = "No tables in source database";
                    return false;
                }
                foreach (string tableName in tables)
                {
                    // The first exception stops the loop and is reported through error, and tables
                    // already copied stay in the target.
                    CopyTableToOracle(tableName, tableName, sourceConnection, targetConnection, targetConnectionData);
                }
            }
            catch (Exception x)
            {
                error = x.Message;
                return false;
            }
            error = "";
            return true;
        }

        /// <summary>
        /// Same flow as CopyAllDataToOracle but without the target connection data; on success
        /// error is an empty string.
        /// </summary>
        public static bool CopyAllDataToSQLServer(out string error, IDbConnection sourceConnection, IDbConnection targetConnection)
        {
            try
            {
                List<string> tables = GetAllDatabaseTables(sourceConnection);
                if (tables == null)
                {
                    error = "Source Database not supported";
                    return false;
                }
                if (tables.Count <= 0)
                {
                    error = "No tables in source database";
                    return false;
                }
                foreach (string tableName in tables)
                {
                    CopyTableToSQLServer(tableName, tableName, sourceConnection, targetConnection);
                }
            }
            catch (Exception x)
            {
                error = x.Message;
                return false;
            }
            error = "";
            return true;
        }

        /// <summary>
        /// Returns null unless the source is an Oracle or VistaDB connection, which the copy
        /// routines report as an unsupported source.
        /// </summary>
        private static List<string> GetAllDatabaseTables(IDbConnection connection)
        {
            List<string> retValue = null;
            if (connection is OracleConnection)
                retValue = GetAllOracleTables(connection);
            if (VistaDBDatabase.IsVistaDbConnection(connection))
                retValue = GetAllVistaDBTables(connection);
            return retValue;
        }
    }
}
