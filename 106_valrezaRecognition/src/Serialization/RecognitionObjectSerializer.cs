/*
 * Writes recognition results and OCR page structures to a file with BinarySerializer while
 * SerializeFull is switched on across the object graph. Each SerializeFully overload starts from
 * its root, which is a result set, a multi-page reader, a single page, a line or an item. It sets
 * SerializeFull to true on each container it walks and, through setBool, on the leaf items under
 * each OCR item. It then serializes the root and walks the same paths again, setting every flag to
 * false. The flags live on the caller's objects and are changed in place, so both passes must
 * reach the same members.
 */
using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Serialization;

namespace valreza.Recognition.Serialization
{
    /// <summary>
    /// Holds no state of its own; the only thing it changes is the SerializeFull flag on the
    /// objects passed in.
    /// </summary>
    public static class RecognitionObjectSerializer
    {
        /// <summary>
        /// Serializes a RecognitionResultSet sothat all Components will be serialized
        /// </summary>
        /// <param name="toSerialize">object to serialize</param>
        /// <param name="filepath">location to save</param>
        public static void SerializeFully(RecognitionResultSet toSerialize, string filepath)
        {
            // A null root is rejected before any flag is touched.
            if (toSerialize == null)
                throw new ArgumentNullException("toSerialize", "Object must not be null");

            // Only the OCR item linked to each field is flagged; the result set and the
            // RecognitionResult objects themselves get no flag, and fields without a linked item
            // are skipped.
            if (toSerialize.Fields != null)
                foreach (KeyValuePair<string, RecognitionResult> field in toSerialize.Fields)
                    if (field.Value.LinkedOcrItem != null)
                    {
                        // The item's own flag is set here because setBool does not set the flag of
                        // an item that has other inner items; it only passes the value down to
                        // them.
                        field.Value.LinkedOcrItem.SerializeFull = true;
                        setBool(field.Value.LinkedOcrItem, true);
                    }

            // Serialization runs while every reachable flag is true.
            BinarySerializer.Serialize(toSerialize, filepath);

            // The second pass sets false rather than restoring earlier values, so an item that was
            // already true before the call ends up false.
            if (toSerialize.Fields != null)
                foreach (KeyValuePair<string, RecognitionResult> field in toSerialize.Fields)
                    if (field.Value.LinkedOcrItem != null)
                    {
                        field.Value.LinkedOcrItem.SerializeFull = false;
                        setBool(field.Value.LinkedOcrItem, false);
                    }
        }


        /// <summary>
        /// Serializes a MultipgaeOcrResultReader sothat all Components will be serialized
        /// </summary>
        /// <param name="toSerialize">object to serialize</param>
        /// <param name="filepath">location to save</param>
        public static void SerializeFully(valreza.AF.Common.PageOcr.MultiPageResultReader toSerialize, string filepath)
        {
            // A null reader is rejected before any flag is touched.
            if (toSerialize == null)
                throw new ArgumentNullException("toSerialize", "Object must not be null");
            // The reader, each page and each line get their flag set directly; the collections
            // under them go item by item through setBool.
            toSerialize.SerializeFull = true;
            // A null page list, or any null collection on a page or line, is skipped, so partly
            // filled pages are flagged as far as they go.
            if (toSerialize.OcrPages != null)
                foreach (SinglePageResultReader page in toSerialize.OcrPages)
                {
                    page.SerializeFull = true;
                    // Words, LongGroups and ShortGroups are walked as indexed arrays, while
                    // WordGroups, ShortWordGroupsList and the line collections are enumerated.
                    if (page.Words != null)
                        for (int i = 0; i < page.Words.Length; i++)
                        {
                            page.Words[i].SerializeFull = true;
                            setBool(page.Words[i], true);
                        }
                    // Each line contributes two collections, its inner short groups and its inner
                    // items, both flagged and handed to setBool.
                    if (page.OcrLines != null)
                        foreach (OcrLine line in page.OcrLines)
                        {
                            line.SerializeFull = true;
                            if (line.InnerShortGroups != null)
                                foreach (OcrItem g in line.InnerShortGroups)
                                {
                                    g.SerializeFull = true;
                                    setBool(g, true);
                                }
                            if (line.InnerItems != null)
                                foreach (OcrItem w in line.InnerItems)
                                {
                                    w.SerializeFull = true;
                                    setBool(w, true);
                                }
                        }
                    if (page.LongGroups != null)
                        for (int i = 0; i < page.LongGroups.Length; i++)
                        {
                            page.LongGroups[i].SerializeFull = true;
                            setBool(page.LongGroups[i], true);
                        }
                    if (page.ShortGroups != null)
                        for (int i = 0; i < page.ShortGroups.Length; i++)
                        {
                            page.ShortGroups[i].SerializeFull = true;
                            setBool(page.ShortGroups[i], true);
                        }
                    // ShortWordGroupsList and WordGroups are flagged after the arrays; the order
                    // has no effect on the outcome, since each item is handled on its own.
                    if (page.ShortWordGroupsList != null)
                        foreach (OcrItem g in page.ShortWordGroupsList)
                        {
                            g.SerializeFull = true;
                            setBool(g, true);
                        }
                    if (page.WordGroups != null)
                        foreach (OcrItem g in page.WordGroups)
                        {
                            g.SerializeFull = true;
                            setBool(g, true);
                        }
                }

            // Serialized only after every page has been walked, so the whole reader is written
            // with its flags set.
            BinarySerializer.Serialize(toSerialize, filepath);
            // Resets the same members in the same order as the set pass; a member added to one
            // pass has to be added to the other.
            toSerialize.SerializeFull = false;
            if (toSerialize.OcrPages != null)
                foreach (SinglePageResultReader page in toSerialize.OcrPages)
                {
                    page.SerializeFull = false;
                    if (page.Words != null)
                        for (int i = 0; i < page.Words.Length; i++)
                        {
                            page.Words[i].SerializeFull = false;
                            setBool(page.Words[i], false);
                        }
                    if (page.OcrLines != null)
                        foreach (OcrLine line in page.OcrLines)
                        {
                            line.SerializeFull = false;
                            if (line.InnerShortGroups != null)
                                foreach (OcrItem g in line.InnerShortGroups)
                                {
                                    g.SerializeFull = false;
                                    setBool(g, false);
                                }
                            if (line.InnerItems != null)
                                foreach (OcrItem w in line.InnerItems)
                                {
                                    w.SerializeFull = false;
                                    setBool(w, false);
                                }
                        }
                    if (page.LongGroups != null)
                        for (int i = 0; i < page.LongGroups.Length; i++)
                        {
                            page.LongGroups[i].SerializeFull = false;
                            setBool(page.LongGroups[i], false);
                        }
                    if (page.ShortGroups != null)
                        for (int i = 0; i < page.ShortGroups.Length; i++)
                        {
                            page.ShortGroups[i].SerializeFull = false;
                            setBool(page.ShortGroups[i], false);
                        }
                    if (page.ShortWordGroupsList != null)
                        foreach (OcrItem g in page.ShortWordGroupsList)
                        {
                            g.SerializeFull = false;
                            setBool(g, false);
                        }
                    if (page.WordGroups != null)
                        foreach (OcrItem g in page.WordGroups)
                        {
                            g.SerializeFull = false;
                            setBool(g, false);
                        }
                }
        }


