using System;
using System.Collections;

namespace valreza.CaptureThis.Common.Addresses.ImportExport
{
    /// <summary>
    /// Der Import hat Konflikte gefunden: der Benutzer entscheidet einmal für die ganze Datei, Cancel bricht ab.
    /// </summary>
    public class ImportNeedsUserReactionEventArgs : EventArgs
    {
        public ImportNeedsUserReactionEventArgs(IEnumerable conflicts)
        {
            Conflicts = conflicts;
        }

        public IEnumerable Conflicts { get; }
        public bool Cancel { get; set; }
    }
}
