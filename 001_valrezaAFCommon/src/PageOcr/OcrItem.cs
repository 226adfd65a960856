/*
 * Represents one OCR text region of a page, with its text, bounding rectangle, page, line and font
 * flags, and lets several regions be merged into one. A merged item keeps its parts in an inner
 * list whose index 0 is normally the item itself. Serialization drops that self entry and the
 * constructors put it back. Derived forms of the text (cleaned text, LookEx text, soundex codes
 * and parsed amounts) are computed on first read and cached until Text changes. GetObjectData
 * writes a partial or full field set depending on SerializeFull, and Equals compares recognition
 * data only when either side holds it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr.Quick;

namespace valreza.AF.Common.PageOcr
{
    /// <summary>
    /// a rectangle region is recognized as a separate OcrItem.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Just a few helper items are wrapped.")]
    [Serializable]
    public class OcrItem : ISerializable, IEquatable<OcrItem>, ICloneable, IOcrItem
    {
        /// <summary>
        /// Created on first read of Categories; it is never written by GetObjectData, so a
        /// deserialized item starts with an empty list.
        /// </summary>
        [NonSerialized] private List<string> _categories;

        /// <summary>
        /// Starts empty and is not reset by text changes, copied by Clone or written during
        /// serialization.
        /// </summary>
        private string _dmsNormalizedText = string.Empty;


        /// <summary>
        /// Raw override text. ModifiedText falls back to ocrText while this is null or empty, but
        /// CompareTo compares the raw field, so there null and empty differ.
        /// </summary>
        private string modifiedText;

        private int bottomLine;

        private bool _rescaled;

        private int rowIndex;

        public List<string> Categories
        {
            get => _categories ?? (_categories = new List<string>());
            set => _categories = value;
        }

        /// <summary>
        /// The as cast turns a non-OcrItem argument into null, which the typed Equals answers with
        /// false.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as OcrItem;
            return this.Equals(other);
        }

        /// <summary>
        /// Reads back the entries written by GetObjectData. The stored inner list has no self
        /// entry, so CheckAndInitInnerOcrItemsIfRequired re-inserts this instance at index 0, or
        /// builds a one-entry list when null was stored.
        /// </summary>
        protected OcrItem(SerializationInfo info, StreamingContext context)
        {
            // GetString throws when the entry is absent; the null check also rejects a stored null
            // marker.
            string serType = info.GetString("serializationType");
            if (serType == null)
            {
                throw new SerializationException("Data is invalid. Serialized data incomplete or corrupted");
            }

            var innerItems = info.GetValue("innerItems", typeof(List<OcrItem>));
            if (innerItems != null)
            {
                this.innerItems = innerItems as List<OcrItem>;
                if (this.innerItems == null)
                {
                    throw new SerializationException("Data is invalid. Serialized data incomplete or corrupted");
                }
            }
            CheckAndInitInnerOcrItemsIfRequired();

            this.baseLine = info.GetInt32("baseLine");
            // Font is optional in the stream. A missing or unreadable entry leaves font null
            // instead of failing, unlike the other reads here.
            try
            {
                font = info.GetString("font");
            }
            catch (Exception)
            {
                font = null;
            }
            this.underlined = info.GetString("underlined");
            this.bold = info.GetBoolean("bold");
            this.italic = info.GetBoolean("italic");
            this.line = info.GetInt32("line");
            this.ocrText = info.GetString("ocrText");
            this.page = info.GetInt32("page");

            try
            {
                // A Region entry of another type shows up as InvalidCastException, which is
                // written to the console and rethrown as SerializationException with the cast
                // error inside.
                this.Region = (Rectangle)info.GetValue("Region", typeof(Rectangle));
            }
            catch (InvalidCastException ex)
            {
                Console.WriteLine(ex.StackTrace);
                Console.WriteLine(ex.Message);
                throw new SerializationException("Data is invalid. Serialized data incomplete or corrupted", ex);
            }



            // Partial data stops here, so field type, recognized flag and the clean and LookEx
            // caches stay unset and are rebuilt lazily. serializedFull records which form was
            // read.
            if (serType == "partial")
            {
                serializedFull = false;
                return;
            }
            // Any other marker leaves serializedFull at its initial true without reading the extra
            // fields.
            if (serType == "full")
            {
                this._ocrfieldType = info.GetString("ocrfieldType");
                this.recognized = info.GetBoolean("recognized");
                this._cleanText = info.GetString("cleanText");
                this._lookExText = info.GetString("lookExText");
                serializedFull = true;
            }
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            string serType = SerializeFull ? "full" : "partial";
            info.AddValue("serializationType", serType);

            // Index 0 is this item itself and is skipped, so the item is not nested in its own
            // stored list. The reading constructor adds it back.
            var innerItems = this.InnerItems.Skip(1).ToList();
            info.AddValue("innerItems", innerItems);

            info.AddValue("baseLine", baseLine);
            info.AddValue("font", font);
            info.AddValue("underlined", underlined);
            info.AddValue("bold", bold);
            info.AddValue("italic", italic);
            info.AddValue("line", this.line);
            info.AddValue("ocrText", this.ocrText);
            info.AddValue("page", this.page);
            info.AddValue("Region", Region);

            // The caches are written as they stand, so an unfilled cache travels as null and is
            // rebuilt after loading.
            if (SerializeFull)
            {
                info.AddValue("ocrfieldType", _ocrfieldType);
                info.AddValue("recognized", recognized);
                info.AddValue("cleanText", _cleanText);
                info.AddValue("lookExText", _lookExText);
            }
        }

        public string ModifiedText
        {
            get
            {
                if (String.IsNullOrEmpty(modifiedText))
                {
                    return ocrText;
                }
                return modifiedText;
            }
            set => modifiedText = value;
        }

        public int BaseLine
        {
            get => baseLine;
            set => baseLine = value;
        }

        public int BottomLine
        {
            get
            {
                if (innerItems != null)
                {
                    return innerItems.Max(c => c.Line);
                }
                return -1;
            }
        }

        public string DmsNormalizedText
        {
            get => _dmsNormalizedText;
            set => _dmsNormalizedText = value;
        }

        public bool Rescaled
        {
            get => _rescaled;
            set => _rescaled = value;
        }

        public int RowIndex
        {
            get => rowIndex;
            set => rowIndex = value;
        }

        public override int GetHashCode()
        {
            // Depends only on page. Items that Equals treats as equal share this value, so they
            // hash alike.
            var cvalue = 17;
            // Worked values: page 0 keeps 17, page 15 gives 1, and page -3 gives -3 because the C#
            // remainder keeps the sign.
            if (page != 0)
            {
                if (innerItems != null)
                {
                    cvalue = page % 7;
                }
                else
                {
                    cvalue = page % 7;
                }
            }
            return cvalue;
        }

        /// <summary>
        /// Checks position, page, style and text first and returns at the first difference; inner
        /// items and recognition data come last.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
            Justification = "Have to compare more than one property and maybe that circumstance is alright.")]

        public bool Equals(OcrItem other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (this == null && other == null)
            {
                return true;
            }
            if (other == null)
            {
                return false;
            }
            if (Region != other.Region)
            {
                return false;
            }
            if (line != other.line)
            {
                return false;
            }
            if (baseLine != other.baseLine)
            {
                return false;
            }
            if (page != other.page)
            {
                return false;
            }
            if (this.bold != other.bold)
            {
                return false;
            }
            if (this.italic != other.italic)
            {
                return false;
            }
            // Only whether each list is null is compared here; contents are handled further down.
            if ((this.innerItems == null && other.innerItems != null) ||
                (this.innerItems != null && other.innerItems == null))
            {
                return false;
            }
            // A null on this side against a value on the other is rejected before the string
            // Equals calls below. In the reverse case, string Equals gets a null argument and
            // returns false.
            if (this.underlined == null && other.underlined != null)
            {
                return false;
            }
            if (this.ocrText == null && other.ocrText != null)
            {
                return false;
            }
            if (this.underlined != null || other.underlined != null)
            {
                if (
                    !this.underlined.Equals(other.underlined, StringComparison.Ordinal))
                {
                    return false;
                }
            }

            if (this.ocrText != null || other.ocrText != null)
            {
                if (
                    !this.ocrText.Equals(other.ocrText, StringComparison.Ordinal))
                {
                    return false;
                }
            }

            // Parts are compared only when index 0 is not this item. In the usual layout index 0
            // is the item itself, and comparing it with the other's index 0 would re-enter this
            // same Equals endlessly, so such items are not compared part by part.
            if (innerItems != null && innerItems.Any())
            {
                if (!ReferenceEquals(innerItems[0], this) && other.innerItems != null)
                {
                    if (innerItems.Count != other.innerItems.Count)
                    {
                        return false;
                    }

                    for (int i = 0; i < innerItems.Count; i++)
                    {
                        if (!Equals(innerItems[i], other.innerItems[i]))
                        {
                            return false;
                        }
                    }
                }
            }

            // Field type and recognized flag count only if either item was built in memory or read
            // in full form. Two items read in partial form skip them, because those values were
            // never loaded.
            if (serializedFull || other.serializedFull)
            {
                if (this._ocrfieldType == null && other._ocrfieldType != null)
                {
                    return false;
                }
                if (this.recognized != other.recognized)
                {
                    return false;
                }
                if (this._ocrfieldType != null || other._ocrfieldType != null)
                {
                    if (
                        !this._ocrfieldType.Equals(other._ocrfieldType, StringComparison.Ordinal))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Chooses the form GetObjectData writes. The default is false, which gives partial data.
        /// </summary>
        public bool SerializeFull
        {
            get => serializeFull;
            set => serializeFull = value;
        }

        /// <summary>
        /// Defaults to the string none and is compared ordinally in Equals.
        /// </summary>
        private string underlined = "none";

        public string Underlined
        {
            get => underlined;
            set => underlined = value;
        }
        /// <summary>
        /// Nullable, but starts as false rather than null.
        /// </summary>
        private bool? _isFromDocument = false;
        public bool Bold
        {
            get => bold;
            set => bold = value;
        }

        public bool Italic
        {
            get => italic;
            set => italic = value;
        }

        public bool? IsFromDocument
        {
            get => _isFromDocument;
            set => _isFromDocument = value;
        }

        public bool Converted
        {
            get;
            set;
        }

        /// <summary>
        /// Follows Region until first assigned. After that it keeps the assigned rectangle even
        /// when Region changes, for example through Join.
        /// </summary>
        public Rectangle OriginalRegion
        {
            get
            {
                if (_originalRegion != null)
                {
                    return _originalRegion.Value;
                }
                return Region;
            }
            set => _originalRegion = value;
        }

        /// <summary>
        /// Even an empty item gets an inner list that holds itself at index 0.
        /// </summary>
        public OcrItem()
        {
            CheckAndInitInnerOcrItemsIfRequired();
        }

        /// <summary>
        /// The list from this() is replaced by a copy of items, and the setter then puts this item
        /// at the front, so passing (a, b) yields [this, a, b].
        /// </summary>
        public OcrItem(IEnumerable<OcrItem> items)
            : this()
        {
            InnerItems = new List<OcrItem>(items);
        }

        /// <summary>
        /// Integer division of region width by text length: width 100 with text abc gives 33. Blank
        /// text returns 0, which also keeps the divisor from being zero.
        /// </summary>
        public int AverageCharWidth
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Text))
                {
                    return 0;
                }
                return Region.Width / Text.Length;
            }
        }

        /// <summary>
        /// Not written by GetObjectData or copied by Clone.
        /// </summary>
        public List<OcrLetter> Character
        {
            get => character;
            set => character = value;
        }

        /// <summary>
        /// Both accessors run the list check, so callers get a non-null list led by this item.
        /// Assigning null yields [this].
        /// </summary>
        public List<OcrItem> InnerItems
        {
            get
            {
                CheckAndInitInnerOcrItemsIfRequired();
                return innerItems;
            }
            set
            {
                innerItems = value;
                CheckAndInitInnerOcrItemsIfRequired();
            }
        }

        /// <summary>
        /// Maintains the inner-list layout: the list is non-null, contains this item (inserted at
        /// index 0 if absent) and has no null entries. Contains goes through the typed Equals, so
        /// an entry equal to this item counts as present and no self entry is added. With more than
        /// one entry, the cached line bounds are cleared because they described the old list.
        /// </summary>
        private void CheckAndInitInnerOcrItemsIfRequired()
        {
            if (innerItems == null)
            {
                innerItems = new List<OcrItem>();
            }
            if (!innerItems.Contains(this))
            {
                innerItems.Insert(0, this);
            }
            // Nulls are removed after the insert, so [null, a] becomes [this, a].
            if (innerItems.Any(x => x == null))
            {
                innerItems = innerItems.Where(x => x != null).ToList();
            }

            if (innerItems.Count > 1)
            {
                minLine = null;
                maxLine = null;
            }
        }

        /// <summary>
        /// All entries after index 0, which holds the self entry in the usual layout.
        /// </summary>
        public IEnumerable<OcrItem> InnerItemsWithoutParent => InnerItems.Skip(1);

        public bool FoundHeaderSpecial
        {
            get => foundHeaderSpecial;
            set => foundHeaderSpecial = value;
        }

        public int Line
        {
            get => line;
            set => line = value;
        }
        
        public int MinLine
        {
            get
            {
                if (innerItems != null && innerItems.Count > 1)
                {
                    minLine = innerItems.Where(x => x != null).Min(c => c.line);
                }
                if (minLine != null)
                {
                    return (int)minLine;
                }
                return line;
            }
        }

        public int MaxLine
        {
            get
            {
                if (innerItems != null && innerItems.Count > 1)
                {
                    maxLine = innerItems.Where(x => x != null).Max(c => c.line);
                }
                if (maxLine != null)
                {
                    return (int)maxLine;
                }
                return line;
            }
        }

        /// <summary>
        /// True when the inner entries span more than one line. Any exception while computing the
        /// bounds yields false.
        /// </summary>
        public bool IsMultiline
        {
            get
            {
                try
                {
                    return MaxLine > MinLine;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Mean of the smallest and largest inner heights, not of all heights: heights 10, 12 and
        /// 20 give (20 + 10) / 2 = 15, using integer division.
        /// </summary>
        public int AverageHeight
        {
            get
            {
                if (innerItems != null && innerItems.Count > 1)
                {
                    var min = innerItems.Min(x => x.Region.Height);
                    return (innerItems.Max(x => x.Region.Height) + min) / 2;
                }
                return Region.Height;
            }
        }

        /// <summary>
        /// NonSerialized affects only default formatting. GetObjectData writes this field,
        /// recognized and both text caches explicitly in full form.
        /// </summary>
        [NonSerialized] private string _ocrfieldType;

        public string OcrFieldType
        {
            get => _ocrfieldType;
            set => _ocrfieldType = value;
        }

        [NonSerialized] private string _cleanText;
        [NonSerialized] private string _lookExText;

        /// <summary>
        /// Built from Text on first read and kept until OnOcrTextChanged clears it. A value loaded
        /// in full form is used as it stands.
        /// </summary>
        public string CleanText
        {
            get
            {
                if (_cleanText == null)
                {
                    _cleanText = Text.RemoveSpecialChars(true);
                }
                return _cleanText;
            }
        }

        public string LookExText
        {
            get
            {
                if (_lookExText == null)
                {
                    _lookExText = Text.ToLookEx();
                }
                return _lookExText;
            }
        }

        /// <summary>
        /// Soundex caches are cleared with the others whenever Text changes and are not written by
        /// GetObjectData.
        /// </summary>
        [NonSerialized] private string _originalSoundex;
        [NonSerialized] private string _ocrSoundex1;
        [NonSerialized] private string _ocrSoundex2;
        [NonSerialized] private string _ocrSoundex3;

        public string OriginalSoundex
        {
            get
            {
                if (_originalSoundex == null)
                {
                    // The culture current at first read is fixed in the cached code until Text
                    // changes.
                    _originalSoundex = Text.ToSoundex(System.Globalization.CultureInfo.CurrentCulture.LCID);
                }
                return _originalSoundex;
            }
        }

        public string OcrSoundex
        {
            get
            {
                if (_ocrSoundex1 == null)
                {

                    // A copy of OriginalSoundex, with null turned into an empty string.
                    _ocrSoundex1 = OriginalSoundex ?? String.Empty;
                }
                return _ocrSoundex1;
            }
        }

        public string OcrSoundex2
        {
            get
            {
                if (_ocrSoundex2 == null)
                {
                    // Reading CleanText first fills _cleanText, which is then read directly. The
                    // first character is dropped before encoding, so Smith is encoded from mith,
                    // and a one-character text encodes an empty string.
                    if (CleanText.Length > 0)
                    {
                        _ocrSoundex2 = CleanText.Substring(1, _cleanText.Length - 1).ToSoundex(CultureInfo.CurrentCulture.LCID);
                    }
                    else
                    {
                        _ocrSoundex2 = string.Empty;
                    }
                }
                return _ocrSoundex2;
            }
        }

        public string OcrSoundex3
        {
            get
            {
                if (_ocrSoundex3 == null)
                {
                    if (CleanText.Length > 0)
                    {
                        // Drops the last character instead: Smith is encoded from Smit.
                        _ocrSoundex3 = CleanText.Substring(0, _cleanText.Length - 1).ToSoundex(CultureInfo.CurrentCulture.LCID);
                    }
                    else
                    {
                        _ocrSoundex3 = string.Empty;
                    }
                }
                return _ocrSoundex3;
            }
        }

        public int Page
        {
            get => page;
            set => page = value;
        }

        /// <summary>
        /// Computed by the helper on every read; it is not cached.
        /// </summary>
        public Orientation Orientation => OrientationHelper.GetOrientation(this);

        [NonSerialized] private bool recognized;
        
        /// <summary>
        /// Reading returns true when any inner entry, including the self entry, is flagged, and
        /// otherwise the item's own flag. Writing sets the own flag and every inner entry's flag,
        /// so the parts of a joined item change too.
        /// </summary>
        public bool Recognized
        {
            get
            {
                if (innerItems != null)
                {
                    foreach (OcrItem item in innerItems)
                    {
                        if (item.recognized)
                        {
                            return true;
                        }
                    }
                }
                return recognized;
            }
            set
            {
                recognized = value;
                if (innerItems != null)
                {
                    foreach (OcrItem item in innerItems)
                    {
                        item.recognized = value;
                    }
                }
            }
        }

        public Rectangle ItemRegion
        {
            get => Region;
            set => Region = value;
        }

        /// <summary>
        /// Null is stored as an empty string. The caches are reset only when the value actually
        /// changes, so assigning the same text keeps them.
        /// </summary>
        public string Text
        {
            get => ocrText;
            set
            {
                if (value == null)
                    value = String.Empty;
                if (this.ocrText != value)
                {
                    this.ocrText = value;
                    this.OnOcrTextChanged();
                }
            }
        }

        public string Font
        {
            get => font;
            set => font = value;
        }

        /// <summary>
        /// Clears every value derived from the text. ModifiedText and DmsNormalizedText are
        /// separate and keep their values.
        /// </summary>
        private void OnOcrTextChanged()
        {
            _lookExText = null;
            _cleanText = null;
            _originalSoundex = null;
            _ocrSoundex1 = null;
            _ocrSoundex2 = null;
            _ocrSoundex3 = null;
            _amountValuesPerCulture.Clear();
        }

        /// <summary>
        /// A public field, so assignments go straight to storage. ItemRegion and OriginalRegion
        /// read it.
        /// </summary>
        public Rectangle Region;

        private Rectangle? _originalRegion;

        private List<OcrLetter> character;

        /// <summary>
        /// Merges item into this one: item's inner entries are appended, its text is added after a
        /// space and its region is combined into one bounding box.
        /// </summary>
        public void Join(OcrItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            #region InnerItems
            if (innerItems == null)
            {
                CheckAndInitInnerOcrItemsIfRequired();
            }
            // When only the self entry exists, a clone of the state before the join is added
            // before Text and Region change below, so this item's original text and region stay
            // available as a separate part.
            if (innerItems.Count == 1)
            {
                innerItems.Add(this.CloneWithoutInnerItemClones());
            }
            // item's list normally starts with item itself, so item becomes a part of this one
            // together with its own parts.
            innerItems.AddRange(item.innerItems);
            #endregion

            #region Text
            // Blank text is replaced rather than joined: blank plus total gives total, while net
            // plus total gives net total.
            if (String.IsNullOrWhiteSpace(Text))
            {
                Text = item.Text;
            }
            else
            {
                Text = Text + " " + item.Text;
            }
            #endregion

            #region Region
            // An empty rectangle is replaced rather than combined, so a fresh item's (0,0,0,0)
            // does not pull the bounds to the origin.
            if (Region == Rectangle.Empty)
            {
                Region = item.Region;
            }
            else
            {
                // Bounding box of both: (0,0,10,10) joined with (20,5,10,10) gives x 0, y 0, width
                // 30 - 0 = 30 and height 15 - 0 = 15.
                Rectangle rect = new Rectangle(
                    Math.Min(Region.X, item.Region.X),
                    Math.Min(Region.Y, item.Region.Y),
                    (Math.Max(Region.Right, item.Region.Right) - Math.Min(Region.X, item.Region.X)),
                    Math.Max(Region.Bottom, item.Region.Bottom) - Math.Min(Region.Top, item.Region.Top));
                Region = rect;
            }
            #endregion
        }

        [Obsolete("use item.AnyRegionEqual(other) or new IntersectConflictCheck.HasIntersectConflict(item,other)")]
        public bool IntersectsWith(OcrItem item)
        {
            return this.AnyRegionEqual(item);
        }

        /// <summary>
        /// True when any entry of item's inner list has exactly the same Region as any entry of
        /// this one. Both lists normally include their owners, so two items with identical own
        /// regions match. Rectangles that overlap but are not equal do not count.
        /// </summary>
        public bool AnyRegionEqual(OcrItem item)
        {
            if (item == null)
            {
                return false;
            }
            if (innerItems == null || item.innerItems == null)
            {
                return false;
            }

            foreach (OcrItem item1 in item.InnerItems)
            {
                foreach (OcrItem innerItem in innerItems)
                {
                    if (item1.Region == innerItem.Region)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public override string ToString()
        {
            return ModifiedText;
        }

        /// <summary>
        /// Results are cached per culture LCID, including a null result, so conversion runs once
        /// per culture. The cache is cleared when Text changes.
        /// </summary>
        public Nullable<Decimal> GetTextAsAmount(CultureInfo cultureInfo)
        {
            // A null cultureInfo throws when LCID is read.
            if (!_amountValuesPerCulture.ContainsKey(cultureInfo.LCID))
            {
                _amountValuesPerCulture[cultureInfo.LCID] = MathExtensions.ConvertAmount(Text, cultureInfo);
            }
            return _amountValuesPerCulture[cultureInfo.LCID];
        }

        /// <summary>
        /// Carries over only line, text, page and region.
        /// </summary>
        internal OcrItemQuick ToQuickOcr()
        {
            var q = new OcrItemQuick()
            {
                Line = this.line,
                ocrText = this.ocrText,
                Page = this.page,
                Region = this.Region
            };
            return q;
        }

        /// <summary>
        /// The interface clone shares inner items rather than cloning them.
        /// </summary>
        object ICloneable.Clone()
        {
            return this.Clone(false);
        }

        public OcrItem CloneWithInnerItemClones()
        {
            return this.Clone(true);
        }

        public OcrItem CloneWithoutInnerItemClones()
        {
            return this.Clone(false);
        }
        /// <summary>
        /// Builds a new item and adds this one's inner entries except the self entry. With
        /// cloneSubItems, each entry is cloned one level deep without its own parts; otherwise the
        /// same instances are shared. Fields not assigned here, such as Categories, Character,
        /// recognized, RowIndex, DmsNormalizedText and SerializeFull, keep their defaults in the
        /// copy.
        /// </summary>
        public OcrItem Clone(bool cloneSubItems = false)
        {
            OcrItem dst = new OcrItem();
            foreach (OcrItem item in InnerItems)
            {
                if (!ReferenceEquals(this, item))
                {
                    OcrItem item2 = cloneSubItems ? item.Clone(false) : item;
                    dst.InnerItems.Add(item2);
                }
            }

            dst._ocrfieldType = this._ocrfieldType;
            // Set through Text so the copy's derived caches start empty.
            dst.Text = this.ocrText;
            dst.page = this.page;
            dst.Region = this.Region;
            dst.line = this.line;
            dst.minLine = this.minLine;
            dst.maxLine = this.maxLine;
            dst.baseLine = this.baseLine;
            dst._rescaled = this._rescaled;

            dst.font = this.font;
            dst.underlined = this.underlined;
            dst.bold = this.bold;
            dst.italic = this.italic;
            dst.Converted = this.Converted;
            dst.IsFromDocument = this.IsFromDocument;
            if (_originalRegion != null)
            {
                dst._originalRegion = new Rectangle(_originalRegion.Value.X, _originalRegion.Value.Y, _originalRegion.Value.Width, _originalRegion.Value.Height);
            }
            else
            {
                dst._originalRegion = null;
            }
            dst.modifiedText = this.modifiedText;

            return dst;
        }

        /// <summary>
        /// Returns a match flag, not an ordering. Page, Region, ocrText and raw modifiedText must
        /// all agree; style, line and inner items are ignored.
        /// </summary>
        public bool CompareTo(OcrItem other)
        {
            if (other == null)
            {
                return false;
            }
            if (other.page != this.page)
            {
                return false;
            }
            if (other.Region != this.Region)
            {
                return false;
            }
            if (other.ocrText != this.ocrText)
            {
                return false;
            }
            if (other.modifiedText != this.modifiedText)
            {
                return false;
            }
            return true;
        }

        [NonSerialized] private Dictionary<int, decimal?> _amountValuesPerCulture = new Dictionary<int, decimal?>();
        private bool serializeFull;
        private int baseLine;
        private string font;
        private bool bold;
        private bool italic;
        /// <summary>
        /// True unless the item was read from partial data; only Equals reads it.
        /// </summary>
        private bool serializedFull = true;
        private List<OcrItem> innerItems;
        private int line;
        private Nullable<int> minLine;
        private Nullable<int> maxLine;
        private bool foundHeaderSpecial;

        /// <summary>
        /// Internal, so code in this assembly can assign it without the cache reset done by the
        /// Text setter.
        /// </summary>
        internal string ocrText;
        private int page;
    }
}
