/*
 * Finds a postal code and its matching city on one OCR page and writes them as recognized fields,
 * using the script's zip/city data connection to check candidates. Analyze runs Initialize once
 * per call. For each region creator it reads the region's words and passes every plausible zip
 * code to findCity, which searches the neighbourhood allowed by the current LCID for words
 * resembling the cities known for that code. If no zip code leads anywhere, words the connection
 * knows as cities go to findZipCode for the reverse search. Both searches only add entries to the
 * shared combinations list; checkCombinations then picks one entry and CreateFields writes the
 * city and zip results and may set LCID. When a street field name is configured, FindStreetAndName
 * then tries several layouts to place a name and a street between the keyword line and the zip
 * line.
 */
using valreza.CaptureThis.Common.Data;
using valreza.Recognition.Names;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Attributes;
using valreza.Recognition.Recognition.FieldValidator;
using valreza.Recognition.Recognition.PreCorrectionProvider;
using valreza.Recognition.Recognition.Regions;
using valreza.Recognition.Regions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using valreza.AF.Common;
using System.Text.RegularExpressions;
using valreza.Recognition.ScriptDataConnection;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Comparer;
using valreza.AF.Common.Recognition;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.ResultSorter;

namespace valreza.Recognition.Analyzer
{
    /// <summary>
    /// Findet Postleitzahl und Ort anhand der Orts- und Postleitzahlendaten des Skripts.
    /// Optional werden das Länderkennzeichen gesetzt sowie Straße und Name ermittelt.
    /// </summary>
    [Serializable]
    public class FindZipCity : AnalyzerBase
    {
        /// <summary>
        /// Each element is cast to IRegionCreator in Analyze and used in array order; the first
        /// region that yields a chosen combination ends the analysis.
        /// </summary>
        private object[] regionCreators;
        /// <summary>
        /// Only used by checkCombinations when more than one combination exists; null skips the
        /// sorting step.
        /// </summary>
        private IResultSorter resultSorter;
        /// <summary>
        /// Alternative zip pattern, tested in Analyze only when the zip validator rejects a word;
        /// it must match the whole word because of the anchors.
        /// </summary>
        private string ukRegex = "^([A-PR-UWYZ0-9][A-HK-Y0-9][AEHMNPRTVXY0-9]?[ABEHMNPRVWXY0-9])$";
        /// <summary>
        /// Anchored only at the start, so "12-345" and "12-345abc" both match; used both in Analyze
        /// and as the fallback lookup in findCity.
        /// </summary>
        private string plRegex = "^\\d{2}\\-\\d{3}";
        private string zipFieldname;
        private string cityFieldname;
        private string streetFieldname;
        private string nameFieldname;
        private string keywordFieldname;
        /// <summary>
        /// Both flags start true and nothing in this class changes them, so the UK and PL branches
        /// in Analyze are always reachable.
        /// </summary>
        private bool ukActive = true;
        private bool plActive = true;
        private bool fillCountryCode = true;
        /// <summary>
        /// When true, words already marked Recognized are excluded when the region is read and are
        /// skipped again in findCity, findZipCode and CompareCity.
        /// </summary>
        private bool ignoreRecognized = true;
        /// <summary>
        /// Guards the one-time setup in Initialize; without it the LCID lists would gain duplicate
        /// entries on every Analyze call.
        /// </summary>
        private bool initialized = false;
        /// <summary>
        /// Looked up once in Initialize. If no matching connection exists it stays null, and the
        /// first lookup throws inside Analyze's try block, which logs the exception and returns
        /// false.
        /// </summary>
        private ZipCityConnection zipCityConnection = null;
        private RightFromField rightFromField = new RightFromField();
        private LeftFromField leftFromField = new LeftFromField();
        private AboveField aboveField = new AboveField();
        private BelowField belowField = new BelowField();
        /// <summary>
        /// A locale found in several lists gets several search directions. findCity tries them in
        /// the order right, left, above and stops at the first direction that produces a
        /// combination.
        /// </summary>
        private List<int> rightLcids = new List<int>();
        private List<int> leftLcids = new List<int>();
        private List<int> aboveLcids = new List<int>();
        private List<int> belowLcids = new List<int>();
        private CityComparer cityComparer = new CityComparer();
        /// <summary>
        /// Candidate zip/city pairs for the current region; cleared in Initialize and again before
        /// each region creator, so results never carry over between regions.
        /// </summary>
        private List<ZipCityResultCombination> combinations = new List<ZipCityResultCombination>();
        private SimpleCorrections corrections = new SimpleCorrections();
        private ValidationZipCode zipCodeValidation = new ValidationZipCode();
        /// <summary>
        /// newText and replaced carry a corrected zip text from findCity into CreateCombination.
        /// Both searches reset replaced first, so a correction applies only to combinations from
        /// the same call.
        /// </summary>
        private string newText = "";
        private bool replaced = false;
        /// <summary>
        /// Scratch item whose Region is overwritten before every above/below search; it only serves
        /// as input to CreateRectangle.
        /// </summary>
        private OcrItem tempItem = new OcrItem();

        /// <summary>
        /// Serialized to the script and edited as a configuration object.
        /// </summary>
        [SerializeToScript(null)]
        [Configurable(ConfigurationType.ConfigurationObject)]
        public virtual object[] RegionCreators
        {
            get { return this.regionCreators; }
            set
            {
                this.regionCreators = value;
            }
        }

