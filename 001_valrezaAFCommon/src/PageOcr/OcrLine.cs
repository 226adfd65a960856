/*
 * Holds one recognized OCR line: its text, bounding rectangle, line and page numbers, and two
 * child lists of OcrItem (items and short groups). AddItem grows the line by appending an item,
 * joining its text with a space and widening the rectangle to cover it, while ExtractItem searches
 * both lists for text. Equality and hashing compare the line index, region, text and the two lists
 * element by element, and ignore Page. Custom ISerializable support writes the same fields plus a
 * partial/full marker. ToQuickOcr and Clone copy the line into a lightweight OcrLineQuick or a new
 * OcrLine.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr.Quick;

namespace valreza.AF.Common.PageOcr
{
    /// <summary>
    /// Represents an image OCR item. Usually a line that was recognized.
    /// </summary>
    [Serializable]
    public class OcrLine : ISerializable, IEquatable<OcrLine>, ICloneable, IOcrLine
    {
        /// <summary>
        /// Set from the serializationType marker when an instance is deserialized. It stays true
        /// for a new line, or when the marker is neither "partial" nor "full". Clone copies it, but
        /// nothing else in this class reads it.
        /// </summary>
        private bool serializedFull = true;
        /// <summary>
        /// Chooses which branch GetObjectData takes. It is false by default, so a new line writes
        /// the "partial" marker.
        /// </summary>
        private bool serializeFull;
        private int lineIndex;

        /// <summary>
        /// Bounding box of the line. AddItem replaces it with the first item's region, then extends
        /// it to the union with every later item.
        /// </summary>
        private Rectangle region;

        private string text;

        /// <summary>
        /// Word-level children, kept in insertion order. Order matters to Equals, which compares by
        /// index. The list starts empty but can be set to null through InnerItems, which is why
        /// most methods check for null.
        /// </summary>
        private List<OcrItem> innerItems = new List<OcrItem>();
        /// <summary>
        /// Second child list. ExtractItem searches it after innerItems and Equals compares it, but
        /// AddItem never fills it and ToQuickOcr does not carry it over.
        /// </summary>
        private List<OcrItem> innerShortGroups = new List<OcrItem>();
        /// <summary>
        /// GetObjectData does not write this and Equals does not compare it. A deserialized line
        /// therefore has page 0, and lines on different pages can still be equal.
        /// </summary>
        private int _page;

        #region Object overrides
        /// <summary>Determines whether the specified <see cref="T:System.Object" />, is equal to this instance.</summary>
        /// <param name="obj">The <see cref="T:System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="T:System.Object" /> is equal to this instance; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            // The as cast yields null for an argument that is not an OcrLine, which then takes the
            // other == null branch and returns false.
            var other = obj as OcrLine;
            if (this == null && other == null)
                return true;

            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // A list that is null on one side and present on the other makes the lines unequal.
            // After these checks the two lists are either both null or both non-null, so the Count
            // reads below cannot hit a null.
            if (innerItems == null && other.innerItems != null || innerItems != null && other.innerItems == null)
                return false;

            if (innerShortGroups == null && other.innerShortGroups != null || innerShortGroups != null && other.innerShortGroups == null)
                return false;

            // When text is present here but null on the other side, the text.Equals call below
            // receives null and returns false.
            if (text == null && other.text != null)
                return false;

            if (lineIndex != other.lineIndex || region != other.region)
            {
                return false;
            }

            if (text != null || other.text != null)
            {
                if (!text.Equals(other.text))
                {
                    return false;
                }
            }

            if (innerItems != null || other.innerItems != null)
            {
                if (innerItems.Count != other.innerItems.Count)
                {
                    return false;
                }
                // Items are compared pairwise by position, so the same items in a different order
                // make the lines unequal.
                for (var i = 0; i < innerItems.Count; i++)
                {
                    if (!innerItems[i].Equals(other.innerItems[i]))
                    {
                        return false;
                    }
                }
            }

            if (innerShortGroups != null || other.innerShortGroups != null)
            {
                if (innerShortGroups.Count != other.innerShortGroups.Count)
                {
                    return false;
                }
                for (var i = 0; i < innerShortGroups.Count; i++)
                {
                    if (!innerShortGroups[i].Equals(other.innerShortGroups[i]))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
        #endregion

        #region ISerializable Members

        /// <summary>
        /// Gets a value indicating whether to serialize full.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [serialize full]; otherwise, <c>false</c>.
        /// </value>
        public bool SerializeFull
        {
            get { return serializeFull; }
            set { serializeFull = value; }
        }

        /// <summary>Populates a <see cref="T:System.Runtime.Serialization.SerializationInfo" /> with the data needed to serialize the target object.</summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo" /> to populate with data.</param>
        /// <param name="context">The destination (see <see cref="T:System.Runtime.Serialization.StreamingContext" />) for this serialization.</param>
        /// <exception cref="T:System.Security.SecurityException">The caller does not have the required permission.</exception>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Both branches store the same five fields. Only the serializationType value differs:
            // "full" when SerializeFull is set, "partial" otherwise. The deserializing constructor
            // reads this marker back into serializedFull.
            string serType = "partial";
            if (SerializeFull)
            {
                info.AddValue("lineIndex", lineIndex);
                info.AddValue("text", text);
                info.AddValue("region", region);
                info.AddValue("innerItems", innerItems);
                info.AddValue("innerShortGroups", innerShortGroups);
                serType = "full";
                info.AddValue("serializationType", serType);
            }
            else
            {
                info.AddValue("lineIndex", lineIndex);
                info.AddValue("text", text);
                info.AddValue("region", region);
                info.AddValue("innerItems", innerItems);
                info.AddValue("innerShortGroups", innerShortGroups);
                info.AddValue("serializationType", serType);
            }
        }
        #endregion

        #region Constructor(s)

        /// <summary>
        /// Initializes a new instance of the <see cref="valreza.AF.Common.PageOcr.OcrLine"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected OcrLine(SerializationInfo info,
            StreamingContext context)
        {
            // GetInt32 and GetString throw SerializationException if a key is absent, so data
            // without lineIndex, text or serializationType fails here.
            lineIndex = info.GetInt32("lineIndex");
            text = info.GetString("text");
            string serializationType = info.GetString("serializationType");
            try
            {
                // Region is stored as a boxed Rectangle. A value of another type is rethrown as
                // SerializationException, so callers see one exception type for bad data.
                region = (Rectangle)info.GetValue("region", typeof(Rectangle));
            }
            catch (InvalidCastException ce)
            {
                Console.WriteLine(ce.StackTrace);
                Console.WriteLine(ce.Message);
                throw new SerializationException("Data is invalid. Serialized data incomplete or corrupted", ce);
            }

            // A list stored as null leaves the empty list from the field initializer in place, so
            // a deserialized line never has null lists. A non-null value that is not a List of
            // OcrItem is rejected.
            if (info.GetValue("innerItems", typeof(List<OcrItem>)) != null)
            {
                innerItems = info.GetValue("innerItems", typeof(List<OcrItem>)) as List<OcrItem>;
                if (innerItems == null)
                {
                    throw new SerializationException("Data is invalid. Serialized data incomplete or corrupted");
                }
            }

            if (info.GetValue("innerShortGroups", typeof(List<OcrItem>)) != null)
            {
                innerShortGroups = info.GetValue("innerShortGroups", typeof(List<OcrItem>)) as List<OcrItem>;
                if (innerShortGroups == null)
                {
                    throw new SerializationException("Data is invalid. Serialized data incomplete or corrupted");
                }
            }

            // The marker is checked only after all fields are read, so a null marker rejects the
            // whole object.
            if (serializationType == null)
            {
                throw new SerializationException("Data is invalid. Serialized data incomplete or corrupted");
            }

            if (serializationType == "partial")
            {
                serializedFull = false;
            }

            if (serializationType == "full")
            {
                serializedFull = true;
            }
        }

        #endregion

        /// <summary>
        /// Gets or sets the line index.
        /// </summary>
        /// <value>The line index.</value>
        public int LineIndex
        {
            get
            {
                return lineIndex;
            }
            set
            {
                lineIndex = value;
            }
        }

        /// <summary>
        /// Gets or sets the region.
        /// </summary>
        /// <value>The region.</value>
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

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>The text.</value>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// Gets or sets the inner items.
        /// </summary>
        /// <value>The inner items.</value>
        public List<OcrItem> InnerItems
        {
            get
            {
                return innerItems;
            }
            set
            {
                innerItems = value;
            }
        }

        /// <summary>
        /// Exposes the same list as an IEnumerable of IOcrItem through interface covariance,
        /// without copying it.
        /// </summary>
        IEnumerable<IOcrItem> IOcrLine.InnerItems
        {
            get
            {
                return this.InnerItems;
            }
        }

        /// <summary>
        /// Gets or sets the inner short groups.
        /// </summary>
        /// <value>The inner short groups.</value>
        public List<OcrItem> InnerShortGroups
        {
            get
            {
                return innerShortGroups;
            }
            set
            {
                innerShortGroups = value;
            }
        }

        /// <summary>
        /// Gets or sets the page.
        /// </summary>
        /// <value>The page.</value>
        public int Page
        {
            get { return _page; }
            set { _page = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OcrLine"/> class.
        /// </summary>
        public OcrLine()
        {
        }

        /// <summary>
        /// Extracts the item.
        /// </summary>
        /// <param name="textToSearch">The textToSearch.</param>
        /// <returns>The ocr item.</returns>
        public OcrItem ExtractItem(string textToSearch)
        {
            // Returns the first item whose text contains textToSearch, using culture-sensitive
            // IndexOf, and looks through innerItems before innerShortGroups. For example, with
            // items "Invoice" and "No. 42", searching for "42" returns the second item. Returns
            // null when neither list has a match or both lists are null.
            if (innerItems != null)
            {
                var query = from v in innerItems
                            where v.Text.IndexOf(textToSearch) > -1
                            select v;

                if (query.Any())
                {
                    return query.ElementAt(0);
                }
            }

            if (innerShortGroups != null)
            {
                var query = from v in innerShortGroups
                            where v.Text.IndexOf(textToSearch) > -1
                            select v;

                if (query.Any())
                {
                    return query.ElementAt(0);
                }
            }

            return null;
        }

        /// <summary>
        /// Converts to ocritem.
        /// </summary>
        /// <returns></returns>
        public OcrItem ToOcrItem()
        {
            // Built from innerItems only. The short groups, region and line index are not passed.
            return new OcrItem(InnerItems);
        }

        /// <summary>
        /// Adds the item.
        /// </summary>
        /// <param name="ocrItem">The ocr item.</param>
        public void AddItem(OcrItem ocrItem)
        {
            if (ocrItem == null)
            {
                throw new ArgumentNullException("ocrItem");
            }
            // A null list is recreated before adding, so AddItem still works after InnerItems was
            // set to null.
            if (innerItems == null)
            {
                innerItems = new List<OcrItem>();
                innerItems.Add(ocrItem);
            }
            else
            {
                innerItems.Add(ocrItem);
            }
            // The first item replaces any existing Text rather than appending to it. Later items
            // are appended after a single space, so "Total" then "12.50" gives "Total 12.50".
            if (innerItems.Count == 1)
            {
                Text = ocrItem.Text;
            }
            else
            {
                Text = Text + " " + ocrItem.Text;
            }

            // The region becomes the union of the old region and the item's region. For example,
            // region (10,20,30,10) has right 40 and bottom 30, and item (50,15,20,10) has right 70
            // and bottom 25. The result is X 10, Y 15, width 70-10=60 and height 30-15=15.
            region = innerItems.Count == 1
                         ? ocrItem.Region
                         : new Rectangle(Math.Min(region.X, ocrItem.Region.X), Math.Min(region.Y, ocrItem.Region.Y),
                                         Math.Max(region.Right, ocrItem.Region.Right) - Math.Min(region.X, ocrItem.Region.X),
                                         Math.Max(region.Bottom, ocrItem.Region.Bottom) - Math.Min(region.Top, ocrItem.Region.Top));
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            // Returns only the text, which is null for a new line with no items added.
            return text;
        }

        #region GetHashCode

        /// <summary>Returns a hash code for this instance.</summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            // Built from lineIndex and the innerItems count, both of which Equals compares, so
            // equal lines hash alike. With 5 items and lineIndex 3 the hash is 5 % 3 = 2. A
            // lineIndex of 0 is special-cased to return the count, which avoids a division by
            // zero.
            if (innerItems != null)
            {
                if (lineIndex == 0)
                    return innerItems.Count;
                return innerItems.Count % lineIndex;
            }
            else
                return lineIndex % 7;
        }

        #endregion
        /// <summary>
        /// Produces a new OcrLine with both lists passed through the Clone extension and every
        /// scalar field copied, including Page and both serialization flags.
        /// </summary>
        public object Clone()
        {
            return new OcrLine
            {
                innerItems = innerItems.Clone<OcrItem>(),
                innerShortGroups = innerShortGroups.Clone<OcrItem>(),
                lineIndex = lineIndex,
                region = region,
                text = text,
                Page = Page,
                serializeFull = serializeFull,
                serializedFull = serializedFull,
            };
        }
        /// <summary>
        /// Builds the internal OcrLineQuick form. Scalar fields are copied directly, and each inner
        /// item is converted in order with its own ToQuickOcr. innerShortGroups is not carried
        /// over. When innerItems is null, InnerItems on the quick line keeps OcrLineQuick's
        /// default.
        /// </summary>
        internal OcrLineQuick ToQuickOcr()
        {
            var quick = new OcrLineQuick();
            quick.LineIndex = lineIndex;
            quick.Page = Page;
            quick.Region = region;
            quick.Text = text;
            if (innerItems != null)
            {
                quick.InnerItems = new List<OcrItemQuick>();
                foreach (var v in innerItems)
                {
                    quick.InnerItems.Add(v.ToQuickOcr());
                }
            }
            return quick;
        }
        /// <summary>
        /// Typed equality with the same checks in the same order as Equals(object). It starts with
        /// a reference check, so comparing a line with itself returns at once.
        /// </summary>
        public bool Equals(OcrLine other)
        {
            if (ReferenceEquals(this, other))
                return true;

            if (this == null && other == null)
                return true;

            if (other == null)
                return false;

            if (innerItems == null && other.innerItems != null || innerItems != null && other.innerItems == null)
                return false;

            if (innerShortGroups == null && other.innerShortGroups != null || innerShortGroups != null && other.innerShortGroups == null)
                return false;

            if (text == null && other.text != null)
                return false;

            if (lineIndex != other.lineIndex || region != other.region)
            {
                return false;
            }

            if (text != null || other.text != null)
            {
                if (!text.Equals(other.text))
                {
                    return false;
                }
            }

            if (innerItems != null || other.innerItems != null)
            {
                if (innerItems.Count != other.innerItems.Count)
                {
                    return false;
                }
                for (int i = 0; i < innerItems.Count; i++)
                {
                    if (!innerItems[i].Equals(other.innerItems[i]))
                    {
                        return false;
                    }
                }
            }

            if (innerShortGroups != null || other.innerShortGroups != null)
            {
                if (innerShortGroups.Count != other.innerShortGroups.Count)
                {
                    return false;
                }
                for (int i = 0; i < innerShortGroups.Count; i++)
                {
                    if (!innerShortGroups[i].Equals(other.innerShortGroups[i]))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
