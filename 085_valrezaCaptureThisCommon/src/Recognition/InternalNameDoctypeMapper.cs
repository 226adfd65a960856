/*
 * Document type names as constants, with three-valued classifiers that return true, false, or null
 * for names they do not classify. The full list of names is read once through the base class
 * helper, cached in a static list and reused by IsKnown. All checks compare exact, case-sensitive
 * strings.
 */
using System.Collections.Generic;
using System.Linq;

namespace valreza.CaptureThis.Common.Recognition
{
    public class InternalNameDoctypeMapper : InternalNameBase
    {
        #region internalNames

        public const string Rechnung = "Rechnung";

        public const string Teilrechnung = "Teilrechnung";

        public const string Schlussrechnung = "Schlussrechnung";

        public const string Gutschrift = "Gutschrift";

        public const string Zahlungsavis = "Zahlungsavis";

        public const string Lastschriftavis = "Lastschriftavis";

        public const string Lieferschein = "Lieferschein";

        public const string Auftragsbestätigung = "Auftragsbestätigung";

        public const string Bestellung = "Bestellung";

        public const string Mahnung = "Mahnung";

        public const string Beleganhang = "Beleganhang";

        public const string Sonstige = "Sonstige";

        public const string Kontoauszug = "Kontoauszug";

        public const string Global = "Global";

        #endregion

        #region Statische Methoden

        /// <summary>
        /// Null means not classified. Sonstige, Kontoauszug, Global, null and any unknown name all
        /// return null rather than false.
        /// </summary>
        public static bool? IsInvoice(string internalName)
        {
            switch (internalName)
            {
                case Rechnung:
                case Teilrechnung:
                case Schlussrechnung:
                    return true;
                case Auftragsbestätigung:
                case Lieferschein:
                case Zahlungsavis:
                case Lastschriftavis:
                case Gutschrift:
                case Bestellung:
                case Mahnung:
                case Beleganhang:
                    return false;
            }

            return null;
        }

        /// <summary>
        /// Example: Gutschrift gives false from IsInvoice but true from IsCreditNote, so the result
        /// is true. Mahnung gives false. Sonstige gives null from both and so gives false.
        /// </summary>
        public static bool IsInvoiceOrDebitNote(string internalName)
        {
            if (IsInvoice(internalName) == true || IsCreditNote(internalName) == true)
                return true;

            return false;
        }

        private static readonly List<string> _allInternalNames = new List<string>();

        /// <summary>
        /// liefert alle InternalNames
        /// </summary>
        public static List<string> GetAllInternalNames()
        {
            if (_allInternalNames.Count == 0)
            {
                List<string> theNames = GetAllInternalNames(typeof(InternalNameDoctypeMapper));
                _allInternalNames.AddRange(theNames);
            }
            return _allInternalNames;
        }

        /// <summary>
        /// ob die prüfung aus dem Workflow bekannt ist
        /// </summary>
        public static bool IsKnown(string internalName)
        {
            return GetAllInternalNames().Any(x => x == internalName);
        }

        /// <summary>
        /// Null when the document gives no value; otherwise true only on an exact match. Example:
        /// ("Rechnung", "Rechnung") is true, ("Rechnung", "Gutschrift") is false and ("Rechnung", "
        /// ") is null.
        /// </summary>
        public static bool? IsDoctype(string internalName, string valueFromDocument)
        {
            if (string.IsNullOrWhiteSpace(valueFromDocument))
            {
                return null;
            }
            if (valueFromDocument == internalName)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Unlike IsInvoice, this method classifies Kontoauszug and returns false for it; Sonstige,
        /// Global and unknown names return null.
        /// </summary>
        public static bool? IsCreditNote(string internalName)
        {
            switch (internalName)
            {
                case Rechnung:
                case Teilrechnung:
                case Schlussrechnung:
                case Auftragsbestätigung:
                case Lieferschein:
                case Zahlungsavis:
                case Lastschriftavis:
                case Bestellung:
                case Mahnung:
                case Beleganhang:
                case Kontoauszug:
                    return false;
                case Gutschrift:
                    return true;
            }

            return null;
        }

        /// <summary>
        /// Both lists are built fresh on each call, so callers may change them freely. The
        /// duplicate check covers the three invoice types plus Gutschrift.
        /// </summary>
        public static string[] GetDocTypesForDuplicateCheck()
        {
            return new string[] { Rechnung, Teilrechnung, Schlussrechnung, Gutschrift };
        }

        public static List<string> GetAllInvoiceDoctypeNames()
        {
            return new List<string>() { Rechnung, Teilrechnung, Schlussrechnung };
        }

        #endregion
    }
}
