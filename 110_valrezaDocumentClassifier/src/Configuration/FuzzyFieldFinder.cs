/*
 * Locates a field on one OCR page by trying a list of Setting entries in order and recording the
 * rectangle of the first hit in the inherited Region. Process runs Initialize once to fix the
 * regex options and copy Regexes, then FindField walks the settings. Regex and Fuzzy settings test
 * the OCR items inside a setting's rectangle. FullPageRegex tests the whole page text and then
 * looks up a rectangle through GetRegexRegion. A setting with a BadRegex is rejected when that
 * pattern matches anywhere on the page, and Clone copies the configuration into a new instance
 * with fresh lists.
 */
namespace valreza.DocumentClassifier.Configuration
{
    using valreza.AF.Common.Attributes;
    using valreza.AF.Common.Extensions;
    using valreza.AF.Common.PageOcr;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Linq;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Serializable document-type setting: the public properties marked SerializeToScript hold its
    /// configuration, while the private fields below are working state filled by Initialize and
    /// FindField.
    /// </summary>
    [Serializable]
    public class FuzzyFieldFinder : DoctypeSettingBase
    {
        private bool ignoreCase = false;
        /// <summary>
        /// Tried in list order by FindField; the first setting that yields an accepted hit decides
        /// the result.
        /// </summary>
        private List<Setting> settings;
        /// <summary>
        /// Reference strings for CheckItem, compared against the item text after its spaces are
        /// removed.
        /// </summary>
        private List<string> values;
        private List<string> regexes;
        private List<string> badValues;
        private bool regexMatched = false;
        private bool ignoreRecognized = true;
        /// <summary>
        /// Both bounds are recomputed from each Fuzzy setting's value length; minLength then
        /// filters the candidate items in FindField.
        /// </summary>
        private int minLength = 0;
        private int maxLength = 0;
        private List<string> topRegexes = new List<string>();
        private List<string> topValues = new List<string>();
        /// <summary>
        /// Set to IgnoreCase in Initialize when IgnoreCase is true; it is applied to each setting's
        /// Value pattern but not to BadRegex patterns.
        /// </summary>
        private RegexOptions options = RegexOptions.None;

        /// <summary>
        /// Shows the configured Name, or a fixed placeholder prompt when Name is null or empty.
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(this.Name))
                return this.Name;

