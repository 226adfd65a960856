/*
 * Post-recognition corrections for address data and for domain strings. ZipCityImprovement takes
 * each candidate set from recognition and finds the postal-code and city results by field name. It
 * looks the postal code up through a script data connection. When rows come back, it tries to
 * match the recognized city against them with the enabled fuzzy methods and rewrites both results
 * on a match. Its column definitions and data connection are set up lazily on the first Improve
 * call and reused afterwards, while ImprovementResult carries whether any set was corrected and
 * which method made the last correction.
 */
using System;
using System.Data;
using System.Linq;

using System.Collections.Generic;
using System.Timers;
using System.ComponentModel;


using valreza.AF.Common;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition;
using valreza.Recognition.Attributes;
using valreza.Core.DataConnection;
using valreza.AF.Common.Exceptionhandling;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using System.Windows.Forms;
using valreza.AF.Common.Attributes;
using valreza.Data.ScriptDB;
using valreza.Recognition.Recognition.ScriptDataConnection;
using valreza.Recognition.ScriptDataConnection;

namespace valreza.Recognition
{
    /// <summary>
    /// Outcome returned by Improve; the parameterless and one-argument constructors leave Succeed
    /// at false unless given and FuzzyType at the enum's default value.
    /// </summary>
    [Serializable]
    public class ImprovementResult
    {
        private FuzzyType fuzzyType;
        private bool succeed = false;

        public ImprovementResult()
        {
        }

        public ImprovementResult(bool succeed)
        {
            this.succeed = succeed;
        }

        public ImprovementResult(bool succeed, FuzzyType type)
        {
            this.succeed = succeed;
            fuzzyType = type;
        }

        public bool Succeed
        {
            get { return succeed; }
            set { succeed = value; }
        }

        public FuzzyType FuzzyType
        {
            get { return fuzzyType; }
            set { fuzzyType = value; }
        }
    }

    /// <summary>
    /// Properties marked SerializeToScript form the stored configuration; the column-name
    /// properties must name columns of Table, because the query output is indexed by exactly these
    /// names.
    /// </summary>
    [Serializable]
    public class ZipCityImprovement : Improvements.ImprovementBase
    {
        /// <summary>
        /// Default table and column names; the column names only reach the query definitions
        /// through Initialize, which runs once per instance.
        /// </summary>
        private string table = "CITY";
        private FuzzyType fuzzySearchType;
        /// <summary>
        /// One search object per improvement instance, reused for every Levenshtein lookup.
        /// </summary>
        private valreza.AF.Common.Fuzzy.FuzzySearch fuzzySearch = new AF.Common.Fuzzy.FuzzySearch();

        private string zipFieldName;
        private string countryFieldName;
        private string cityFieldName;

        private string cityColumnName = "City";
        private string zipColumnName = "Zip";
        private string alternativeCityColumnName = "AlterCity";

        private string citySoundexColumnName = "Soundex";

        /// <summary>
        /// Four definitions in fixed slots: 0 postal code, 1 city, 2 alternative city, 3 soundex.
        /// Improve writes query text into slots 0 and 1 by index, so the order built in Initialize
        /// must not change.
        /// </summary>
        private DataValidationColumnDefinition[] definitions;

        [ShowConfiguration(typeof(ConfigurationForms.StringConfiguration), "", "Data connection", "Please select a table:", 0), SerializeToScript()]
        public string Table
        {
            get { return this.table; }
            set { this.table = value; }
        }

        [ShowConfiguration(typeof(ConfigurationForms.EnumConfiguration), "", "Fuzzy Serach", "The fuzzy algorithm:", 0), SerializeToScript()]
        public FuzzyType FuzzySearchType
        {
            get { return fuzzySearchType; }
            set { fuzzySearchType = value; }
        }

        [ShowConfiguration(typeof(ConfigurationForms.FieldnameConfiguration), "", "Fields", "The postal code field name:", 0), SerializeToScript(), Configurable(ConfigurationType.Fieldname)]
        public string ZipFieldName
        {
            get { return zipFieldName; }
            set { zipFieldName = value; }
        }

        [ShowConfiguration(typeof(ConfigurationForms.FieldnameConfiguration), "", "Fields", "The country field name:", 0), SerializeToScript(), Configurable(ConfigurationType.Fieldname)]
        public string CountryFieldName
        {
            get { return countryFieldName; }
            set { countryFieldName = value; }
        }

