using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace valreza.Jalretor.WebServiceClients.ScanMonitor
{
    /// <summary>
    /// Ermittelt, ob jemand Externer ist und liefert dann seine Mandantennummer zurück.
    /// </summary>
    /// <remarks>
    /// Es wird jeder Scanmonitorbarcode mit *aktivierter* Zuordnung verwendet. 
    /// Sein Prefix wird herangezogen. Wenn der Dateiname damit beginnt, erfolgt die Zuordnung des Externen 
    /// Mandanten.
    /// </remarks>
    public class ExternalMandantNumberExtractor
    {
        #region Constructor
        private readonly List<Barcode> _barcodes;

        /// <summary>
        /// The list is kept as given, not copied. It is filtered again on every call, so one parsed
        /// list can be shared across all documents.
        /// </summary>
        public ExternalMandantNumberExtractor(List<Barcode> barcodes)
        {
            _barcodes = barcodes;
        }
        #endregion
        #region Public Methods
        
        /// <summary>
        /// Extrahiert die externe Mandantennummer anhand des Dateinamens
        /// </summary>
        /// <param name="fileName">Dateiname (mit Pfad oder ohne)</param>
        /// <returns>Die Mandantennummer oder 0 wenn nix gefunden wird</returns>
        public int ExternalMandantNumberFromFile(string fileName)
        {
            List<int> matchings = new List<int>();

            // Carefully: Multiple mandant numbers can be applied (with same barcode)
            foreach (Barcode barcode in _barcodes.Where(x => x.BarcodeIsActive && !String.IsNullOrWhiteSpace(x.BarcodePrefix)))
            {
                // Only the file name is matched, not the folder. For "c:\ERA\MMM9999.pdf" only
                // "MMM9999.pdf" is tested, and a bare path like "c:\\" gives an empty name that
                // matches nothing.
                string shortFileName = System.IO.Path.GetFileName(fileName);
                // A null name yields null here, which counts as no match.
                if (shortFileName?.StartsWith(barcode.BarcodePrefix) == true)
                {
                    int foundMandator = barcode.BarcodeAssignedToCompany;
                    matchings.Add(foundMandator);
                }
            }

            // Every match counts, so two active barcodes with the same prefix throw even when they
            // name the same company.
            if (matchings.Count > 1)
            {
                var error = $"Es sind mehrere Mandaten für diese Datei möglich: {fileName}";
                throw new OperationCanceledException(error);
            }

            // With no match this returns 0, which callers read as "not external".
            return matchings.FirstOrDefault();
        }

        #endregion
    }
}
