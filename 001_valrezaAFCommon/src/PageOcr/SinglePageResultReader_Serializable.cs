/*
 * Writes and restores a single-page OCR result through SerializationInfo. GetObjectData stores the
 * scalar fields, the words array and the line list under fixed names. It adds the four word-group
 * collections only when SerializeFull is set, and it records the chosen mode as "full" or
 * "partial". The protected constructor reads back those same names, then uses the stored mode to
 * decide whether the word-group entries exist. It sets serializedFull from that mode, and Equals
 * uses serializedFull to decide whether word groups take part in a comparison. Orientation and
 * picture zones are not written, so a restored instance keeps whatever the field initializers give
 * them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;
using valreza.AF.Common.Extensions;

namespace valreza.AF.Common.PageOcr
{
    [Serializable()]
    public partial class SinglePageResultReader
    {
        /// <summary>
        /// SerializeFull is the writer's choice of which keys GetObjectData emits. It is separate
        /// from serializedFull, which records the mode found when an instance was read back.
        /// </summary>
        public bool SerializeFull
        {
            get { return serializeFull; }
            set { serializeFull = value; }
        }
        /// <summary>
        /// The attribute demands SerializationFormatter permission from callers before the data is
        /// handed out.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The mode string is stored in both branches, so the reading constructor can tell
            // whether the word-group entries are present.
            string serializationType = "partial";
            if (SerializeFull)
            {
                serializationType = "full";
                info.AddValue("page", this.page);
                info.AddValue("words", words);
                info.AddValue("fullText", fullText);
                info.AddValue("xmlFile", xmlFile);
                info.AddValue("imageWidth", imageWidth);
                info.AddValue("imageHeight", imageHeight);
                info.AddValue("numberofLines", numberofLines);
                info.AddValue("ocrLines", ocrLines);
                info.AddValue("maximumWords", maximumWords);
                info.AddValue("initialized", initialized);
                info.AddValue("dpiX", dpiX);
                info.AddValue("dpiY", dpiY);
                info.AddValue("sizeX", sizeX);
                info.AddValue("sizeY", sizeY);
                // Only the full branch writes these four word-group entries, so a partial stream
                // does not contain these names at all.
                info.AddValue("ocrWordGroups", this.ocrWordGroups);
                info.AddValue("shortWordGroups", shortWordGroups);
                info.AddValue("longWordGroupsArray", longWordGroupsArray);
                info.AddValue("shortWordGroupsArray", shortWordGroupsArray);
                info.AddValue("initializationType", this.initializationType);
                info.AddValue("serializationType", serializationType);
            }
            else
            {
                info.AddValue("page", this.page);
                info.AddValue("words", words);
                info.AddValue("fullText", fullText);
                info.AddValue("xmlFile", xmlFile);
                info.AddValue("imageWidth", imageWidth);
                info.AddValue("imageHeight", imageHeight);
                info.AddValue("numberofLines", numberofLines);
                info.AddValue("ocrLines", ocrLines);
                info.AddValue("maximumWords", maximumWords);
                info.AddValue("initialized", initialized);
                info.AddValue("dpiX", dpiX);
                info.AddValue("dpiY", dpiY);
                info.AddValue("sizeX", sizeX);
                info.AddValue("sizeY", sizeY);
                info.AddValue("initializationType", this.initializationType);
                info.AddValue("serializationType", serializationType);
            }
        }
        /// <summary>
        /// serializedFull starts as true. The constructor sets it to false only for "partial", so a
        /// mode string other than "partial" or "full" leaves it true without reading any word
        /// groups.
        /// </summary>
        private bool serializedFull = true;
        /// <summary>
        /// NonSerialized keeps these lists out of field-by-field serialization. GetObjectData still
        /// writes them by name when SerializeFull is set.
        /// </summary>
        [NonSerialized]
        private List<OcrItem> ocrWordGroups = new List<OcrItem>();

        [NonSerialized]
        private List<OcrItem> shortWordGroups = new List<OcrItem>();

        private int page = 1;

        private List<OcrLine> ocrLines = new List<OcrLine>();

        private OcrInitializeationType initializationType = OcrInitializeationType.None;

        /// <summary>
        /// Field initializers run before this body, so in partial mode ocrWordGroups and
        /// shortWordGroups remain the empty lists from their declarations. If any required name is
        /// absent, the GetInt32, GetString or GetBoolean reads throw SerializationException.
        /// </summary>
        protected SinglePageResultReader(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            page = info.GetInt32("page");
            fullText = info.GetString("fullText");
            xmlFile = info.GetString("xmlFile");
            imageWidth = info.GetInt32("imageWidth");
            imageHeight = info.GetInt32("imageHeight");
            numberofLines = info.GetInt32("numberofLines");
            maximumWords = info.GetInt32("maximumWords");
            initialized = info.GetBoolean("initialized");
            dpiX = info.GetInt32("dpiX");
            dpiY = info.GetInt32("dpiY");
            sizeX = info.GetInt32("sizeX");
            sizeY = info.GetInt32("sizeY");

            string serializationType = info.GetString("serializationType");
            try
            {
                // An InvalidCastException from the enum read is written to the console and then
                // rethrown wrapped in a SerializationException, so callers only have to handle one
                // exception type.
                initializationType = (OcrInitializeationType)info.GetValue("initializationType", typeof(OcrInitializeationType));
            }
            catch (InvalidCastException e)
            {
                Console.WriteLine(e.StackTrace);
                Console.WriteLine(e.Message);
                throw new SerializationException("Data is invalid. Serialized incomplete or corrupted", e);
            }

            // A stored null becomes null. A non-null value is read a second time and must come
            // back as the expected type; if it does not, the object is rejected with
            // SerializationException. Each collection block below follows the same pattern.
            if (info.GetValue("words", typeof(OcrItem[])) != null)
            {
                words = info.GetValue("words", typeof(OcrItem[])) as OcrItem[];
                if (words == null)
                {
                    throw new SerializationException("Data is invalid. Serialized data incomplete or corrupted");
                }
            }
            else
            {
                words = null;
            }

            if (info.GetValue("ocrLines", typeof(List<OcrLine>)) != null)
            {
                ocrLines = info.GetValue("ocrLines", typeof(List<OcrLine>)) as List<OcrLine>;
                if (ocrLines == null)
                {
                    throw new SerializationException("Data is invalid. Serialized data incomplete or corrupted");
                }
            }
            else
            {
                ocrLines = null;
            }

            // The null check runs only after words and ocrLines have been read, so a missing mode
            // string fails the object at this point.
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
                if (info.GetValue("ocrWordGroups", typeof(List<OcrItem>)) != null)
                {
                    ocrWordGroups = info.GetValue("ocrWordGroups", typeof(List<OcrItem>)) as List<OcrItem>;
                    if (ocrWordGroups == null)
                    {
                        throw new SerializationException("Data is invalid. Serialized data incomplete or corrupted");
                    }
                }
                else
                {
                    ocrWordGroups = null;
                }

                if (info.GetValue("shortWordGroups", typeof(List<OcrItem>)) != null)
                {
                    shortWordGroups = info.GetValue("shortWordGroups", typeof(List<OcrItem>)) as List<OcrItem>;
                    if (shortWordGroups == null)
                    {
                        throw new SerializationException("Data is invalid. Serialized data incomplete or corrupted");
                    }
                }
                else
                {
                    shortWordGroups = null;
                }

                if (info.GetValue("longWordGroupsArray", typeof(OcrItem[])) != null)
                {
                    longWordGroupsArray = info.GetValue("longWordGroupsArray", typeof(OcrItem[])) as OcrItem[];
                    if (longWordGroupsArray == null)
                    {
                        throw new SerializationException("Data is invalid. Serialized data incomplete or corrupted");
                    }
                }
                else
                {
                    longWordGroupsArray = null;
                }

                if (info.GetValue("shortWordGroupsArray", typeof(OcrItem[])) != null)
                {
                    shortWordGroupsArray = info.GetValue("shortWordGroupsArray", typeof(OcrItem[])) as OcrItem[];
                    if (shortWordGroupsArray == null)
                    {
                        throw new SerializationException("Data is invalid. Serialized data incomplete or corrupted");
                    }
                }
                else
                {
                    shortWordGroupsArray = null;
                }
            }
        }
    }
}