        [ShowConfiguration(typeof(ConfigurationForms.FieldnameConfiguration), "", "Fields", "The city field name:", 0), SerializeToScript(), Configurable(ConfigurationType.Fieldname)]
        public string CityFieldName
        {
            get { return cityFieldName; }
            set { cityFieldName = value; }
        }

        [ShowConfiguration(typeof(ConfigurationForms.StringConfiguration), "", "Columns", "The city column name:", 0), SerializeToScript()]
        public string CityColumnName
        {
            get { return this.cityColumnName; }
            set { this.cityColumnName = value; }
        }

        [ShowConfiguration(typeof(ConfigurationForms.StringConfiguration), "", "Columns", "The postal code column name:", 0), SerializeToScript()]
        public string ZipColumnName
        {
            get { return this.zipColumnName; }
            set { this.zipColumnName = value; }
        }

        [ShowConfiguration(typeof(ConfigurationForms.StringConfiguration), "", "Columns", "The alternative city column name:", 1), SerializeToScript()]
        public string AlternativeCityColumnName
        {
            get { return this.alternativeCityColumnName; }
            set { this.alternativeCityColumnName = value; }
        }

        [ShowConfiguration(typeof(ConfigurationForms.StringConfiguration), "", "Columns", "The city soundex column name:", 2), SerializeToScript()]
        public string CitySoundexColumnName
        {
            get { return this.citySoundexColumnName; }
            set { this.citySoundexColumnName = value; }
        }

        /// <summary>
        /// Passed unchanged as the minimum score to RunLevenshteinForBestMatch; the backing field
        /// below defaults to 74.
        /// </summary>
        [ShowConfiguration(typeof(ConfigurationForms.IntegerConfiguration), "", "Fuzzy Serach", "The minimum LevenshteinNormalizationStep points to match:", 0), SerializeToScript()]
        public int MinLevenstheinPoints
        {
            get { return minLevenstheinPoints; }
            set { minLevenstheinPoints = value; }
        }

        /// <summary>
        /// Set by Initialize; once true, later edits to the column-name properties no longer reach
        /// definitions, although Improve re-applies table and query column on every call.
        /// </summary>
        private bool initialized = false;
        [Browsable(false)]
        DataInput input = new DataInput();

        /// <summary>
        /// Builds the column definitions from the current column-name properties and wires them
        /// into input, with the postal-code column as the column queried by.
        /// </summary>
        private void Initialize()
        {
            definitions = new DataValidationColumnDefinition[4];
            DataValidationColumnDefinition zip = new DataValidationColumnDefinition();
            zip.ColumnName = zipColumnName;
            DataValidationColumnDefinition city = new DataValidationColumnDefinition();
            city.ColumnName = cityColumnName;
            DataValidationColumnDefinition alternativeCity = new DataValidationColumnDefinition();
            alternativeCity.ColumnName = alternativeCityColumnName;
            DataValidationColumnDefinition soundex = new DataValidationColumnDefinition();
            soundex.ColumnName = citySoundexColumnName;
            definitions[0] = zip;
            definitions[1] = city;
            definitions[2] = alternativeCity;
            definitions[3] = soundex;

            input.QueryColumn = ZipColumnName;
            input.ColumnDefinition = definitions;

            initialized = true;
        }

        [ShowConfiguration(typeof(ConfigurationForms.SelectDataConConfiguration), "", "", "Specify the data connection:", 1), SerializeToScript()]
        public Guid ConnectionIdentifier
        {
            get { return connectionIdentifier; }
            set { connectionIdentifier = value; }
        }

        Guid connectionIdentifier = Guid.Empty;
        /// <summary>
        /// Guards InitializeDataCon so the connection is resolved from connectionIdentifier only
        /// once per instance; a later change of ConnectionIdentifier is not picked up.
        /// </summary>
        private bool initializedDatacCon = false;

        private int minLevenstheinPoints = 74;

        IScriptDataConnection dataCon;

        private void InitializeDataCon()
        {
            if (!initializedDatacCon)
            {
                dataCon = GetDataConnection(connectionIdentifier);
                initializedDatacCon = true;
            }
        }

