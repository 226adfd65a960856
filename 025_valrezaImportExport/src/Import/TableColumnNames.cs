/*
 * Names of the column headers expected in imported tables, as constants plus helpers that return
 * every accepted spelling of numbered headers. Callers search a table for any name in the returned
 * array; for example, the tax-rate key lookup offers Schlüssel together with "Schluessel" and
 * "Key" and ignores case.
 */
using System.Collections.Generic;
using System.Linq;

namespace valreza.ImportExport.Import
{
    public static class TableColumnNames
    {
        /// <summary>
        /// Offered with "Schluessel" and "Key" as alternatives when the tax-rate key column is
        /// looked up.
        /// </summary>
        public const string Schlüssel = "Schlüssel";

        public const string Suchtexte = "Suchtexte";

        public const string ExportWert = "ExportWert";

        public const string Nummer = "Nummer";

        /// <summary>
        /// Lieferant
        /// </summary>
        public const string Absender = "Absender";

        public const string Absender2 = "Absender2";

        public const string Unterdokumenttyp = "Unterdokumenttyp";

        public const string Steuerschlüssel = "Steuerschlüssel";

        public const string Sachkonto = "Sachkonto";

        public const string Kostenstelle = "Kostenstelle";

        public const string Kostenart = "Kostenart";

        public const string Konto = "Konto";

        public const string Kostentraeger = "Kostentraeger";

        public const string Projekt = "Projekt";

        public const string Buchungstext = "Buchungstext";

        /// <summary>
        /// Contains a space before the digit. GetAccountingAttributeColumnNames returns this
        /// spelling first, for any number.
        /// </summary>
        public const string Kontierungsmerkmal1 = "Kontierungsmerkmal 1";

        public const string Kontierungsmerkmal2 = "Kontierungsmerkmal 2";

        public const string Kontierungsmerkmal3 = "Kontierungsmerkmal 3";

        public const string Bestellnummer = "Bestellnummer";

        public const string Bestellpositionsnummer = "Bestellpositionsnummer";

        public const string EindeutigeBestellpositionsnummer = "Eindeutige Bestellpositionsnummer";

        public const string Lieferscheinnummer = "Lieferscheinnummer";

        public const string EindeutigeLieferpositionsnummer = "Eindeutige Lieferpositionsnummer";

        public const string Auftragsnummer = "Auftragsnummer";

        public const string Auftragspositionsnummer = "Auftragspositionsnummer";

        public const string EindeutigeAuftragspositionsnummer = "Eindeutige Auftragspositionsnummer";

        public const string Hauptauftragsnummer1 = "Hauptauftragsnummer 1";

        public const string Hauptauftragsnummer2 = "Hauptauftragsnummer 2";

        public const string Hauptauftragsnummer3 = "Hauptauftragsnummer 3";

        public const string Auftragsreferenz1 = "Auftragsreferenz 1";

        public const string Auftragsreferenz2 = "Auftragsreferenz 2";

        public const string Auftragsreferenz3 = "Auftragsreferenz 3";

        public const string Gesamt_Netto = "Gesamt Netto";

        public const string EinzelpreisNetto = "Einzelpreis Netto";

        public const string Menge = "Menge";

        public const string Mengeneinheit = "Mengeneinheit";

        public const string GesamtpreisBrutto = "Gesamtpreis Brutto";

        public const string GesamtpreisNetto = "Gesamtpreis Netto";

        public const string WKZ = "WKZ";

        public const string Sperrvermerk = "Sperrvermerk";

        /// <summary>
        /// Levels 2 to 7 match the second spelling from GetCompanyOrgansiationalUnitColumnNames for
        /// the same level.
        /// </summary>
        public const string FirmaOrganisationseinheit2 = "Firma Organisationseinheit 2";

        public const string FirmaOrganisationseinheit3 = "Firma Organisationseinheit 3";

        public const string FirmaOrganisationseinheit4 = "Firma Organisationseinheit 4";

        public const string FirmaOrganisationseinheit5 = "Firma Organisationseinheit 5";

        public const string FirmaOrganisationseinheit6 = "Firma Organisationseinheit 6";

        public const string FirmaOrganisationseinheit7 = "Firma Organisationseinheit 7";