            return "<Namen eingeben>";
        }

        [SerializeToScript()]
        public List<Setting> Settings
        {
            get { return this.settings; }
            set 
            { this.settings = value; }
        }

        [SerializeToScript()]
        public List<string> Values
        {
            get { return this.values; }
            set
            { this.values = value; }
        }

        [SerializeToScript()]
        public List<string> Regexes
        {
            get { return this.regexes; }
            set
            { this.regexes = value; }
        }

        [SerializeToScript()]
        public bool IgnoreCase
        {
            get { return this.ignoreCase; }
            set { this.ignoreCase = value; }
        }

        [SerializeToScript()]
        public List<string> BadValues
        {
            get { return this.badValues; }
            set
            { this.badValues = value; }
        }

        /// <summary>
        /// Rejects an item whose text, with or without spaces, matches any BadValues entry at
        /// threshold 90. Then, when case is not ignored and regexMatched is false, the
        /// space-stripped text must match one of Values at threshold 80. A null item passes.
        /// </summary>
        private bool CheckItem(OcrItem item)
        {
            if (item != null)
            {
                if (this.badValues != null)
                {
                    foreach (string value in this.badValues)
                    {
                        if (item.Text.AreWordsEqualByLevenshtein(value, 90, true) || item.Text.Replace(" ", "").AreWordsEqualByLevenshtein(value.Replace(" ", ""), 90, true))
                        {
                            return false;
                        }
                    }
                }

                if (!this.ignoreCase)
                {
                    if (!this.regexMatched)
                    {
                        if (!item.Text.Replace(" ", "").AreWordsEqualByLevenshtein(this.values.ToArray(), 80, true))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        [SerializeToScript()]
        public bool IgnoreRecognized
        {
            get { return this.ignoreRecognized; }
            set { this.ignoreRecognized = value; }
        }

        /// <summary>
        /// Returns true and sets Region at the first accepted hit. Returns false when Settings is
        /// null or no setting matches, and in that case Region is not changed.
        /// </summary>
        private bool FindField(SinglePageResultReader singlePage)
        {
            IEnumerable<OcrItem> items;
            if (this.settings != null)
            {
                foreach (Setting setting in this.settings)
                {
                    items = null;
                    switch (setting.Type)
                    {
                        case SettingType.Regex:
                            // Only OCR items inside the setting's rectangle are candidates; the
                            // first item whose own text matches the pattern is taken.
                            items = singlePage.GetItemsAtRectangle(setting.Region, WordType.All, ignoreRecognized);
                            if (items != null)
                            {
                                foreach (OcrItem item in items)
                                {
                                    if (Regex.IsMatch(item.Text, setting.Value, this.options))
                                    {
                                        // BadRegex is tested against the full page text, not
                                        // against the item. When it matches, every item of this
                                        // setting fails the same test, so the search moves on to
                                        // the next setting.
                                        if (!string.IsNullOrEmpty(setting.BadRegex))
                                        {
                                            if (!Regex.IsMatch(singlePage.FullText, setting.BadRegex))
                                            {
                                                this.Region = item.Region;
                                                return true;
                                            }
                                        }
                                        else
                                        {
                                            this.Region = item.Region;
                                            return true;
                                        }
                                    }
                                }
                            }
                            break;
                        case SettingType.FullPageRegex:
                            // The pattern is tested against FullText, so it may match across line
                            // breaks. The stored Region then comes from a per-line search and is
                            // Rectangle.Empty if no single line matches.
                            if (Regex.IsMatch(singlePage.FullText, setting.Value, this.options))
                            {
                                if (!string.IsNullOrEmpty(setting.BadRegex))
                                {
                                    if (!Regex.IsMatch(singlePage.FullText, setting.BadRegex))
                                    {
                                        this.Region = this.GetRegexRegion(singlePage, setting.Value);
                                        return true;
                                    }
                                }
                                else
                                {
                                    this.Region = this.GetRegexRegion(singlePage, setting.Value);
                                    return true;
                                }
                            }
                            break;
                        case SettingType.Fuzzy:
                            items = singlePage.GetItemsAtRectangle(setting.Region, WordType.All, ignoreRecognized);
                            if (items != null)
                            {
                                // Example: a value of 8 characters gives minLength 6 and maxLength
                                // 12; the filter below keeps only items of at least 7 characters.
                                this.minLength = setting.Value.Length - 2;
                                this.maxLength = setting.Value.Length + 4;
                                items = items.Where(v => v.Text.Length > minLength).ToArray();
                                foreach (OcrItem item in items)
                                {
                                    // Uses the same threshold of 90 as the BadValues check in
                                    // CheckItem.
                                    if (item.Text.AreWordsEqualByLevenshtein(setting.Value, 90, true))
                                    {
                                        if (!string.IsNullOrEmpty(setting.BadRegex))
                                        {
                                            if (!Regex.IsMatch(singlePage.FullText, setting.BadRegex))
                                            {
                                                this.Region = item.Region;
                                                return true;
                                            }
                                        }
                                        else
                                        {
                                            this.Region = item.Region;
                                            return true;
                                        }
                                    }
                                }
                            }
                            break;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Scans OCR lines in page order and stops at the first line whose text matches. Within
        /// that line it returns the narrowest inner short group that matches on its own, otherwise
        /// the whole line rectangle. Returns Rectangle.Empty when no line matches.
        /// </summary>
        private Rectangle GetRegexRegion(SinglePageResultReader reader, string regex)
        {
            IOrderedEnumerable<OcrItem> items;
            foreach (OcrLine line in reader.OcrLines)
            {
                if (Regex.IsMatch(line.Text, regex, this.options))
                {
                    // Ordering by width prefers the tightest box: if groups 40 and 120 pixels wide
                    // both match, the 40-pixel one is returned.
                    items = line.InnerShortGroups.Where(v => Regex.IsMatch(v.Text, regex, this.options)).OrderBy(v => v.Region.Width);
                    if (items.Any())
                    {
                        return items.ElementAt(0).Region;
                    }
                    else
                    {
                        return line.Region;
                    }
                }
            }
            return Rectangle.Empty;
        }

        /// <summary>
        /// Runs only while Initialized is false, so changing IgnoreCase or Regexes after the first
        /// Process does not change options or topRegexes.
        /// </summary>
        private void Initialize()
        {
            if (!this.Initialized)
            {
                if (this.ignoreCase)
                {
                    this.options = RegexOptions.IgnoreCase;
                }

                // Rebuilt as a separate list, so adding or removing entries in Regexes afterwards
                // does not alter it.
                this.topRegexes = new List<string>();
                if (this.regexes != null)
                {
                    foreach (string regex in this.regexes)
                    {
                        this.topRegexes.Add(regex);
                    }
                }
                this.Initialized = true;
            }
        }

        /// <summary>
        /// Per-page entry point: it initialises once and then delegates to FindField. Timing is
        /// written to the debug output only when no field was found, because a hit returns before
        /// the stopwatch stops.
        /// </summary>
        public override bool Process(SinglePageResultReader singlePage)
        {
            try
            {
                Stopwatch sp1 = new Stopwatch();
                sp1.Start();
                Initialize();
                if (this.FindField(singlePage))
                {
                    return true;
                }
                sp1.Stop();
                Debug.WriteLine("FuzzyFieldFinder:" + sp1.ElapsedMilliseconds.ToString());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return false;
        }

        /// <summary>
        /// The lists are copied into new List instances, so adding or removing entries on the clone
        /// leaves the source unchanged. Setting is a reference type, so both instances share the
        /// same Setting objects, and editing one setting's Value or Region affects both.
        /// </summary>
        public override object Clone()
        {
            FuzzyFieldFinder newObject = new FuzzyFieldFinder();

            newObject.Name = this.Name;
            newObject.ignoreCase = this.ignoreCase;
            newObject.maxLength = this.maxLength;
            newObject.minLength = this.minLength;
            newObject.options = this.options;
            newObject.regexMatched = this.regexMatched;
            newObject.Region = this.Region;

            if (this.badValues != null)
            {
                List<string> tsBadValues = new List<string>();
                foreach(string badValue in this.badValues)
                {
                    tsBadValues.Add(badValue);
                }
                newObject.badValues = tsBadValues;
            }
            if (this.regexes != null)
            {
                List<string> tsRegexes = new List<string>();
                foreach (string regex in this.regexes)
                {
                    tsRegexes.Add(regex);
                }
                newObject.regexes = tsRegexes;
            }
            if (this.values != null)
            {
                List<string> tsValues = new List<string>();
                foreach (string value in this.values)
                {
                    tsValues.Add(value);
                }
                newObject.values = tsValues;
            }
            if (this.settings != null)
            {
                List<Setting> tsSettings = new List<Setting>();
                foreach (Setting setting in this.settings)
                {
                    tsSettings.Add(setting);
                }
                newObject.settings = tsSettings;
            }
            if (this.topRegexes != null)
            {
                List<string> tsTopRegexes = new List<string>();
                foreach (string value in this.topRegexes)
                {
                    tsTopRegexes.Add(value);
                }
                newObject.topRegexes = tsTopRegexes;
            }
            if (this.topValues != null)
            {
                List<string> tsTopValues = new List<string>();
                foreach (string value in this.topValues)
                {
                    tsTopValues.Add(value);
                }
                newObject.topValues = tsTopValues;
            }

            return newObject;
        }
    }
}
