/*
 * Holds one accounting record as a plain data object: each member is a public get/set
 * auto-property with no constructor, validation or logic, so any consistency between fields rests
 * with the code that fills them.
 */
using System;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities;

namespace Torderel.Torderel.Domain
{
    /// <summary>
    /// Inherits whatever EntityBase provides; this class only adds the properties below.
    /// </summary>
    public class AccountingRecord : EntityBase
    {
        public String ArchiveId { get; set; }                  // ArchiveId

        public DateTime Datum { get; set; }                     // Datum

        public Boolean Exportiert { get; set; }                 // Exportiert

        /// <summary>
        /// Nullable, so a record can carry no export identifier; nothing here ties its null state
        /// to Exportiert or ExportiertAm.
        /// </summary>
        public Guid? ExportId { get; set; }                     // ExportId

        public DateTime? ExportiertAm { get; set; }             // ExportiertAm

        /// <summary>
        /// A new instance starts at 0, the Int32 default.
        /// </summary>
        public Int32 FehlerZahl { get; set; }                   // FehlerZahl

        /// <summary>
        /// Decimal keeps base-10 amounts exact, so 0.1 + 0.2 equals 0.3, which double does not.
        /// </summary>
        public Decimal Umsatz { get; set; }                     // Umsatz  

        public String SollHaben { get; set; }                 // SollHaben

        public String Konto { get; set; }                     // Konto

        public String Gegenkonto { get; set; }                // Gegenkonto

        public DateTime Belegdatum { get; set; }                // Belegdatum

        public String BelegFeld1 { get; set; }                // BelegFeld1

        public String BelegFeld2 { get; set; }                // BelegFeld2

        public String Buchungstext { get; set; }              // Buchungstext

        public String Kostenstelle1 { get; set; }             // Kostenstelle 1

        public String Kostenstelle2 { get; set; }             // Kostenstelle 2

        public String Mandant { get; set; }                   // Mandant

        public String Beraternummer { get; set; }             // Beraternummer

        public String BUSchlüssel { get; set; }               // BU-Schlüssel

        public String ErrorText { get; set; }                 // Fehlertext

        public String WKZ { get; set; }                       // WKZ 

        /// <summary>
        /// Kept as strings, separate from Datum and Belegdatum, and nothing here converts between
        /// them.
        /// </summary>
        public String Jahr { get; set; }                      // Jahr

        public String Monat { get; set; }                     // Monat

        public String Typ { get; set; }                       // Typ

        public String UmsatzsteuerId { get; set; }            // Umsatzsteuer-ID
    }
}
