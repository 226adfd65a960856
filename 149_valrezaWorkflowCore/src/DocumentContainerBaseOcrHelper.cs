/*
 * Chooses which OCR result of a document file to use and turns its bytes into a
 * MultiPageResultReader. Both public GetMultipageReader overloads pass the file and the fixed
 * default priority list to the private overload. That overload takes the first listed OCR type
 * found in the file's OcrXmlFiles, or else the dictionary's first entry, and hands those bytes to
 * CreateMultiPageResultReader. GetPriorizedOcrType and PriorizeOcrFiles apply similar ordering
 * rules to a dictionary of OCR data without parsing it. The class keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using valreza.AF.Common.PageOcr;
using valreza.Workflow.Core.Document;

namespace valreza.Workflow.Core
{
    public class DocumentContainerBaseOcrHelper
    {
        /// <summary>
        /// Load ocr-data to multipage reader.
        /// If the first Value of DocumentContainerFile has the wrong Enum then first ContainsKey has to be searched
        /// else if the first Value of DocumentContainerFile has the right Enum then we have the first double search of the OCR file
        /// </summary>
        public MultiPageResultReader GetMultipageReader(DocumentContainerBase documentContainer)
        {
            var orderedOcrTypes = GetDefaultPriority();
            // A null container gives a null file, so the result is null rather than an exception.
            return GetMultipageReader(documentContainer?.GetFirstDocumentFile(), orderedOcrTypes);
        }

        public MultiPageResultReader GetMultipageReader(DocumentContainerFile documentContainerFile)
        {
            var orderedOcrTypes = GetDefaultPriority();
            return GetMultipageReader(documentContainerFile, orderedOcrTypes);
        }

        private MultiPageResultReader GetMultipageReader(DocumentContainerFile documentContainerFile, List<OcrType> priorizedOcrTypes)
        {
            var ocrXmlFiles = documentContainerFile?.OcrXmlFiles;
            // A null file, a null dictionary or an empty one all yield null without building a
            // reader.
            if (ocrXmlFiles == null || ocrXmlFiles.Count == 0)
            {
                return null;
            }
            else
            {
                if (priorizedOcrTypes.Any())
                {
                    foreach (OcrType ocrType in priorizedOcrTypes)
                    {
                        // The first type in priority order wins. For a file holding both
                        // TesseractOcrXml and TesseractHocrMultipage, the TesseractOcrXml bytes
                        // are used. If those bytes are empty, null is returned at once and later
                        // types are not tried.
                        if (ocrXmlFiles.ContainsKey(ocrType))
                        {
                            var bytes = ocrXmlFiles[ocrType];
                            var multiPageResultReader = CreateMultiPageResultReader(bytes);
                            return multiPageResultReader;
                        }
                    }
                }
                // Hmmm, nothing found. Then get whatever there is
                var kvpOfResults = ocrXmlFiles.ElementAtOrDefault(0);
                // The fallback is the dictionary's first entry in enumeration order. A null byte
                // array there gives null.
                if (kvpOfResults.Value != null)
                {
                    var multiPageResultReader = CreateMultiPageResultReader(kvpOfResults.Value);
                    return multiPageResultReader;
                }
                return null;
            }
        }

        /// <summary>
        /// The list order is the priority order used by every method here. A new list is built on
        /// each call.
        /// </summary>
        private List<OcrType> GetDefaultPriority()
        {
            var orderedOcrTypes = new List<OcrType>
                {
                    OcrType.InternalOcrFormat, //(999)
                    OcrType.TesseractOcrXml,//2
                    OcrType.TesseractHocrMultipage//3
                };
            return orderedOcrTypes;
        }

        private MultiPageResultReader CreateMultiPageResultReader(byte[] ocrData)
        {
            // Null or zero-length data gives null instead of an empty reader.
            if (ocrData == null || ocrData.Length == 0)
                return null;

            MultiPageResultReader multiPageResultReader = new MultiPageResultReader();
            using (var ms = new MemoryStream(ocrData))
            {
                int dpi = 1200; // Dpi is not part of ocr xml, so we need some default value
                multiPageResultReader.AddPages(ms, dpi);
                ms.Close();
            } //UsingDispose

            return multiPageResultReader;
        }

        public OcrType GetPriorizedOcrType(Dictionary<OcrType, byte[]> ocrXmlFiles, OcrType ocrTypeByProfile)
        {
            OcrType priorizedType;
            // InternalOcrFormat outranks the profile's type. If neither key is present,
            // TesseractHocr is returned even when the dictionary has no such key, so callers
            // cannot assume the result is a key of ocrXmlFiles.
            if (ocrXmlFiles.ContainsKey(OcrType.InternalOcrFormat))
            {
                priorizedType = OcrType.InternalOcrFormat;
            }
            else if (ocrXmlFiles.ContainsKey(ocrTypeByProfile))
            {
                priorizedType = ocrTypeByProfile;
            }
            else
            {
                priorizedType = OcrType.TesseractHocr;
            }
            return priorizedType;
        }

        /// <summary>
        /// Priorize OCR-Engine Types, but skip porizing after first(=preffered) OCR.
        /// </summary>
        public Dictionary<OcrType, byte[]> PriorizeOcrFiles(Dictionary<OcrType, byte[]> recognizedOcrFiles, bool skipAfterFirstOcr = true)
        {
            // Example: for input {TesseractHocrMultipage, TesseractOcrXml} with skipAfterFirstOcr
            // true, only TesseractOcrXml is kept. With false, both are kept in priority order.
            var priorizedOcrFiles = new Dictionary<OcrType, byte[]>();
            var ocrTypesInOrder = GetDefaultPriority();
            foreach (var ocrType in ocrTypesInOrder)
            {
                if (recognizedOcrFiles.ContainsKey(ocrType))
                {
                    priorizedOcrFiles.Add(ocrType, recognizedOcrFiles[ocrType]);
                    if (skipAfterFirstOcr) { break; }
                }
            }

            // The second pass runs when all types are wanted, or when no priority type matched.
            // With skipping on, it adds just the input's first entry. With skipping off, it
            // appends every remaining entry in enumeration order. Empty input gives an empty
            // result.
            if (!skipAfterFirstOcr || !priorizedOcrFiles.Any())
            {
                foreach (var ocrFile in recognizedOcrFiles)
                {
                    if (!priorizedOcrFiles.ContainsKey(ocrFile.Key))
                    {
                        priorizedOcrFiles.Add(ocrFile.Key, ocrFile.Value);
                        if (skipAfterFirstOcr) { break; }
                    }
                }
            }
            return priorizedOcrFiles;
        }
    }
}