        /// <summary>
        /// Serializes a SinglePageOcrResultReader sothat all Components will be serialized
        /// </summary>
        /// <param name="toSerialize">object to serialize</param>
        /// <param name="filepath">location to save</param>
        public static void SerializeFully(valreza.AF.Common.PageOcr.SinglePageResultReader toSerialize, string filepath)
        {
            // A null page is rejected before any flag is touched.
            if (toSerialize == null)
                throw new ArgumentNullException("toSerialize", "Object must not be null");

            // Covers the same members as one page in the multi-page overload, in a different
            // order: words, short groups, long groups, word groups, short word group list, then
            // lines.
            toSerialize.SerializeFull = true;
            if (toSerialize.Words != null)
                for (int i = 0; i < toSerialize.Words.Length; i++)
                {
                    toSerialize.Words[i].SerializeFull = true;
                    setBool(toSerialize.Words[i], true);
                }
            if (toSerialize.ShortGroups != null)
                for (int i = 0; i < toSerialize.ShortGroups.Length; i++)
                {
                    toSerialize.ShortGroups[i].SerializeFull = true;
                    setBool(toSerialize.ShortGroups[i], true);
                }
            if (toSerialize.LongGroups != null)
                for (int i = 0; i < toSerialize.LongGroups.Length; i++)
                {
                    toSerialize.LongGroups[i].SerializeFull = true;
                    setBool(toSerialize.LongGroups[i], true);
                }
            if (toSerialize.WordGroups != null)
                foreach (OcrItem g in toSerialize.WordGroups)
                {
                    g.SerializeFull = true;
                    setBool(g, true);
                }
            if (toSerialize.ShortWordGroupsList != null)
                foreach (OcrItem g in toSerialize.ShortWordGroupsList)
                {
                    g.SerializeFull = true;
                    setBool(g, true);
                }
            // Lines are flagged directly, and their inner short groups and inner items through
            // setBool.
            if (toSerialize.OcrLines != null)
                foreach (OcrLine line in toSerialize.OcrLines)
                {
                    line.SerializeFull = true;
                    if (line.InnerShortGroups != null)
                        foreach (OcrItem g in line.InnerShortGroups)
                        {
                            g.SerializeFull = true;
                            setBool(g, true);
                        }
                    if (line.InnerItems != null)
                        foreach (OcrItem w in line.InnerItems)
                        {
                            w.SerializeFull = true;
                            setBool(w, true);
                        }
                }

            // Written while every reachable flag on the page is true.
            BinarySerializer.Serialize(toSerialize, filepath);
            // Clears the page and each collection back to false, mirroring the set pass.
            toSerialize.SerializeFull = false;
            if (toSerialize.Words != null)
                for (int i = 0; i < toSerialize.Words.Length; i++)
                {
                    toSerialize.Words[i].SerializeFull = false;
                    setBool(toSerialize.Words[i], false);
                }
            if (toSerialize.ShortGroups != null)
                for (int i = 0; i < toSerialize.ShortGroups.Length; i++)
                {
                    toSerialize.ShortGroups[i].SerializeFull = false;
                    setBool(toSerialize.ShortGroups[i], false);
                }
            if (toSerialize.LongGroups != null)
                for (int i = 0; i < toSerialize.LongGroups.Length; i++)
                {
                    toSerialize.LongGroups[i].SerializeFull = false;
                    setBool(toSerialize.LongGroups[i], false);
                }
            if (toSerialize.WordGroups != null)
                foreach (OcrItem g in toSerialize.WordGroups)
                {
                    g.SerializeFull = false;
                    setBool(g, false);
                }
            if (toSerialize.ShortWordGroupsList != null)
                foreach (OcrItem g in toSerialize.ShortWordGroupsList)
                {
                    g.SerializeFull = false;
                    setBool(g, false);
                }
            if (toSerialize.OcrLines != null)
                foreach (OcrLine line in toSerialize.OcrLines)
                {
                    line.SerializeFull = false;
                    if (line.InnerShortGroups != null)
                        foreach (OcrItem g in line.InnerShortGroups)
                        {
                            g.SerializeFull = false;
                            setBool(g, false);
                        }
                    if (line.InnerItems != null)
                        foreach (OcrItem w in line.InnerItems)
                        {
                            w.SerializeFull = false;
                            setBool(w, false);
                        }
                }
        }

        
        /// <summary>
        /// Serializes a OcrLine sothat all Components will be serialized
        /// </summary>
        /// <param name="toSerialize">object to serialize</param>
        /// <param name="filepath">location to save</param>
        public static void SerializeFully(valreza.AF.Common.PageOcr.OcrLine toSerialize, string filepath)
        {
            // A null line is rejected before any flag is touched.
            if (toSerialize == null)
                throw new ArgumentNullException("toSerialize", "Object must not be null");

            // The line's flag is set directly; its two inner collections go through setBool so
            // their leaf words are flagged too.
            toSerialize.SerializeFull = true;
            if (toSerialize.InnerShortGroups != null)
                foreach (OcrItem g in toSerialize.InnerShortGroups)
                {
                    g.SerializeFull = true;
                    setBool(g, true);
                }
            if (toSerialize.InnerItems != null)
                foreach (OcrItem w in toSerialize.InnerItems)
                {
                    w.SerializeFull = true;
                    setBool(w, true);
                }

            // Written with the line and all its inner items flagged.
            BinarySerializer.Serialize(toSerialize, filepath);
            toSerialize.SerializeFull = false;
            if (toSerialize.InnerShortGroups != null)
                foreach (OcrItem g in toSerialize.InnerShortGroups)
                {
                    g.SerializeFull = false;
                    setBool(g, false);
                }
            if (toSerialize.InnerItems != null)
                foreach (OcrItem w in toSerialize.InnerItems)
                {
                    w.SerializeFull = false;
                    setBool(w, false);
                }
        }


