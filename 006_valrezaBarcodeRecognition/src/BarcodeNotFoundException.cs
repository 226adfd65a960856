using System;

namespace valreza.BarcodeRecognition
{
    /// <summary>
    /// Exception zum werfen wenn im ungetrennten File kein Barcode gefunden wird
    /// </summary>
    public class BarcodeNotFoundException : Exception
    {
        /// <summary>
        /// Default Konstruktor
        /// </summary>
        public BarcodeNotFoundException()
        {
            
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="documentName">Name des Documentes in dem wieder kein Barcode gefunden wurde</param>
        public BarcodeNotFoundException(string documentName)
            : base("Auf dem Dokument " + documentName + " wurde kein Barcode gefunden") { }
    }
}