        /// <summary>
        /// Returns null when the list is null or empty, and throws a DataConnectionException with a
        /// cancel action when no data connections exist. Otherwise each candidate set is handled
        /// independently; Succeed becomes true if any set was corrected, and FuzzyType names the
        /// method of the last correction, or None.
        /// </summary>
        public override ImprovementResult Improve(List<RecognitionResult[]> result)
        {
            bool returnValue = false;
            FuzzyType returnValue2 = FuzzyType.None;

            if (result != null && result.Count > 0)
            {
                if (this.DataConnections == null)
                    throw new DataConnectionException(string.Format(valreza_Recognition.ResultSorterDataConnectionExistException, this.connectionIdentifier.ToString()), null, ExceptionHandlingDefaultActions.Cancel);

                this.InitializeDataCon();

                if (!initialized)
                {
                    Initialize();
                }

                foreach (RecognitionResult[] results in result)
                {
                    string sessionTable = "";
                    bool cityFound = false;

                    // Sets lacking either the postal-code or the city field are skipped; when a
                    // field name occurs more than once, the first result is used.
                    if ((results.Where(c => c.ItemName == zipFieldName).Any()) && (results.Where(c => c.ItemName == cityFieldName).Any()))
                    {
                        RecognitionResult zip = results.Where(c => c.ItemName == zipFieldName).First();
                        RecognitionResult city = results.Where(c => c.ItemName == cityFieldName).First();

                        String zipString = zip.Text;
                        definitions[0].QueryText = zipString;
                        definitions[1].QueryText = city.Text;

                        // The country prefix is stripped from the query text only; zipString keeps
                        // the recognized text.
                        definitions[0].QueryText = StringNormalizationAndCorrectionExtensions.RemoveCountryPrefix(this.definitions[0].QueryText);

                        input.Table = this.table;
                        input.QueryColumn = zipColumnName;

                        DataOutput sessionResult = (DataOutput)this.dataCon.QueryResults(input);

                        // A failed lookup on text containing an 8 is retried once with every 8
                        // turned into 0, e.g. 1830 is queried as 1030; zipString then holds the
                        // rewritten value that a later match writes back to the postal-code
                        // result.
                        if (!sessionResult.Succeed && zipString.IndexOf("8") > -1)
                        {
                            zipString = zipString.Replace('8', '0');
                            definitions[0].QueryText = zipString;
                            sessionResult = (DataOutput)this.dataCon.QueryResults(input);
                        }

                        if (sessionResult.Succeed)
                        {
                            // Candidate city strings come from BuildCityResult in passes: pass 1
                            // is the whole uppercased text, pass 2 the part before the first
                            // hyphen. The loop ends when BuildCityResult returns false.
                            int index = 1;
                            // Trailing commas and periods are trimmed on the result itself, so the
                            // recognized text stays trimmed even when no match is found.
                            city.Text = city.Text.TrimEnd(new char[] { ',', '.' });
                            // This local is the candidate city string and is distinct from the
                            // DataInput field of the same name.
                            string input;
                            while (BuildCityResult(city.Text, index, out input))
                            {
                                // An empty candidate, such as pass 2 for text that starts with a
                                // hyphen, is skipped but still advances index.
                                if (input != "")
                                {
                                    // The best match is sought among the alternative city names.
                                    // The value returned through points is used as the row index
                                    // into the city column, whose entry is written back in
                                    // corrected case. The break ends the candidate loop.
                                    if (!cityFound && (fuzzySearchType & FuzzyType.Levenshtein) == FuzzyType.Levenshtein)
                                    {
                                        int points = 0;
                                        string[] alternativecCityNames = sessionResult.QueryResult[alternativeCityColumnName];
                                        string outPut = fuzzySearch.RunLevenshteinForBestMatch(input, alternativecCityNames, this.minLevenstheinPoints, out points);
                                        if (!string.IsNullOrEmpty(outPut))
                                        {
                                            sessionTable = sessionResult.QueryResult[cityColumnName][points];
                                            returnValue = true;
                                            city.Text = StaticFunctions.CorrectCase(sessionTable, false);
                                            zip.Text = zipString;
                                            returnValue2 = FuzzyType.Levenshtein;
                                            cityFound = true;
                                            break;
                                        }
                                    }

                                    // Substring search: the first alternative name containing the
                                    // candidate selects the city of the same row. IndexOf is
                                    // case-sensitive here, so the uppercased candidate only
                                    // matches stored values written in uppercase.
                                    if (!cityFound && (fuzzySearchType & FuzzyType.Like) == FuzzyType.Like)
                                    {
                                        int op = 0;
                                        string[] alternativecCityNames = sessionResult.QueryResult[alternativeCityColumnName];
                                        foreach (string likeValue in alternativecCityNames)
                                        {
                                            if (likeValue.IndexOf(input) > -1)
                                            {
                                                sessionTable = sessionResult.QueryResult[cityColumnName][op];
                                                returnValue = true;
                                                city.Text = StaticFunctions.CorrectCase(sessionTable, false);
                                                zip.Text = zipString;
                                                returnValue2 = FuzzyType.Like;
                                                cityFound = true;
                                                break;
                                            }
                                            op++;
                                        }

                                        // The inner break only leaves the row loop, so this second
                                        // break ends the candidate loop as well.
                                        if (cityFound)
                                            break;
                                    }

                                    // Soundex compares the OCR item's soundex code, not the
                                    // candidate string, with each row's soundex column; codes of
                                    // two characters or fewer are ignored. Its break leaves only
                                    // the row loop, after which cityFound blocks all matching in
                                    // later passes.
                                    if (!cityFound && (fuzzySearchType & FuzzyType.Soundex) == FuzzyType.Soundex)
                                    {
                                        if (!string.IsNullOrEmpty(city.LinkedOcrItem.OcrSoundex) && city.LinkedOcrItem.OcrSoundex.Length > 2)
                                        {
                                            string checkThis = city.LinkedOcrItem.OcrSoundex;
                                            int o = 0;
                                            foreach (string vs in sessionResult.QueryResult[citySoundexColumnName])
                                            {
                                                if (!String.IsNullOrEmpty(vs) && city.LinkedOcrItem.OcrSoundex.Length > 2)
                                                {
                                                    if (checkThis == vs)
                                                    {
                                                        sessionTable = sessionResult.QueryResult[cityColumnName][o];
                                                        returnValue = true;
                                                        city.Text = StaticFunctions.CorrectCase(sessionTable, false);
                                                        zip.Text = zipString;
                                                        returnValue2 = FuzzyType.Soundex;
                                                        cityFound = true;
                                                        break;
                                                    }
                                                }
                                                o++;
                                            }
                                        }
                                    }
                                }
                                index++;
                            }
                        }
                    }
                }
            }
            else
            {
                return null;
            }

            ImprovementResult improvementResult = new ImprovementResult(returnValue, returnValue2);

            return improvementResult;
        }

