/*
 * Gives a single-page OCR reader value equality, a hash code and a copy. Both Equals overloads run
 * the same sequence of checks. They first test the null pairing of the collections and strings,
 * then the scalar fields, then the strings compared ordinally, then the lines compared element by
 * element. The four word-group collections are compared only when either side has serializedFull
 * set. GetHashCode is built from the line count, page number and size fields, which Equals also
 * compares. Clone builds a new reader through the parameterless constructor and copies every field
 * one at a time.
 */
using System;
using System.Linq;
using valreza.AF.Common.Extensions;

namespace valreza.AF.Common.PageOcr
{
    partial class SinglePageResultReader
    {
        /// <summary>
        /// The checks return at the first difference. Reference identity returns true before any
        /// field is read, and a null argument returns false.
        /// </summary>
        public bool Equals(SinglePageResultReader other)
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

            // Both operands of the words pair are this instance's own field, so that check never
            // returns false.
            if (ocrLines == null && other.ocrLines != null || ocrLines != null && other.ocrLines == null)
            {
                return false;
            }

            if (words == null && words != null || words != null && words == null)
            {
                return false;
            }

            // The case where this side is set and the other is null is caught later, by the
            // ordinal Equals call. For example, "abc".Equals(null, Ordinal) is false.
            if (fullText == null && other.fullText != null)
            {
                return false;
            }

            if (xmlFile == null && other.xmlFile != null)
            {
                return false;
            }
            // Orientation is compared here even though serialization does not write it.
            if (this.page != other.page ||
                this.numberofLines != other.numberofLines ||
                this.imageHeight != other.imageHeight ||
                this.imageWidth != other.imageWidth ||
                this.maximumWords != other.maximumWords || this.initialized != other.initialized ||
                this.dpiX != other.dpiX || this.dpiY != other.dpiY || this.sizeX != other.sizeX ||
                this.sizeY != other.sizeY || this.initializationType != other.initializationType ||
                this.orientation != other.orientation)
            {
                return false;
            }
            // The guard only lets this point be reached when this side's string is set: if this
            // side were null and the other set, the method would already have returned.
            if (fullText != null || other.fullText != null)
            {
                if (!fullText.Equals(other.fullText, StringComparison.Ordinal))
                {
                    return false;
                }
            }

            if (xmlFile != null || other.xmlFile != null)
            {
                if (!xmlFile.Equals(other.xmlFile, StringComparison.Ordinal))
                {
                    return false;
                }
            }

            if (ocrLines != null || other.ocrLines != null)
            {
                // Lines are compared by position through OcrLine.Equals. For example, the same two
                // lines stored in swapped order make the readers unequal.
                if (ocrLines.Count != other.ocrLines.Count)
                {
                    return false;
                }
                // A null list on only one side was rejected above, so both are set here; the same
                // holds for every collection block below.
                for (int loop = 0; loop < ocrLines.Count; loop++)
                {
                    if (!ocrLines[loop].Equals(other.ocrLines[loop]))
                    {
                        return false;
                    }
                }
            }

