/*
 * Pairs decimals with recognized fields, splits OCR lines into numeric columns, and configures a
 * supplier lookup. The analyzer's script-serialized settings name a fuzzy set, a data connection,
 * two document fields and the columns of a supplier table. Its helpers build select statements
 * keyed by zip or city and fetch a data connection once per instance. They also run a fuzzy
 * pre-query between two field-renaming passes. CheckWithIDatabaseConnection writes to dataCon, so
 * InitializeDataCon has to run before it; otherwise that write fails on a null reference.
 */
namespace valreza.Recognition.Recognition.Analyzer
{
  using valreza.AF.Common;
  using valreza.AF.Common.PageOcr;
  using valreza.CompletionV2.Common;
  using valreza.Core.DataConnection;
  using valreza.CaptureThis.Common.Recognition;
  using valreza.Learning.Domain;
  using valreza.Recognition.Analyzer;
  using valreza.Recognition.Attributes;
  using valreza.Recognition.ImproveAndNormalize;
  using valreza.Recognition.Recognition.Fieldfinder;
  using System;
  using System.Linq;
  using System.Data;
  using System.Data.SqlClient;
  using System.Drawing;
  using System.Configuration;
  using Ninject;
  using valreza.Recognition.ConfigurationForms;
  
    /// <summary>
    /// Carries a decimal together with the field name and recognition result it belongs to. The
    /// constructor sets only these three, so Region keeps its default until a caller assigns it.
    /// </summary>
    public class ValueItemname

    {
        RecognitionResult result;
        string fieldName;
        decimal value;
        Rectangle region;

        public ValueItemname(decimal value, string fieldName, RecognitionResult result)
        {           
            this.value = value;
            this.fieldName = fieldName;
            this.result = result;
        }

        public RecognitionResult Result
        {
            get { return result; }
            set { result = value; }
        }

        public string Fieldname
        {
            get { return fieldName; }
            set { fieldName = value; }
        }

        public decimal Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public Rectangle Region
        {
            get { return region; }
            set { region = value; }
        }
    }


  /// <summary>
  /// Splits one OCR line into numeric columns by trying three patterns in turn, each one dropping
  /// the leading column of the one before, and stops at the first pattern that matches.
  /// </summary>
  public class Dat3LineParser
  {
        /// <summary>
        /// One to three digits, then an optional separator with one decimal digit, then an optional
        /// trailing asterisk, e.g. "1,5" or "12*".
        /// </summary>
        private static string awColumn = @"(?<AW>\d{1,3}([,.]\d)?\*?)";
        /// <summary>
        /// A price always needs a comma or point followed by one to four digits, with an optional
        /// space on either side of the separator. An optional leading group of one or two digits
        /// plus a separator admits values such as "1.234,56": "1." is that group, "234" the
        /// three-digit part and "56" the decimals.
        /// </summary>
        private static string priceColumn = @"(?<EP>(\d{1,2}[,.])?((\d?\d{3})|\d{1,3})( )?(,|\.) ?\d{1,4})";
        private static string numberColumn = @"(?<number>[123])";