        /// <summary>
        /// Produces the candidate for a pass: index 1 always succeeds with the uppercased text, and
        /// index 2 succeeds only when a hyphen is present, e.g. Abc-Def gives ABC-DEF and then ABC.
        /// Any other index returns false with an empty string.
        /// </summary>
        private bool BuildCityResult(string input, int index, out string newString)
        {
            newString = "";

            if (index == 1)
            {
                newString = input.ToUpper();

                return true;
            }
            else if (index == 2)
            {
                if (input.IndexOf('-') > -1)
                {
                    newString = input.Substring(0, input.IndexOf('-')).ToUpper();
                    return true;
                }
            }

            newString = "";
            return false;
        }
    }

    /// <summary>
    /// Pre-correction that reduces a web or mail address to one uppercase label; ToString supplies
    /// its display name.
    /// </summary>
    [Serializable]
    public class ExtractDomain : valreza.CaptureThis.Common.Validation.IPreCorrectionProvider
    {
        public override string ToString()
        {
            return "Extract Domain";
        }

        #region IPreCorrectionProvider Members

        public string Correct(string stringToCorrect)
        {
            // Uppercasing first lets the prefix removals below match whatever the input's case,
            // and the returned label is uppercase too.
            stringToCorrect = stringToCorrect.ToUpper();

            // These prefixes are removed wherever they occur in the string, not only at its start.
            stringToCorrect = stringToCorrect.Replace("HTTPS://", "");
            stringToCorrect = stringToCorrect.Replace("HTTP://", "");
            stringToCorrect = stringToCorrect.Replace("FTP://", "");
            stringToCorrect = stringToCorrect.Replace("WWW.", "");

            //there can be an @-Symbol in the result
            if (stringToCorrect.IndexOf('@') > -1)
            {
                // Only the text after the first @ is kept, so a mail address is reduced to its
                // host part.
                stringToCorrect = stringToCorrect.Substring(stringToCorrect.IndexOf('@') + 1);
            }

            //extract the domain part
            if (stringToCorrect.IndexOf('.') > 0)
            {
                stringToCorrect = stringToCorrect.Substring(0, stringToCorrect.IndexOf('.'));
            }

            return stringToCorrect;
        }

        #endregion
    }
}
