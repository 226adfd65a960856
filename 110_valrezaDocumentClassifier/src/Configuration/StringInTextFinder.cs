/*
 * Tests an OCR page by joining the Regexes list into one alternation pattern and the BadRegexes
 * list into another. The test passes when the page's full text matches the first pattern and not
 * the second, both case-insensitively. The patterns are built on the first Process call and then
 * cached, so later changes to the lists are not seen by that instance. Clone gives a new instance
 * with copied lists that builds its own patterns.
 */
using valreza.AF.Common.Attributes;
using System;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace valreza.DocumentClassifier.Configuration
{
    public class StringInTextFinder : DoctypeSettingBase
    {
        /// <summary>
        /// Guards Initialize so that joining the lists runs once per instance.
        /// </summary>
        private bool initialized = false;
        private string regex = null;
        private string badRegex = null;
        private List<string> regexes;
        private List<string> badRegexes;
        public StringInTextFinder() { }
        public override string ToString()
        {
            if (!String.IsNullOrEmpty(Name))
            {
                return Name;
            }
            return "Reguläre Ausdrücke auf dem Dokument finden";
        }

        [SerializeToScript]
        public List<string> Regexes
        {
            get
            {
                return regexes;
            }
            set
            {
                regexes = value;
            }
        }

        [SerializeToScript]
        public List<string> BadRegexes
        {
            get
            {
                return badRegexes;
            }
            set
            {
                badRegexes = value;
            }
        }

        /// <summary>
        /// Joins the entries with "|". For example, ["inv","bill"] becomes "inv|bill". A null or
        /// empty list leaves the pattern as "", which matches any text. Leading empty entries add
        /// no separator, so ["","a"] becomes "a".
        /// </summary>
        private void Initialize()
        {
            if (!initialized)
            {
                regex = "";
                string temp = null;
                if (regexes != null)
                {
                    foreach (string x in regexes)
                    {
                        if (!string.IsNullOrEmpty(temp))
                            temp += "|";
                        temp += x;
                    }
                    regex += temp;
                }
     
                badRegex = "";
                temp = null;
                if (badRegexes != null)
                {
                    foreach (string x in badRegexes)
                    {
                        if (!string.IsNullOrEmpty(temp))
                            temp += "|";
                        temp += x;
                    }
                    badRegex += temp;
                }
                initialized = true;
            }
        }

        public override bool Process(AF.Common.PageOcr.SinglePageResultReader singlePage)
        {

            try
            {
                Stopwatch w = new Stopwatch();
                w.Start();
                Initialize();

                // With no Regexes the pattern is empty and matches every page, so the result then
                // depends only on the bad patterns.
                if (Regex.IsMatch(singlePage.FullText, regex, RegexOptions.IgnoreCase))
                {
                    // An empty bad pattern is skipped rather than tested. Tested, it would match
                    // every page and reject it.
                    if (!string.IsNullOrEmpty(badRegex))
                    {
                        if (!Regex.IsMatch(singlePage.FullText, badRegex, RegexOptions.IgnoreCase))
                            return true;
                    }
                    else
                        return true;
                }

                // Reached only when the method did not already return true, so timing is written
                // only on the false path.
                w.Stop();
                Debug.WriteLine("FuzzyFieldFinder:" + w.ElapsedMilliseconds.ToString());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
            }

            return false;
        }

        /// <summary>
        /// The clone starts with initialized false and rebuilds its patterns from the copied lists.
        /// The lists are new instances, so adding to one object's list does not change the other's.
        /// </summary>
        public override object Clone()
        {
           StringInTextFinder o = new StringInTextFinder();
            o.Name = Name;

            if (regexes != null)
            {
                List<string> regex = new List<string>();
                foreach (string x in regexes)
                {
                    regex.Add(x);
                }
                o.regexes = regex;
            }
            if (badRegexes != null)
            {
                o.badRegexes = new List<string>(badRegexes);
            }
            return o;
        }
    }
}
