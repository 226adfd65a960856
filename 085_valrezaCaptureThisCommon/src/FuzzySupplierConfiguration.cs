/*
 * Holds a serializable mapping from the fixed invoice field keys (BillZipCode, BillCity, AccountNo
 * and so on) to column names in a supplier table, plus the recognition stage lists, and applies it
 * to a fuzzy improvement configuration. The configuration is either built through the constructor
 * and setters or read back from a binary file with LoadConfiguration, and written with SaveConfig.
 * Initialize then takes the mapping and rewrites the linked configuration's queries into SQL
 * against TableName. It copies column names onto its fields and threshold fields, and switches
 * threshold sets on or off by stage. The columns dictionary must be filled by InitializeColumns
 * before any column property is used.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using valreza.AF.Common.Serialization;
using valreza.Licensing;
using valreza.Recognition.ImproveAndNormalize;
using System.Data;
using valreza.Recognition;
namespace valreza.CaptureThis.Common
{
    [Serializable]
    public class FuzzySupplierConfiguration
    {
        [NonSerialized]
        private IDbConnection connection;

        /// <summary>
        /// Keyed by field name. The column properties below index it directly, so a missing key
        /// throws KeyNotFoundException; InitializeColumns always creates all twelve keys.
        /// </summary>
        private Dictionary<string, FuzzyConfigurationColumn> columns;
        private string tableName;

        private string ignoreColumn;
        private string argumentColumn;

        public List<SecurityStageType> RecognitionStages
        {
            get { return recognitionStages; }
            set { recognitionStages = value; }
        }

        public List<SecurityStageType> ValidStages
        {
            get { return validStages; }
            set { validStages = value; }
        }

        /// <summary>
        /// Exact OriginalQuery texts whose queries Initialize marks as pre-load queries.
        /// </summary>
        private List<string> preRunQueries;

        [NonSerialized]
        private bool loaded = false;

        private List<SecurityStageType> recognitionStages = new List<SecurityStageType>();
        private List<SecurityStageType> validStages = new List<SecurityStageType>();

        public bool Loaded
        {
            get { return loaded; }
        }

        public string ArgumentColumn
        {
            get { return argumentColumn; }
            set
            {
                argumentColumn = value;
            }
        }

        public string ZipColumn
        {
            get { return columns["BillZipCode"].RelatedColumn; }
            set
            {
                columns["BillZipCode"].RelatedColumn = value;
            }
        }

        public string CityColumn
        {
            get { return columns["BillCity"].RelatedColumn; }
            set
            {
                columns["BillCity"].RelatedColumn = value;
            }
        }

        public string CountryColumn
        {
            get { return columns["BillCountry"].RelatedColumn; }
            set
            {
                columns["BillCountry"].RelatedColumn = value;
            }
        }

        public string StreetColumn
        {
            get { return columns["BillStreet"].RelatedColumn; }
            set { columns["BillStreet"].RelatedColumn = value; }
        }

        public string CompanyColumn
        {
            get { return columns["BillCompany"].RelatedColumn; }
            set
            {
                columns["BillCompany"].RelatedColumn = value;
            }
        }

        public string PhoneNoColumn
        {
            get { return columns["BillPhoneNo"].RelatedColumn; }
            set { columns["BillPhoneNo"].RelatedColumn = value; }
        }

        public string FaxNoColumn
        {
            get { return columns["BillFaxNo"].RelatedColumn; }
            set { columns["BillFaxNo"].RelatedColumn = value; }
        }

        public string SupplierRefIdColumn
        {
            get { return columns["SupplierRefId"].RelatedColumn; }
            set { columns["SupplierRefId"].RelatedColumn = value; }
        }

        public string SalesTaxNoColumn
        {
            get { return columns["SalesTaxNo"].RelatedColumn; }
            set { columns["SalesTaxNo"].RelatedColumn = value; }
        }

        public string AccountNoColumn
        {
            get { return columns["AccountNo"].RelatedColumn; }
            set { columns["AccountNo"].RelatedColumn = value; }
        }

        public string BankCodeColumn
        {
            get { return columns["BankCode"].RelatedColumn; }
            set { columns["BankCode"].RelatedColumn = value; }
        }

        /// <summary>
        /// The PO box column has no key of its own; it is stored as the alternative column of the
        /// BillStreet entry.
        /// </summary>
        public string PoBoxColumn
        {
            get { return columns["BillStreet"].AlternativeColumn; }
            set { columns["BillStreet"].AlternativeColumn = value; }
        }

        public string HouseNumberColumn
        {
            get { return columns["BillHouseNumber"].RelatedColumn; }
            // Besides storing the column, the setter points the house number's extraction field at
            // BillStreet. The cast succeeds because InitializeColumns creates this entry as a
            // HouseNumberConfigurationColumn.
            set
            {
                columns["BillHouseNumber"].RelatedColumn = value;
                (columns["BillHouseNumber"] as HouseNumberConfigurationColumn).ExtractionField = "BillStreet";
            }
        }

        public Dictionary<string, FuzzyConfigurationColumn> Columns { get { return columns; } }

        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }

        public string IgnoreColumn
        {
            get { return ignoreColumn; }
            set { ignoreColumn = value; }
        }

        public List<string> PreRunQueries
        {
            get { return preRunQueries; }
        }

        public static FuzzySupplierConfiguration LoadConfiguration(string fileName)
        {
            // An empty name and a file that does not exist both raise ArgumentNullException; only
            // the message tells them apart.
            if (string.IsNullOrEmpty(fileName))
                throw new ArgumentNullException("fileName");

            if (!File.Exists(fileName))
                throw new ArgumentNullException("fileName", "File does not exist");
            FuzzySupplierConfiguration conf = BinarySerializer.Deserialize<FuzzySupplierConfiguration>(fileName);
            conf.loaded = true;
            return conf;
        }

        public void SaveConfig(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                throw new ArgumentNullException("fileName");

            BinarySerializer.Serialize<FuzzySupplierConfiguration>(this, fileName);
        }
        /// <summary>
        /// Every new instance starts with all column entries present but unmapped, and with empty
        /// query and stage lists.
        /// </summary>
        public FuzzySupplierConfiguration()
        {
            InitializeColumns();
        }

        /// <summary>
        /// Calling this again replaces the dictionary and all three lists, which discards every
        /// mapping and stage set so far. BillPhoneNo, BillFaxNo and BillCountry get entries here
        /// even though CorrectQueryText has no source names for them.
        /// </summary>
        public void InitializeColumns()
        {
            columns = new Dictionary<string, FuzzyConfigurationColumn>();

            FuzzyConfigurationColumn zipColumn = new FuzzyConfigurationColumn("BillZipCode");
            columns.Add("BillZipCode", zipColumn);

            FuzzyConfigurationColumn cityColumn = new FuzzyConfigurationColumn("BillCity");
            columns.Add("BillCity", cityColumn);
            FuzzyConfigurationColumn countryColumn = new FuzzyConfigurationColumn("BillCountry");
            columns.Add("BillCountry", countryColumn);
            FuzzyConfigurationColumn streetColumn = new FuzzyConfigurationColumn("BillStreet");
            columns.Add("BillStreet", streetColumn);

            FuzzyConfigurationColumn companyColumn = new FuzzyConfigurationColumn("BillCompany");
            columns.Add("BillCompany", companyColumn);
            FuzzyConfigurationColumn phoneColumn = new FuzzyConfigurationColumn("BillPhoneNo");
            columns.Add("BillPhoneNo", phoneColumn);
            FuzzyConfigurationColumn faxColumn = new FuzzyConfigurationColumn("BillFaxNo");
            columns.Add("BillFaxNo", faxColumn);
            FuzzyConfigurationColumn salesTaxColumn = new FuzzyConfigurationColumn("SalesTaxNo");
            columns.Add("SalesTaxNo", salesTaxColumn);
            FuzzyConfigurationColumn accountNoColumn = new FuzzyConfigurationColumn("AccountNo");
            columns.Add("AccountNo", accountNoColumn);
            FuzzyConfigurationColumn bankCodeColumn = new FuzzyConfigurationColumn("BankCode");
            columns.Add("BankCode", bankCodeColumn);
            FuzzyConfigurationColumn refIdColumn = new FuzzyConfigurationColumn("SupplierRefId");
            columns.Add("SupplierRefId", refIdColumn);
            // This is the only entry of the derived type, which both the HouseNumberColumn setter
            // and the HouseNum branch in Initialize cast to.
            FuzzyConfigurationColumn houseNumberColumn = new HouseNumberConfigurationColumn("BillHouseNumber");
            columns.Add("BillHouseNumber", houseNumberColumn);

            preRunQueries = new List<string>();
            recognitionStages = new List<SecurityStageType>();
            validStages = new List<SecurityStageType>();
        }

        /// <summary>
        /// Turns source column names in a query into bracketed field keys for later substitution,
        /// for example "where POST_CODE = '{BillZipCode}'" becomes "where [BillZipCode] =
        /// '{BillZipCode}'". string.Replace is ordinal and case-sensitive, so mixed-case
        /// placeholders such as {BillCity} stay as they are. Any substring match is replaced as
        /// well, including a name that merely contains "CITY" or "STREET".
        /// </summary>
        private static string CorrectQueryText(string input)
        {
            Dictionary<string, string> replaceStrings = new Dictionary<string, string>();
            replaceStrings.Add("BillZipCode", "POST_CODE");
            replaceStrings.Add("BillCity", "CITY");
            replaceStrings.Add("BillStreet", "STREET");
            replaceStrings.Add("BillCompany", "NAME_ORG1");
            replaceStrings.Add("SalesTaxNo", "USTID");
            replaceStrings.Add("AccountNo", "BANKN");
            replaceStrings.Add("BankCode", "BANKL");
            replaceStrings.Add("SupplierRefId", "PARTNER");
            replaceStrings.Add("BillHouseNumber", "HOUSE_NUM");
            foreach (KeyValuePair<string, string> item in replaceStrings)
            {
                input = input.Replace(item.Value, "[" + item.Key + "]");
            }
            return input;
        }

        /// <summary>
        /// Prepares the linked set and the configuration's queries, fields and threshold sets from
        /// this mapping. The connection is opened if needed and handed to the linked set, and it is
        /// not closed here. The linked set's query, field and threshold objects may be the same
        /// instances the configuration holds, since both are updated in place.
        /// </summary>
        public void Initialize(FuzzyImprovementConfiguration config, IDbConnection dbConnection, FuzzyImprovementSet linkedSet, int profileId, string storedProcedureQuery, string storedProcedureCountQuery)
        {
            if (dbConnection == null)
                throw new ArgumentNullException("dbConnection", "The database connection must be set");
            if (linkedSet == null)
                throw new ArgumentNullException("linkedSet", "The linked set must be set");
            if (dbConnection.State != ConnectionState.Open)
            {
                dbConnection.Open();
            }
            linkedSet.Connection = dbConnection;
            linkedSet.UpdateData = true;
            #region Queries
            // With a stored procedure the configured queries are dropped and both collections hold
            // only this one shared query object. TableName, column mappings and the ignore and
            // argument filters are then not applied.
            if(!string.IsNullOrEmpty(storedProcedureQuery))
            {
                FuzzyImprovementQuery q = new FuzzyImprovementQuery();
                q.Query = storedProcedureQuery;
                q.ParentConfig = config;
                q.IsStoredProcedure = true;
                q.IsPreLoadQuery = true;
                q.Active = true;
                q.Initialize();
                config.Queries.Clear();
                linkedSet.Queries.Clear();
                config.Queries.Add(q);
                linkedSet.Queries.Add(q);
            }
            else
            {
                foreach (FuzzyImprovementQuery q in config.Queries)
                {
                    // Putting parentheses around the OR lets the AND filters appended below apply
                    // to both city alternatives. SQL binds AND tighter than OR, so without them
                    // the filters would qualify only the second comparison.
                    if (q.Query == "Select * from V_RECO_LIEFERANTEN where CITY = '{BillCity}' OR CITY = '{BillCity(Ä)}'")
                    {
                        q.OriginalQuery = "Select * from V_RECO_LIEFERANTEN where (CITY = '{BillCity}' OR CITY = '{BillCity(Ä)}')";
                        q.Query = "Select * from V_RECO_LIEFERANTEN where (CITY = '{BillCity}' OR CITY = '{BillCity(Ä)}')";
                    }
                }

                if (!string.IsNullOrEmpty(TableName))
                {
                    foreach (FuzzyImprovementQuery q in config.Queries)
                    {
                        q.Active = true;
                        // Each rebuild starts from OriginalQuery rather than Query, so calling
                        // Initialize again does not append the filters twice. Worked example: with
                        // TableName "Suppliers", ZipColumn "ZIP", IgnoreColumn "Deleted" and
                        // ArgumentColumn "Client", the original "Select * from V_RECO_LIEFERANTEN
                        // where POST_CODE = '{BillZipCode}'" becomes "Select * from Suppliers
                        // where ZIP = '{BillZipCode}' AND Deleted='False' AND Client='{ARG}'".
                        StringBuilder sb = new StringBuilder(CorrectQueryText(q.OriginalQuery));
                        sb.Replace("[Tablename]", TableName);
                        sb.Replace("V_RECO_LIEFERANTEN", TableName);
                        // Groups[1] is empty when no bracket pair is found, so a query without
                        // placeholders stays active.
                        string firstReplace = System.Text.RegularExpressions.Regex.Match(sb.ToString(), @"\[(.+?)\]").Groups[1].Value;
                        if ((Columns.ContainsKey(firstReplace)) && (!string.IsNullOrEmpty(Columns[firstReplace].RelatedColumn)))
                        {
                            sb.Replace("[" + firstReplace + "]", Columns[firstReplace].RelatedColumn);
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(firstReplace))
                            {
                                q.Active = false;
                            }
                        }
                        // Each pass replaces every copy of one placeholder. The counter stops the
                        // loop if a mapped column name itself brings a new bracket back in. A lone
                        // "[" without "]" yields an empty key, which deactivates the query and
                        // ends the loop.
                        int i = 10000;
                        while (sb.ToString().Contains("["))
                        {
                            firstReplace = System.Text.RegularExpressions.Regex.Match(sb.ToString(), @"\[(.+?)\]").Groups[1].Value;
                            if ((Columns.ContainsKey(firstReplace)) && (!string.IsNullOrEmpty(Columns[firstReplace].RelatedColumn)))
                            {
                                sb.Replace("[" + firstReplace + "]", Columns[firstReplace].RelatedColumn);
                            }
                            else
                            {
                                // The query is deactivated but still saved below with its
                                // unresolved brackets and the appended filters.
                                q.Active = false;
                                break;
                            }
                            i--;
                            if (i <= 0) throw new System.ApplicationException("Endlessloop detected!");
                        }


                        // ignoreentries
                        if (!string.IsNullOrEmpty(IgnoreColumn))
                        {
                            sb.Append(" AND ");
                            sb.Append(IgnoreColumn);
                            sb.Append("=");
                            sb.Append("'False'");
                        }


                        if (!string.IsNullOrEmpty(ArgumentColumn))
                        {
                            sb.Append(" AND ");
                            sb.Append(ArgumentColumn);
                            sb.Append("=");
                            sb.Append("'{ARG}'");
                        }
                        // This only ever sets the flag, so a query already marked as pre-load
                        // stays marked even if it is not listed.
                        if (PreRunQueries.Contains(q.OriginalQuery))
                            q.IsPreLoadQuery = true;
                        q.Query = sb.ToString();
                    }
                }
            }
            #endregion Queries
            #region Fields
            // Fields are matched to columns by name; fields with no entry keep whatever column
            // values they already had.
            foreach (FuzzyImprovementField field in config.Fields)
            {
                if (Columns.ContainsKey(field.Name))
                {
                    field.RelatedColumn = Columns[field.Name].RelatedColumn;

                    field.AlternativeColumn = Columns[field.Name].AlternativeColumn;
                    // A field of type HouseNum must be named BillHouseNumber, because only that
                    // entry has an extraction field; with any other name the cast gives null and
                    // the access throws.
                    if (field.Type == FuzzyImprovementType.HouseNum)
                        field.ExtractFromField = ((Columns[field.Name] as HouseNumberConfigurationColumn).ExtractionField);
                }
            }
            #endregion Fields

            #region Tresholdsets
            if (linkedSet != null)
            {
                // With empty stage lists every threshold set ends up deactivated and not valid. A
                // set is active only if its stage is in RecognitionStages, and valid only if it is
                // in ValidStages, and the two are decided independently.
                foreach (FuzzyTresholdSet set in linkedSet.Tresholds)
                {
                    if (ValidStages.Contains(set.SecurityStage))
                    {
                        set.SetToValid = true;
                    }
                    else
                    {
                        set.SetToValid = false;
                    }
                    if (RecognitionStages.Contains(set.SecurityStage))
                    {
                        set.Deactivated = false;
                    }
                    else
                    {
                        set.Deactivated = true;
                    }
                    foreach (FuzzyTresholdField field in set.Fields)
                    {
                        // Threshold fields without a linked field, or whose linked field has no
                        // column entry, keep their current related column.
                        if (field.LinkedField != null)
                        {
                            if (Columns.ContainsKey(field.LinkedField.Name))
                            {
                                FuzzyConfigurationColumn col = Columns[field.LinkedField.Name];
                                field.RelatedColumn = col.RelatedColumn;
                            }
                        }
                    }
                }
            }
            #endregion
        }
    }

    /// <summary>
    /// Column entry for the house number, which also records the field it is extracted from.
    /// </summary>
    [Serializable]
    public class HouseNumberConfigurationColumn : FuzzyConfigurationColumn
    {
        string extractionField;
        public string ExtractionField
        {
            get { return extractionField; }
            set { extractionField = value; }
        }

        /// <summary>
        /// Internal, so only this assembly creates it; InitializeColumns does so for
        /// BillHouseNumber. The extraction field stays null until the HouseNumberColumn setter
        /// assigns BillStreet, and Initialize copies that value even when it is null.
        /// </summary>
        internal HouseNumberConfigurationColumn(string name)
            : base(name)
        {
            this.name = name;
            RelatedColumn = null;
            AlternativeColumn = null;
            extractionField = null;
        }
    }
}
