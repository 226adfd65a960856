/*
 * Collects counters and timings from one recognition pass so it can be inspected when debugging.
 * Most members are plain settable counts that the caller fills in, grouped by ten address-like
 * categories: how many items were categorised, how many matched, how many format matches were
 * exact or split, and how many active formats exist. CountFormat fills the format counts from the
 * configured formats, while CountExactMatchFormats and CountSplitMatchFormats add to the match
 * counters as matching runs. All state is mutable and nothing here is synchronised, so each
 * instance is meant to be filled by one pass at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.Learning.Domain.Entities.CI;

namespace valreza.Learning.Domain.ValueObjects.Recognition
{
    /// <summary>
    /// Provides all debugging information from sufficient matching recipient category with all involved regions and ocritems
    /// </summary>
    public class DebugMeasuringData
    {
        /// <summary>
        /// Set once, from the local clock, when the instance is constructed, so it marks when
        /// measuring started rather than when it finished.
        /// </summary>
        public DateTime TimeStamp { get; } = DateTime.Now;
        
        public string Barcode { get; set; }

        public int SpecialFormatCount { get; set; }
        public int CountOfCategoriesedOcrItems { get; set; }
        public int CountOfMatchedOcrItems { get; set; }
        public int CountOfOcrItems { get; set; }
        public int CountOfRegion { get; set; }
        /// <summary>
        /// Number of regions that are not part of Matching Categories
        /// </summary>
        public int CountOfRegionsLine { get; set; }

        /// <summary>
        /// OcrItems from Regions that are not part of Matching Categories
        /// </summary>
        public int CountOfOcrItemsFromRegions { get; set; }


        /// <summary>
        /// OcrItems that are not part of Matching Categories
        /// </summary>
        public int CountOfOcrItemsToProof { get; set; }

        /// <summary>
        /// Raw tick counts; the code here stores them but does not convert them to time units, so
        /// the unit depends on whatever timer the caller used.
        /// </summary>
        public long TicksToMatchOcrItems { get; set; }
        public long TicksToCategoriesOcrItems { get; set; }


        #region Measured Count Categories

        public int CategoriesCountStreet { get; set; }
        public int CategoriesCountCompany { get; set; }
        public int CategoriesCountDescription { get; set; }
        public int CategoriesCountFirstName { get; set; }
        public int CategoriesCountZipcode { get; set; }
        public int CategoriesCountSalutation { get; set; }
        public int CategoriesCountCity { get; set; }
        public int CategoriesCountTitle { get; set; }
        public int CategoriesCountCountry { get; set; }
        public int CategoriesCountSurname { get; set; }

        #endregion
        
        #region Measured Count Matches

        public int MatchCountStreet { get; set; }
        public int MatchCountCompany { get; set; }
        public int MatchCountDescription { get; set; }
        public int MatchCountFirstName { get; set; }
        public int MatchCountZipcode { get; set; }
        public int MatchCountSalutation { get; set; }
        public int MatchCountCity { get; set; }
        public int MatchCountTitle { get; set; }
        public int MatchCountCountry { get; set; }
        public int MatchCountSurname { get; set; }

        #endregion

        #region MatchFormatCount

        
        /// <summary>
        /// Exact counters grow by the number of regex matches per call, not by one, so one item can
        /// add several.
        /// </summary>
        public int MatchFormatCountExactStreet { get; set; }
        public int MatchFormatCountExactCompany { get; set; }
        public int MatchFormatCountExactDescription { get; set; }
        public int MatchFormatCountExactFirstName { get; set; }
        public int MatchFormatCountExactZipcode { get; set; }
        public int MatchFormatCountExactSalutation { get; set; }
        public int MatchFormatCountExactCity { get; set; }
        public int MatchFormatCountExactTitle { get; set; }
        public int MatchFormatCountExactCountry { get; set; }
        public int MatchFormatCountExactSurname { get; set; }

        /// <summary>
        /// Split counters grow by exactly one per call to CountSplitMatchFormats.
        /// </summary>
        public int MatchFormatCountSplitStreet { get; set; }
        public int MatchFormatCountSplitCompany { get; set; }
        public int MatchFormatCountSplitDescription { get; set; }
        public int MatchFormatCountSplitFirstName { get; set; }
        public int MatchFormatCountSplitZipcode { get; set; }
        public int MatchFormatCountSplitSalutation { get; set; }
        public int MatchFormatCountSplitCity { get; set; }
        public int MatchFormatCountSplitTitle { get; set; }
        public int MatchFormatCountSplitCountry { get; set; }
        public int MatchFormatCountSplitSurname { get; set; }

        #endregion

        #region Formats

        /// <summary>
        /// Number of active regexes per category, overwritten (not added to) by each call to
        /// CountFormat.
        /// </summary>
        public int CountFormatStreet { get; set; }
        public int CountFormatCompany { get; set; }
        public int CountFormatDescription { get; set; }
        public int CountFormatFirstName { get; set; }
        public int CountFormatZipcode { get; set; }
        public int CountFormatSalutation { get; set; }
        public int CountFormatCity { get; set; }
        public int CountFormatTitle { get; set; }
        public int CountFormatCountry { get; set; }
        public int CountFormatSurname { get; set; }

        #endregion

        /// <summary>
        /// Backing field for a high-water mark; it starts at 0.
        /// </summary>
        private int _maxFormatCountPart;
        public int MaxFormatCountPart
        {
            get { return _maxFormatCountPart; }
            // The setter only raises the stored value and silently ignores smaller ones, so
            // assigning 5, then 3, then 7 leaves 7; it can never be lowered or reset through the
            // property.
            set
            {
                if (_maxFormatCountPart < value)
                {
                    _maxFormatCountPart = value;
                }
            }
        }

        /// <summary>
        /// Adds one to the split counter of the passed-in instance, which need not be this one. The
        /// switch compares case-sensitively against the category internal names, so "ZipCode" and
        /// "Firstname" must be spelled exactly so; any other name, including null, changes nothing.
        /// </summary>
        public void CountSplitMatchFormats(string internalNameOcrItemCategorie, DebugMeasuringData debugMeasuringData)
        {
            switch (internalNameOcrItemCategorie)
            {
                case "Description": debugMeasuringData.MatchFormatCountSplitDescription++; break;
                case "Company": debugMeasuringData.MatchFormatCountSplitCompany++; break;
                case "Street": debugMeasuringData.MatchFormatCountSplitStreet++; break;
                case "ZipCode": debugMeasuringData.MatchFormatCountSplitZipcode++; break;
                case "City": debugMeasuringData.MatchFormatCountSplitCity++; break;
                case "Country": debugMeasuringData.MatchFormatCountSplitCountry++; break;
                case "Title": debugMeasuringData.MatchFormatCountSplitTitle++; break;
                case "Salutation": debugMeasuringData.MatchFormatCountSplitSalutation++; break;
                case "Firstname": debugMeasuringData.MatchFormatCountSplitFirstName++; break;
                case "Surname": debugMeasuringData.MatchFormatCountSplitSurname++; break;
            }
        }

        /// <summary>
        /// Adds the number of regex matches to the exact counter of the passed-in instance, using
        /// the same case-sensitive category names as CountSplitMatchFormats. A null or empty
        /// collection returns before the switch, so nothing changes; for example three matches for
        /// "City" raise MatchFormatCountExactCity by 3.
        /// </summary>
        public void CountExactMatchFormats(string internalNameOcrItemCategorie, DebugMeasuringData debugMeasuringData, 
            MatchCollection matches)
        {
            if(matches == null || matches.Count <= 0) return;
            switch (internalNameOcrItemCategorie)
            {
                case "Description": debugMeasuringData.MatchFormatCountExactDescription += matches.Count; break;
                case "Company": debugMeasuringData.MatchFormatCountExactCompany += matches.Count; break;
                case "Street": debugMeasuringData.MatchFormatCountExactStreet += matches.Count; break;
                case "ZipCode": debugMeasuringData.MatchFormatCountExactZipcode += matches.Count; break;
                case "City": debugMeasuringData.MatchFormatCountExactCity += matches.Count; break;
                case "Country": debugMeasuringData.MatchFormatCountExactCountry += matches.Count; break;
                case "Title": debugMeasuringData.MatchFormatCountExactTitle += matches.Count; break;
                case "Salutation": debugMeasuringData.MatchFormatCountExactSalutation += matches.Count; break;
                case "Firstname": debugMeasuringData.MatchFormatCountExactFirstName += matches.Count; break;
                case "Surname": debugMeasuringData.MatchFormatCountExactSurname += matches.Count; break;
            }
        }

        /// <summary>
        /// Sets each CountFormat property to the number of active regexes in that category's
        /// SpecialFormat. The dictionary itself must not be null. A missing key, a null entry or a
        /// null RegexList skips that category and leaves its previous count as it was, so calling
        /// again only overwrites the categories that are present.
        /// </summary>
        public void CountFormat(Dictionary<string, SpecialFormat> formats)
        {
            // The ContainsKey check comes first because the indexer throws for a missing key; the
            // null-conditional then covers a key mapped to null.
            if (formats.ContainsKey("Street") && formats["Street"]?.RegexList != null)
            {
                this.CountFormatStreet = formats["Street"].RegexList.Regexes.BaseList.Count(x => x.IsActive);
            }
            if (formats.ContainsKey("Company") && formats["Company"]?.RegexList != null)
            {
                this.CountFormatCompany = formats["Company"].RegexList.Regexes.BaseList.Count(x => x.IsActive);
            }
            if (formats.ContainsKey("Description") && formats["Description"]?.RegexList != null)
            {
                this.CountFormatDescription = formats["Description"].RegexList.Regexes.BaseList.Count(x => x.IsActive);
            }
            if (formats.ContainsKey("Firstname") && formats["Firstname"]?.RegexList != null)
            {
                this.CountFormatFirstName = formats["Firstname"].RegexList.Regexes.BaseList.Count(x => x.IsActive);
            }
            if (formats.ContainsKey("ZipCode") && formats["ZipCode"]?.RegexList != null)
            {
                this.CountFormatZipcode = formats["ZipCode"].RegexList.Regexes.BaseList.Count(x => x.IsActive);
            }
            if (formats.ContainsKey("Salutation") && formats["Salutation"]?.RegexList != null)
            {
                this.CountFormatSalutation = formats["Salutation"].RegexList.Regexes.BaseList.Count(x => x.IsActive);
            }
            if (formats.ContainsKey("City") && formats["City"]?.RegexList != null)
            {
                this.CountFormatCity = formats["City"].RegexList.Regexes.BaseList.Count(x => x.IsActive);
            }
            if (formats.ContainsKey("Title") && formats["Title"]?.RegexList != null)
            {
                this.CountFormatTitle = formats["Title"].RegexList.Regexes.BaseList.Count(x => x.IsActive);
            }
            if (formats.ContainsKey("Country") && formats["Country"]?.RegexList != null)
            {
                this.CountFormatCountry = formats["Country"].RegexList.Regexes.BaseList.Count(x => x.IsActive);
            }
            if (formats.ContainsKey("Surname") && formats["Surname"]?.RegexList != null)
            {
                this.CountFormatSurname = formats["Surname"].RegexList.Regexes.BaseList.Count(x => x.IsActive);
            }
        }
    }
}
