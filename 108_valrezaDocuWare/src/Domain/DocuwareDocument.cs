/*
 * Holds document fields set by callers and builds the Valreza input file name from Datum, Mandant
 * and Barcode.
 */
using DocuWare.Platform.ServerClient;
using System;

namespace valreza.DocuWare.Domain
{
    public class DocuwareDocument
    {
        public string Barcode { get; set; }
        /// <summary>
        /// Only whole seconds reach the file name, so documents differing only in milliseconds
        /// share a name.
        /// </summary>
        public DateTime Datum { get; set; }
        public string Id { get; set; }
        public string Abteilung { get; set; }
        public string Mandant { get; set; }

        /// <summary>
        /// Dateiname für Valreza Input-Datei.
        /// Format: yyyyMMddHHmmss_[Mandant]_[Barcode]
        /// Beispiel: 20260416174824_0001_250402763
        /// </summary>
        public string FilenameForValrezaInput
        {
            get
            {
                // HH is a 24-hour clock; a null Mandant or Barcode concatenates as empty, leaving
                // adjacent underscores.
                var filename = Datum.ToString("yyyyMMddHHmmss") + "_" + Mandant + "_" + Barcode;
                return filename;
            }
        }

        public string Status { get; set; }
    }
}
