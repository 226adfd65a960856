/*
 * Finds a billing street and company next to an already recognized zip code and city, and returns
 * the zip/city result set they belong to. SortResults walks each result set holding a BillCity1
 * entry, builds a search rectangle from its BillZipCode1 entry with leftRegion, and passes the
 * unrecognized OCR groups inside it to IsResult. IsResult sorts those groups into street and
 * company candidates using the two validators, several regular expressions and isSafeStreet, then
 * picks at most one of each. Each pick is paired with its zip/city set and with whether the
 * zip/city improvement succeeded, and a fixed order of tiers chooses the winner, whose street and
 * company are written through AddRecognitionResult.
 */
using valreza.AF.Common;
using valreza.Recognition.Names;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.Recognition;
using valreza.Recognition.Recognition.FieldValidator;
using valreza.Recognition.Recognition.PreCorrectionProvider;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;

namespace valreza.Recognition.ResultSorter
{
    /// <summary>
    /// Company Or Street on on line with a correctly recognized zip city.
    /// </summary>
    [Serializable()]
    public class StreetCompanyOnLine : SorterBase
    {
        /// <summary>
        /// Checks the zip/city pair against the CITY table configured in the constructor;
        /// SortResults keeps only whether Improve succeeded, as a ranking bonus.
        /// </summary>
        private ZipCityImprovement improvement = new ZipCityImprovement();
        /// <summary>
        /// Turns the zip result into the rectangle searched for street and company text; its
        /// WidthMultiplicator is set to 55 on each SortResults call.
        /// </summary>
        private LeftFromField leftRegion = new LeftFromField();
        /// <summary>
        /// Company validator; in IsResult it is only asked about items that the two street checks
        /// before it rejected.
        /// </summary>
        private ValidationCompany validCompany = new ValidationCompany();
        private ValidationStreet validStreet = new ValidationStreet();
        /// <summary>
        /// Two separate SimpleCorrections instances, so the street and company validators each keep
        /// their own replacement list.
        /// </summary>
        private SimpleCorrections streetCorrections = new SimpleCorrections();
        private SimpleCorrections companyCorrections = new SimpleCorrections();

