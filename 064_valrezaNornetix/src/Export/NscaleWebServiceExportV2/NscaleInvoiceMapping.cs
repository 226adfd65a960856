/*
 * NscaleInvoiceMapping is a plain data holder for one invoice: flat scalar properties with the
 * CIM_IN_CaptureThis_ prefix, followed by fifteen string lists. It has no methods and no
 * validation, so every value is exactly what the code that fills it assigned. On construction each
 * string property is String.Empty, each double is 0, each bool is false and each DateTime is
 * DateTime.MinValue, and every list is created empty. Because the setters are public, these
 * defaults hold only until a caller overwrites them, including with null.
 */
using System;
using System.Collections.Generic;

namespace valreza.Nornetix.Export.NscaleWebServiceExportV2
{

    /// <summary>
    /// Because this is a class with public setters, one instance can be filled step by step and
    /// passed around; a change made through any reference is seen by every holder.
    /// </summary>
    public class NscaleInvoiceMapping
    {
        /// <summary>
        /// Unlike the strings below, bool flags get no initializer and start as false, so an unset
        /// flag reads the same as an explicit false.
        /// </summary>
        public bool CIM_IN_CaptureThis_AuftragsabgleichOK { get; set; }
        /// <summary>
        /// Strings start as String.Empty rather than null, so a property read on a fresh instance
        /// never returns null unless a caller has set it.
        /// </summary>
        public string CIM_IN_CaptureThis_Absender { get; set; } = String.Empty;
        public string CIM_IN_CaptureThis_Abteilung { get; set; } = String.Empty;
        public string CIM_IN_CaptureThis_Ansprechpartner { get; set; } = String.Empty;
        public string CIM_IN_CaptureThis_Artikelnummer1 { get; set; } = String.Empty;
        public string CIM_IN_CaptureThis_Artikelnummer2 { get; set; } = String.Empty;
        public string CIM_IN_CaptureThis_Artikelnummer3 { get; set; } = String.Empty;
        public string CIM_IN_CaptureThis_Auftragsabgleich_Text { get; set; } = String.Empty;
        public string CIM_IN_CaptureThis_Barcode { get; set; } = String.Empty;
        /// <summary>
        /// DateTime properties have no initializer and start as DateTime.MinValue; a consumer that
        /// needs to know whether a date was filled has to compare against that value.
        /// </summary>
        public DateTime CIM_IN_CaptureThis_Belegdatum { get; set; }
        public string CIM_IN_CaptureThis_Belegnummer1 { get; set; } = String.Empty;
        public string CIM_IN_CaptureThis_Belegnummer2 { get; set; } = String.Empty;
        public string CIM_IN_CaptureThis_Benutzerdefiniert1 { get; set; } = String.Empty;
        public string CIM_IN_CaptureThis_Benutzerdefiniert2 { get; set; } = String.Empty;
        public string CIM_IN_CaptureThis_Benutzerdefiniert3 { get; set; } = String.Empty;
        public bool CIM_IN_CaptureThis_BestellabgleichOK { get; set; }
        public string CIM_IN_CaptureThis_Bestellabgleich_Text { get; set; } = String.Empty;
        public string CIM_IN_CaptureThis_Bestellnummer { get; set; } = String.Empty;
        /// <summary>
        /// Amounts are double and start at 0d, so on a fresh instance an unset amount cannot be
        /// told apart from a real zero.
        /// </summary>
        public double CIM_IN_CaptureThis_Bruttobetrag { get; set; } = 0d;
        public DateTime CIM_IN_CaptureThis_Buchungsperiode { get; set; }
        public string CIM_IN_CaptureThis_Buchungstext { get; set; } = String.Empty;
        public string CIM_IN_CaptureThis_Dateiname { get; set; } = String.Empty;
        public string CIM_IN_CaptureThis_Dokumenttyp { get; set; } = String.Empty;
        public double CIM_IN_CaptureThis_Einzelpreis { get; set; } = 0d;
        public string CIM_IN_CaptureThis_Empfaenger { get; set; } = String.Empty;
        public DateTime CIM_IN_CaptureThis_Faelligkeitsdatum { get; set; }
        public double CIM_IN_CaptureThis_GesamtBrutto { get; set; } = 0d;
        public double CIM_IN_CaptureThis_GesamtNetto { get; set; } = 0d;
        public string CIM_IN_CaptureThis_Kommentar { get; set; } = String.Empty;
        public string CIM_IN_CaptureThis_Kostenstelle1 { get; set; } = String.Empty;
        public string CIM_IN_CaptureThis_Kostenstelle2 { get; set; } = String.Empty;
        public string CIM_IN_CaptureThis_Kostentraeger { get; set; } = String.Empty;
        public DateTime CIM_IN_CaptureThis_Leistungsdatum { get; set; }
        public string CIM_IN_CaptureThis_Leistungsempfaenger { get; set; } = String.Empty;
        public bool CIM_IN_CaptureThis_LieferabgleichOK { get; set; }
        public string CIM_IN_CaptureThis_Lieferabgleich_Text { get; set; } = String.Empty;
        public string CIM_IN_CaptureThis_Lieferscheinnummer { get; set; } = String.Empty;
        public string CIM_IN_CaptureThis_Mandant { get; set; } = String.Empty;
        public double CIM_IN_CaptureThis_Menge { get; set; } = 0d;
        public string CIM_IN_CaptureThis_Mengeneinheit { get; set; } = String.Empty;
        public double CIM_IN_CaptureThis_Nettobetrag { get; set; } = 0d;
        /// <summary>
        /// The numbered properties, such as Nettobetrag1 to 3, Umsatzsteuerbetrag1 to 3 and
        /// Steuersatzschluessel1 to 3, are separate fixed slots; nothing here links slot n of one
        /// group to slot n of another.
        /// </summary>
        public double CIM_IN_CaptureThis_Nettobetrag1 { get; set; } = 0d;
        public double CIM_IN_CaptureThis_Nettobetrag2 { get; set; } = 0d;
        public double CIM_IN_CaptureThis_Nettobetrag3 { get; set; } = 0d;
        public string CIM_IN_CaptureThis_Objektnummer { get; set; } = String.Empty;
        public string CIM_IN_CaptureThis_Positionsnummer { get; set; } = String.Empty;
        public string CIM_IN_CaptureThis_Positionsreferenzen { get; set; } = String.Empty;
        public string CIM_IN_CaptureThis_Projektnummer { get; set; } = String.Empty;
        public string CIM_IN_CaptureThis_Pruefungsstatus { get; set; } = String.Empty;
        public double CIM_IN_CaptureThis_Rabatt { get; set; } = 0d;
        /// <summary>
        /// Rabatt and RabattProzent are independent; the class computes neither from the other, so
        /// setting one leaves the other at whatever value it had.
        /// </summary>
        public double CIM_IN_CaptureThis_RabattProzent { get; set; } = 0d;
        public bool CIM_IN_CaptureThis_RechnerischOK { get; set; }
        public string CIM_IN_CaptureThis_Sachkonto { get; set; } = String.Empty;
        /// <summary>
        /// Skontodatum1/2 and SkontoProzent1/2 are also stored separately, with no check that a
        /// date has a matching percentage.
        /// </summary>
        public DateTime CIM_IN_CaptureThis_Skontodatum1 { get; set; }
        public DateTime CIM_IN_CaptureThis_Skontodatum2 { get; set; }
        public double CIM_IN_CaptureThis_SkontoProzent1 { get; set; } = 0d;
        public double CIM_IN_CaptureThis_SkontoProzent2 { get; set; } = 0d;
        public string CIM_IN_CaptureThis_SollHaben { get; set; } = String.Empty;
        public double CIM_IN_CaptureThis_Steuersatz { get; set; } = 0d;
        public string CIM_IN_CaptureThis_Steuersatzschluessel { get; set; } = String.Empty;
        public string CIM_IN_CaptureThis_Steuersatzschluessel1 { get; set; } = String.Empty;
        public string CIM_IN_CaptureThis_Steuersatzschluessel2 { get; set; } = String.Empty;
        public string CIM_IN_CaptureThis_Steuersatzschluessel3 { get; set; } = String.Empty;
        public string CIM_IN_CaptureThis_Typ { get; set; } = String.Empty;
        /// <summary>
        /// UStG14 and UStG14_Text are set separately, as is each OK flag and its _Text property;
        /// setting a flag neither fills nor clears its text.
        /// </summary>
        public bool CIM_IN_CaptureThis_UStG14 { get; set; }
        public string CIM_IN_CaptureThis_UStG14_Text { get; set; } = String.Empty;
        public double CIM_IN_CaptureThis_Umsatzsteuerbetrag { get; set; } = 0d;
        public double CIM_IN_CaptureThis_Umsatzsteuerbetrag1 { get; set; } = 0d;
        public double CIM_IN_CaptureThis_Umsatzsteuerbetrag2 { get; set; } = 0d;
        public double CIM_IN_CaptureThis_Umsatzsteuerbetrag3 { get; set; } = 0d;
        public string CIM_IN_CaptureThis_UmsatzsteuerIdAbsender { get; set; } = String.Empty;
        public DateTime CIM_IN_CaptureThis_Valutadatum { get; set; }
        public string CIM_IN_CaptureThis_Warenabsender { get; set; } = String.Empty;
        public string CIM_IN_CaptureThis_Warenempfaenger { get; set; } = String.Empty;
        public string CIM_IN_CaptureThis_WKZ { get; set; } = String.Empty;
        public string CIM_IN_CaptureThis_WorkflowZugriffsgruppe { get; set; } = String.Empty;
        public string CIM_IN_CaptureThis_Zahlsperre { get; set; } = String.Empty;
        public string CIM_IN_CaptureThis_Zahlungskonditionen { get; set; } = String.Empty;
        public string CIM_IN_CaptureThis_Zeilentyp { get; set; } = String.Empty;
        public DateTime CIM_IN_CaptureThis_Eingangsdatum { get; set; }