        /// <summary>
        /// The setter uses an as-cast, so an object that does not implement IResultSorter silently
        /// becomes null.
        /// </summary>
        [SerializeToScript(null, true)]
        [ShowConfiguration(typeof(ObjectConfiguration), "Main", "", "Specify this to priorize recognized results", 0, typeof(IResultSorter))]
        [Configurable(ConfigurationType.ConfigurationObject)]
        public object ResultSorter
        {
            get { return this.resultSorter; }
            set { this.resultSorter = value as IResultSorter; }
        }

        /// <summary>
        /// Target field for the zip result. Its values "BillZipCode2" and "BillZipCode3" also
        /// switch on the overrule logic in checkCombinations.
        /// </summary>
        [SerializeToScript(null)]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Zip code field name:", 0)]
        [Configurable(ConfigurationType.Fieldname)]
        public string ZipFieldName
        {
            get
            {
                return this.zipFieldname;
            }
            set
            {
                this.zipFieldname = value;
            }
        }

        /// <summary>
        /// Target field for the city result; FindStreetAndName also reads it back to exclude the
        /// city's region.
        /// </summary>
        [SerializeToScript(null)]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "City field name:", 0)]
        [Configurable(ConfigurationType.Fieldname)]
        public string CityFieldname
        {
            get
            {
                return this.cityFieldname;
            }
            set
            {
                this.cityFieldname = value;
            }
        }

        /// <summary>
        /// When false, CreateFields still writes both fields but never changes LCID.
        /// </summary>
        [SerializeToScript(null)]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Fill country code?", 0)]
        public bool FillCountryCode
        {
            get
            {
                return fillCountryCode;
            }
            set
            {
                fillCountryCode = value;
            }
        }

        [SerializeToScript(null)]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Ignore recognized?", 0)]
        public bool IgnoreRecognized
        {
            get
            {
                return ignoreRecognized;
            }
            set
            {
                ignoreRecognized = value;
            }
        }

        /// <summary>
        /// A null or empty value skips FindStreetAndName entirely after a successful match.
        /// </summary>
        [SerializeToScript(null)]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Street field name:", 10), Configurable(ConfigurationType.Fieldname)]
        public string StreetFieldname
        {
            get
            {
                return this.streetFieldname;
            }
            set
            {
                this.streetFieldname = value;
            }
        }

        [SerializeToScript(null)]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Name field name:", 10), Configurable(ConfigurationType.Fieldname)]
        public string NameFieldname
        {
            get
            {
                return this.nameFieldname;
            }
            set
            {
                this.nameFieldname = value;
            }
        }

        /// <summary>
        /// FindStreetAndName returns at once when this is null; the keyword result's line bounds
        /// the street and name search.
        /// </summary>
        [SerializeToScript(null)]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Keyword field name:", 10), Configurable(ConfigurationType.Fieldname)]
        public string KeywordFieldname
        {
            get
            {
                return this.keywordFieldname;
            }
            set
            {
                this.keywordFieldname = value;
            }
        }

        public override string ToString()
        {
            return "Find Zip City combination";
        }

        /// <summary>
        /// Called at the start of every Analyze. The combination list is cleared each time, while
        /// regions, corrections, the connection lookup and the LCID lists are set up only on the
        /// first call.
        /// </summary>
        private void Initialize()
        {
            //  Cleanup
            this.combinations.Clear();

            if (!this.initialized)
            {

                #region Initializing Regions

                // belowField is used only by findZipCode's third search, which looks below the
                // city for the zip.
                this.belowField.HeightMultiplicator = 3;
                // The same corrections object feeds zipCodeValidation and is applied directly to
                // the zip text in findCity before the city lookup.
                this.corrections.Replaces = " =|—=-|O=0|o=0|I=1|z=2|(=|)=|B=8";
                this.zipCodeValidation.preCorrection = this.corrections;
                
                // Factors for the side regions used by both searches; they are only set here.
                leftFromField.WidthMultiplicator = 20;
                leftFromField.HeightMultiplicator = 1;

                rightFromField.WidthMultiplicator = 20;
                rightFromField.HeightMultiplicator = 1;

                #endregion

                #region Get Connections

                // Compares exact runtime types, so a subclass of ZipCityConnection is not picked
                // up; the result is null if no connection matches.
                this.zipCityConnection = (ZipCityConnection)DataConnections.FirstOrDefault(c => c.GetType() == typeof(ZipCityConnection));

                #endregion

                this.initialized = true;

                // Left-Right
                rightLcids.Add(0); // Default (?)
                // LCID 0 appears in all three lists, so an unset locale checks all three
                // directions.
                rightLcids.Add(1031); // DE
                rightLcids.Add(1036); // FR
                rightLcids.Add(1043); // NL
                rightLcids.Add(1045); // PL
                rightLcids.Add(1055); // TR

                leftLcids.Add(0); // Default (?)
                leftLcids.Add(7177); // ZA
                leftLcids.Add(1033); // US
                leftLcids.Add(3081); // AU
                leftLcids.Add(2057); // UK

                // Added after the left list, but only membership matters, so its position in the
                // list has no effect.
                rightLcids.Add(2055); // CH

                // No below list is declared; above is the last direction tried in findCity.
                aboveLcids.Add(0); // Default (?)
                aboveLcids.Add(7177); // ZA
                aboveLcids.Add(3081);       // AU
                aboveLcids.Add(2057);       // UK

            }
        }

        /// <summary>
        /// Compares region words against every known city for a zip code. Words are visited
        /// narrowest first, and every word/city pair scoring above 65 becomes a combination, so one
        /// word or one zip can yield several. Returns true if at least one pair qualified.
        /// </summary>
        private bool CompareCity(IEnumerable<OcrItem> items, List<string> cities, OcrItem zipItem)
        {
            // Despite its name, this holds the match score of the current pair, which is also
            // stored as the combination's points.
            int maxDifference = 0;
            bool result = false;
            if (items != null)
            {
                IOrderedEnumerable<OcrItem> itemList = items.OrderBy(c => c.Region.Width);

                foreach (OcrItem item in itemList)
                {
                    if (item.Recognized && ignoreRecognized) continue;
                    foreach (string city in cities)
                    {
                        maxDifference = cityComparer.GetMatchingQuote(city, item.Text);

                        // Strictly greater: a score of 66 qualifies, 65 does not.
                        if (maxDifference > 65)
                        {
                            result = true;
                            CreateCombination(zipItem, item, maxDifference, city);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Writes the chosen pair as two recognized results and then derives the country code. The
        /// city text comes from the connection's spelling, not the OCR text, while the zip keeps
        /// the OCR text, which CreateCombination may already have replaced with a corrected form.
        /// </summary>
        private void CreateFields(ZipCityResultCombination combination)
        {
            OcrItem zipItem = combination.ZipItem;
            OcrItem cityItem = combination.CityItem;

            RecognitionResult cityResult = cityItem.ToRecognitionResult(cityFieldname, combination.Points, RecognitionType.Detection, Identifier);
            cityResult.Text = (combination.City.CorrectCase(false));
            cityResult.Recognized = true;
            // The connection's spelling is kept before case correction so the LCID lookup uses the
            // same form the lookup returned.
            string rawCity = combination.City;
                               

            if (Testmode)
            {
                AddDetail("Created City Field", cityResult);
            }

            _results.AddResult(cityResult, false);
            RecognitionResult zipResult = zipItem.ToRecognitionResult(zipFieldname, combination.Points, zipItem.Text, RecognitionType.Detection, Identifier);
            zipResult.Recognized = true;

            if (Testmode)
            {
                AddDetail("Created Zip Field", zipResult);
            }
            _results.AddResult(zipResult, false);

            //Generating LCID value
            int lcid = zipCityConnection.GetLcid(zipResult.Text.RemoveCountryPrefix(), rawCity);

            // A non-zero result is taken as a match for the pair. Zero falls to the else branch,
            // which retries with the case-corrected city only when that text differs.
            if (lcid != 0)
            {
                // For 1043 and a four-character zip, the first word returned to its right that
                // starts with two letters is appended in upper case; for example "1234" followed
                // by "ab" becomes "1234 AB". Only the first such word is used.
                if (lcid == 1043)
                {
                    if (zipResult.Text.RemoveCountryPrefix().Length == 4)
                    {

                        OcrItem[] items = zipResult.LinkedOcrItem.GetRightWords(ocrResults.GetPage(Page), WordType.Word, 3);

                        if (items != null && items.Any())
                        {
                            foreach (OcrItem item in items)
                            {

                                if (Regex.IsMatch(item.Text, @"^[A-Za-z]{2}"))
                                {
                                    zipResult.Text = zipResult.Text + " " + item.Text.ToUpper();
                                    break;
                                }
                            }
                        }
                    }
                }


                if (this.fillCountryCode)
                {
                    // The value 9999 is never written to LCID, either here or in the retry below.
                    if (lcid != 9999)
                    {
                        LCID = lcid;
                    }
                }
            }
            else
            {

                // If case correction left the city unchanged, a second lookup would get the same
                // input, so it is skipped. The retry passes the zip text without removing the
                // country prefix.
                if (rawCity != cityResult.Text)
                {
                    if (this.fillCountryCode)
                    {

                        lcid = zipCityConnection.GetLcid(zipResult.Text, cityResult.Text);
                        if (lcid != 0 && (lcid != 9999))
                        {
                            LCID = lcid;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores one candidate pair. When findCity replaced the zip text, the OCR item's own Text
        /// is overwritten here, so the corrected text is also what CreateFields later writes.
        /// </summary>
        private void CreateCombination(OcrItem zipItem, OcrItem cityItem, int points, string city)
        {
            ZipCityResultCombination combination = new ZipCityResultCombination();

            if (replaced)
            {
                zipItem.Text = newText;
            }

            combination.CityItem = cityItem;
            combination.ZipItem = zipItem;
            combination.Points = points;
            combination.City = city;
            combinations.Add(combination);
        }

        /// <summary>
        /// Reverse search that starts from a word the connection knows as a city. It fetches all
        /// zip codes for that city, then in each direction allowed by LCID validates the nearby
        /// words as zip codes. Each word that is similar to a known code at threshold 49 becomes a
        /// combination with fixed points of 100 and the city word's own text.
        /// </summary>
        private bool findZipCode(OcrItem cityItem, SinglePageResultReader singleReader)
        {
            replaced = false;
            // Remember original city
            string orgCity = cityItem.Text;
            // Already recognized city words are not used as anchors when ignoreRecognized is set.
            if (cityItem.Recognized && ignoreRecognized) return false;
            List<string> zipCodes = zipCityConnection.FindZipCodes(orgCity);
            // A city with no known zip codes cannot produce a combination, so no regions are
            // built.
            if (zipCodes == null || zipCodes.Count == 0) return false;

            string[] zipCodesList = zipCodes.ToArray();
            // Right
            if (rightLcids.Contains(LCID))
            {
                Rectangle region = leftFromField.CreateRectangle(cityItem);
                if (Testmode)
                {
                    AddDetail("Created region right from field", region);
                }

                OcrItem[] items = singleReader.GetItemsAtRectangle(region, AF.Common.PageOcr.WordType.Word);
                if (items != null)
                {
                    bool found = false;
                    foreach (OcrItem item in items)
                    {
                        if (zipCodeValidation.IsZipCode(item.Text))
                        {
                            if (item.Text.IsSimilar(zipCodesList, 49, true))
                            {
                                CreateCombination(item, cityItem, 100, cityItem.Text);
                            }
                        }
                    }
                    if (found)
                    {
                        return true;
                    }
                }
            }
            if (leftLcids.Contains(LCID))
            {
                Rectangle region = rightFromField.CreateRectangle(cityItem);
                if (Testmode)
                {
                    AddDetail("Created region left from field", region);
                }

                OcrItem[] items = singleReader.GetItemsAtRectangle(region, AF.Common.PageOcr.WordType.Word);
                if (items != null)
                {
                    bool found = false;
                    foreach (OcrItem item in items)
                    {
                        if (zipCodeValidation.IsZipCode(item.Text))
                        {
                            if (item.Text.IsSimilar(zipCodesList, 49, true))
                            {
                                CreateCombination(item, cityItem, 100, cityItem.Text);
                            }
                        }
                    }
                    if (found)
                    {
                        return true;
                    }
                }
            }

            // Above
            if (aboveLcids.Contains(LCID))
            {
                // Widens the city box to the left by five times its height, keeping Y and height;
                // for example X=500, width 200, height 20 gives X=400, width 300. belowField then
                // builds the search region from this box.
                tempItem.Region = new Rectangle(cityItem.Region.X - (cityItem.Region.Height * 5), cityItem.Region.Y, cityItem.Region.Width + (cityItem.Region.Height * 5), cityItem.Region.Height);

                Rectangle region = belowField.CreateRectangle(tempItem);

                if (Testmode)
                {
                    AddDetail("Created region above from field", region);
                }

                OcrItem[] items = singleReader.GetItemsAtRectangle(region, AF.Common.PageOcr.WordType.Word);
                if (items != null)
                {
                    bool found = false;
                    foreach (OcrItem item in items)
                    {
                        if (zipCodeValidation.IsZipCode(item.Text))
                        {
                            if (item.Text.IsSimilar(zipCodesList, 49, true))
                            {
                                CreateCombination(item, cityItem, 100, cityItem.Text);
                            }
                        }
                    }
                    if (found)
                    {
                        return true;
                    }
                }
            }
            return false;

        }

        /// <summary>
        /// Forward search that starts from a zip-like word. It normalizes the text, looks up the
        /// cities for it with two fallbacks, and then checks the regions allowed by LCID in the
        /// order right, left, above. It returns true as soon as CompareCity adds a combination for
        /// one direction, so later directions are not searched.
        /// </summary>
        private bool findCity(OcrItem zipItem, SinglePageResultReader singleReader)
        {
            replaced = false;
            // Remember original zip
            string orgZip = zipItem.Text.RemoveCountryPrefix();

            // The country prefix is removed before this check, but recognized words are rejected
            // regardless of their text.
            if (zipItem.Recognized && ignoreRecognized) return false;

            if (corrections != null)
            {
                // Corrections run on the prefix-free text; the original item text is left
                // untouched unless the 'O' fallback applies.
                orgZip = corrections.Correct(orgZip);
            }

            List<string> cities = zipCityConnection.FindCities(orgZip);
            //Replaces '0' with 'O'
            if (cities == null || cities.Count == 0)
            {
                // Only for an upper-case letter followed by '0' and more than two characters:
                // "K0A" becomes "KOA". The corrected text is remembered so CreateCombination
                // writes it into the zip item.
                if (Regex.IsMatch(orgZip, "^[A-Z]0") && orgZip.Length > 2)
                {
                    replaced = true;
                    orgZip = orgZip.Substring(0, 1) + "O" + orgZip.Substring(2);
                    newText = orgZip;
                    cities = zipCityConnection.FindCities(orgZip);
                }
                else if (Regex.IsMatch(zipItem.Text, plRegex))
                {
                    // The Polish-style fallback looks up the raw item text, with its prefix and
                    // hyphen, rather than the corrected text.
                    cities = zipCityConnection.FindCities(zipItem.Text);
                }
            }
            //If city found
            if (cities != null && cities.Count > 0)
            {
                //Check right?
                if (rightLcids.Contains(LCID))
                {
                    Rectangle region = rightFromField.CreateRectangle(zipItem);
                    if (Testmode)
                    {
                        AddDetail("Created region right from field", region);
                    }

                    OcrItem[] items = singleReader.GetItemsAtRectangle(region, AF.Common.PageOcr.WordType.Word);

                    if (CompareCity(items, cities, zipItem))
                    {
                        return true;
                    }
                }
                //Check left?
                if (leftLcids.Contains(LCID))
                {
                    Rectangle region = leftFromField.CreateRectangle(zipItem);
                    if (Testmode)
                    {
                        AddDetail("Created region left from field", region);
                    }

                    OcrItem[] items = singleReader.GetItemsAtRectangle(region, AF.Common.PageOcr.WordType.Word);

                    if (CompareCity(items, cities, zipItem))
                    {
                        return true;
                    }
                }
                //Check above?
                if (aboveLcids.Contains(LCID))
                {
                    // Same widening as in findZipCode, but aboveField is used here because the
                    // city is sought above the zip.
                    tempItem.Region = new Rectangle(zipItem.Region.X - (zipItem.Region.Height * 5), zipItem.Region.Y, zipItem.Region.Width + (zipItem.Region.Height * 5), zipItem.Region.Height);

                    Rectangle region = aboveField.CreateRectangle(tempItem);

                    if (Testmode)
                    {
                        AddDetail("Created region above from field", region);
                    }

                    OcrItem[] items = singleReader.GetItemsAtRectangle(region, AF.Common.PageOcr.WordType.Word);

                    if (CompareCity(items, cities, zipItem))
                    {
                        return true;
                    }
                }
                
            }
            return false;
        }

        /// <summary>
        /// Picks exactly one combination and writes it through CreateFields, returning false only
        /// when the list is empty. With several candidates it tries, in order: overrules for the
        /// second and third billing zip fields, then the result sorter, then the first pair whose
        /// city and zip share a baseline, then the highest points.
        /// </summary>
        private bool checkCombinations()
        {
            if (combinations.Count == 1)
            {
                this.CreateFields(combinations[0]);
                return true;
            }
            else if (combinations.Count > 1)
            {
                // Overrule logic applies only to these two field names; other field names go
                // straight to the sorter.
                if (zipFieldname == "BillZipCode2" || zipFieldname == "BillZipCode3")
                {
                    if (Results.Variables != null)
                    {
                        if (zipFieldname == "BillZipCode2")
                        {
                            // Records in the result variables that the top or bottom address had
                            // more than one candidate; existing keys are left as they are.
                            if (!Results.Variables.ContainsKey("foundOtherZipCitiesTop"))
                            {
                                Results.Variables.Add("foundOtherZipCitiesTop", true);
                            }
                        }


                        if (zipFieldname == "BillZipCode3")
                        {
                            if (!Results.Variables.ContainsKey("foundOtherZipCitiesBottom"))
                            {
                                Results.Variables.Add("foundOtherZipCitiesBottom", true);
                            }
                        }
                    }

                    //First try to find an existing variable to overrule
                    string cityOverRec = null;
                    string zipOverREc = null;
                    if (Results.Variables != null)
                    {

                        // A city already stored under "BillCity1" wins if any candidate is similar
                        // at threshold 90. The zip check below needs exact text equality.
                        if (Results.Variables.ContainsKey("BillCity1"))
                        {
                            cityOverRec = Convert.ToString(Results.Variables["BillCity1"]);
                            ZipCityResultCombination found = combinations.FirstOrDefault(x => x.City.IsSimilar(cityOverRec, 90, FieldType.Rest));
                            if (found != null)
                            {
                                CreateFields(found);
                                return true;
                            }
                        }
                        if (Results.Variables.ContainsKey("BillZipCode1"))
                        {
                            zipOverREc = Convert.ToString(Results.Variables["BillZipCode1"]);
                            ZipCityResultCombination found = combinations.FirstOrDefault(x => x.ZipItem?.Text == zipOverREc);
                            if (found != null)
                            {
                                CreateFields(found);
                                return true;
                            }
                        }
                    }
                    // Last overrule: a city label found on the page, matched at the same
                    // similarity threshold of 90.
                    string cityLabel = _results.GetCityLabel(ocrResults.GetPage(Page));
                    if (!String.IsNullOrEmpty(cityLabel))
                    {
                        ZipCityResultCombination found = combinations.FirstOrDefault(x => x.City.IsSimilar(cityLabel, 90, FieldType.Rest));
                        if (found != null)
                        {
                            CreateFields(found);
                            return true;
                        }
                    }
                }

                if (resultSorter != null)
                {
                    // The sorter gets this analyzer's context before sorting and has it released
                    // afterwards, mirroring the region creator calls in Analyze.
                    resultSorter.PreSetRecognitionObjects(this);

                    //Extract all combinations: 
                    RecognitionResult[][] combinations = new RecognitionResult[this.combinations.Count][];
                    int i = 0;
                    foreach (var combination in this.combinations)
                    {
                        RecognitionResult[] result = new RecognitionResult[2];
                        result[0] = combination.CityResult;
                        result[1] = combination.ZipResult;
                        combinations[i] = result;
                        i++;
                    }

                    var results = resultSorter.SortResults(combinations);
                    resultSorter.PostSetRecognitionObjects(this);

                    if (results != null && results.Any())
                    {
                        // The winning pair is mapped back to its combination through the linked
                        // OCR items: index 0 is the city and index 1 is the zip, matching how the
                        // arrays were built above.
                        ZipCityResultCombination item = this.combinations.FirstOrDefault(v => v.CityItem == results.ElementAt(0)[0].LinkedOcrItem && v.ZipItem == results.ElementAt(0)[1].LinkedOcrItem);
                        if (item != null)
                        {
                            this.CreateFields(item);
                            return true;
                        }
                    }
                }

                // Prefers a pair whose city and zip bottoms are similar, with the city height
                // passed as the tolerance, so the city lies on the zip's line.
                ZipCityResultCombination singleYMatch = combinations.FirstOrDefault(x => x.CityItem.Region.Bottom.IsSimilar(x.ZipItem.Region.Bottom, x.CityItem.Region.Height));
                if (singleYMatch != null)
                {
                    CreateFields(singleYMatch);
                    return true;
                }

                // Takes the first combination in list order that has the highest points; ties are
                // decided by the order in which the searches added them.
                ZipCityResultCombination best = combinations.FirstOrDefault(x => x.Points == combinations.Max(c => c.Points));
                if (best != null)
                {
                    CreateFields(best);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Entry point for the analyzer. For each region creator it clears old candidates, reads
        /// the region's words and runs the forward search on zip-like words. If none of them
        /// succeeds, it runs the reverse search on known city words. The first region whose
        /// candidates checkCombinations accepts ends the run with true. Any exception is logged and
        /// the method returns false; test mode also records the elapsed time.
        /// </summary>
        public override bool Analyze()
        {
            Stopwatch stopWatchTotal = new Stopwatch();

            stopWatchTotal.Start();
            try
            {
                Initialize();

                if (regionCreators != null)
                {
                    SinglePageResultReader reader = ocrResults.GetPage(Page);
                    foreach (object obj in regionCreators)
                    {
                        // Prevents candidates from an earlier region creator from competing with
                        // those of the current region.
                        combinations.Clear();
                        (obj as IRegionCreator).PreSetRecognitionObjects(this);

                        Rectangle zipCityRegion = (obj as IRegionCreator).CreateRegion();
                        if (Testmode)
                        {
                            AddDetail("Created region", zipCityRegion);
                        }
                        // Already recognized words are filtered out here as well, before any zip
                        // or city test.
                        OcrItem[] items = reader.GetItemsAtRectangle(zipCityRegion, ignoreRecognized: ignoreRecognized);

                        if (items != null)
                        {
                            bool found = false;
                            foreach (OcrItem item in items)
                            {

                                string text = item.Text;
                                // This is an else-if chain: a word accepted by the zip validator
                                // never reaches the UK or PL tests, and the PL test runs only when
                                // the UK pattern fails.
                                if (zipCodeValidation.IsZipCode(text))
                                {

                                    if (findCity(item, reader))
                                    {
                                        found = true;
                                    }
                                }
                                else if (ukActive && Regex.IsMatch(text, ukRegex))
                                {
                                    if (Regex.IsMatch(text, ukRegex))
                                    {
                                        if (findCity(item, reader))
                                        {
                                            found = true;
                                        }
                                    }
                                }
                                else if (plActive)
                                {
                                    if (Regex.IsMatch(text, plRegex))
                                    {
                                        if (findCity(item, reader))
                                        {
                                            found = true;
                                        }
                                    }
                                }
                            }

                            // The reverse search runs only when no zip-like word led to a
                            // combination in this region.
                            if (!found)
                            {
                                // Whole-word and case-insensitive: words matching this list are
                                // never used as city anchors, even when IsCity accepts them.
                                string ignoreRegex = @"^(TELEPHONE|BANK|PRICE|PO|PAGE)$";
                                foreach (OcrItem item in items)
                                {
                                    if (zipCityConnection.IsCity(item.Text.ToUpper()))
                                    {
                                        if (!Regex.IsMatch(item.Text, ignoreRegex, RegexOptions.IgnoreCase))
                                        {
                                            if (findZipCode(item, reader))
                                            {
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        (obj as IRegionCreator).PostSetRecognitionObjects(this);
                        // Combinations from both searches are resolved together here; on success
                        // the remaining region creators are not run.
                        if (checkCombinations())
                        {
                            if (!string.IsNullOrEmpty(this.streetFieldname))
                            {
                                this.FindStreetAndName();
                            }

                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including a missing data connection, are logged under this policy
                // and end the method with false.
                HandleException(ex, "Log Only Policy", true);
            }
            finally
            {
                stopWatchTotal.Stop();

                if (Testmode)
                {
                    AddDetail("Processed recognition in " + stopWatchTotal.ElapsedMilliseconds.ToString() + " ms");
                }
            }

            return false;

        }

        /// <summary>
        /// Looks for a name and a street in the address block next to an already written zip.
        /// Candidates are long groups from the lines between the keyword and the zip, inclusive,
        /// that overlap none of the zip, city or keyword regions. The three layout checks run first
        /// with strict name rules and then again accepting any name, and the first match stops the
        /// search.
        /// </summary>
        private void FindStreetAndName()
        {
            RecognitionResult keywordResult = null;
            RecognitionResult zipResult = null;
            RecognitionResult cityResult = null;

            if (keywordFieldname == null) return;
            // TryGetValue leaves a result null when the field is missing, and any missing result
            // skips the search below.
            this._results.PageResults[Page].TryGetValue(keywordFieldname, out keywordResult);
            this._results.PageResults[Page].TryGetValue(zipFieldname, out zipResult);
            this._results.PageResults[Page].TryGetValue(cityFieldname, out cityResult);

            SinglePageResultReader reader = ocrResults.GetPage(Page);
            if (keywordResult!=null && zipResult!=null && reader!=null && reader.LongGroups!=null && cityResult != null)
            {
                // Min and max make the line range work whether the keyword lies above or below the
                // zip.
                var minline = Math.Min(zipResult.Line, keywordResult.Line);
                var maxline = Math.Max(zipResult.Line, keywordResult.Line);

                // Must run before the IsFirstName and IsLastName calls below.
                NameValidator.Initialize(this.Scriptpath);

                ValidationStreet streetValidator = new ValidationStreet();
                streetValidator.PreCorrection = new SimpleCorrections() { Replaces = "" };

                var possibleItems = reader.LongGroups.Where(c => c.Line >= minline && c.Line <= maxline && !c.Region.IntersectsWith(zipResult.Region)
                    && !c.Region.IntersectsWith(cityResult.Region) && !c.Region.IntersectsWith(keywordResult.Region)).ToList();
                if (possibleItems.Any())
                {
                    // Salutation words are matched as whole group texts, ignoring case.
                    var possibleAnrede = possibleItems.Where(c => c.Text.ToLower() == "firma" || c.Text.ToLower() == "frau" || c.Text.ToLower() == "herr").ToList();
                    // A group counts as a street if the validator accepts it or its text ends in a
                    // digit once special characters are removed. Widest groups come first so
                    // FirstOrDefault picks the widest.
                    var possibleStreets = possibleItems.Where(c => streetValidator.Validate(c, "", false) != null || Regex.IsMatch(c.Text.RemoveSpecialChars(true), @"\d$")).OrderByDescending(x => x.Region.Width).ToList();
                    var possibleFirstNames = possibleItems.Where(c => NameValidator.IsFirstName(c.Text)).OrderByDescending(x => x.Region.Width).ToList();
                    var possibleLastNames = possibleItems.Where(c => NameValidator.IsLastName(c.Text)).OrderByDescending(x => x.Region.Width).ToList();

                    if (this.FindNameStreetLinksBuendig(possibleItems, zipResult, possibleStreets, possibleFirstNames, possibleLastNames, possibleAnrede))
                        return;
                    if (this.FindStreetLeftNameAbove(possibleItems, zipResult, possibleStreets, possibleFirstNames, possibleLastNames, possibleAnrede))
                        return;
                    if (this.FindStreetAboveNameAbove(possibleItems, zipResult, possibleStreets, possibleFirstNames, possibleLastNames, possibleAnrede))
                        return;
                    if (this.FindNameStreetLinksBuendig(possibleItems, zipResult, possibleStreets, possibleFirstNames, possibleLastNames, possibleAnrede, true))
                        return;
                    if (this.FindStreetLeftNameAbove(possibleItems, zipResult, possibleStreets, possibleFirstNames, possibleLastNames, possibleAnrede, true))
                        return;
                    if (this.FindStreetAboveNameAbove(possibleItems, zipResult, possibleStreets, possibleFirstNames, possibleLastNames, possibleAnrede, true))
                        return;
                }
            }
        }

        /// <summary>
        /// Layout in which street and name are left-aligned with the zip: street on the line
        /// directly above the zip, name on the line above that. The street must overlap a street
        /// candidate. The name must overlap a name candidate, lie below the first salutation, or
        /// nameUnsafe must be set.
        /// </summary>
        private bool FindNameStreetLinksBuendig(List<OcrItem> allLongGroups, RecognitionResult zipResult, List<OcrItem> possibleStreets, List<OcrItem> possibleFirstNames, List<OcrItem> possibleLastNames, List<OcrItem> possibleAnrede, bool nameUnsafe = false)
        {
            Rectangle regionForLeft = zipResult.Region;
            // When the zip group is a ":" followed by the code, the code's own left edge is used
            // for alignment so the colon does not shift it.
            if (zipResult != null && zipResult.LinkedOcrItem != null && zipResult.LinkedOcrItem.InnerItems != null && zipResult.LinkedOcrItem.InnerItems.Count == 2 && zipResult.LinkedOcrItem.InnerItems[0].Text == ":")
            {
                regionForLeft = zipResult.LinkedOcrItem.InnerItems[1].Region;               
            }


            // Left edges count as aligned within twice the zip height.
            var possibleAbove = allLongGroups.Where(c => c.Region.Left.IsSimilar(regionForLeft.Left, zipResult.Region.Height * 2)).OrderByDescending(x => x.Region.Width).ToList();
            if (possibleAbove.Any())
            {
                var street = possibleAbove.FirstOrDefault(c => c.Line == zipResult.Line - 1);
                var name = possibleAbove.FirstOrDefault(c => c.Line == zipResult.Line - 2);

                // A name line made only of digits, such as "12345", is skipped and the group one
                // line higher is used instead.
                if (name != null && Regex.IsMatch(name.Text, @"^\d{1,10}$"))
                {
                    name = possibleAbove.FirstOrDefault(c => c.Line == zipResult.Line - 3);
                }

                if (street != null && name != null)
                {
                    OcrItem streetResult = null;
                    OcrItem nameResult = null;

                    if (possibleStreets.Any(c => c.Region.IntersectsWith(street.Region)))
                    {
                        streetResult = street;
                    }

                    if (possibleFirstNames.Any(c => c.Region.IntersectsWith(name.Region)) || possibleLastNames.Any(c => c.Region.IntersectsWith(name.Region)))
                    {
                        nameResult = name;
                    }
                    else if (possibleAnrede != null && possibleAnrede.Any() && name.Line > possibleAnrede.First().Line)
                    {
                        nameResult = name;
                    }
                    else if (nameUnsafe)
                    {
                        nameResult = name;
                    }

                    if (streetResult != null && nameResult != null)
                    {
                        AddStreetAndNameResult(nameResult, streetResult);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Layout in which the street is the widest group on the zip's own line that lies entirely
        /// to the left of the zip, and the name is the widest group on the line above.
        /// </summary>
        private bool FindStreetLeftNameAbove(List<OcrItem> allLongGroups, RecognitionResult zipResult, List<OcrItem> possibleStreets, List<OcrItem> possibleFirstNames, List<OcrItem> possibleLastNames, List<OcrItem> possibleAnrede, bool nameUnsafe = false)
        {

            var possibleLeft = allLongGroups.Where(c => c.Line == zipResult.Line && c.Region.Right < zipResult.Region.Left).OrderByDescending(x => x.Region.Width).ToList();
            var possibleAbove = allLongGroups.Where(c => c.Line == zipResult.Line - 1).OrderByDescending(x => x.Region.Width).ToList();
            if (possibleLeft.Any() && possibleAbove.Any())
            {
                var street = possibleLeft.FirstOrDefault();
                var name = possibleAbove.FirstOrDefault();

                if (street != null && name != null)
                {
                    OcrItem streetResult = null;
                    OcrItem nameResult = null;

                    if (possibleStreets.Any(c => c.Region.IntersectsWith(street.Region)))
                    {
                        streetResult = street;
                    }

                    if (possibleFirstNames.Any(c => c.Region.IntersectsWith(name.Region)) || possibleLastNames.Any(c => c.Region.IntersectsWith(name.Region)))
                    {
                        nameResult = name;
                    }
                    else if (nameUnsafe)
                    {
                        nameResult = name;
                    }

                    if (streetResult != null && nameResult != null)
                    {
                        AddStreetAndNameResult(nameResult, streetResult);
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Layout in which street and name share the line directly above the zip; the street is the
        /// widest group there that is itself a street candidate.
        /// </summary>
        private bool FindStreetAboveNameAbove(List<OcrItem> allLongGroups, RecognitionResult zipResult, List<OcrItem> possibleStreets, List<OcrItem> possibleFirstNames, List<OcrItem> possibleLastNames, List<OcrItem> possibleAnrede, bool nameUnsafe = false)
        {
            var possibleAboveRow2 = allLongGroups.Where(c => c.Line == zipResult.Line - 1).OrderByDescending(x => x.Region.Width).ToList();
            if (possibleAboveRow2.Any())
            {
                var street = possibleAboveRow2.FirstOrDefault(c => possibleStreets.Contains(c));
                OcrItem name = null;
                if (street != null)
                {
                    name = possibleAboveRow2.FirstOrDefault(x => possibleFirstNames.Any(c => c.Region.IntersectsWith(x.Region)) || possibleLastNames.Any(c => c.Region.IntersectsWith(x.Region)) && !x.Region.IntersectsWith(street.Region));
                }

                if (street != null && name != null)
                {
                    OcrItem streetResult = null;
                    OcrItem nameResult = null;

                    if (possibleStreets.Any(c => c.Region.IntersectsWith(street.Region)))
                    {
                        streetResult = street;
                    }

                    if (possibleFirstNames.Any(c => c.Region.IntersectsWith(name.Region)) || possibleLastNames.Any(c => c.Region.IntersectsWith(name.Region)))
                    {
                        nameResult = name;
                    }
                    else if (nameUnsafe)
                    {
                        nameResult = name;
                    }

                    if (streetResult != null && nameResult != null)
                    {
                        AddStreetAndNameResult(nameResult, streetResult);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Writes the name and street results with score 100. When both point to the same group,
        /// its text is split at a comma if it has exactly two parts, each longer than five
        /// characters: "Example Ltd, Main Street 12" gives "Example Ltd" and "Main Street 12" after
        /// trimming.
        /// </summary>
        private void AddStreetAndNameResult(OcrItem nameResult, OcrItem streetResult)
        {
            string resultStreetText = streetResult.Text;
            string resultNameText = nameResult.Text;

            if (nameResult.Text == streetResult.Text)
            {
                var splittedAdr = nameResult.Text.TrimSpecialChars().Split(',');

                if (splittedAdr.Length == 2 && splittedAdr.All(c=>c.Length>5))
                {
                    resultNameText = splittedAdr[0];
                    resultStreetText = splittedAdr[1];
                }
            }
            
            RecognitionResult nameRes = nameResult.ToRecognitionResult(nameFieldname, 100, RecognitionType.Detection, Identifier);
            nameRes.Text = resultNameText;
            // Each step lowercases the text and removes a salutation followed by a space wherever
            // it occurs, so "Firma Example Ltd" becomes "example ltd" before CorrectCase restores
            // capitals.
            nameRes.Text = nameRes.Text.ToLower().Replace("herr ", "");
            nameRes.Text = nameRes.Text.ToLower().Replace("frau ", "");
            nameRes.Text = nameRes.Text.ToLower().Replace("firma ", "");

            nameRes.Text = nameRes.Text.TrimSpecialChars().Trim().CorrectCase(false);

            _results.AddResult(nameRes, false);

            // The street result is linked to the street group even when its text came from a split
            // of the shared group.
            RecognitionResult streetRes = streetResult.ToRecognitionResult(streetFieldname, 100, RecognitionType.Detection, Identifier);
            streetRes.Text = resultStreetText;

            streetRes.Text = streetRes.Text.TrimSpecialChars().Trim().CorrectCase(false);

            _results.AddResult(streetRes, false);
        }

    }
}
