/*
 * Holds the recognition results for one processed file: per-page results in PageResults, merged
 * per-field results in Fields, line-item tables in DataTables, and file metadata, per-array index
 * counters and validation messages. MergeFields passes this set and its configuration to a result
 * merger, then SetValidState checks the merged Fields against the field configuration and records
 * each failure in Messages, and finally every page that has a classification gets a Classification
 * entry. Results can be renamed, looked up by name or field id, deep-copied with Clone, merged
 * into another set with WriteDataTo, and compared with Equals. They can be exported to XML, a
 * DataSet or a logging record, or written to and read from a cache file through the ISerializable
 * members.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Cache;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Serialization;
using valreza.CaptureThis.Common.Classification;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Data.Logging;
using valreza.Recognition.Configuration;
using ScriptConfiguration = valreza.Recognition.Configuration.ScriptConfiguration;
using valreza.Recognition.Recognition.Analyzer;
using valreza.Recognition.ResultMerger;
using valreza.Recognition.Static;
#pragma warning disable CS0612

namespace valreza.Recognition
{
    /// <summary>
    /// Result container for one document. Per-page results and merged fields live side by side, so
    /// renaming, copying and comparing all have to handle both dictionaries.
    /// </summary>
    [Serializable]
    [DataContract()]
    public class RecognitionResultSet : RecognitionResultSetBase, ICloneable, IEquatable<RecognitionResultSet>, IEnumerable<RecognitionResult>, ISerializable, IRecognitionContainer
    {
        List<string> addressList;
        List<Address> addresses;
        /// <summary>
        /// Starts null and is only set through the Warnings property or the serialization
        /// constructor, so callers must handle a null list.
        /// </summary>
        List<Warnings> warnings = null;
        private IClassificationResult classificationResult;
        /// <summary>
        /// Free-form values keyed by name. CalculationPage reads the "Kalkulation" entry from here,
        /// and Equals compares entries by key.
        /// </summary>
        private Dictionary<string, object> variables;
        private string fileName;
        private int lcid;
        /// <summary>
        /// Overwritten by SetValidState on every merge. It is false until a merge has run with a
        /// complete field configuration.
        /// </summary>
        private bool valid = false;
        /// <summary>
        /// Validation messages added by the CheckValidState methods. Nothing here clears the list,
        /// so repeated merges keep adding to it.
        /// </summary>
        private List<string> messages = new List<string>();
        /// <summary>
        /// Page numbers handed to the result merger in MergeFields. WriteDataTo merges them as a
        /// set, and Equals compares them in order.
        /// </summary>
        private List<int> documentPages;
        /// <summary>
        /// Holds, for each array name, the last index handed out by GetNextIndex. DecreaseIndex,
        /// ResetArrayIndex and RenameResult adjust the stored value.
        /// </summary>
        private Dictionary<string, int> arrayIndices = new Dictionary<string, int>();
        /// <summary>
        /// The field configuration, the script configuration and the merger are not written by
        /// GetObjectData, so a set loaded from the cache has none of them until the caller sets
        /// them again.
        /// </summary>
        [NonSerialized]
        private FieldConfigurationSet fieldConfigurationSet;
        private long processingTime = 0;
        [NonSerialized]
        private ScriptConfiguration configuration = null;
        [NonSerialized]
        private IResultMerger resultMerger;

        public RecognitionResultSet()
        {
        }

        /// <summary>
        /// Serialization constructor used with GetObjectData. It reads values back under the same
        /// keys GetObjectData writes, so renaming a key on either side breaks loading.
        /// </summary>
        protected RecognitionResultSet(SerializationInfo info, StreamingContext context)
        {
            // The three base-class collections are first read under their plain keys. If any of
            // those reads throws, all three are read again under keys prefixed with
            // "RecognitionResultSetBase+", which is how default member serialization names
            // base-class fields.
            try
            {
                DataTables = (List<LineItemDataTable>)info.GetValue("dataTables", typeof(List<LineItemDataTable>));
                Fields = (Dictionary<string, RecognitionResult>)info.GetValue("fields", typeof(Dictionary<string, RecognitionResult>));
                PageResults = (Dictionary<int, Dictionary<string, RecognitionResult>>)info.GetValue("pageResults", typeof(Dictionary<int, Dictionary<string, RecognitionResult>>));
            }
            catch
            {
                DataTables = (List<LineItemDataTable>)info.GetValue("RecognitionResultSetBase+dataTables", typeof(List<LineItemDataTable>));
                Fields = (Dictionary<string, RecognitionResult>)info.GetValue("RecognitionResultSetBase+fields", typeof(Dictionary<string, RecognitionResult>));
                PageResults = (Dictionary<int, Dictionary<string, RecognitionResult>>)info.GetValue("RecognitionResultSetBase+pageResults", typeof(Dictionary<int, Dictionary<string, RecognitionResult>>));

            }

            // These reads have no fallback, so a stream lacking any of these keys makes the
            // constructor throw.
            addressList = (List<string>)info.GetValue("addressList", typeof(List<string>));
            addresses = (List<Address>)info.GetValue("addresses", typeof(List<Address>));
            warnings = (List<Warnings>)info.GetValue("warnings", typeof(List<Warnings>));
            DocumentPages = (List<int>)info.GetValue("documentPages", typeof(List<int>));
            FileName = info.GetString("fileName");
            processingTime = info.GetInt64("processingTime");
            Lcid = info.GetInt32("lcid");
            Valid = info.GetBoolean("valid");
            variables = (Dictionary<string, object>)info.GetValue("variables", typeof(Dictionary<string, object>));
            arrayIndices = (Dictionary<string, int>)info.GetValue("arrayIndices", typeof(Dictionary<string, int>));
            messages = (List<string>)info.GetValue("messages", typeof(List<string>));
        }

        internal List<string> AddressList
        {
            get { return addressList; }
            set { addressList = value; }
        }

        public List<Address> Addresses
        {
            get { return addresses; }
            set { addresses = value; }
        }

        public List<Warnings> Warnings
        {
            get { return warnings; }
            set { warnings = value; }
        }

        public IClassificationResult ClassificationResult
        {
            get { return classificationResult; }
            set { classificationResult = value; }
        }

        /// <summary>
        /// Looks up a line-item table by name and returns the first match, or null if none matches.
        /// Duplicate names are possible, for example after repeated CreateDummyTable calls.
        /// </summary>
        public LineItemDataTable GetTable(string tableName)
        {
            return DataTables.FirstOrDefault(c => c.TableName == tableName);
        }

        /// <summary>
        /// Writes only the merged Fields, not page results or tables, to an XML file. Any existing
        /// file at the path is overwritten by XElement.Save.
        /// </summary>
        public void ExportToXml(string fileName)
        {
            XElement root = new XElement("Fields");
            // Each Field element takes its name from the result's ItemName, not from the
            // dictionary key. After a rename the two normally match, because the rename methods
            // update both.
            foreach (KeyValuePair<string, RecognitionResult> recResult in Fields)
            {


                XElement field = new XElement("Field",
                       new XElement("Name", recResult.Value.ItemName),
                       new XElement("Text", recResult.Value.Text),
                       new XElement("Region", recResult.Value.Region.ToString())
                       );

                root.Add(field);
            }
            root.Save(fileName);

        }

        /// <summary>
        /// Copies each table in DataTables into a new DataSet. DataTables itself is not changed.
        /// </summary>
        public System.Data.DataSet ExportLineItems()
        {

            var ds = new System.Data.DataSet();

            // Tables are added in DataTables order. DataSet.Tables.Add throws if two converted
            // tables share a table name.
            foreach (LineItemDataTable table in DataTables)
            {
                ds.Tables.Add(table.ToDataTable());
            }
            return ds;
        }

        /// <summary>
        /// Builds a fixed two-row, four-column table named "LineItems" and appends it to
        /// DataTables. Nothing existing is removed, so each call adds another table with the same
        /// name.
        /// </summary>
        public void CreateDummyTable()
        {
            LineItemDataTable table = new LineItemDataTable();

            LineItemDataCell cell = null;

            RecognitionResult recResult = null;

            LineItemDataRow row = null;

            string strArticlenumber = "Artikelnummer";
            string strSinglePrice = "Einzelpreis";
            string strSumPrice = "Gesamtpreis";
            string strAmount = "Menge";

            // The column names added here must match the names passed to AddDataCell below,
            // because each cell is attached to its column by name.
            table.Columns.Add(strArticlenumber);
            table.Columns.Add(strAmount);
            table.Columns.Add(strSinglePrice);
            table.Columns.Add(strSumPrice);

            row = new LineItemDataRow();

            table.Rows.Add(row);

            // Cells are laid out on a grid: x is 200, 400, 600 or 800 by column, and y is 200 for
            // the first row and 400 for the second, each 100 by 50.
            cell = new LineItemDataCell();
            recResult = new RecognitionResult(RecognitionSource.DocumentProperties);
            recResult.Text = "1234";
            recResult.Validity = new ValidityContainer(ValidityState.SafeByUser,
                                                       ValiditySource.ValidationBlock,
                                                       MatchingValidity.Unknown);
            recResult.Region = new Rectangle(200, 200, 100, 50);
            cell.RecognitionResult = recResult;
            row.AddDataCell(strArticlenumber, cell, true);

            cell = new LineItemDataCell();
            recResult = new RecognitionResult(RecognitionSource.DocumentProperties);
            recResult.Text = "1";
            recResult.Validity = new ValidityContainer(ValidityState.SafeByUser,
                                                       ValiditySource.ValidationBlock,
                                                       MatchingValidity.Unknown);
            recResult.Region = new Rectangle(400, 200, 100, 50);
            cell.RecognitionResult = recResult;
            row.AddDataCell(strAmount, cell, true);

            cell = new LineItemDataCell();
            recResult = new RecognitionResult(RecognitionSource.DocumentProperties);
            recResult.Text = "10.00";
            recResult.Validity = new ValidityContainer(ValidityState.SafeByUser,
                                                       ValiditySource.ValidationBlock,
                                                       MatchingValidity.Unknown);
            // Of all the cells, only this one has a page number set.
            recResult.Page = 1;
            recResult.Region = new Rectangle(600, 200, 100, 50);
            cell.RecognitionResult = recResult;
            row.AddDataCell(strSinglePrice, cell, true);

            cell = new LineItemDataCell();
            recResult = new RecognitionResult(RecognitionSource.DocumentProperties);
            recResult.Text = "20.00";
            recResult.Validity = new ValidityContainer(ValidityState.SafeByUser,
                                                       ValiditySource.ValidationBlock,
                                                       MatchingValidity.Unknown);
            recResult.Region = new Rectangle(800, 200, 100, 50);
            cell.RecognitionResult = recResult;
            row.AddDataCell(strSumPrice, cell, true);


            row = new LineItemDataRow();
            table.Rows.Add(row);

            cell = new LineItemDataCell();
            recResult = new RecognitionResult(RecognitionSource.DocumentProperties);
            recResult.Text = "AB24";
            recResult.Validity = new ValidityContainer(ValidityState.SafeByUser,
                                                       ValiditySource.ValidationBlock,
                                                       MatchingValidity.Unknown);
            recResult.Region = new Rectangle(200, 400, 100, 50);
            cell.RecognitionResult = recResult;
            row.AddDataCell(strArticlenumber, cell, true);

            cell = new LineItemDataCell();
            recResult = new RecognitionResult(RecognitionSource.DocumentProperties);
            recResult.Text = "1";
            recResult.Validity = new ValidityContainer(ValidityState.SafeByUser,
                                                       ValiditySource.ValidationBlock,
                                                       MatchingValidity.Unknown);
            recResult.Region = new Rectangle(400, 400, 100, 50);
            cell.RecognitionResult = recResult;
            row.AddDataCell(strAmount, cell, true);

            cell = new LineItemDataCell();
            recResult = new RecognitionResult(RecognitionSource.DocumentProperties);
            recResult.Text = "10.00";
            recResult.Validity = new ValidityContainer(ValidityState.SafeByUser,
                                                       ValiditySource.ValidationBlock,
                                                       MatchingValidity.Unknown);
            recResult.Region = new Rectangle(600, 400, 100, 50);
            cell.RecognitionResult = recResult;
            row.AddDataCell(strSinglePrice, cell, true);

            cell = new LineItemDataCell();
            recResult = new RecognitionResult(RecognitionSource.DocumentProperties);
            // This is the only cell created with ValidityState.NotValidated. Every other cell uses
            // SafeByUser.
            recResult.Text = "20.a0";
            recResult.Validity = new ValidityContainer(ValidityState.NotValidated,
                                                       ValiditySource.ValidationBlock,
                                                       MatchingValidity.Unknown);
            recResult.Region = new Rectangle(800, 400, 100, 50);
            cell.RecognitionResult = recResult;
            row.AddDataCell(strSumPrice, cell, true);


            table.TableName = "LineItems";
            DataTables.Add(table);

        }

        public Dictionary<string, object> Variables
        {
            get { return variables; }
            set { variables = value; }
        }

        /// <summary>
        /// FileName, Lcid, Valid and ProcessingTime carry DataMember for data-contract
        /// serialization. Binary serialization instead writes the backing fields explicitly in
        /// GetObjectData.
        /// </summary>
        [DataMember]
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        public string ImageFileName { get; set; }

        [DataMember]
        public int Lcid
        {
            get { return lcid; }
            set { lcid = value; }
        }

        [DataMember]
        public bool Valid
        {
            get { return valid; }
            set { valid = value; }
        }

        internal List<int> DocumentPages
        {
            get { return documentPages; }
            set { documentPages = value; }
        }

        public FieldConfigurationSet FieldConfigurationSet
        {
            get { return fieldConfigurationSet; }
            set { fieldConfigurationSet = value; }
        }

        public ScriptConfiguration Configuration
        {
            get { return configuration; }
            set { configuration = value; }
        }

        /// <summary>
        /// Name of the ResultSet
        /// Returns the name of the file that was processed
        /// </summary>
        public string Name
        {
            // Returns only the last path segment. For example, "scans\a.tif" gives "a.tif". A null
            // or empty file name gives an empty string rather than null, which lets Equals call
            // Name.Equals safely.
            get
            {
                if (!string.IsNullOrEmpty(fileName))
                    return Path.GetFileName(fileName);
                return "";
            }
        }

        public IResultMerger ResultMerger
        {
            get { return resultMerger; }
            set { resultMerger = value; }
        }

        /// <summary>
        /// Merge the results of each page
        /// to one result for each field
        /// </summary>
        internal void MergeFields()
        {
            // Nothing happens, not even a validity update, when there are no page results.
            if (PageResults != null)
            {
                // A StandardMerger is created only when no merger was assigned. Once created it is
                // kept, so later merges reuse it.
                if (resultMerger == null)
                {
                    resultMerger = new StandardMerger();
                }
                // The merger reads its inputs from these properties, so every one must be set
                // before MergeResults runs. Results points back at this set, so the merger writes
                // into Fields here.
                resultMerger.ClassificationResult = classificationResult;
                resultMerger.FieldConfigurationSet = fieldConfigurationSet;
                resultMerger.DocumentPages = documentPages;
                resultMerger.Results = this;

                resultMerger.Configuration = configuration;

                // really merge the results
                resultMerger.MergeResults();

                // Runs after the merge because it checks the merged Fields against the field
                // configuration.
                SetValidState();

                if (classificationResult != null)
                {

                    // Page keys are 1-based while the classification list is 0-based. For example,
                    // page 3 reads classificationResult.PageResults[2], and only when that list
                    // has more than 2 entries, so pages beyond the list get no entry.
                    foreach (KeyValuePair<int, Dictionary<string, RecognitionResult>> item in PageResults)
                    {
                        if (classificationResult.PageResults != null && classificationResult.PageResults.Count > item.Key - 1)
                        {
                            RecognitionResult res = new RecognitionResult(RecognitionSource.DocumentProperties);
                            res.Page = item.Key;
                            res.ItemName = "Classification";
                            res.Text = classificationResult.PageResults[item.Key - 1].DocType.DocType;
                            // An existing Classification entry on a page is left as it is. These
                            // entries are added after MergeResults, so they do not reach Fields in
                            // this call.
                            if (!item.Value.ContainsKey("Classification"))
                            {
                                item.Value.Add("Classification", res);
                            }
                        }
                    }
                }
                // Clears every reference handed to the merger so it does not keep this set or its
                // configuration alive between merges.
                resultMerger.ClassificationResult = null;
                resultMerger.FieldConfigurationSet = null;
                resultMerger.DocumentPages = null;
                resultMerger.Results = null;
                resultMerger.Configuration = null;
            }
        }

        public List<string> Messages
        {
            get { return messages; }
        }

        /// <summary>
        /// Returns false without a message when the field has no name. A required field fails when
        /// it is missing. Any field flagged MustBeValid fails when its state orders below
        /// ValidityState.SafeByUser. An optional field that is absent passes.
        /// </summary>
        internal bool CheckValidStateSingleField(FieldConfiguration fieldConfig)
        {
            if (string.IsNullOrEmpty(fieldConfig.ItemName))
                return false;
            if (fieldConfig.Required)
            {
                if (!Fields.ContainsKey(fieldConfig.ItemName))
                {
                    messages.Add("Required field " + fieldConfig.ItemName + " does not exist");
                    return false;
                }
                if (fieldConfig.MustBeValid)
                {
                    // Relies on the ordering of ValidityState: every state that orders below
                    // SafeByUser counts as not valid.
                    if (Fields[fieldConfig.ItemName].Validity.State < ValidityState.SafeByUser)
                    {
                        messages.Add("Field " + fieldConfig.ItemName + " is not valid");
                        return false;
                    }
                }
            }
            else
            {
                if (fieldConfig.MustBeValid)
                {
                    if (Fields.ContainsKey(fieldConfig.ItemName))
                    {
                        if (Fields[fieldConfig.ItemName].Validity.State < ValidityState.SafeByUser)
                        {
                            messages.Add("Field " + fieldConfig.ItemName + " is not valid");
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Multi-field version of the check. All results sharing the array name come from
        /// GetMultiResults. Unlike the single check, it walks every result and adds one message per
        /// invalid entry before returning.
        /// </summary>
        internal bool CheckValidStateMultiField(FieldConfiguration fieldConfig)
        {
            bool valid = true;
            List<RecognitionResult> results = GetMultiResults(fieldConfig.ItemName);
            if (fieldConfig.Required)
            {
                // A null list and an empty list are treated alike, as "does not exist".
                if (results == null || results.Count == 0)
                {
                    messages.Add("Required field " + fieldConfig.ItemName + " does not exist");
                    return false;
                }
                if (fieldConfig.MustBeValid)
                {
                    foreach (RecognitionResult res in results)
                    {
                        if (res.Validity.State < ValidityState.SafeByUser)
                        {
                            messages.Add("Field " + res.ItemName + " is not valid");
                            valid = false;
                        }
                    }
                }
            }
            else
            {
                if (fieldConfig.MustBeValid)
                {
                    if (results != null && results.Count > 0)
                    {
                        foreach (RecognitionResult res in results)
                        {
                            if (res.Validity.State < ValidityState.SafeByUser)
                            {
                                messages.Add("Field " + res.ItemName + " is not valid");
                                valid = false;
                            }
                        }
                    }
                }
            }
            return valid;
        }

        /// <summary>
        /// Recomputes Valid from scratch. Every configured field is checked without stopping at the
        /// first failure, so Messages collects all problems at once. A missing configuration,
        /// missing Fields or missing field groups makes the set invalid.
        /// </summary>
        internal void SetValidState()
        {
            bool valid = true;
            if (fieldConfigurationSet != null && Fields != null && fieldConfigurationSet.FieldGroups != null)
            {
                foreach (FieldgroupConfiguration fgConfig in fieldConfigurationSet.FieldGroups)
                {
                    foreach (FieldConfiguration fieldConfig in fgConfig.Fields)
                    {
                        // Null entries in a group's field list are skipped and do not affect
                        // validity.
                        if (fieldConfig != null)
                        {
                            if (!fieldConfig.MultiField)
                            {

                                if (!CheckValidStateSingleField(fieldConfig))
                                    valid = false;
                            }
                            else
                            {
                                if (!CheckValidStateMultiField(fieldConfig))
                                    valid = false;
                            }
                        }
                    }
                }
            }
            else
            {
                valid = false;
            }
            this.valid = valid;
        }

        /// <summary>
        /// Collects merged Fields whose ArrayName matches. It returns an empty list when nothing
        /// matches, and null when the name is empty or Fields is null.
        /// </summary>
        internal List<RecognitionResult> GetMultiResultsFromFields(string arrayName)
        {
            if (string.IsNullOrEmpty(arrayName))
                return null;
            if (Fields == null)
                return null;
            List<RecognitionResult> ret = new List<RecognitionResult>();

            foreach (RecognitionResult res in Fields.Values)
            {
                if (res.ArrayName == arrayName)
                    ret.Add(res);
            }
            return ret;
        }

        /// <summary>
        /// Searches the per-page dictionaries for the name and returns the first hit. Dictionary
        /// enumeration order is not guaranteed to be page order, so with several pages holding the
        /// name it need not be the lowest page.
        /// </summary>
        public RecognitionResult GetFirstFoundResult(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            if (Fields == null)
                return null;
            // Returns null when either Fields or PageResults is null, although only PageResults is
            // searched.
            if (PageResults == null)
                return null;
            foreach (KeyValuePair<int, Dictionary<string, RecognitionResult>> pageRes in PageResults)
            {
                if (pageRes.Value.ContainsKey(name))
                {
                    return pageRes.Value[name];
                }
            }

            return null;
        }

        /// <summary>
        /// Steps the stored counter back by one so the next GetNextIndex returns the same index
        /// again. For example, stored 3 becomes 2, and the next call returns 3. Unknown names are
        /// ignored.
        /// </summary>
        internal void DecreaseIndex(string arrayName)
        {
            if (string.IsNullOrEmpty(arrayName))
                return;
            if (arrayIndices.ContainsKey(arrayName))
            {
                arrayIndices[arrayName]--;
            }
        }

        /// <summary>
        /// The first call for a name stores and returns 1. Each later call returns the stored value
        /// plus one and stores that. For example, "Pos" gives 1, then 2, then 3, with 3 stored. An
        /// empty name always returns 1 and stores nothing.
        /// </summary>
        internal int GetNextIndex(string arrayName)
        {
            if (string.IsNullOrEmpty(arrayName))
                return 1;
            if (!arrayIndices.ContainsKey(arrayName))
            {
                arrayIndices.Add(arrayName, 1);
                return 1;
            }
            else
            {
                int ret = arrayIndices[arrayName];
                arrayIndices[arrayName]++;
                return (ret + 1);
            }
        }

        /// <summary>
        /// Stores 1 for the name, so the next GetNextIndex for it returns 2.
        /// </summary>
        internal void ResetArrayIndex(string arrayName)
        {
            if (string.IsNullOrEmpty(arrayName))
                return;
            if (!arrayIndices.ContainsKey(arrayName))
            {
                arrayIndices.Add(arrayName, 1);
            }
            else
            {
                arrayIndices[arrayName] = 1;
            }
        }

        /// <summary>
        /// Moves a merged result to a new key and updates its ItemName. Because Dictionary.Add is
        /// used, an existing entry under newName makes it throw instead of being replaced.
        /// </summary>
        public RecognitionResult RenameMergedResult(string oldName, string newName)
        {
            RecognitionResult res = GetResult(oldName);
            if (res != null)
            {
                res.ItemName = newName;
                Fields.Remove(oldName);
                Fields.Add(newName, res);

                return res;
            }
            return null;
        }
        /// <summary>
        /// Page-level rename. The result keeps its object but moves to the new key on that page,
        /// and any existing entry under the new key on the page is replaced.
        /// </summary>
        public RecognitionResult RenameResult(string oldName, string newFieldName, int page)
        {
            RecognitionResult res = GetResult(oldName, page);
            if (res != null)
            {
                res.ItemName = newFieldName;
                PageResults[page].Remove(oldName);
                if (PageResults[page].ContainsKey(newFieldName))
                {
                    PageResults[page][newFieldName] = res;
                }
                else
                {
                    PageResults[page].Add(newFieldName, res);
                }
                return res;
            }
            return null;

        }

        /// <summary>
        /// A single merged field is moved to the new key, replacing any entry already there, and
        /// returned. Otherwise the name is treated as an array name, and each member is renamed to
        /// the new name plus its ArrayIndex. For example, Pos1 and Pos2 under "Pos" become Item1
        /// and Item2 under "Item". The array branch always returns null.
        /// </summary>
        public override RecognitionResult RenameResult(string oldName, string newFieldName)
        {
            RecognitionResult res = GetResult(oldName);
            if (res != null)
            {
                res.ItemName = newFieldName;
                Fields.Remove(oldName);
                if (Fields.ContainsKey(newFieldName))
                {
                    Fields[newFieldName] = res;
                }
                else
                {
                    Fields.Add(newFieldName, res);
                }
                return res;
            }
            else
            {
                List<RecognitionResult> res2 = GetMultiResults(oldName);
                if (res2 != null)
                {
                    foreach (RecognitionResult res3 in res2)
                    {
                        // The recursive call takes the single-field branch because it passes the
                        // member's own ItemName.
                        RenameResult(res3.ItemName, newFieldName + res3.ArrayIndex.ToString());
                        res3.ArrayName = newFieldName;
                        // Moves the index counter to the new array name so GetNextIndex continues
                        // from the same value. After the first member the old key is gone, so
                        // later iterations skip this block.
                        if (arrayIndices.ContainsKey(oldName))
                        {
                            int index = arrayIndices[oldName];
                            arrayIndices.Add(newFieldName, index);
                            arrayIndices.Remove(oldName);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Merges this set into ret rather than replacing it. Indices, fields, page results and
        /// tables overwrite matching keys with clones. Pages, messages and address strings are
        /// added only when not already present. Addresses are always appended. Scalar values are
        /// overwritten, except processing time, which is summed.
        /// </summary>
        public void WriteDataTo(RecognitionResultSet ret)
        {

            if (ret == null) throw new ArgumentNullException("ret");
            if (arrayIndices != null)
            {
                if (ret.arrayIndices == null)
                    ret.arrayIndices = new Dictionary<string, int>();
                foreach (var arrayIndex in arrayIndices)
                {
                    if (!ret.arrayIndices.ContainsKey(arrayIndex.Key))
                    {
                        ret.arrayIndices.Add(arrayIndex.Key, arrayIndex.Value);
                    }
                    else
                    {
                        ret.arrayIndices[arrayIndex.Key] = arrayIndex.Value;
                    }
                }

            }

            if (documentPages != null)
            {
                if (ret.documentPages == null)
                    ret.documentPages = new List<int>();

                foreach (int documentPage in documentPages)
                {
                    if (!ret.documentPages.Contains(documentPage))
                        ret.documentPages.Add(documentPage);
                }

            }

            // When ret has no field configuration it receives a clone. Otherwise this
            // configuration is joined into ret's existing one.
            if (fieldConfigurationSet != null)
            {
                if (ret.fieldConfigurationSet == null)
                {
                    ret.fieldConfigurationSet = (FieldConfigurationSet)fieldConfigurationSet.Clone();
                }
                else
                {
                    ret.fieldConfigurationSet.Join(fieldConfigurationSet);
                }

            }

            if (Fields != null)
            {
                if (ret.Fields == null)
                    ret.Fields = new Dictionary<string, RecognitionResult>();

                foreach (KeyValuePair<string, RecognitionResult> field in Fields)
                {
                    if (!ret.Fields.ContainsKey(field.Key))
                    {
                        ret.Fields.Add(field.Key, (RecognitionResult)field.Value.Clone());
                    }
                    else
                    {
                        ret.Fields[field.Key] = (RecognitionResult)field.Value.Clone();
                    }


                }
            }
            else
            {
                // When this set has no merged fields, ret's fields are dropped entirely instead of
                // being kept.
                ret.Fields = null;
            }
            ret.fileName = fileName;

            ret.lcid = lcid;

            if (messages != null)
            {
                if (ret.messages == null)
                    ret.messages = new List<string>();

                foreach (string msg in messages)
                {
                    if (!ret.messages.Contains(msg))
                        ret.messages.Add(msg);
                }

            }

            if (PageResults != null)
            {
                if (ret.PageResults == null)
                    ret.PageResults = new Dictionary<int, Dictionary<string, RecognitionResult>>();

                foreach (KeyValuePair<int, Dictionary<string, RecognitionResult>> results in PageResults)
                {
                    Dictionary<string, RecognitionResult> cur = null;
                    if (ret.PageResults.ContainsKey(results.Key))
                    {
                        cur = ret.PageResults[results.Key];
                    }
                    else
                    {
                        cur = new Dictionary<string, RecognitionResult>();
                        ret.PageResults.Add(results.Key, cur);
                    }

                    foreach (KeyValuePair<string, RecognitionResult> field in results.Value)
                    {
                        if (!cur.ContainsKey(field.Key))
                        {
                            cur.Add(field.Key, (RecognitionResult)field.Value.Clone());
                        }
                        else
                        {
                            cur[field.Key] = (RecognitionResult)field.Value.Clone();
                        }
                    }
                }
            }

            // Tables are matched by name: an existing table in ret with the same name is removed
            // before the clone is added, so ret ends up with this set's version.
            if (DataTables != null)
            {
                foreach (LineItemDataTable table in DataTables)
                {
                    if (ret.GetTable(table.TableName) != null)
                    {
                        ret.DataTables.Remove(ret.GetTable(table.TableName));
                    }
                    ret.DataTables.Add((LineItemDataTable)table.Clone());
                }
            }


            if (resultMerger != null)
            {
                ret.resultMerger = (IResultMerger)resultMerger.Clone();
            }

            if (addressList != null)
            {
                if (ret.addressList == null)
                    ret.addressList = new List<string>();
                foreach (string address in addressList)
                {
                    if (!ret.addressList.Contains(address))
                    {
                        ret.addressList.Add(address);
                    }
                }
            }

            if (addresses != null)
            {
                if (ret.addresses == null)
                    ret.addresses = new List<Address>();
                // Addresses are cloned and appended without a duplicate check, unlike the address
                // strings above.
                foreach (Address address in addresses)
                {
                    ret.addresses.Add((Address)address.Clone());
                }

            }

            ret.valid = valid;
            // Added, not assigned. For example, ret at 300 merged with this set at 200 ends at
            // 500.
            ret.processingTime += processingTime;
        }

        /// <summary>
        /// Deep copy: collections get new containers with cloned results, tables, field
        /// configuration and merger. Classification result, script configuration, variables,
        /// address lists, warnings, processing time, ImageFileName and OriginalFileName are not
        /// copied. A null collection stays null in the copy.
        /// </summary>
        public object Clone()
        {
            RecognitionResultSet ret = new RecognitionResultSet();
            if (arrayIndices != null)
            {
                ret.arrayIndices = new Dictionary<string, int>();
                foreach (var arrayIndex in arrayIndices)
                {
                    ret.arrayIndices.Add(arrayIndex.Key, arrayIndex.Value);
                }
            }
            else
            {
                ret.arrayIndices = null;
            }

            if (documentPages != null)
            {
                ret.documentPages = new List<int>();
                foreach (int documentPage in documentPages)
                {
                    ret.documentPages.Add(documentPage);
                }
            }
            else
            {
                ret.documentPages = null;
            }

            if (fieldConfigurationSet != null)
            {
                ret.fieldConfigurationSet = (FieldConfigurationSet)fieldConfigurationSet.Clone();
            }

            if (Fields != null)
            {
                ret.Fields = new Dictionary<string, RecognitionResult>();
                foreach (KeyValuePair<string, RecognitionResult> field in Fields)
                {
                    ret.Fields.Add(field.Key, (RecognitionResult)field.Value.Clone());
                }
            }
            else
            {
                ret.Fields = null;
            }

            ret.fileName = fileName;
            ret.lcid = lcid;

            if (messages != null)
            {
                ret.messages = new List<string>();
                foreach (string msg in messages)
                {
                    ret.messages.Add(msg);
                }
            }
            else
            {
                ret.messages = null;
            }

            if (PageResults != null)
            {
                ret.PageResults = new Dictionary<int, Dictionary<string, RecognitionResult>>();
                foreach (KeyValuePair<int, Dictionary<string, RecognitionResult>> results in PageResults)
                {
                    Dictionary<string, RecognitionResult> cur = new Dictionary<string, RecognitionResult>();
                    foreach (KeyValuePair<string, RecognitionResult> field in results.Value)
                    {
                        cur.Add(field.Key, (RecognitionResult)field.Value.Clone());
                    }
                    ret.PageResults.Add(results.Key, cur);
                }
            }
            else
            {
                ret.PageResults = null;
            }

            if (resultMerger != null)
            {
                ret.resultMerger = (IResultMerger)resultMerger.Clone();
            }

            ret.valid = valid;

            if (DataTables != null)
            {
                ret.DataTables = new List<LineItemDataTable>();
                foreach (LineItemDataTable table in DataTables)
                {
                    ret.DataTables.Add((LineItemDataTable)table.Clone());
                }
            }
            else
            {
                ret.DataTables = null;
            }

            return ret;
        }

        [DataMember]
        public long ProcessingTime
        {
            get { return processingTime; }
            set { processingTime = value; }
        }

        /// <summary>
        /// Builds a logging record for this run. The batch name comes from the file name. The
        /// directory is recorded only when the file exists, and Pages counts the entries in
        /// PageResults.
        /// </summary>
        public Batchdetail ToLoggingBatchdetail()
        {
            Batchdetail ret = new Batchdetail();
            ret.Batch = new Batch
            {
                Date = DateTime.Now,
                Batchname = fileName.GetDetailedBatchname(),
                FileDirectory = new FileDirectory()
            };
            if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
            {
                ret.Batch.FileDirectory.Path = Path.GetDirectoryName(fileName);
            }
            else
            {
                ret.Batch.FileDirectory.Path = string.Empty;
            }
            ret.HistoryId = 0;
            ret.TestsetId = 0;

            // Only merged Fields are logged. The logged name is the ArrayName for multi fields,
            // otherwise OriginalName when set, otherwise ItemName. Results with empty text produce
            // no field result.
            foreach (RecognitionResult result in Fields.Values)
            {
                Field field = new Field();
                if (result.MultiField)
                {
                    field.Fieldname = result.ArrayName;
                }
                else
                {
                    if (!string.IsNullOrEmpty(result.OriginalName))
                    {
                        field.Fieldname = result.OriginalName;
                    }
                    else
                    {
                        field.Fieldname = result.ItemName;
                    }
                }


                if (!string.IsNullOrEmpty(result.Text))
                {
                    Fieldresult fieldresult = result.ToLoggingFieldresult();
                    fieldresult.Batch = ret.Batch;
                    fieldresult.Batchname = Name;
                    fieldresult.Field = field;
                    ret.Fieldresult.Add(fieldresult);
                }
            }
            ret.Batch.Lcid = lcid;
            ret.Valid = valid;
            ret.Time = processingTime;
            ret.Pages = PageResults.Count;

            return ret;
        }

        /// <summary>
        /// Creates a multi-field result from intelligent recognition, registers it with AddResult,
        /// and returns it so the caller can set more properties. The caller supplies the array
        /// index.
        /// </summary>
        internal RecognitionResult CreateMultiRecognitionResult(string Text, RecognitionType Recognitiontype,
                                                                OcrItem innerItem, int page, Guid identifier,
                                                                int arrayIndex, string arrayName)
        {
            RecognitionResult recResult = new RecognitionResult(RecognitionSource.IntelligentRecognition)
            {
                LinkedOcrItem = innerItem,
                RecognitionType = Recognitiontype,
                Page = page,
                MultiField = true,
                ArrayName = arrayName,
                ArrayIndex = arrayIndex,
                Identifier = identifier,
                Text = Text
            };
            AddResult(recResult);
            return recResult;
        }

        /// <summary>
        /// Member-by-member equality. List-like members (tables, pages, messages) must match in
        /// order, while dictionaries match by key and value. Addresses, warnings, classification
        /// result and the image and original file names are not compared.
        /// </summary>
        public bool Equals(RecognitionResultSet other)
        {
            if (this == null && other == null) return true;
            if (this == null) return false;
            if (other == null) return false;
            if (this.Configuration == null && other.Configuration != null) return false;
            if (this.Configuration != null && other.Configuration == null) return false;
            if (this.Configuration != null && !this.Configuration.Equals(other.Configuration)) return false;
            if (DataTables == null && other.DataTables != null) return false;
            if (DataTables != null && other.DataTables == null) return false;
            if (DataTables != null && other.DataTables != null)
            {
                if (DataTables.Count != other.DataTables.Count) return false;
                for (int i = 0; i < DataTables.Count; i++)
                {
                    if (!DataTables[i].Equals(other.DataTables[i])) return false;
                }
            }
            if (DocumentPages == null && other.DocumentPages != null) return false;
            if (DocumentPages != null && other.DocumentPages == null) return false;
            if (DocumentPages != null && other.DocumentPages != null)
            {
                if (DocumentPages.Count != other.DocumentPages.Count) return false;
                for (int i = 0; i < DocumentPages.Count; i++)
                {
                    if (!DocumentPages[i].Equals(other.DocumentPages[i])) return false;
                }
            }
            if (this.FieldConfigurationSet == null && other.FieldConfigurationSet != null) return false;
            if (this.FieldConfigurationSet != null && other.FieldConfigurationSet == null) return false;
            if (this.FieldConfigurationSet != null && !this.FieldConfigurationSet.Equals(other.FieldConfigurationSet)) return false;
            if (Fields == null && other.Fields != null) return false;
            if (Fields != null && other.Fields == null) return false;
            if (Fields != null && other.Fields != null)
            {
                if (Fields.Count != other.Fields.Count) return false;
                foreach (KeyValuePair<string, RecognitionResult> o in Fields)
                {
                    if (!other.Fields.ContainsKey(o.Key))
                    {
                        return false;
                    }
                    if (!o.Value.Equals(other.Fields[o.Key]))
                    {
                        return false;
                    }
                }
            }
            if (!string.Equals(FileName, other.FileName)) return false;
            if (!Lcid.Equals(other.Lcid)) return false;
            if (Messages == null && other.Messages != null) return false;
            if (Messages != null && other.Messages == null) return false;
            if (Messages != null && other.Messages != null)
            {
                if (Messages.Count != other.Messages.Count) return false;
                for (int i = 0; i < Messages.Count; i++)
                {
                    if (!Messages[i].Equals(other.Messages[i])) return false;
                }
            }
            if (!Name.Equals(other.Name)) return false;
            if (PageResults == null && other.PageResults != null) return false;
            if (PageResults != null && other.PageResults == null) return false;
            if (PageResults != null && other.PageResults != null)
            {
                if (PageResults.Count != other.PageResults.Count) return false;
                foreach (KeyValuePair<int, Dictionary<string, RecognitionResult>> o in PageResults)
                {
                    if (!other.PageResults.ContainsKey(o.Key))
                    {
                        return false;
                    }
                    Dictionary<string, RecognitionResult> cur = other.PageResults[o.Key];
                    if (o.Value.Count != cur.Count) return false;
                    foreach (KeyValuePair<string, RecognitionResult> o1 in o.Value)
                    {
                        if (!cur.ContainsKey(o1.Key))
                        {
                            return false;
                        }
                        if (!o1.Value.Equals(cur[o1.Key]))
                        {
                            return false;
                        }
                    }
                }

            }

            if (!ProcessingTime.Equals(other.ProcessingTime)) return false;
            if (!Valid.Equals(other.Valid)) return false;
            if (Variables == null && other.Variables != null) return false;
            if (Variables != null && other.Variables == null) return false;
            if (Variables != null && other.Variables != null)
            {
                if (Variables.Count != other.Variables.Count) return false;
                foreach (KeyValuePair<string, object> o in Variables)
                {
                    if (!other.Variables.ContainsKey(o.Key))
                    {
                        return false;
                    }
                    if (!o.Value.Equals(other.Variables[o.Key]))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Enumerates only the merged Fields, not page results or tables.
        /// </summary>
        public IEnumerator<RecognitionResult> GetEnumerator()
        {
            foreach (RecognitionResult item in Fields.Values)
            {
                yield return item;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (RecognitionResult item in Fields.Values)
            {
                yield return item;
            }
        }

        /// <summary>
        /// Writes the set to "&lt;cache directory&gt;\&lt;name&gt;_resultSet.bin". For example,
        /// name "ocr" gives "ocr_resultSet.bin". LoadFromCache reads the same path.
        /// </summary>
        public void SaveToCache(string name)
        {
            string CacheFileDir = fileName.GetCacheFileDirectory(true);
            BinarySerializer.Serialize(this, CacheFileDir + "\\" + name + "_resultSet.bin");
        }

        /// <summary>
        /// Returns null when no cache file exists for the name, so callers must be ready to
        /// recompute.
        /// </summary>
        public static RecognitionResultSet LoadFromCache(string fileName, string name)
        {
            string CacheFileDir = fileName.GetCacheFileDirectory(false);
            if (File.Exists(CacheFileDir + "\\" + name + "_resultSet.bin"))
            {
                return BinarySerializer.Deserialize<RecognitionResultSet>(CacheFileDir + "\\" + name + "_resultSet.bin");
            }
            else
                return null;
        }

        /// <summary>
        /// Keys written here must match those read in the serialization constructor. The field
        /// configuration, script configuration and merger are not written.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("addresses", addresses);
            info.AddValue("addressList", addressList);
            info.AddValue("arrayIndices", arrayIndices);
            info.AddValue("classificationResult", classificationResult);
            info.AddValue("dataTables", DataTables);
            info.AddValue("documentPages", documentPages);
            info.AddValue("fields", Fields);
            info.AddValue("fileName", fileName);
            info.AddValue("lcid", lcid);
            info.AddValue("messages", messages);
            info.AddValue("pageResults", PageResults);
            info.AddValue("processingTime", processingTime);
            info.AddValue("valid", valid);
            info.AddValue("variables", variables);
            info.AddValue("warnings", warnings);
        }


        public string OriginalFileName { get; set; }

        /// <summary>
        /// When the "Kalkulation" variable holds an Endsummenkalkulation, the page of the first
        /// subtype is returned, checking Arbeitslohn first, then Lackierung, then Ersatzteile,
        /// using the first one with any subtypes. Otherwise the base value is used. The setter
        /// writes only the base value, so while such a variable exists the getter ignores it.
        /// </summary>
        public override int CalculationPage
        {
            get
            {
                if (variables != null && variables.ContainsKey("Kalkulation"))
                {
                    if (variables["Kalkulation"] is Endsummenkalkulation cal)
                    {
                        if (cal.Arbeitslohn?.Untertypen?.Count > 0)
                        {
                            return cal.Arbeitslohn.Untertypen.ElementAt(0).Page;
                        }
                        else if (cal.Lackierung?.Untertypen?.Count > 0)
                        {
                            return cal.Lackierung.Untertypen.ElementAt(0).Page;
                        }
                        else if (cal.Ersatzteile?.Untertypen?.Count > 0)
                        {
                            return cal.Ersatzteile.Untertypen.ElementAt(0).Page;
                        }
                    }
                }

                return base.CalculationPage;
            }
            set { base.CalculationPage = value; }
        }

        public string GetResultText(string fieldName)
        {
            var result = GetResult(fieldName);
            return result?.Text;
        }
        public object GetResultInternalValue(string fieldName)
        {
            var result = GetResult(fieldName);
            return result?.InternalValue;
        }

        /// <summary>
        /// Updates text and internal value of the named result. When none exists, a new
        /// intelligent-recognition result is first created with the given field id and added
        /// through AddResult.
        /// </summary>
        public void SetResultTextAndInternalValue(string value, object internalValue, string fieldName, int fieldId)
        {
            var result = GetResult(fieldName);
            if (result == null)
            {
                result = new RecognitionResult(RecognitionSource.IntelligentRecognition, fieldId, fieldName, null);
                AddResult(result, true);
            }

            result.Text = value;
            result.InternalValue = internalValue;
        }

        /// <summary>
        /// Sets the validity of the first merged field with the id. An unknown id is ignored
        /// without error.
        /// </summary>
        public void SetValidity(int fieldId, ValidityContainer validity)
        {
            var result = Fields.Values.FirstOrDefault(c => c.FieldId == fieldId);
            if (result != null)
            {
                result.Validity = validity;
            }
        }

        /// <summary>
        /// Looks up by field id and returns ValidityContainer.Default when no field matches. The
        /// name-based overload below returns null in the same case, so callers must know which one
        /// they use.
        /// </summary>
        public ValidityContainer GetValidity(int fieldId)
        {
            var result = Fields.Values.FirstOrDefault(c => c.FieldId == fieldId);
            if (result != null)
            {
                return result.Validity;
            }
            return ValidityContainer.Default;
        }

        /// <summary>
        /// A missing field gives Rectangle.Empty rather than null, because Rectangle is a value
        /// type.
        /// </summary>
        public Rectangle GetRegion(string fieldName)
        {
            var result = GetResult(fieldName);
            if (result != null)
                return result.Region;

            return Rectangle.Empty;
        }

        public ValidityContainer GetValidity(string fieldName)
        {
            var result = GetResult(fieldName);
            if (result != null)
                return result.Validity;

            return null;
        }

        /// <summary>
        /// Looks up a table by id and returns the first match, or null if none matches.
        /// </summary>
        public LineItemDataTable GetTable(int tableId)
        {
            return DataTables.FirstOrDefault(c => c.TableId == tableId);
        }

        /// <summary>
        /// Replaces every table that has the same TableId with the given one, which is appended at
        /// the end of DataTables. A null table is ignored.
        /// </summary>
        public void AddFinalTable(LineItemDataTable lineItemDataTable)
        {
            if (lineItemDataTable == null)
                return;
            DataTables.RemoveAll(x => x.TableId == lineItemDataTable.TableId);
            DataTables.Add(lineItemDataTable);
        }
    }
}
