/*
 * Serializable base for recognition rules that link a keyword and its page region to the value
 * region of a field, together with settings for reading text: start position, length and start and
 * stop markers. The keyword's normalized form is cached in a private field, refreshed whenever the
 * keyword changes and filled lazily on first read. AreKeywordsEqual and IsStartOrEndOfKeywordEqual
 * compare rules only through that normalized form.
 */
using System;
using System.Drawing;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Recognition;

namespace valreza.Learning.Domain.Entities.Recognition
{
    [Serializable]
    public abstract class FieldTableBase : EntityBase, ITextExtractProperties
    {
        #region fields

        private string keyword;
        private Rectangle keywordRegion;
        private Rectangle valueRegion;
        /// <summary>
        /// A new instance reports these defaults until they are set: page -1, field id -100, file
        /// id -10, start position -1 and text length -1.
        /// </summary>
        private int page = -1;
        private Alignment keywordValueAlignment;

        private int releaseId;
        private int fieldId = -100;

        private int offset = -1;

        private int fileId = -10;

        private bool active = false;

        private int _textLength = -1;

        /// <summary>
        /// Stays null while the keyword is null, so the getter recomputes on every read in that
        /// case.
        /// </summary>
        private string _keywordWithOutSpecialChars = null;

        private string _markerToStartReading;
        private string _markerToStopReading;

        private int _normalizationContainerId;
        #endregion fields

        protected FieldTableBase()
        {
        }

        #region properties

        /// <summary>
        /// The region of the rule
        /// </summary>
        public Rectangle ValueRegion
        {
            get { return this.valueRegion; }
            set { this.valueRegion = value; }
        }

        public bool Active
        {
            get { return this.active; }
            set { this.active = value; }
        }

        /// <summary>
        /// A rule counts as released only when its id is positive, so the default 0 means not
        /// released.
        /// </summary>
        public bool IsReleased => this.ReleaseId > 0;

        public int ReleaseId
        {
            get { return this.releaseId; }
            set { this.releaseId = value; }
        }

        public int FieldId
        {
            get { return this.fieldId; }
            set { this.fieldId = value; }
        }

        public string Keyword
        {
            get
            {
                return this.keyword;
            }
            set
            {
                // The normalized form is recomputed only when the keyword actually changes.
                if (this.keyword != value)
                {
                    this.keyword = value;
                    this.UpdateKeywordWithOutSpecialChars();
                }
            }
        }

        private void UpdateKeywordWithOutSpecialChars()
        {
            // The keyword is lower-cased, passed through RemoveSpecialChars(true), and stripped of
            // every space, so "Invoice No" and "invoiceno" normalize alike.
            if (this.Keyword != null)
                this._keywordWithOutSpecialChars = this.Keyword.ToLower().RemoveSpecialChars(true).Replace(" ", "");
            else
                this._keywordWithOutSpecialChars = null;
        }

        public string KeywordWithOutSpecialChars
        {
            get
            {
                // Lazily fills the cache when it is still null.
                if (this._keywordWithOutSpecialChars == null)
                    this.UpdateKeywordWithOutSpecialChars();
                return this._keywordWithOutSpecialChars;
            }
        }

        public bool AreKeywordsEqual(FieldTableBase otherRule)
        {
            // False when either side is missing. If both keywords are null the result is also
            // false, never equal.
            if (this.KeywordWithOutSpecialChars == null || otherRule == null)
                return false;
            return otherRule.KeywordWithOutSpecialChars == this.KeywordWithOutSpecialChars;
        }

        /// <summary>
        /// Start or end of the other keyword(normalized without special chars) must be the same as the current, especially for HTML Codes which are first encodet and then decodet into XML
        /// </summary>
        public bool IsStartOrEndOfKeywordEqual(FieldTableBase otherRule)
        {
            if (this.KeywordWithOutSpecialChars == null || otherRule == null)
                return false;
            var other = otherRule.KeywordWithOutSpecialChars;
            if (string.IsNullOrWhiteSpace(other))
                return false;
            // An empty normalized keyword on this side matches any non-blank other keyword,
            // because StartsWith("") is always true.
            return other.StartsWith(this.KeywordWithOutSpecialChars) || other.EndsWith(this.KeywordWithOutSpecialChars);
        }

        public int StartpositionToReadText
        {
            get { return offset; }
            set { offset = value; }
        }

        /// <summary>
        /// Marked obsolete as an error, so any use fails to compile. It forwards to
        /// StartpositionToReadText.
        /// </summary>
        [Obsolete("use StartpositionToReadText", true)]
        public int Offset
        {
            get { return this.StartpositionToReadText; }
            set { this.StartpositionToReadText = value; }
        }

        public int TextLengthToRead
        {
            get { return this._textLength; }
            set { this._textLength = value; }
        }

        public string MarkerToStartReading
        {
            get { return this._markerToStartReading; }
            set { this._markerToStartReading = value; }
        }

        public string MarkerToStopReading
        {
            get { return this._markerToStopReading; }
            set { this._markerToStopReading = value; }
        }

        public int NormalizationContainerId
        {
            get { return this._normalizationContainerId; }
            set { this._normalizationContainerId = value; }
        }

        public Rectangle KeywordRegion
        {
            get { return this.keywordRegion; }
            set { this.keywordRegion = value; }
        }

        [Obsolete]
        public Alignment KeywordValueAlignment
        {
            get { return this.keywordValueAlignment; }
            set { this.keywordValueAlignment = value; }
        }

        public int FileId
        {
            get { return this.fileId; }
            set { this.fileId = value; }
        }

        public int PageNo
        {
            get { return this.page; }
            set { this.page = value; }
        }
        #endregion properties
    }
}
