using System;
using System.Collections.Generic;

using valreza.AF.Common.PageOcr;

namespace valreza.LearningTool
{
    /// <summary>
    /// Bridge to the fingerprint service: looks up a file's fingerprint and builds new ones from
    /// keyword items.
    /// </summary>
    public interface IFingerprintCommunication
    {
        /// <summary>
        /// Gibt ein Fingerprint für ein File zurück.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        Guid GetFingerprint(string fileName);
        
        /// <summary>
        /// Erzeugt einen Fingerprint anhand der übergenen Parameter und OCR-Items.
        /// </summary>
        /// <param name="fingerprintId">Die ID des DMS-Fingerprint-Parameter</param>
        /// <param name="keywordItems">Die Keyword Ocritems, anhand welcher der Fingerprint erzeugt wird.</param>
        void CreateFingerprint(Guid fingerprintId, List<OcrItem> keywordItems);
    }
}
