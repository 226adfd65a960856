/*
 * Carries one identification request: manufacturer, Kbas, recognized type strings, voting
 * settings, the GlasLookup map and the article numbers. Setting ArticleNumber on an
 * IdentificationArticleInfo derives two comparison forms that catalog lookups try alongside the
 * raw number.
 */
using System;
using System.Collections.Generic;

namespace Garsatix
{
    public class IdentificationInput
    {
        string _manufacturer;
        List<string> _kbas;
        List<string> _types;
        List<IdentificationArticleInfo> _articleNumbers;
        VotingConfig _votingConfig;
        Dictionary<string, string> _glasLookup;

        public string Manufacturer {
            get { return _manufacturer; }
            set { _manufacturer = value; }
        }

        public List<string> Kbas {
            get { return _kbas; }
            set { _kbas = value; }
        }

        public List<string> RecognizedTypes {
            get { return _types; }
            set { _types = value; }
        }

        public List<IdentificationArticleInfo> ArticleNumbers {
            get { return _articleNumbers; }
            set { _articleNumbers = value; }
        }

        public VotingConfig VotingConfig {
            get { return _votingConfig; }
            set { _votingConfig = value; }
        }

        public Dictionary<string, string> GlasLookup
        {
            get { return _glasLookup; }
            set { _glasLookup = value; }
        }
    }

    public class IdentificationArticleInfo {
        string _articleNumber;
        string _normalizedArticleNumber;
        string _reNormalizedArticleNumber;

        public string ArticleNumber {
            get { return _articleNumber; }
            // Both derived forms are recomputed on every set. Null or empty gives "" for both,
            // while before the first set they stay null.
            set {
                _articleNumber = value;
                if (!string.IsNullOrEmpty(value)) {
                    _normalizedArticleNumber = NormalizeArticleNumber(value);
                    _reNormalizedArticleNumber = ReNormalizeArticleNumber(value);
                }
                else {
                    _normalizedArticleNumber = "";
                    _reNormalizedArticleNumber = "";
                }
            }
        }
        public string NormalizedArticleNumber {
            get { return _normalizedArticleNumber; }
        }
        public string ReNormalizedArticleNumber {
            get { return _reNormalizedArticleNumber; }
        }

        /// <summary>
        /// Example: "0A12-34@X" first loses spaces. Then its leading '0', 'A' and 'C' characters
        /// go, giving "12-34@X", and its dashes go, giving "1234@X". Finally everything from the
        /// last '@' is cut, giving "1234"; "1234(5)" likewise becomes "1234". A '@' or '(' at index
        /// 0 is kept, because only pos &gt; 0 cuts.
        /// </summary>
        private string NormalizeArticleNumber(string articleNumber)
        {
            string result = articleNumber.Replace(" ", "");
            // TrimStart removes any run of these characters in any order and is case-sensitive, so
            // a leading lowercase 'a' stays.
            result = result.TrimStart(new char[] { '0', 'A', 'C' });
            result = result.Replace("-", "");

            // identify long article numbers and cut stuff after @ and (
            int pos = result.LastIndexOf("@", StringComparison.Ordinal);
            if (pos > 0) {
                result = result.Substring(0, pos);
            }
            pos = result.LastIndexOf("(", StringComparison.Ordinal);
            if (pos > 0) {
                result = result.Substring(0, pos);
            }
            return result;
        }

        private string ReNormalizeArticleNumber(string articleNumber)
        {
            // Prefixes the raw number, not the normalized one, so "12 34" gives "K12 34".
            return "K" + articleNumber;
        }

        public string Description { get; set; }
    }
}
