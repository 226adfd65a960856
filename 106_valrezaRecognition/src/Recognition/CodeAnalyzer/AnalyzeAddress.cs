/*
 * Finds a German-style postal address inside one OCR text item and turns it into company, street
 * or post box, zip code and city results. GetResults upper-cases the text and strips leading
 * punctuation. It goes on only when a company ending, a five-digit zip and a street or post box
 * all match somewhere in the text. SplitAddressDE then cuts the text piece by piece: the company
 * from the start, the zip from the right, and the street or post box from what lies between them.
 * The city comes from a zip-to-city data connection, which is resolved once and matched against
 * words to the right of the item.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Attributes;
using valreza.Recognition.CodeAnalyzer;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.ScriptDataConnection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace valreza.Recognition.Recognition.CodeAnalyzer
{
    [Serializable]
    public class AnalyzeAddress : CodeAnalyzerBase
    {
        /// <summary>
        /// Configured field names. SplitAddressDE uses them only to check whether the page already
        /// holds a result; the results it adds are named from AddressIndex instead.
        /// </summary>
        private string streetFieldName;
        private string cityFieldName;
        private string zipCodeFieldName;
        private string companyFieldName;
        /// <summary>
        /// Resolved lazily by initialize. It stays null when no such data connection exists, and
        /// then the city lookup is skipped.
        /// </summary>
        private ZipCityConnection zipCityConnection;

        [Configurable(ConfigurationType.Fieldname)]
        [SerializeToScript]
        public string StreetFieldName
        {
            get { return streetFieldName; }
            set { streetFieldName = value; }
        }

        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        public string CityFieldName
        {
            get { return cityFieldName; }
            set { cityFieldName = value; }
        }

        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        public string ZipCodeFieldName
        {
            get { return zipCodeFieldName; }
            set { zipCodeFieldName = value; }
        }

        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        public string CompanyFieldName
        {
            get { return companyFieldName; }
            set { companyFieldName = value; }
        }

        [SerializeToScript()]
        [ShowConfiguration(typeof(IntegerConfiguration), "", "", "The address index", 1)]
        public int AddressIndex
        {
            get { return addressIndex; }
            set { addressIndex = value; }
        }
        /// <summary>
        /// Suffix appended to every result name, so the default 3 yields BillStreet3, BillCompany3,
        /// BillZipCode3 and BillCity3.
        /// </summary>
        private int addressIndex = 3;

        /// <summary>
        /// Anchored at the start of the text. It takes an optional one- or two-digit prefix and a
        /// name in capitals including umlauts, then one of the legal-form or trade endings such as
        /// GMBH, KG, AG, LTD or GBR. In the GMBH &amp; CO KG form, 8 and R are accepted alongside
        /// &amp;, and 8 alongside S in S.A.S.
        /// </summary>
        string companyRegex = @"^([1-9]{1,2})?[A-ZÜÖÄ]{1,32}[!&+\.\-, 24]?([A-ZÜÖÄ!\-&+\., ]{1,25})?([1-9])?( )?(GM( )?BH(( )?((&|8|R)(\.)?( )?CO\.?( )?K?G?)?)?|KG|( )AG|LTD\.?|LIMITED|(S|8)\.?A\.?(S|8)\.?|S\.?A\.?R\.?L\.?|( )E(\.)?G(\.)?|O\.?H\.?G\.?|GBR|K\.?G\.?|SOLUTIONS|CONSULTING|( )S(\.)?A(\.)?|SOFT|SYSTEM(E|S)?|SPORTS|ONLINE|MARKT|MARKET|MEISTER|BETRIEB|HOTEL(S))";
        /// <summary>
        /// A name of at least three letters, then a street suffix, then a house number of up to
        /// five digits with an optional -/ range, then an optional letter A to G. STRA(.{1,2})E
        /// allows one or two arbitrary characters where ß stands.
        /// </summary>
        string streetRegex1 = @"([A-ZÄÜÖ ]{3,30})(\.)?( )?(STRA(.{1,2})E|PLATZ|ALLEE|WEG|GASSE|STR.|STR|DAMM|FELD|HOF|BOGEN|UFER|SCHLOSS|WEIHER)(( )?\d{1,5}((-|\/)\d{1,5})?)(( )?(A|B|C|D|E|F|G))?";
        /// <summary>
        /// Differs from streetRegex1 by allowing hyphens instead of spaces in the name, and by
        /// adding the RUE and RTE suffixes.
        /// </summary>
        string streetRegex2 = @"([A-ZÄÜÖ-]{3,30})(\.)?( )?(STRA(.{1,2})E|RUE|RTE|PLATZ|ALLEE|WEG|GASSE|STR.|STR|DAMM|FELD|HOF|BOGEN|UFER|SCHLOSS|WEIHER)(( )?\d{1,5}((-|\/)\d{1,5})?)(( )?(A|B|C|D|E|F|G))?";
        /// <summary>
        /// A post box keyword (POSTFACH-like spellings with any one character before ACH, POSFF, or
        /// PF), followed by two to six digits that may be separated by single spaces.
        /// </summary>
        string postBoxRegex = @"(POS(T|F)(.{1})ACH|POS(T|F)F|PF(.)?)(( )?[0-9]( )?[0-9]((( )?[0-9]){1,4})?)";

        private string streetRegex = "";
        private bool initialized = false;
        public AnalyzeAddress()
        {
            // Both street patterns are joined into one alternation, which GetResults and
            // SplitAddressDE both use.
            streetRegex = streetRegex1 + "|" + streetRegex2;
        }

        /// <summary>
        /// Called on every GetResults, but the connection is looked up only once. The type test is
        /// exact, so a subclass of ZipCityConnection is not picked.
        /// </summary>
        private void initialize()
        {
            if (!initialized)
            {
                zipCityConnection = (ZipCityConnection)DataConnections.FirstOrDefault(c => c.GetType() == typeof(ZipCityConnection));
                initialized = true;
            }
        }

        public override bool GetResults(OcrItem item)
        {
            initialize();

            // Upper-casing lets every pattern use capitals only. Leading bullets, dots and similar
            // characters are removed so the anchored company pattern can match at position 0.
            string text = Regex.Replace(item.Text.ToUpper(), @"^[\.\-\&\,\:\>\*'\<•!]*", "");
            if (text.Length < 15)
                return false;

            // Because of the || short-circuit, this is only evaluated, and so only true, when no
            // street pattern matched. SplitAddressDE therefore reads true as "post box instead of
            // street".
            bool PostBoxExists=false;
            if (new Regex(@"((D|0|O)( )?(-)?( )?)?\d{5}").IsMatch(text) && new Regex(companyRegex).IsMatch(text))
                if (new Regex(streetRegex).IsMatch(text) || (PostBoxExists = new Regex(postBoxRegex).IsMatch(text)))
                {
                    if (SplitAddressDE(text, item, PostBoxExists))
                        return true;
                }

            return false;
        }

        private bool SplitAddressDE(string text, OcrItem item, bool PostBoxExist)
        {
            // _results is the result set shared through the base class; every result below is
            // added to it.
            if (_results == null)
                throw new ArgumentNullException("resultSet");

            RecognitionResultSet resultSet = _results;

            RecognitionResult RRStreet = null;
            RecognitionResult RRZipCode = null;
            RecognitionResult RRCompany = null;

            string street = "";
            string company = "";
            string zipCode = "";

            Match m = null;
            // Because companyRegex is anchored, this either matches at the start or returns an
            // empty value, which ends the attempt. Only the text after the company is kept for the
            // next steps.
            m = Regex.Match(text, companyRegex);
            company = m.Value.Trim();
            text = text.Substring(m.Index + m.Length);
            if (String.IsNullOrEmpty(company))
                return false;

            if (!PostBoxExist)
            {
                // Without a post box, the rightmost five-digit group (with an optional D, 0 or O
                // mark) is the zip. Everything from it onward is cut off, so the street is
                // searched only before the zip. Example: "... 4 D 12345 ..." gives m.Value "D
                // 12345" and zipCode "12345".
                if ((m = Regex.Match(text, @"((D|0|O)( )?(-)?( )?)?\d{5}", RegexOptions.RightToLeft)).Success)
                {
                    zipCode = Regex.Match(m.Value, @"\d{5}", RegexOptions.RightToLeft).Value;
                    text = text.Substring(0, m.Index);
                }
            }
            else
            {
                // With a post box, the rightmost group is taken directly only when some zip
                // carries a country mark or the text has an eleven-digit run. Otherwise the five
                // digits must be preceded by a separator character, and a mark there needs spaces
                // around it.
                if (Regex.IsMatch(text, @"((D|0|O)( )?(-)?( )?)\d{5}") || Regex.IsMatch(text, @"\d{11}"))
                {
                    if ((m = Regex.Match(text, @"((D|0|O)( )?(-)?( )?)?\d{5}", RegexOptions.RightToLeft)).Success)
                    {
                        zipCode = Regex.Match(m.Value, @"\d{5}", RegexOptions.RightToLeft).Value;
                        text = text.Substring(0, m.Index);
                    }
                }
                else if ((m = Regex.Match(text, @"[',\. -\*•]((D|0|O)( )(-)?( ))?\d{5}", RegexOptions.RightToLeft)).Success)
                {
                    zipCode = Regex.Match(m.Value, @"\d{5}", RegexOptions.RightToLeft).Value;
                    text = text.Substring(0, m.Index);
                }
            }
            if (string.IsNullOrEmpty(zipCode))
                return false;

            // Searched only in the text between company and zip, taking the leftmost match. The ß
            // placeholder is rewritten to "Straße" before case correction.
            if ((m = Regex.Match(text, streetRegex)).Success)
            {
                street = m.Value.Trim();
                street = Regex.Replace(street, "STRA(.{1,2})E", "Straße", RegexOptions.IgnoreCase);
                text = text.Substring(m.Index + m.Length);
            }


            if (string.IsNullOrEmpty(street))
            {
                // Post box fallback, used only when no street matched; the IgnoreCase replace also
                // turns the upper-case POSF into "Post".
                if ((m = Regex.Match(text, postBoxRegex)).Success)
                {
                    street = m.Value.Trim();
                    street = Regex.Replace(street, "Posf", "Post", RegexOptions.IgnoreCase);
                    text = text.Substring(m.Index + m.Length);
                }
            }


            if (string.IsNullOrEmpty(street))
                return false;

            // Each result links back to the whole OCR item and carries the analyzer's page and the
            // parent's identifier.
            RRStreet = new RecognitionResult(RecognitionSource.DataScripting);
            RRStreet.ItemName = "BillStreet" + addressIndex.ToString();
            RRStreet.LinkedOcrItem = item;
            RRStreet.Text = StaticFunctions.CorrectCase(street, false);
            RRStreet.Page = Page;
            RRStreet.Identifier = Parent.Identifier;
            RRStreet.RecognitionType = RecognitionType.FieldResult;

            RRCompany = new RecognitionResult(RecognitionSource.DataScripting);
            RRCompany.ItemName = "BillCompany" + addressIndex.ToString();
            RRCompany.LinkedOcrItem = item;
            // The replacements then restore the usual spelling of legal forms in the
            // case-corrected text, for example "Gmbh" to "GmbH" and " Kg" to " KG".
            company = StaticFunctions.CorrectCase(company, false);
            company = Regex.Replace(company, "Gm Bh", "GmbH");
            company = Regex.Replace(company, "Gmbh", "GmbH");
            company = Regex.Replace(company, "Cokg", "COKG");
            company = Regex.Replace(company, "( )Kg", " KG");
            company = Regex.Replace(company, "( )co", " Co");
            RRCompany.Text = company.Trim();
            RRCompany.Page = Page;
            RRCompany.Identifier = Parent.Identifier;
            RRCompany.RecognitionType = RecognitionType.FieldResult;

            RRZipCode = new RecognitionResult(RecognitionSource.DataScripting);
            RRZipCode.LinkedOcrItem = item;
            RRZipCode.ItemName = "BillZipCode" + addressIndex.ToString();
            RRZipCode.Text = StaticFunctions.CorrectCase(zipCode, false);
            RRZipCode.Page = Page;
            RRZipCode.Identifier = Parent.Identifier;
            RRZipCode.RecognitionType = RecognitionType.FieldResult;

            // A result is added only when the configured field is not yet present on this page, so
            // an earlier recognition wins.
            if (!resultSet.ContainsField(streetFieldName, Page))
            {
                if (RRStreet != null)
                    resultSet.AddResult(RRStreet);
            }

            if (!resultSet.ContainsField(zipCodeFieldName, Page))
            {
                if (RRZipCode != null)
                    resultSet.AddResult(RRZipCode);
                // City candidates are the short word groups to the right of the OCR item on its
                // page.
                var rightWords = RRZipCode.LinkedOcrItem.GetRightWords(ocrResults.GetPage(Page), WordType.ShortGroup);
                if (rightWords != null && zipCityConnection!=null)
                {
                    // FindCities gives the known cities for the zip. Each right-hand word that
                    // IsSimilarGetMatch accepts at threshold 80 adds its own BillCity result
                    // linked to that word, so several words can each add one.
                    List<string> r = zipCityConnection.FindCities(RRZipCode.Text);
                    if (r != null)
                    {
                        string[] r1 = r.ToArray();
                        foreach (var r2 in rightWords)
                        {
                            string r4;
                            if ((r4 = r2.Text.IsSimilarGetMatch(r1, 80, true))!=null)
                            {
                                var RRCity = new RecognitionResult(RecognitionSource.DataScripting);
                                RRCity.LinkedOcrItem = r2;
                                RRCity.ItemName = "BillCity" + addressIndex.ToString();
                                RRCity.Text = StaticFunctions.CorrectCase(r4, false);
                                RRCity.Page = Page;
                                RRCity.Identifier = Parent.Identifier;
                                RRCity.RecognitionType = RecognitionType.FieldResult;
                                resultSet.AddResult(RRCity);
                            }
                        }
                    }
                }
            }

            if (!resultSet.ContainsField(companyFieldName, Page))
            {
                if (RRCompany != null)
                    resultSet.AddResult(RRCompany);
            }

            return true;
        }

        public override string ToString()
        {
            return "Address";
        }

    }
}