            // If both readers were read back from partial data, serializedFull is false on both,
            // so their word groups are never compared and they can be equal even when those lists
            // differ.
            if (this.serializedFull || other.serializedFull)
            {
                // The null pairings of all four collections are checked before any Count or Length
                // is read. This lets the comparison blocks below dereference both sides once
                // either side is set.
                if (ocrWordGroups == null && other.ocrWordGroups != null || ocrWordGroups != null && other.ocrWordGroups == null)
                {
                    return false;
                }
                if (shortWordGroups == null && other.shortWordGroups != null || shortWordGroups != null && other.shortWordGroups == null)
                {
                    return false;
                }
                if (longWordGroupsArray == null && other.longWordGroupsArray != null || longWordGroupsArray != null && other.longWordGroupsArray == null)
                {
                    return false;
                }
                if (shortWordGroupsArray == null && other.shortWordGroupsArray != null || shortWordGroupsArray != null && other.shortWordGroupsArray == null)
                {
                    return false;
                }
                // Word-group items are compared in order through OcrItem.Equals, with the same
                // rule for the long and short arrays that follow.
                if (ocrWordGroups != null || other.ocrWordGroups != null)
                {
                    if (ocrWordGroups.Count != other.ocrWordGroups.Count)
                    {
                        return false;
                    }
                    for (int loop = 0; loop < ocrWordGroups.Count; loop++)
                    {
                        if (!ocrWordGroups[loop].Equals(other.ocrWordGroups[loop]))
                        {
                            return false;
                        }
                    }
                }
                if (shortWordGroups != null || other.shortWordGroups != null)
                {
                    if (shortWordGroups.Count != other.shortWordGroups.Count)
                    {
                        return false;
                    }
                    for (int loop = 0; loop < shortWordGroups.Count; loop++)
                    {
                        if (!shortWordGroups[loop].Equals(other.shortWordGroups[loop]))
                        {
                            return false;
                        }
                    }
                }
                if (longWordGroupsArray != null || other.longWordGroupsArray != null)
                {
                    if (longWordGroupsArray.Length != other.longWordGroupsArray.Length)
                    {
                        return false;
                    }
                    for (int loop = 0; loop < longWordGroupsArray.Length; loop++)
                    {
                        if (!longWordGroupsArray[loop].Equals(other.longWordGroupsArray[loop]))
                        {
                            return false;
                        }
                    }
                }
                if (shortWordGroupsArray != null || other.shortWordGroupsArray != null)
                {
                    if (shortWordGroupsArray.Length != other.shortWordGroupsArray.Length)
                    {
                        return false;
                    }
                    for (int loop = 0; loop < shortWordGroupsArray.Length; loop++)
                    {
                        if (!shortWordGroupsArray[loop].Equals(other.shortWordGroupsArray[loop]))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// The same checks as the typed overload, except that the null test comes before the
        /// reference test. An argument that is not a SinglePageResultReader becomes null through
        /// the as cast and returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            SinglePageResultReader result = obj as SinglePageResultReader;

            if (this == null && result == null)
            {
                return true;
            }

            if (result == null)
            {
                return false;
            }

            if (ReferenceEquals(this, result))
            {
                return true;
            }

            // A null line list on only one side returns false here. That lets the Count comparison
            // further down read both lists once either is set.
            if (ocrLines == null && result.ocrLines != null || ocrLines != null && result.ocrLines == null)
            {
                return false;
            }

            if (words == null && words != null || words != null && words == null)
            {
                return false;
            }

            if (fullText == null && result.fullText != null)
            {
                return false;
            }

            if (xmlFile == null && result.xmlFile != null)
            {
                return false;
            }
            if (this.page != result.page ||
                this.numberofLines != result.numberofLines ||
                this.imageHeight != result.imageHeight ||
                this.imageWidth != result.imageWidth ||
                this.maximumWords != result.maximumWords || this.initialized != result.initialized ||
                this.dpiX != result.dpiX || this.dpiY != result.dpiY || this.sizeX != result.sizeX ||
                this.sizeY != result.sizeY || this.initializationType != result.initializationType ||
                this.orientation != result.orientation)
            {
                return false;
            }
            // When this side's text is set and the other's is null, the ordinal Equals call
            // returns false. The opposite case was already rejected above.
            if (fullText != null || result.fullText != null)
            {
                if (!fullText.Equals(result.fullText, StringComparison.Ordinal))
                {
                    return false;
                }
            }

            if (xmlFile != null || result.xmlFile != null)
            {
                if (!xmlFile.Equals(result.xmlFile, StringComparison.Ordinal))
                {
                    return false;
                }
            }

            if (ocrLines != null || result.ocrLines != null)
            {
                if (ocrLines.Count != result.ocrLines.Count)
                {
                    return false;
                }
                for (int loop = 0; loop < ocrLines.Count; loop++)
                {
                    if (!ocrLines[loop].Equals(result.ocrLines[loop]))
                    {
                        return false;
                    }
                }
            }

            // Word groups take part in the comparison only if at least one side was read back in
            // full mode or kept serializedFull's default of true.
            if (this.serializedFull || result.serializedFull)
            {
                if (ocrWordGroups == null && result.ocrWordGroups != null || ocrWordGroups != null && result.ocrWordGroups == null)
                {
                    return false;
                }
                if (shortWordGroups == null && result.shortWordGroups != null || shortWordGroups != null && result.shortWordGroups == null)
                {
                    return false;
                }
                if (longWordGroupsArray == null && result.longWordGroupsArray != null || longWordGroupsArray != null && result.longWordGroupsArray == null)
                {
                    return false;
                }
                if (shortWordGroupsArray == null && result.shortWordGroupsArray != null || shortWordGroupsArray != null && result.shortWordGroupsArray == null)
                {
                    return false;
                }
                if (ocrWordGroups != null || result.ocrWordGroups != null)
                {
                    if (ocrWordGroups.Count != result.ocrWordGroups.Count)
                    {
                        return false;
                    }
                    for (int loop = 0; loop < ocrWordGroups.Count; loop++)
                    {
                        if (!ocrWordGroups[loop].Equals(result.ocrWordGroups[loop]))
                        {

                            return false;
                        }
                    }
                }
                if (shortWordGroups != null || result.shortWordGroups != null)
                {
                    if (shortWordGroups.Count != result.shortWordGroups.Count)
                    {
                        return false;
                    }
                    for (int loop = 0; loop < shortWordGroups.Count; loop++)
                    {
                        if (!shortWordGroups[loop].Equals(result.shortWordGroups[loop]))
                        {
                            return false;
                        }
                    }
                }
                if (longWordGroupsArray != null || result.longWordGroupsArray != null)
                {
                    if (longWordGroupsArray.Length != result.longWordGroupsArray.Length)
                    {
                        return false;
                    }
                    for (int loop = 0; loop < longWordGroupsArray.Length; loop++)
                    {
                        if (!longWordGroupsArray[loop].Equals(result.longWordGroupsArray[loop]))
                        {
                            return false;
                        }
                    }
                }
                if (shortWordGroupsArray != null || result.shortWordGroupsArray != null)
                {
                    if (shortWordGroupsArray.Length != result.shortWordGroupsArray.Length)
                    {
                        return false;
                    }
                    for (int loop = 0; loop < shortWordGroupsArray.Length; loop++)
                    {
                        if (!shortWordGroupsArray[loop].Equals(result.shortWordGroupsArray[loop]))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
 
        /// <summary>
        /// ocrLines.Count % page is used when page is not 0, and sizeX % sizeY when sizeY is not 0;
        /// otherwise the dividend alone. Equal readers have equal fields, so they give equal
        /// codes.
        /// </summary>
        public override int GetHashCode()
        {
            // For example, 7 lines on page 3 give 7 % 3 = 1. With no line list, a sizeX of 2480
            // and a sizeY of 0 give 2480.
            if (ocrLines != null)
            {
                return page != 0 ? ocrLines.Count % page : ocrLines.Count;
            }
            else
            {
                return sizeY != 0 ? sizeX % sizeY : sizeX;
            }
        }

        /// <summary>
        /// The arrays are copied with Array.Clone, which gives new arrays holding the same OcrItem
        /// references. The lists go through the Clone extension method. The strings and
        /// pictureZones are assigned as they stand.
        /// </summary>
        public object Clone()
        {
            var clone = new SinglePageResultReader();
            clone.dpiX = this.dpiX;
            clone.dpiY = this.dpiY;
            clone.fullText = this.fullText;
            clone.imageHeight = this.imageHeight;
            clone.imageWidth = this.imageWidth;
            clone.initializationType = this.initializationType;
            clone.initialized = this.initialized;
            // A null array stays null rather than becoming empty, so the null-pairing checks in
            // Equals still match the original.
            if (longWordGroupsArray != null)
            {
                clone.longWordGroupsArray = (OcrItem[]) this.longWordGroupsArray.Clone();
            }
            else
            {
                clone.longWordGroupsArray = null;
            }

            clone.maximumWords = this.maximumWords;
            clone.numberofLines = this.numberofLines;
            // Each list is copied only when it is set. A null list stays null, which keeps the
            // clone equal to the original under the null pairing rules in Equals.
            clone.ocrLines = this.ocrLines != null ? this.ocrLines.Clone() : null;
            clone.ocrWordGroups = this.ocrWordGroups != null ? this.ocrWordGroups.Clone() : null;
            clone.orientation = this.orientation;
            clone.page = this.page;
            clone.pictureZones = this.pictureZones;
            // Both flags are copied: serializeFull governs how the clone will be written, and
            // serializedFull governs whether Equals compares its word groups.
            clone.serializedFull = this.serializedFull;
            clone.serializeFull = this.serializeFull;
            clone.shortWordGroups = this.shortWordGroups != null ? this.shortWordGroups.Clone() : null;
            if (this.shortWordGroupsArray != null)
            {
                clone.shortWordGroupsArray = (OcrItem[])this.shortWordGroupsArray.Clone();
            }
            else
            {
                clone.shortWordGroupsArray = null;
            }
            clone.sizeX = this.sizeX;
            clone.sizeY = this.sizeY;
            if (this.words != null)
            {
                clone.words = (OcrItem[]) this.words.Clone();
            }
            else
            {
                clone.words = null;
            }
            clone.xmlFile = this.xmlFile;
            return clone;
        }
    }
}
