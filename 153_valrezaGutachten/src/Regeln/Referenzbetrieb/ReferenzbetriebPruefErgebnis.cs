/*
 * Holds the outcome of a reference workshop check in settable properties only: a found flag,
 * workshop name and address fields, SVS data and three line-item tables. It computes nothing
 * itself.
 */
using System;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Gutachten.Gutachten.Domain;

namespace valreza.Gutachten.Regeln.Referenzbetrieb
{
    public class ReferenzbetriebPruefErgebnis
    {
        #region Eigenschaften

        public bool BetriebGefunden { get; set; }
        public String WSName { get; set; }
        public String WSPLZ { get; set; }
        public String WSOrt { get; set; }
        public String WSStrasse { get; set; }
        /// <summary>
        /// No default value is set here, so this and SvsResult stay null until a caller assigns
        /// them, even though an SVSResult builds its own WageResult members.
        /// </summary>
        public SVSContainer SVSReferenz { get; set; }
        public SVSResult SvsResult { get; set; }

        public LineItemDataTable PruefErgebnisLohn { get; set; }
        public LineItemDataTable PruefErgebnisLack { get; set; }
        public LineItemDataTable PruefErgebnisNebenkosten { get; set; }

        #endregion
    }
}