        /// <summary>
        /// Uses groups Gesamt, AW, EP, STD, number.
        /// </summary>
        internal bool Parse(OcrLine line, ref string gesamt, ref string ep, ref string anzahlZe, ref string std, ref string number)
        {
            // The fullest pattern is matched left to right. For "2 1,5 12,50 45,00 67,50" it gives
            // number "2", AW "1,5", STD "12,50", EP "45,00" and Gesamt "67,50".
            string p = string.Format("({0} )({1} )?{2} {3} {4}"
                                                        , numberColumn
                                                        , awColumn
                                                        , priceColumn.Replace("<EP>", "<STD>")
                                                        , priceColumn.Replace("<EP>", "<EP>")
                                                        , priceColumn.Replace("<EP>", "<Gesamt>"));
            var m = System.Text.RegularExpressions.Regex.Match(line.Text, p);
            if (!m.Success)
            {
                p = string.Format("{0} {1} {2} {3}"
                                                        , awColumn
                                                        , priceColumn.Replace("<EP>", "<STD>")
                                                        , priceColumn.Replace("<EP>", "<EP>")
                                                        , priceColumn.Replace("<EP>", "<Gesamt>"));
                // Without the number column, matching runs right to left. When a line holds more
                // price-like tokens than the pattern needs, the match taken is the one found
                // nearest the end of the line.
                m = System.Text.RegularExpressions.Regex.Match(line.Text, p, System.Text.RegularExpressions.RegexOptions.RightToLeft);
                if (!m.Success)
                {
                    // Last attempt, with only STD, EP and Gesamt, also matched right to left.
                    p = string.Format("{0} {1} {2}", priceColumn.Replace("<EP>", "<STD>")
                                                        , priceColumn.Replace("<EP>", "<EP>")
                                                        , priceColumn.Replace("<EP>", "<Gesamt>"));
                    m = System.Text.RegularExpressions.Regex.Match(line.Text, p, System.Text.RegularExpressions.RegexOptions.RightToLeft);
                }
            }

            if (m.Success)
            {
                // A group lookup for a name that is absent or did not take part in the match
                // yields an empty Value rather than null. So after a fallback pattern matches,
                // number, and for the last pattern also AW, are overwritten with empty strings
                // rather than left as passed in.
                if (m.Groups["Gesamt"] != null)
                {
                    gesamt = m.Groups["Gesamt"].Value;
                }
                if (m.Groups["AW"] != null)
                {
                    anzahlZe = m.Groups["AW"].Value;
                }
                if (m.Groups["EP"] != null)
                {
                    ep = m.Groups["EP"].Value;
                }
                if (m.Groups["STD"] != null)
                {
                    std = m.Groups["STD"].Value;
                }
                if (m.Groups["number"] != null)
                {
                    number = m.Groups["number"].Value;
                }
                // True once any pattern matched, even if some outputs came back empty.
                return true;
            }

            // No pattern matched, so every ref argument keeps the value the caller passed in.
            return false;
        }

  }

    /// <summary>
    /// This analyzer tries to cache supplier data for later usage.
    /// </summary>
    [Serializable]
    public class PreQueryZipResults : AnalyzerBase
    {

        /// <summary>
        /// Selects street, zip, the optional supplier id and city columns, and company from Table,
        /// filtered on the city column. A null or empty city yields an empty string instead of a
        /// query.
        /// </summary>
        private string BuildCityQuery(String city)
        {
            string query = "";
            string supplierIdQuery = "";
            string cityColumn = "";

            if (string.IsNullOrEmpty(city))
                return "";
            
          
            if (!string.IsNullOrEmpty(cityColumnName))
            {
                cityColumn = cityColumnName + ",";
            }

            if (!string.IsNullOrEmpty(supplierIdColumnName))
            {
                supplierIdQuery = supplierIdColumnName + ",";
            }

            // Single quotes in the city are doubled so the value stays a single SQL string
            // literal, e.g. A'B becomes 'A''B'.
            query = "select " + streetColumnName + "," + zipColumnName + "," + supplierIdQuery + cityColumn + companyColumnName + " from " + Table + "  where " + cityColumnName + " = " + "'" + city.Replace("'", "''") + "'";

            return query;
        }

        /// <summary>
        /// Same column list as BuildCityQuery, but filtered on the zip column. With the default
        /// settings and zip 12345 the result is: select Street,Zip,SupplierId,City,Name1 from
        /// SupplierDataSoundex  where Zip = '12345'.
        /// </summary>
        private string BuildQuery(String zip)
        {
            string query = "";
            string supplierIdQuery = "";
            string cityColumn = "";

            if (string.IsNullOrEmpty(zip))
                return "";
         

            // The supplier id and city columns are added only when their names are non-empty, and
            // each brings its own trailing comma so the column list stays well formed.
            if (!string.IsNullOrEmpty(cityColumnName))
            {
                cityColumn = cityColumnName + ",";
            }
          
            if (!string.IsNullOrEmpty(supplierIdColumnName))
            {
                supplierIdQuery = supplierIdColumnName + ",";
            }

            query = "select " + streetColumnName + "," + zipColumnName + "," + supplierIdQuery + cityColumn + companyColumnName + " from " + Table + "  where " + zipColumnName + " = " + "'" + zip.Replace("'", "''") + "'";

            return query;
        }