        public const string Beschriftung = "Beschriftung";

        public const string Firma = "Firma";

        public const string Anrede = "Anrede";

        public const string Titel = "Titel";

        public const string Vorname = "Vorname";

        public const string Nachname = "Nachname";

        public const string Email = "Email";

        public const string Strasse = "Strasse";

        public const string Plz = "Plz";

        public const string Ort = "Ort";

        public const string Land = "Land";

        /// <summary>
        /// Returns seven spellings for any level, with no range check. For level 3 it also returns
        /// "Mandant" and "MandantNr", nine in all, e.g. "FIRMA ORGANISATIONSEBENE 3" …
        /// "CompanyOrganizationalunit3", "Mandant", "MandantNr". Some entries differ only in letter
        /// case and matter only to case-sensitive lookups.
        /// </summary>
        public static string[] GetCompanyOrgansiationalUnitColumnNames(int level)
        {
            var possibleCompanyOrganizationalUnitColumns = new List<string>()
            {
                $"FIRMA ORGANISATIONSEBENE {level}",
                $"Firma Organisationseinheit {level}",
                $"FirmaOrganisationseinheit{level}",

                $"Company OrganizationalUnit {level}",
                $"CompanyOrganizationalUnit{level}",

                $"Company Organizationalunit {level}",
                $"CompanyOrganizationalunit{level}",
            };
            if (level == 3)
            {
                possibleCompanyOrganizationalUnitColumns.Add("Mandant");
                possibleCompanyOrganizationalUnitColumns.Add("MandantNr");
            }

            return possibleCompanyOrganizationalUnitColumns.ToArray();
        }

        /// <summary>
        /// The constant comes first, then two alternative German headers.
        /// </summary>
        public static string[] GetBeschriftungColumnNames()
        {
            return new[] { Beschriftung, "Bezeichnung", "Beschreibung" };

        }

        /// <summary>
        /// Six spellings for any number, e.g. 2 gives "Workflowschritt 2 Benutzer",
        /// "WorkflowUserStep2", "Workflowschritt_2_Benutzer", "Ansprechpartner2", "Ansprechpartner
        /// 2", "Ansprechpartner_2". Step 1 also accepts bare "Ansprechpartner", seven in all.
        /// </summary>
        public static string[] GetWorkflowUserColumnName(int number)
        {
            var possibleWorkflowschritt1UserColumnNames = new List<string>()
            {
                $"Workflowschritt {number} Benutzer",
                $"WorkflowUserStep{number}",
                $"Workflowschritt_{number}_Benutzer",
                $"Ansprechpartner{number}",
                $"Ansprechpartner {number}",
                $"Ansprechpartner_{number}",

            };
            if (number == 1)
            {
                possibleWorkflowschritt1UserColumnNames.Add("Ansprechpartner");
            }
            
            return possibleWorkflowschritt1UserColumnNames.ToArray();
        }

        /// <summary>
        /// Space, no separator and underscore forms, e.g. 4 gives "Benutzerdefiniert 4",
        /// "Benutzerdefiniert4", "Benutzerdefiniert_4".
        /// </summary>
        public static string[] GetBenutzerdefiniertColumnNames(int number)
        {
            return new[]
            {
                $"Benutzerdefiniert {number}",
                $"Benutzerdefiniert{number}",
                $"Benutzerdefiniert_{number}"
            };
        }

        /// <summary>
        /// Same three separator forms as the other numbered helpers, e.g. "Artikelnummer 1",
        /// "Artikelnummer1", "Artikelnummer_1".
        /// </summary>
        public static string[] GetArtikelnummerColumnNames(int number)
        {
            return new[]
            {
                $"Artikelnummer {number}",
                $"Artikelnummer{number}",
                $"Artikelnummer_{number}"
            };
        }

        /// <summary>
        /// For 1 to 3 the first spelling equals the Kontierungsmerkmal1–3 constants.
        /// </summary>
        public static string[] GetAccountingAttributeColumnNames(int number)
        {
            return new[]
            {
                $"Kontierungsmerkmal {number}",
                $"Kontierungsmerkmal{number}",
                $"Kontierungsmerkmal_{number}"
            };
        }
    }
}