        /// <summary>
        /// Serializes a OcrItem sothat all Components will be serialized
        /// </summary>
        /// <param name="toSerialize">object to serialize</param>
        /// <param name="filepath">location to save</param>
        public static void SerializeFully(valreza.AF.Common.PageOcr.OcrItem toSerialize, string filepath)
        {
            // A null item is rejected before any flag is touched.
            if (toSerialize == null)
                throw new ArgumentNullException("toSerialize", "Object must not be null");

            // Only the item and its InnerItems are flagged here; setBool descends further from
            // each inner item.
            toSerialize.SerializeFull = true;
            if (toSerialize.InnerItems != null)
                foreach (OcrItem w in toSerialize.InnerItems)
                {
                    w.SerializeFull = true;
                    setBool(w, true);
                }

            BinarySerializer.Serialize(toSerialize, filepath);
            // Clears the root and its inner items back to false after writing.
            toSerialize.SerializeFull = false;
            if (toSerialize.InnerItems != null)
                foreach (OcrItem w in toSerialize.InnerItems)
                {
                    w.SerializeFull = false;
                    setBool(w, false);
                }
        }

        /// <summary>
        /// Recusively sets the SerializeFull value of the parents
        /// as well as all children of an OcrItem
        /// </summary>
        /// <param name="temp"></param>
        /// <param name="set"></param>
        private static void setBool(OcrItem temp, bool set)
        {
            // An item whose first inner item is the item itself counts as a leaf, and only its own
            // flag is set. Any other item passes the value to each inner item recursively without
            // changing its own flag, and parents are never touched. For example, a group whose
            // InnerItems are two words, each listing itself at index 0, ends with both words set,
            // while the group's own flag is left to the caller.
            if ( temp.InnerItems[0] != temp)
            {
                foreach (OcrItem i in temp.InnerItems)
                    setBool(i, set);
            }
            else
                temp.SerializeFull = set;
        }
    }
}
