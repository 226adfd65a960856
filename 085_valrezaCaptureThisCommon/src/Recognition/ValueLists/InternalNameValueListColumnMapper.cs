/*
 * Holds the fixed column names a value list can carry, as string constants, and builds the
 * numbered names for the series among them. The helper methods put a number into a pattern. For
 * accepted numbers, their output equals a declared constant. Some of them reject numbers outside
 * their range with ArgumentException, and others accept any number. The full name list and the two
 * organizational unit sets are built on first use and kept in static fields for later calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.CaptureThis.Common.Recognition.ValueLists
{
    public class InternalNameValueListColumnMapper : InternalNameBase
    {
        /// <summary>
        /// Columns are matched by these string values, not by the identifiers, so changing a value
        /// stops it from matching columns stored under the old text.
        /// </summary>
        public const string ClientId = "ClientId";
        public const string Mandant = "Mandant";
        public const string Fax = "Fax";
        public const string Phone = "Phone";

        public const string Key = "Key";
        public const string OriginKey = "OriginKey";
        public const string Aktiv = "Aktiv";

        public const string Number = "Number";
        public const string Description = "Description";
        public const string DescriptionSynonyms = "DescriptionSynonyms";
        public const string Company = "Company";
        public const string CompanySynonyms = "CompanySynonyms";

        //Benutzerdefinierte Indexfelder
        public static string[] GetBenutzerdefiniert(int number) {
            // Only 1 to 20 pass; 0 or 21 throw ArgumentException naming the parameter "number".
            if (number < 1 || number > 20)
            {
                throw new ArgumentException("Level must be between 1 and 20", "number");
            }
            // Returns both spellings, with and without a space, so a column written either way can
            // be matched; 3 gives "Benutzerdefiniert 3" and "Benutzerdefiniert3".
            return new string[] { "Benutzerdefiniert " + number.ToString(), "Benutzerdefiniert" + number.ToString() };
        }

        public const string Salutation = "Salutation";
        public const string Title = "Title";
        public const string FirstName = "FirstName";
        public const string Surname = "Surname";
        public const string Street = "Street";
        public const string StreetSynonyms = "StreetSynonyms";
        public const string Zipcode = "Zipcode";
        public const string City = "City";
        public const string Country = "Country";
        public const string Email = "Email";

        //Rechnung
        public const string Number2 = "Number2";
        public const string SalesTaxId = "SalesTaxId";
        public const string TaxNumber = "TaxNumber";
        public const string Department = "Department";
        public const string Iban = "Iban";
        /// <summary>
        /// The numbered bank series put a space before the digit, so Iban2 holds "Iban 2", unlike
        /// Number2 or AccountingAttribute2, whose values have none.
        /// </summary>
        public const string Iban2 = "Iban 2";
        public const string Iban3 = "Iban 3";
        public const string Iban4 = "Iban 4";
        public const string Iban5 = "Iban 5";

        public const string AccountNumber = "AccountNumber";
        public const string AccountNumber2 = "AccountNumber 2";
        public const string AccountNumber3 = "AccountNumber 3";
        public const string AccountNumber4 = "AccountNumber 4";
        public const string AccountNumber5 = "AccountNumber 5";

        public const string BankCode = "BankCode";
        public const string BankCode2 = "BankCode 2";
        public const string BankCode3 = "BankCode 3";
        public const string BankCode4 = "BankCode 4";
        public const string BankCode5 = "BankCode 5";

        /// <summary>
        /// These two values differ in case and in the umlaut, so any exact string comparison treats
        /// them as two separate columns.
        /// </summary>
        public const string STEUERSCHLUESSEL = "STEUERSCHLUESSEL";
        public const string Steuerschlüssel = "Steuerschlüssel";
        public const string Sachkonto = "Sachkonto";

        public const string CostCenter = "CostCenter";
        /// <summary>
        /// Every use of this name is flagged by the Obsolete attribute; its value stays
        /// "Kostenstelle" and is not the value of CostCenter.
        /// </summary>
        [Obsolete("ToDo Check CostCenter")]
        public const string Kostenstelle = "Kostenstelle"; //obsolete
        public const string CostObject = "CostObject";
        public const string Kostentraeger = "Kostentraeger";
        public const string CostType = "CostType";
        public const string Projekt = "Projekt";

        public const string AccountingAttribute1 = "AccountingAttribute1"; //Bewirtschaftungsmerkmal
        public const string AccountingAttribute2 = "AccountingAttribute2";
        public const string AccountingAttribute3 = "AccountingAttribute3";
        public const string Buchungstext = "Buchungstext";

        public const string SearchText = "SearchText";
        public const string Suchtexte = "Suchtexte";

        //Benutzer für die jeweiligen Workflowschritte
        public const string Workflowschritt1Benutzer = "Workflowschritt 1 Benutzer";
        public const string Workflowschritt2Benutzer = "Workflowschritt 2 Benutzer";
        public const string Workflowschritt3Benutzer = "Workflowschritt 3 Benutzer";
        public const string Workflowschritt4Benutzer = "Workflowschritt 4 Benutzer";
        public const string Workflowschritt5Benutzer = "Workflowschritt 5 Benutzer";

        // Erweiterte Treffer
        // ------------------
        public const string CompanyOrganizationalUnit2 = "CompanyOrganizationalUnit2";
        public const string CompanyOrganizationalUnit2Text = "CompanyOrganizationalUnit2Text";
        public const string CompanyOrganizationalUnit3 = "CompanyOrganizationalUnit3";
        public const string CompanyOrganizationalUnit3Text = "CompanyOrganizationalUnit3Text";
        public const string CompanyOrganizationalUnit4 = "CompanyOrganizationalUnit4";
        public const string CompanyOrganizationalUnit4Text = "CompanyOrganizationalUnit4Text";
        public const string CompanyOrganizationalUnit5 = "CompanyOrganizationalUnit5";
        public const string CompanyOrganizationalUnit5Text = "CompanyOrganizationalUnit5Text";
        public const string CompanyOrganizationalUnit6 = "CompanyOrganizationalUnit6";
        public const string CompanyOrganizationalUnit6Text = "CompanyOrganizationalUnit6Text";
        public const string CompanyOrganizationalUnit7 = "CompanyOrganizationalUnit7";
        public const string CompanyOrganizationalUnit7Text = "CompanyOrganizationalUnit7Text";

        /// <summary>
        /// Receiver units have no Text columns; levels run from 2 to 7, the same range
        /// GetReceiverOrganizationalColumnNameByLevel accepts.
        /// </summary>
        public const string ReceiverOrganizationalUnit2 = "ReceiverOrganizationalUnit2";
        public const string ReceiverOrganizationalUnit3 = "ReceiverOrganizationalUnit3";
        public const string ReceiverOrganizationalUnit4 = "ReceiverOrganizationalUnit4";
        public const string ReceiverOrganizationalUnit5 = "ReceiverOrganizationalUnit5";
        public const string ReceiverOrganizationalUnit6 = "ReceiverOrganizationalUnit6";
        public const string ReceiverOrganizationalUnit7 = "ReceiverOrganizationalUnit7";

        public const string Absender = "Absender";
        public const string Absender2 = "Absender2";
        /// <summary>
        /// The identifier uses an underscore where the stored value has a space.
        /// </summary>
        public const string Gesamt_Netto = "Gesamt Netto";

        public const string Artikelnummer1 = "Artikelnummer1";
        public const string Artikelnummer2 = "Artikelnummer2";
        public const string Artikelnummer3 = "Artikelnummer3";

        public const string Menge = "Menge";
        public const string Einzelpreis_Netto = "Einzelpreis Netto";
        public const string Gesamtpreis_Netto = "Gesamtpreis Netto";
        public const string Gesamtpreis_Brutto = "Gesamtpreis Brutto";

        public const string WKZ = "WKZ";

        public const string Sperrvermerk = "Sperrvermerk";

        public const string Value = "Value";
        /// <summary>
        /// The identifier is English, but the stored value is "ExportWert", and matching uses the
        /// value.
        /// </summary>
        public const string ExportValue = "ExportWert"; //exchange value
        public const string ExternalNumber = "ExternalNumber"; //arbitrary external Number, e.g. ERP-ID

        public const string AktivitaetId = "AktivitaetId";
        public const string Beschriftung = "Beschriftung";

        //Faktura
        public const string Bestellnummer = "Bestellnummer";
        public const string Lieferscheinnummer = "Lieferscheinnummer";
        public const string EindeutigeLieferpositionsnummer = "Eindeutige Lieferpositionsnummer";
        public const string EindeutigeAuftragspositionsnummer = "Eindeutige Auftragspositionsnummer";
        public const string Kreditorennummer = "Kreditorennummer";
        public const string EindeutigeBestellpositionsnummer = "Eindeutige Bestellpositionsnummer";
        public const string Bestellpositionsnummer = "Bestellpositionsnummer";
        public const string CustomerSupplierNumber = "CustomerSupplierNumber";
        //Auftrag
        public const string Auftragsnummer = "Auftragsnummer";
        public const string Hauptauftragsnummer1 = "Hauptauftragsnummer 1";
        public const string Hauptauftragsnummer2 = "Hauptauftragsnummer 2";
        public const string Hauptauftragsnummer3 = "Hauptauftragsnummer 3";
        public const string Leistungscode = "Leistungscode";


        /// <summary>
        /// These sit beside English counterparts such as Number and Title; as different strings
        /// they name different columns.
        /// </summary>
        public const string Name = "Name";
        public const string Nummer = "Nummer";
        public const string IsGroup = "IsGroup";
        public const string GroupId = "GroupId";
        public const string Titel = "Titel";

        /// <summary>
        /// Filled once by GetAllInternalNames and returned as is, so a caller that changes the
        /// returned list changes what later callers get.
        /// </summary>
        static readonly List<string> _allInternalNames = new List<string>();
        /// <summary>
        /// Both stay null until the matching Is...Column method first runs, then hold the level 2
        /// to 7 names.
        /// </summary>
        private static List<string> companyUnitColumnNames;
        private static List<string> receiverUnitColumnNames;

        public static List<string> GetAllInternalNames()
        {
            // An empty list counts as not yet filled, so if the base overload yields no names,
            // every call asks it again.
            if (_allInternalNames.Count == 0)
            {
                // Calls the base class overload with this type and copies its result into the
                // cached list.
                var names = GetAllInternalNames(typeof(InternalNameValueListColumnMapper));
                _allInternalNames.AddRange(names);
            }

            return _allInternalNames;
        }

        public static bool IsCompanyOrganizationalUnitColumn(string companyColumnName)
        {
            if (companyUnitColumnNames == null)
            {
                companyUnitColumnNames = new List<string>()
                {
                    CompanyOrganizationalUnit2,
                    CompanyOrganizationalUnit3,
                    CompanyOrganizationalUnit4,
                    CompanyOrganizationalUnit5,
                    CompanyOrganizationalUnit6,
                    CompanyOrganizationalUnit7
                };
            }
            // List.Contains uses default string equality, so case must match exactly; a Text
            // column such as CompanyOrganizationalUnit2Text, or null, gives false.
            return companyUnitColumnNames.Contains(companyColumnName);
        }

        public static bool IsReceiverOrganizationalUnitColumn(string receiverColumnName)
        {
            if (receiverUnitColumnNames == null)
            {
                receiverUnitColumnNames = new List<string>()
                {
                    ReceiverOrganizationalUnit2,
                    ReceiverOrganizationalUnit3,
                    ReceiverOrganizationalUnit4,
                    ReceiverOrganizationalUnit5,
                    ReceiverOrganizationalUnit6,
                    ReceiverOrganizationalUnit7
                };
            }
            // Same exact match as for company units, so every name
            // GetReceiverOrganizationalColumnNameByLevel returns passes.
            return receiverUnitColumnNames.Contains(receiverColumnName);
        }

        public static string GetReceiverOrganizationalColumnNameByLevel(int level)
        {
            // Limited to 2 to 7 so the result always equals a declared constant; level 4 gives
            // "ReceiverOrganizationalUnit4".
            if (level < 2 || level > 7) { throw new ArgumentException("Level must be between 2 and 7", "level"); }
            return string.Format("ReceiverOrganizationalUnit{0}", level);
        }

        public static string GetCompanyOrganizationalUnit(int level)
        {
            if (level < 2 || level > 7) { throw new ArgumentException("Level must be between 2 and 7", "level"); }
            // Builds the plain name without the Text suffix; level 7 gives the value of
            // CompanyOrganizationalUnit7, while 1 or 8 throw.
            return "CompanyOrganizationalUnit" + level;
        }

        public static string GetAccountingAttribute(int number)
        {
            // No range is enforced: 2 gives "AccountingAttribute2", while 0 or 4 give names that
            // no constant here declares.
            return "AccountingAttribute" + number; //between 1 and 3
        }

        //Benutzer für die jeweiligen Workflowschritte
        //------------------------------
        public static string GetWorkflowschrittXBenutzer(int i)
        {
            // The number is not checked either: 3 gives "Workflowschritt 3 Benutzer", equal to
            // Workflowschritt3Benutzer, while 6 gives a name with no matching constant.
            return string.Format("Workflowschritt {0} Benutzer", i); //between 1 and 5
        }
    }
}