        public override string ToString()
        {
            return "Street or Company on line with Zip";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="valreza.Recognition.ResultSorter.StreetCompanyOnLine"/> class.
        /// </summary>
        public StreetCompanyOnLine()
            : base()
        {
            // Both lists are pairs written as text=text and separated by '|'; each is attached to
            // its validator as preCorrection below.
            streetCorrections.Replaces = "POSFF=POSTF|A3E=AßE";
            companyCorrections.Replaces = "1=I|1-1=H|;=|:=|—=-|]=|[=";
            validCompany.preCorrection = companyCorrections;
            validStreet.preCorrection = streetCorrections;
            // These field and column names tie the improvement to the BillCity1 and BillZipCode1
            // results that SortResults looks for, and to the Zip, City, AlterCity and Soundex
            // columns of the CITY table.
            improvement.CityFieldName = "BillCity1";
            improvement.ConnectionIdentifier = new Guid("87c9de72-7b4e-4162-b11d-4e7800d10332");
            improvement.ZipFieldName = "BillZipCode1";
            improvement.Table = "CITY";
            improvement.FuzzySearchType = FuzzyType.Like | FuzzyType.Soundex | FuzzyType.Levenshtein;
            improvement.CityColumnName = "City";
            improvement.ZipColumnName = "Zip";
            improvement.AlternativeCityColumnName = "AlterCity";
            improvement.CitySoundexColumnName = "Soundex";
            // Minimum Levenshtein score, one of the three fuzzy search types enabled above.
            improvement.MinLevenstheinPoints = 60;
        }

        /// <summary>
        /// Accepts text that starts with two letters, optionally after a prefix such as AM, ZUM or
        /// ALTE, and later holds "str" or "straße" followed by a blank or a dot. For example
        /// "Hauptstr. 5" and "Am Hang Straße 3" pass, while "Hauptstraße" alone fails because
        /// nothing follows the suffix. With IgnoreCase set, the letter classes accept either case.
        /// </summary>
        private bool isSafeStreet(string text)
        {
            //safe street
            //Beginnt mit (AM,ZUM,AUF DEM,HINTER DE.|ALTE|NEUE|UNTERE|HINTERE)
            if (Regex.IsMatch(text, "^(AM|ZUM|AUF DEM|HINTER DE.|ALTE|NEUE|UNTERE|HINTERE) [A-ZÖÜÄ][a-züöä](.*)?(str|straße)( |\\.)", RegexOptions.IgnoreCase))
            {
                return true;
            }

            if (Regex.IsMatch(text, "^[A-ZÖÜÄ][a-züöä](.*)?(str|straße)( |\\.)", RegexOptions.IgnoreCase))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sorts OCR groups into street and company candidates and picks at most one of each; it
        /// returns null when neither candidate list got an entry.
        /// </summary>
        private StreetCompanyResult IsResult(OcrItem[] items)
        {
            StreetCompanyResult companyStreet = null;
            List<RecognitionResult> streets = new List<RecognitionResult>();
            List<RecognitionResult> companies = new List<RecognitionResult>();
            RecognitionResult tempStreet = null;
            RecognitionResult tempCompany = null;

            // Each item lands in at most one branch of this else-if chain, so text accepted as a
            // street is never also tried as a company.
            foreach (OcrItem ocrItem in items)
            {
                // get street result
                if ((tempStreet = validStreet.Validate(ocrItem, "BillStreet1", false)) != null)
                {
                    streets.Add(tempStreet);
                }
                // special case
                else if (Regex.IsMatch(ocrItem.Text, "^A(m|rn)t( )?\\d{2}\\-?\\d"))
                {
                    streets.Add(ocrItem.ToRecognitionResult("BillStreet1", 100, RecognitionType.Text, Identifier));
                }

                // get company
                else if ((tempCompany = validCompany.Validate(ocrItem, "BillCompany1", false)) != null)
                {
                    companies.Add(tempCompany);
                }
                else if (Regex.IsMatch(ocrItem.Text, "^stad(t|l|1) [a-züöä]{3,15}$", RegexOptions.IgnoreCase))
                {
                    companies.Add(ocrItem.ToRecognitionResult("BillCompany1", 100, RecognitionType.Text, Identifier));
                }
                else if (Regex.IsMatch(ocrItem.Text, "[^ ](\\,|\\+|•)[^ ]([A-ZÄÜÖ ]{3,30})(\\.)?( )?(STRA(.{1,2})E|STR.(ß|SS)E|PLATZ|ALLEE|WEG|GASSE|STR.|STR|DAMM|FELD|HOF|BOGEN|UFER|SCHLOSS|WEIHER|RIN(G|Q))(( |-)?\\d{1,5}((-|\\/)\\d{1,5})?)(( )?(A|B|C|D|E|F|G))?", RegexOptions.IgnoreCase))
                {
                    // Only the first match in the text is used for the split.
                    Match m = Regex.Match(ocrItem.Text, "[^ ](\\,|\\+|•)[^ ]([A-ZÄÜÖ ]{3,30})(\\.)?( )?(STRA(.{1,2})E|STR.(ß|SS)E|PLATZ|ALLEE|WEG|GASSE|STR.|STR|DAMM|FELD|HOF|BOGEN|UFER|SCHLOSS|WEIHER|RIN(G|Q))(( |-)?\\d{1,5}((-|\\/)\\d{1,5})?)(( )?(A|B|C|D|E|F|G))?", RegexOptions.IgnoreCase);
                    // The street text is the match minus its first two characters. These are
                    // the non-blank one right before the separator and the separator itself.
                    streets.Add(ocrItem.ToRecognitionResult("BillStreet1", 100, m.Value.Substring(2), RecognitionType.Text, Identifier));
                    // The company is everything before the separator.
                    companies.Add(ocrItem.ToRecognitionResult("BillCompany1", 100, ocrItem.Text.Substring(0, m.Index + 1), RecognitionType.Text, Identifier));
                }
            }

            // Set only when a company with a legal form is chosen below; it keeps the later
            // widest-company pass from replacing that choice.
            bool hasStreetAndCompanyInSameLine = false;

            // first search for companies with a legal form
            if (companies.Count > 0)
            {
                if (companyStreet == null) companyStreet = new StreetCompanyResult();

                // Candidates are tried widest first, so the widest company whose text holds GmbH
                // (optionally with & Co KG, where 8 or R may stand for &) or ends in AG & Co oHG
                // wins.
                var q = companies.Where(c => c != null).OrderByDescending(c => c.Region.Width);
                for (int i = 0; i < q.Count(); i++)
                {
                    if (Regex.IsMatch(q.ElementAt(i).Text, "GMBH(( )?(&|8|R)(\\.)?( )?CO\\.?( )?(KG)?)?|AG( ?(&|8) ?)?C(o|0) (o|0)HG$", RegexOptions.IgnoreCase))
                    {
                        companyStreet.CompanyResult = q.ElementAt(i);
                        if (companyStreet.CompanyResult != null)
                        {
                            hasStreetAndCompanyInSameLine = true;
                            break;
                        }
                    }
                }
            }

            if (streets.Count > 0)
            {
                if (companyStreet == null) companyStreet = new StreetCompanyResult();
                // A street that passes isSafeStreet is preferred; among several, the widest wins.
                var q2 = streets.Where(c => c != null && isSafeStreet(c.Text)).OrderByDescending(c => c.Region.Width);
                if (q2.Any())
                {
                    companyStreet.StreetResult = q2.ElementAt(0);
                }

                // Without a safe street, the widest candidate of any kind is taken; the loop stops
                // at the first entry because nulls are already filtered out.
                q2 = streets.Where(c => c != null).OrderByDescending(c => c.Region.Width);
                if (companyStreet.StreetResult == null)
                {
                    for (int i = 0; i < q2.Count(); i++)
                    {
                        companyStreet.StreetResult = q2.ElementAt(i);
                        if (companyStreet.StreetResult != null) break;
                    }
                }
            }

            // search company
            if (companies.Count > 0 && !hasStreetAndCompanyInSameLine)
            {
                if (companyStreet == null) companyStreet = new StreetCompanyResult();
                // No legal-form company was chosen, so the widest company candidate is used.
                var q = companies.Where(c => c != null).OrderByDescending(c => c.Region.Width);

                for (int i = 0; i < q.Count(); i++)
                {
                    companyStreet.CompanyResult = q.ElementAt(i);
                    if (companyStreet.CompanyResult != null) break;
                }
            }

            if (companyStreet != null)
            {
                // search a company left of the street when only a street was found
                if (companyStreet.CompanyResult == null && companyStreet.StreetResult != null)
                {
                    // When only a street was found, the widest street that StreetValidator accepts
                    // is used, and the widest OCR group lying wholly to its left becomes the
                    // company. Initialize with Scriptpath runs before IsStreet is asked. If no
                    // group lies to the left, street and company stay as they were.
                    StreetValidator.Initialize(this.Scriptpath);
                    var q = streets.Where(c => c != null && StreetValidator.IsStreet(c.Text)).OrderByDescending(c => c.Region.Width);
                    if (q.Any())
                    {
                        var tempResult = q.ElementAt(0);
                        var tempOcrItems = items.Where(v => v.Region.Right < tempResult.Region.Left).OrderByDescending(v => v.Region.Width);
                        if (tempOcrItems.Any())
                        {
                            companyStreet.StreetResult = tempResult;
                            // Created without the Identifier argument; AddRecognitionResult sets
                            // Identifier before the result is stored.
                            companyStreet.CompanyResult = tempOcrItems.ElementAt(0).ToRecognitionResult("BillCompany1", 100, RecognitionType.Text);
                        }
                    }
                    else
                    {
                        // When StreetValidator accepts none, safe streets are tried instead, here
                        // ordered narrowest first, with the same left-side company search.
                        q = streets.Where(c => c != null && isSafeStreet(c.Text)).OrderBy(c => c.Region.Width);
                        if (q.Any())
                        {
                            var tempResult = q.ElementAt(0);
                            var tempOcrItems = items.Where(v => v.Region.Right < tempResult.Region.Left).OrderByDescending(v => v.Region.Width);
                            if (tempOcrItems.Any())
                            {
                                companyStreet.StreetResult = tempResult;
                                companyStreet.CompanyResult = tempOcrItems.ElementAt(0).ToRecognitionResult("BillCompany1", 100, RecognitionType.Text);
                            }
                        }
                    }
                }
            }

            return companyStreet;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [return if not found].
        /// </summary>
        /// <value>
        /// <c>true</c> if [return if not found]; otherwise, <c>false</c>.
        /// </value>
        [SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Return results of no street or company is left?")]
        public bool ReturnIfNotFound
        {
            get
            {
                return returnIfNotFound;
            }

            set
            {
                returnIfNotFound = value;
            }
        }

        /// <summary>
        /// Backing field for ReturnIfNotFound; its default of true makes SortResults hand back its
        /// input unchanged when no tier finds a candidate, and false makes it return null.
        /// </summary>
        private bool returnIfNotFound = true;

        /// <summary>
        /// Sorts the results.
        /// </summary>
        /// <param name="resultsArray">The results array.</param>
        /// <returns>RecognitionResult[][].</returns>
        public override RecognitionResult[][] SortResults(RecognitionResult[][] resultsArray)
        {
            // Null or empty input is logged as a detail and gives null, whatever ReturnIfNotFound
            // says.
            if (resultsArray == null || resultsArray.Length == 0)
            {
                AddDetail(StaticVariables.NoResultsToSort, null);
                return null;
            }

            if (Testmode) AddDetail("Start sorting with results", resultsArray);

            leftRegion.WidthMultiplicator = 55; // position of related text
            RecognitionResult res = null;
            List<StreetCompanyResult> companyStreetList = new List<StreetCompanyResult>();
            // Both helpers are prepared with this sorter's recognition objects before any region
            // is built or any improvement runs.
            leftRegion.PreSetRecognitionObjects(this);
            improvement.PreSetRecognitionObjects(this);

            for (int i = 0; i < resultsArray.Length; i++)
            {
                RecognitionResult[] result = resultsArray[i];

                if (result == null) continue;

                // Only result sets that already hold a BillCity1 entry are searched, and their
                // BillZipCode1 entry anchors the region; sets without a zip entry are skipped.
                if (result.Where(c => c.ItemName == "BillCity1").Any())
                {
                    res = result.FirstOrDefault(c => c.ItemName == "BillZipCode1");
                    if (Testmode) AddDetail("Trying to get zip result");
                    if (res != null)
                    {
                        Rectangle recLeft = leftRegion.CreateRectangle(res);
                        if (Testmode) AddDetail("Found result. Creating region", recLeft);
                        // Page is one-based here. Only long OCR groups lying strictly inside the
                        // rectangle and not yet marked as recognized are passed to IsResult.
                        OcrItem[] items = OcrResults.OcrPages[Page - 1].LongGroups.Where(v => v.Region.X > recLeft.X && v.Region.Y > recLeft.Y && v.Region.Right < recLeft.Right && v.Region.Bottom < recLeft.Bottom && !v.Recognized).ToArray();
                        if (Testmode) AddDetail("Found results in region", items);
                        if (items != null && items.Length > 0)
                        {
                            StreetCompanyResult foundResult = null;
                            if ((foundResult = IsResult(items)) != null)
                            {
                                // The improvement runs on the whole zip/city set; only its Succeed
                                // flag is kept, to rank this candidate.
                                ImprovementResult improvementResult = improvement.Improve(result);
                                foundResult.RelatedZipCity = result;
                                foundResult.ResultImproved = improvementResult.Succeed;
                                companyStreetList.Add(foundResult);
                            }
                        }
                    }
                }
            }



            // Tiers in order: street and company with an improved zip/city, street and company,
            // street with improvement, street alone, company with improvement, company alone.
            // Within a tier the tallest regions win, summing street and company heights where both
            // are used; e.g. heights 20+18 beat 25+10. Only the chosen candidate's zip/city set is
            // returned, as a one-row array.
            var q2 = companyStreetList.Where(v => v.StreetResult != null && v.CompanyResult != null && v.ResultImproved).OrderByDescending(v => v.CompanyResult.Region.Height + v.StreetResult.Region.Height);
            if (q2 != null && q2.Any())
            {
                AddRecognitionResult(q2.ElementAt(0));
                return new RecognitionResult[][] { q2.ElementAt(0).RelatedZipCity };
            }

            q2 = companyStreetList.Where(v => v.StreetResult != null && v.CompanyResult != null).OrderByDescending(v => v.CompanyResult.Region.Height + v.StreetResult.Region.Height);
            if (q2 != null && q2.Any())
            {
                AddRecognitionResult(q2.ElementAt(0));
                return new RecognitionResult[][] { q2.ElementAt(0).RelatedZipCity };
            }

            q2 = companyStreetList.Where(v => v.StreetResult != null && v.ResultImproved).OrderByDescending(v => v.StreetResult.Region.Height);
            if (q2 != null && q2.Any())
            {
                AddRecognitionResult(q2.ElementAt(0));
                return new RecognitionResult[][] { q2.ElementAt(0).RelatedZipCity };
            }

            q2 = companyStreetList.Where(v => v.StreetResult != null).OrderByDescending(v => v.StreetResult.Region.Height);
            if (q2 != null && q2.Any())
            {
                AddRecognitionResult(q2.ElementAt(0));
                return new RecognitionResult[][] { q2.ElementAt(0).RelatedZipCity };
            }

            q2 = companyStreetList.Where(v => v.CompanyResult != null && v.ResultImproved).OrderByDescending(v => v.CompanyResult.Region.Height);
            if (q2 != null && q2.Any())
            {
                AddRecognitionResult(q2.ElementAt(0));
                return new RecognitionResult[][] { q2.ElementAt(0).RelatedZipCity };
            }

            // In this last tier, equal company heights are settled by the smaller Distance.
            q2 = companyStreetList.Where(v => v.CompanyResult != null).OrderByDescending(v => v.CompanyResult.Region.Height).ThenBy(v=>v.Distance);
            if (q2 != null && q2.Any())
            {
                AddRecognitionResult(q2.ElementAt(0));
                return new RecognitionResult[][] { q2.ElementAt(0).RelatedZipCity };
            }

            leftRegion.PostSetRecognitionObjects(this);
            improvement.PostSetRecognitionObjects(this);

            if (returnIfNotFound)
            {
                return resultsArray;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Tags the chosen street and company with this sorter's Identifier and the
        /// PartBehindDifferentField type, then adds them to _results; a missing street or company
        /// is simply skipped.
        /// </summary>
        private void AddRecognitionResult(StreetCompanyResult result)
        {
            if (result == null) return;
            if (result.StreetResult != null)
            {
                result.StreetResult.Identifier = Identifier;
                result.StreetResult.RecognitionType = RecognitionType.PartBehindDifferentField;
                _results.AddResult(result.StreetResult, false);
            }

            if (result.CompanyResult != null)
            {
                result.CompanyResult.Identifier = Identifier;
                result.CompanyResult.RecognitionType = RecognitionType.PartBehindDifferentField;
                _results.AddResult(result.CompanyResult, false);
            }
        }

        private void CheckRelatedZipCity(RecognitionResult[] res)
        {
            RecognitionResult resCity = res.FirstOrDefault(c => c.ItemName == "BillCity1");
            RecognitionResult resZip = res.FirstOrDefault(c => c.ItemName == "BillZipCode1");
            if (resCity != null && resZip != null)
            {
            }
        }
    }
}