        /// <summary>
        /// Looks up a raw connection under the first configuration argument and checks that the
        /// base DataConnections is present. It fetches the script data connection for
        /// connectionIdentifier only on the first call and reuses it after that.
        /// </summary>
        private void InitializeDataCon()
        {
            conn = null;
            if (Configuration != null && Configuration.DataConnections != null && Configuration.Args != null)
            {
                if (Configuration.Args.Any())
                    conn = Configuration.DataConnections.DataConnections[Configuration.Args[0]];
            }

            // A missing DataConnections throws a DataConnectionException whose message includes
            // connectionIdentifier, with the rethrow handling action, before dataCon is fetched.
            if (DataConnections == null)
            {
                throw new valreza.AF.Common.Exceptionhandling.Exceptions.DataConnectionException(string.Format(valreza_Recognition.ResultSorterDataConnectionExistException,
                    connectionIdentifier.ToString()), null, AF.Common.Exceptionhandling.ExceptionHandlers.ExceptionHandlingDefaultActions.Rethrow);
            }

            // The flag is set only after GetDataConnection returns, so if that call throws, the
            // next call tries again.
            if (!initializedDatacCon)
            {
                dataCon = GetDataConnection(connectionIdentifier);
                initializedDatacCon = true;
            }
        }


    /// <summary>
    /// Uses a fuzzy set name to connect to the database (ConnectionString)
    /// and tries to cache supplier data for later usage (normalizers, matching)
    /// </summary>
    private void CheckWithIDatabaseConnection()
        {
            // Does nothing unless a fuzzy config exists and one of its sets has a Name exactly
            // equal to FuzzySet.
            if (Configuration != null && Configuration.FuzzyConfig != null)
            {
                var set = Configuration.FuzzyConfig.Sets.FirstOrDefault(c => c.Name == fuzzySet);
                if (set != null)
                {
                    FuzzyFieldRenamer fh = new FuzzyFieldRenamer();
                    // The first renaming pass takes the results, the fuzzy config, the zip field
                    // name and Page, and runs before the pre-query. RenameFields2 runs after the
                    // pre-query with the same config and zip field name.
                    fh.RenameFields1(_results, Configuration.FuzzyConfig, zipFieldName, Page);
                    IFuzzyImprovementService imageService;
       
                    // With ResetQuery on, every configured query has StartedQuery cleared before
                    // the pre-query runs.
                    if (resetQuery)
                    {
                        foreach (FuzzyImprovementQuery query1 in Configuration.FuzzyConfig.Queries)
                        {
                            query1.StartedQuery = false;
                        }
                    }

                    // The service is resolved from the shared Ninject kernel on each call instead
                    // of being kept in the instance.
                    imageService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IFuzzyImprovementService>();
                    // The pre-query runs against the matched set's connection. Its result sits on
                    // dataCon.QueryResult and is cleared right after RenameFields2, so it is held
                    // only across that pass.
                    dataCon.QueryResult = imageService.RunPreQuery(Configuration.FuzzyConfig, set.Connection, _results, Page, 0, true,Configuration);
                    fh.RenameFields2(_results, Configuration.FuzzyConfig, zipFieldName);
                    dataCon.QueryResult = null;

                    // use db combinations 
                    if (Configuration.FuzzyConfig.DBCombinations != null && Configuration.FuzzyConfig.DBCombinations.Count > 0)
                    {
                        try
                        {
                            finder.PreSetRecognitionObjects(this);
                            // Passes the last character of the zip field name, e.g. "e" for the
                            // default BillZipCode. An empty zip field name throws here, because
                            // the start index would be -1.
                            finder.FindStreetCompany(zipFieldName.Substring((zipFieldName.Length - 1)), Configuration.FuzzyConfig.DBCombinations, Configuration.FuzzyConfig.QuickDbCombinations);
                        }
                        finally
                        {
                            // PostSetRecognitionObjects always follows PreSetRecognitionObjects,
                            // even when FindStreetCompany throws.
                            finder.PostSetRecognitionObjects(this);
                        }
                    }
                }
            }
        }

        public override bool Analyze()
        {
          return false;
        }

        #region Members
        /// <summary>
        /// Default set name, compared exactly against the fuzzy config's set names.
        /// </summary>
        private String fuzzySet = "Absender Daten ermitteln";

