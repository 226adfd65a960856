/*
 * Holds one text feature used in Bayes classification: its text, an occurrence count, an optional
 * page rectangle, matched and not-matched tallies, and a link to a data row that supplies
 * probabilities per document type. ToString reads from the linked row only once both a doctype and
 * a row are set, and Clone makes a separate feature that still shares that row.
 */
using System;
using valreza.CaptureThis.Common.Classification;
using System.Drawing;
using valreza.DocumentClassifier.Data;

namespace valreza.DocumentClassifier
{
    [Serializable()]
    public class BayesFeature : IBayesFeature,ICloneable
    {
        private int count = 0;
        private long matched = 0;
        private long notMatched = 0;
        private string text = string.Empty;
        /// <summary>
        /// When the feature is built with the two-argument constructor, this stays the default
        /// Rectangle with zero position and size.
        /// </summary>
        private System.Drawing.Rectangle region;
        private valreza.DocumentClassifier.Data.FeatureBase row = null;
        private string doctype = null;
        public override string ToString()
        {
            // Both conditions are needed because the probability is looked up on the linked row
            // for the current doctype; otherwise only the bare text is shown.
            if (!string.IsNullOrEmpty(doctype) && LinkedRow != null)
            {
                return text + " Propability:" + LinkedRow.GetPropability(doctype).ToString();
            }
            else
            {
                return text;
            }
        }
        public long Matched
        {
            get
            {
                return matched;
            }
            set
            {
                matched = value;
            }
        }
        public long NotMatched
        {
            get
            {
                return notMatched;
            }
            set
            {
                notMatched = value;
            }
        }
        public Rectangle Region
        {
            get
            {
                return region;
            }
            set
            {
                region = value;
            }
        }
        public BayesFeature(int count, string text, System.Drawing.Rectangle region)
        {
            this.text = text;
            this.count = count;
            this.region = region;
        }
        public BayesFeature(int count, string text)
        {
            this.text = text;
            this.count = count;
        }

        public int Count
        {
            get
            {
                return count;
            }
            set
            {
                count = value;
            }
        }

        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
            }
        }

        public FeatureBase LinkedRow
        {
            get
            {
                return row;
            }
            set
            {
                row = value;
            }
        }

        public string Doctype
        {
            get
            {
                return doctype;
            }
            set
            {
                doctype = value;
            }
        }

        /// <summary>
        /// The clone gets its own count, text, doctype and region but refers to the same LinkedRow
        /// object. Matched and NotMatched are not copied, so they start at zero in the clone.
        /// </summary>
        public object Clone()
        {
            BayesFeature result = new BayesFeature(count, text);
            result.doctype = doctype;
            result.LinkedRow = LinkedRow;
            result.region = region;
            return result;
        }
    }
}