        /// <summary>
        /// Per-line values are kept as strings, not numbers or dates, so no parsing or formatting
        /// happens here; whatever text the filler adds is stored as is.
        /// </summary>
        public List<String> positionNumbers { get; set; } = new List<String>();
        public List<String> postingNets { get; set; } = new List<String>();
        public List<String> postingTexts { get; set; } = new List<String>();
        public List<String> supplierTaxCodes { get; set; } = new List<String>();
        public List<String> lineCategories { get; set; } = new List<String>();
        public List<String> grossTotals { get; set; } = new List<String>();
        public List<String> vatTotals { get; set; } = new List<String>();
        public List<String> taxRateKeys { get; set; } = new List<String>();
        public List<String> taxRates { get; set; } = new List<String>();
        public List<String> debitAndCreditSigns { get; set; } = new List<String>();
        public List<String> quantitys { get; set; } = new List<String>();
        public List<String> postingAccounts { get; set; } = new List<String>();
        public List<String> costCentres { get; set; } = new List<String>();
        public List<String> costObjects { get; set; } = new List<String>();
        /// <summary>
        /// The fifteen lists are independent, and the class does not keep them the same length;
        /// code that reads them by a shared index has to keep them aligned itself.
        /// </summary>
        public List<String> projects { get; set; } = new List<String>();
    }
}
