/*
 * Holds one catalog model entry (manufacturer, model number, type, Price, AwCount, description,
 * category) together with its article numbers, and tests whether input strings name one of them.
 * All three lookups walk the same dictionary and compare against each pair's Value, never its key
 * or OriginalValue. For types other than TYPE1, the constructor stores Value with spaces removed.
 * Null or empty input returns false or null at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Garsatix
{
    public class ArticleNumberInfo
    {
        Dictionary<string, ArticleNumberPair> _articleNumbers;
        decimal _price;
        decimal _awCount;
        string _description;
        string _category;
        string _manufacturer;
        string _modelNumber;
        string _type;

        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }
        public string Manufacturer
        {
            get { return _manufacturer; }
            set { _manufacturer = value; }
        }

        public string ModelNumber
        {
            get { return _modelNumber; }
            set { _modelNumber = value; }
        }

        public Dictionary<string, ArticleNumberPair> ArticleNumbers {
            get { return _articleNumbers; }
            set { _articleNumbers = value; }
        }

        public decimal Price {
            get { return _price; }
            set { _price = value; }
        }

        public decimal AwCount {
            get { return _awCount; }
            set { _awCount = value; }
        }

        public string Description {
            get { return _description; }
            set { _description = value; }
        }

        public string Category {
            get { return _category; }
            set { _category = value; }
        }

        public ArticleNumberInfo()
        {
            // Created empty so that a new entry's lookups can run without a null check.
            _articleNumbers = new Dictionary<string, ArticleNumberPair>();
        }

        public bool HasArticleNumber(string articleNumber)
        {
            if (!string.IsNullOrEmpty(articleNumber))
            {
                foreach (KeyValuePair<string, ArticleNumberPair> value in _articleNumbers)
                {
                    // Ordinal, case-sensitive equality, so the input must already be in the stored
                    // form, for example without spaces for non-TYPE1 pairs.
                    if (value.Value.Value.Equals(articleNumber)) return true;
                }
            }

            return false;
        }

        public bool HasArticleNumberInDescription(string description)
        {
            if (!string.IsNullOrEmpty(description))
            {
                foreach (KeyValuePair<string, ArticleNumberPair> value in _articleNumbers)
                {
                    // Substring test: the description "Part 1234 left" matches a pair whose Value
                    // is "1234".
                    if (description.Contains(value.Value.Value)) return true;
                }
            }
            return false;
        }

        public string GetContainedArticleNumber(string description)
        {
            if (!string.IsNullOrEmpty(description)) {
                foreach (KeyValuePair<string, ArticleNumberPair> value in _articleNumbers) {
                    // When several values are contained, the first one in dictionary enumeration
                    // order is returned.
                    if (description.Contains(value.Value.Value)) return value.Value.Value;
                }
            }
            return null;
        }
    }
}