        private Guid connectionIdentifier = Guid.Empty;
        /// <summary>
        /// Guards InitializeDataCon so the data connection is fetched once per instance.
        /// </summary>
        private bool initializedDatacCon = false;

        private bool justDataConnection;
        private bool resetQuery;

        private IScriptDataConnection dataCon = null;
        private IDbConnection conn = null;


        private StreetCompanyFinder finder = new StreetCompanyFinder();

        #endregion

        #region MetaData
        [valreza.AF.Common.Attributes.SerializeToScript, ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.StringConfiguration), "", "", "Fuzzy Set:", 8)]
        public string FuzzySet
        {
            get { return fuzzySet; }
            set { fuzzySet = value; }
        }

        [valreza.AF.Common.Attributes.SerializeToScript, ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.SelectDataConConfiguration), "", "", "Specify the data connection:", 1)]
        public Guid ConnectionIdentifier
        {
            get { return connectionIdentifier; }
            set { connectionIdentifier = value; }
        }


        [valreza.AF.Common.Attributes.SerializeToScript, ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.BooleanConfiguration), "", "", "Just Data Connection", 0)]
        public bool JustDataConnection
        {
            get { return justDataConnection; }
            set { justDataConnection = value; }
        }


        [valreza.AF.Common.Attributes.SerializeToScript, ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.BooleanConfiguration), "", "", "Reset Query?", 0)]
        public bool ResetQuery
        {
            get { return resetQuery; }
            set { resetQuery = value; }
        }


        [valreza.AF.Common.Attributes.SerializeToScript, Configurable(ConfigurationType.Fieldname), ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Select the city fieldname:", 0)]
        public string CityFieldName
        {
            get { return cityFieldName; }
            set { cityFieldName = value; }
        }

        [valreza.AF.Common.Attributes.SerializeToScript, Configurable(ConfigurationType.Fieldname), ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Select the zip fieldname:", 0)]
        public string ZipFieldName
        {
            get { return zipFieldName; }
            set { zipFieldName = value; }
        }
        
        
        [valreza.AF.Common.Attributes.SerializeToScript]
        public string ZipColumnName
        {
            get { return zipColumnName; }
            set { zipColumnName = value; }
        }

        [valreza.AF.Common.Attributes.SerializeToScript]
        public string CityColumnName
        {
            get { return cityColumnName; }
            set { cityColumnName = value; }
        }

        [valreza.AF.Common.Attributes.SerializeToScript]
        public string StreetColumnName
        {
            get { return streetColumnName; }
            set { streetColumnName = value; }
        }

        [valreza.AF.Common.Attributes.SerializeToScript]
        public string StreetSoundexColumnName
        {
            get { return streetSoundexColumnName; }
            set { streetSoundexColumnName = value; }
        }



        [valreza.AF.Common.Attributes.SerializeToScript]
        public string CompanyColumnName
        {
            get { return companyColumnName; }
            set { companyColumnName = value; }
        }

        [valreza.AF.Common.Attributes.SerializeToScript]
        public string CompanySoundexColumnName
        {
            get { return companySoundexColumnName; }
            set { companySoundexColumnName = value; }
        }

        [valreza.AF.Common.Attributes.SerializeToScript]
        public string SupplierIdColumnName
        {
            get { return supplierIdColumnName; }
            set { supplierIdColumnName = value; }
        }

        [valreza.AF.Common.Attributes.SerializeToScript]
        public string Table
        {
            get { return table; }
            set { table = value; }
        }

        /// <summary>
        /// Defaults for the document fields and the supplier table; together they produce the
        /// example query shown at BuildQuery.
        /// </summary>
        string cityFieldName = "BillCity";
        string zipFieldName = "BillZipCode";

        string zipColumnName = "Zip";
        string cityColumnName = "City";

        string streetColumnName = "Street";
        string streetSoundexColumnName = "Street1Soundex";

        string companyColumnName = "Name1";
        string companySoundexColumnName = "Name1Soundex";

        String supplierIdColumnName = "SupplierId";

        string table = "SupplierDataSoundex";

        #endregion

        /// <summary>
        /// Fixed descriptive text that does not depend on any setting of the instance.
        /// </summary>
        public override string ToString()
        {
            return "Try to cache supplier data for later usage";
        }
    }
}
