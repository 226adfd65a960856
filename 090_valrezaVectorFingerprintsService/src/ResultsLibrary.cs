/*
 * Collects the fingerprints the Classifier found, grouped by file name and then by page number.
 * AddResult is the only writer, and the serialization constructor lets the dictionary be rebuilt
 * from serialized data.
 */
using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Fingerprints;

namespace valreza.VectorFingerprints.Services
{
    /// <summary>
    /// The fingerprints that the Classifier found, by file name and page number.
    /// </summary>
    [Serializable]
    public class ResultsLibrary : Dictionary<string, Dictionary<int, List<IDmsVectorFingerprint>>>
    {
        public ResultsLibrary()
        {
        }

        /// <summary>
        /// Dictionary implements ISerializable, so this constructor is what rebuilds the entries
        /// when a serialized instance is read back.
        /// </summary>
        protected ResultsLibrary(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public void AddResult(string fileName, int pageNumber, IDmsVectorFingerprint fingerprint)
        {
            // The inner dictionary and list are created on first use, so later calls for the same
            // file and page append to one list, duplicates included.
            if (!ContainsKey(fileName)) Add(fileName, new Dictionary<int, List<IDmsVectorFingerprint>>());
            if (!this[fileName].ContainsKey(pageNumber)) this[fileName].Add(pageNumber, new List<IDmsVectorFingerprint>());
            this[fileName][pageNumber].Add(fingerprint);
        }
    }
}
