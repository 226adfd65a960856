/*
 * Holds the German message texts and format patterns used in booking and formal-check validation
 * results, as static members of one class that callers reference by name. Most texts carry
 * composite-format placeholders such as {0}, and a caller must pass at least as many arguments as
 * the highest index plus one, or string.Format throws a FormatException. The first block is const,
 * so its values are copied into calling code at build time, while the later members are static
 * string fields read at run time. Members marked Obsolete still work, but referencing them raises
 * a build warning that shows the attribute text.
 */
using System;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using valreza.Learning.Core.IServices.CaptureIntelligence;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions.BookingConditions
{
    /// <summary>
    /// Enthält alle Meldungen für Buchungen
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Takes two arguments, the sender's name and the source name: with "A" and "B" it yields
        /// "Absender 'A' wurde über die sichere Quelle 'B' erkannt."
        /// </summary>
        public const string Supplier_p0_Safe_via_p1 = "Absender '{0}' wurde über die sichere Quelle '{1}' erkannt.";
        public const string SupplierBankdataCorrect = "Absender Bankdaten sind korrekt {0}";
        public const string Supplier_IgnoredByStatistic = "Das Feld Absender wird für die Statistik ignoriert.";
        /// <summary>
        /// Has a single placeholder, so several found senders must be joined into one string before
        /// formatting.
        /// </summary>
        public const string MultipleSuppliersFound = "Es wurde mehr als ein Absender ermittelt: {0}";
        public const string SupplierNotFound = "Absender wurde nicht gefunden.";
        /// <summary>
        /// Mirrors the sender message above for a document type taken from an unsafe source, again
        /// with two arguments: the value, then the source.
        /// </summary>
        public const string Doctype_p0_Unsafe_via_p1 = "Dokumenttyp '{0}' nur aus unsicherer Quelle '{1}' als Erkennungsvorschlag erkannt.";
        public const string Doctype_IgnoredByStatistic = "Der Dokumenttyp wird für die Statistik ignoriert.";
        public const string NoDoctypeFound = "Kein Dokumenttyp gefunden";

        /// <summary>
        /// Needs two arguments: {0} is the field and {1} is its value.
        /// </summary>
        public const string FieldFound = "Feld {0} gefunden: Wert {1}";

        /// <summary>
        /// Needs only the field as its single argument.
        /// </summary>
        public const string NormalizationFailed = "Feld {0} Normalisierung fehlgeschlagen";
        

        /// <summary>
        /// Paired with the next text: the first reports full validation and the second reports that
        /// not all conditions held. Neither takes arguments.
        /// </summary>
        public const string DocumentSuccess = "Dokument konnte vollständig validiert werden";
        public const string DocumentFailed = "Dokument konnte nicht vollständig validiert werden, da nicht alle Bedingungen erfüllt sind.";
        public const string AmountsSafe = "Rechnungsbeträge sind sicher";
        /// <summary>
        /// Takes two arguments, and the value in {1} is shown in single quotes.
        /// </summary>
        public const string Field_p0_Value_p1_isSafe = "{0} '{1}' ist sicher";
        /// <summary>
        /// Takes three arguments: the field label, the allowed number of days, and the date text.
        /// With "Datum", 30 and a date text d, it reads "Datum liegt mehr als 30 Tage in der
        /// Vergangenheit: d". The next text uses the same order for dates too far in the future.
        /// </summary>
        public const string ValueXDateTooOld = "{0} liegt mehr als {1} Tage in der Vergangenheit: {2}";
        public const string ValueXDateTooNew = "{0} liegt mehr als {1} Tage in der Zukunft: {2}";
        public const string ValueForXNotFound = "Wert für {0} nicht gefunden";
        /// <summary>
        /// Takes one argument, the field or value label.
        /// </summary>
        public const string p0_nichtSicher_falscheQuelle = "{0} ist nicht sicher oder aus der falschen Quelle";
        /// <summary>
        /// From here on the members are static fields, not const. Their values are read when the
        /// program runs, and because they are not readonly, any code could reassign them.
        /// </summary>
        public static string Feld_p0_Erkennungsquelle_p1_nicht_beruecksichtigt = "Für die Validierung des Feldes {0} wird die Erkennungsquelle {1} nicht berücksichtigt.";
        public static string AccountsExistsForAmount = "Sachkonten zu Endbeträgen vorhanden";
        /// <summary>
        /// These "nicht definiert" texts report that a table is not defined, while the "nicht
        /// vorhanden" texts below report that it is not present.
        /// </summary>
        public static string Buchungstabelle_nicht_definiert = "Die Buchungstabelle ist nicht definiert.";
        public static string Datenquelle_Buchungstabelle_nicht_definiert = "Die Datenquelle der zu exportierenden Buchungstabelle ist nicht definiert.";
        public static string Positionsdatentabelle_nicht_definiert = "Die Positionsdatentabelle ist nicht definiert.";
        public static string Avistabelle_nicht_definiert = "Die Avistabelle ist nicht definiert.";
        public static string Buchungstabelle_nicht_vorhanden = "Buchungstabelle ist nicht vorhanden";
        public static string Avistabelle_nicht_vorhanden = "Avistabelle ist nicht vorhanden";
        public static string Buchungstabelle_Positionsdaten_nicht_vorhanden = "Die Buchungstabelle aus Positionsdaten ist nicht vorhanden.";
        /// <summary>
        /// These three "keine Zeilen" texts take no arguments and differ only in which booking
        /// table they name.
        /// </summary>
        public static string Buchungstabelle_keine_Zeilen = "In der Buchungstabelle sind keine Zeilen vorhanden.";
        public static string Buchungstabelle_aus_Kopfdaten_keine_Zeilen = "In der Buchungstabelle aus Kopfdaten sind keine Zeilen vorhanden.";
        /// <summary>
        /// The obsolete alias at the end of the class is initialized from this field. Static
        /// initializers run in textual order, so this field must stay above that alias, or the
        /// alias would read null.
        /// </summary>
        public static string Buchungstabelle_aus_Positionsdaten_keine_Zeilen_vorhanden = "In der Buchungstabelle aus Positionsdaten sind keine Zeilen vorhanden.";
        public static string Positionstabelle_nicht_vorhanden = "Die Positionsdatentabelle ist nicht vorhanden.";
        public static string Positionsdatentabelle_keine_Zeilen = "Die Positionsdatentabelle hat keine Zeilen.";
        public static string Avistabelle_keine_Zeilen = "Die Avistabelle hat keine Zeilen.";
        /// <summary>
        /// Takes one argument, the offending source.
        /// </summary>
        public static string Positionstabelle_falsche_Quelle = "Die Positionstabelle stammt aus der falschen Quelle: {0}";
        /// <summary>
        /// Needs three arguments that fill {0} to {2}: the value, the field, and the source it was
        /// recognized through.
        /// </summary>
        public static string Wert_p0_Feld_p1_aus_p3 = "Der Wert {0} für das Feld {1} wurde über {2} erkannt.";
        /// <summary>
        /// Uses a placeholder for the field name, whereas the fixed texts below each name one
        /// specific field.
        /// </summary>
        public static string Feld_fuer_p0_nichtdefiniert = "Das Feld {0} ist nicht definiert.";
        public static string Feld_fuer_Sachkonto_nicht_definiert = "Das Feld für Sachkonto ist nicht definiert.";
        public static string Feld_fuer_Kostenstelle_nicht_definiert = "Das Feld für Kostenstelle ist nicht definiert.";
        public static string Feld_fuer_Kostentraeger_nicht_definiert = "Das Feld für Kostenträger ist nicht definiert.";
        public static string Feld_fuer_Projekt_nicht_definiert = "Das Feld für Projekt ist nicht definiert.";
        public static string Feld_fuer_Bruttobetrag_nicht_definiert = "Das Feld für Bruttobetrag ist nicht definiert.";
        public static string Feld_fuer_Menge_nicht_definiert = "Das Feld für Menge ist nicht definiert.";
        public static string Feld_fuer_Steuersatzschluessel_nicht_definiert = "Das Feld für Steuerschlüssel ist nicht definiert.";
        public static string Feld_fuer_Artikelnummer_nicht_definiert = "Das Feld für Artikelnummer ist nicht definiert.";
        public static string Feld_fuer_Bestellabgleichstatus_nicht_definiert = "Das Feld für den Bestellabgleichstatus ist nicht definiert.";
        public static string Feld_fuer_Bestellpositionsnummer_nicht_definiert = "Das Feld für Bestellpositionsnummer ist nicht definiert.";

        public static string Feld_fuer_Positionsnummer_nicht_definiert = "Das Feld für Positionsnummer ist nicht definiert.";
        public static string Feld_fuer_Eindeutige_Positionsnummer_nicht_definiert = "Das Feld für Eindeutige Positionsnummer ist nicht definiert.";


        /// <summary>
        /// Both of these texts take the field name as their only argument.
        /// </summary>
        public static string Feld_p0_nicht_erkannt = "Das Feld {0} wurde nicht erkannt";

        public static string Feld_p0_kein_Wert_erkannt = "Für das Feld {0} konnte kein Wert erkannt werden.";
        /// <summary>
        /// Needs eight arguments: a label and then three label:value pairs. With a to h it yields
        /// "Prüfe &gt; a: b c:d e:f g:h".
        /// </summary>
        public static string PruefeNettoSteuernBruttoSteuersatz = "Prüfe > {0}: {1} {2}:{3} {4}:{5} {6}:{7}";
        /// <summary>
        /// Custom numeric format with exactly two decimals: 12.5 becomes "12.50" and 3 becomes
        /// "3.00".
        /// </summary>
        public static string FORMAT_DECIMAL = "0.00";
        /// <summary>
        /// Needs nine arguments: two field labels, the tolerance in {2}, and then three label:value
        /// pairs in {3} to {8}.
        /// </summary>
        public static string NETVAT_fehlt_toleranz_p2_falscheQuelle_p3p8 = "{0} oder {1} fehlt oder stammt aus der falschen Quelle oder Toleranz {2} überschritten ({3}:{4} {5}:{6} {7}:{8}).";
        /// <summary>
        /// These row texts take the row number first and then the field, or the table and the
        /// field. The table variant needs three arguments.
        /// </summary>
        public static string Zeile_p0_Feld_p1_nicht_vorhanden = "In der Zeile {0} ist das Feld {1} nicht vorhanden";
        public static string Zeile_p0_Tabelle_p1_Feld_p2_nicht_vorhanden = "In der Zeile {0} der {1} ist das Feld '{2}' nicht vorhanden";
        public static string Zeile_p0_Positionsnummer_p1_nicht_vorhanden = "In der Zeile {0} ist die Positionsnummer {1} nicht vorhanden";

        /// <summary>
        /// Takes three arguments, and the third is shown in parentheses.
        /// </summary>
        public static string Zeile_p0_Positionsnummer_p1_nicht_sicher_p3 = "In der Zeile {0} ist die Positionsnummer {1} nicht sicher ({2})";


        /// <summary>
        /// Takes two arguments: the total taken from the fields and the sum of the table amounts.
        /// </summary>
        public static string Betraege_aus_Tabellen_passen_nicht = "Der Endbetrag {0} der Felder unterscheidet sich von der Summe der Tabellenbeträgen {1}.";
        /// <summary>
        /// The first text takes a column; the second takes a column and a table.
        /// </summary>
        public static string Spalte_p0_nicht_vorhanden = "Die Spalte {0} ist nicht vorhanden";
        public static string Spalte_p0_nicht_in_Tabelle_p1 = "Die Spalte {0} ist nicht in {1} vorhanden";
        /// <summary>
        /// Each of the per-row texts marked Obsolete below carries the same attribute message.
        /// </summary>
        [Obsolete("Jedem zu buchenden Betrag ist ein XYZ zugeordnet")]
        public static string Kostenstelle_fuer_jede_Positionszeile = "Für jede Positionszeile ist eine Kostenstelle vorhanden.";
        [Obsolete("Jedem zu buchenden Betrag ist ein XYZ zugeordnet")]
        public static string Kostentraeger_fuer_jede_Positionszeile = "Für jede Positionszeile ist ein Kostenträger vorhanden.";
        [Obsolete("Jedem zu buchenden Betrag ist ein XYZ zugeordnet")]
        public static string Kostentraeger_fuer_jede_Buchungszeile = "Für jede Buchungszeile ist ein Kostenträger vorhanden";
        [Obsolete("Jedem zu buchenden Betrag ist ein XYZ zugeordnet")]
        public static string Kostenstelle_fuer_jede_Buchungszeile = "Für jede Buchungszeile ist eine Kostenstelle vorhanden.";
        [Obsolete("Jedem zu buchenden Betrag ist ein XYZ zugeordnet")]
        public static string Sachkonto_fuer_jede_Buchungszeile = "Für jede Buchungszeile ist ein Sachkonto vorhanden";
        [Obsolete("Jedem zu buchenden Betrag ist ein XYZ zugeordnet")]
        public static string Sachkonto_fuer_jede_Postionszeile = "Für jede Positionszeile ist ein Sachkonto vorhanden";
        [Obsolete("Jedem zu buchenden Betrag ist ein XYZ zugeordnet")]
        public static string Projekt_fuer_jede_Positionszeile = "Für jede Positionszeile ist ein Projekt vorhanden";
        /// <summary>
        /// Unlike the texts above, the per-row texts from here on are not marked Obsolete, so using
        /// them raises no warning.
        /// </summary>
        public static string Menge_fuer_jede_Positionszeile = "Für jede Positionszeile ist eine Menge vorhanden";
        public static string Umsatzsteuerschluessel_fuer_jede_Positionszeile = "Für jede Positionszeile ist ein Umsatzsteuerschlüssel vorhanden";
        public static string Umsatzsteuerschluessel_fuer_jede_Artikelnummer = "Für jede Positionszeile ist eine Artikelnummer vorhanden";
        public static string OrderPositionsnummer_fuer_jede_Positionszeile = "Für jede Positionszeile ist eine Bestellpositionsnummer vorhanden";

        public static string Positionsnummer_fuer_jede_Positionszeile = "Für jede Positionszeile ist eine Positionsnummer vorhanden";
        public static string EindeutigePositionsummer_fuer_jede_Positionszeile = "Für jede Positionszeile ist eine eindeutige Positionsnummer vorhanden";


        /// <summary>
        /// Has no placeholders, unlike the two texts that follow.
        /// </summary>
        public static string Netto_Steuerbetrag_nicht_validiert = "Netto und Steuerbetrag kann nicht validiert werden.";
        public static string In_Tabelle_p0_keineBetraege_p1 = "In der Tabelle {0} sind keine Beträge für {1} vorhanden.";
        /// <summary>
        /// Needs six arguments: the field label and value, the table label and value, the
        /// difference, and the allowed tolerance. The difference and the tolerance are shown in
        /// single quotes.
        /// </summary>
        public static string p0p1_Felder_p2p3_Tabellen_weichen_p4_ab_Toleranz_p5 = "{0}={1} aus Feldern und {2}={3} aus Positionsdaten weichen um '{4}' voneinander ab. Erlaubte Toleranz ist '{5}'";
        /// <summary>
        /// Both order-matching texts start with the row number. The second also shows the status in
        /// {1}.
        /// </summary>
        public static string Zeile_p0_kein_Bestellabgleichsstatus_p1_nicht_vorhande = "Zeile {0} enthält keinen Bestellabgleichsstatus";
        public static string Zeile_p0_Bestellabgleichsstatus_p1_nicht_ok = "In der Zeile {0} ist der Bestellabgleichsstatus {1} nicht ausreichend";
        public static string Lieferung_vollstaendig = "Die Lieferung ist vollständig und für jede Positionszeile ist eine Bestellpositionsnummer vorhanden";
        public static string Gepruefte_Pflichtfelder = "Geprüfte Pflichtfelder";
        public static string Keine_Pflichtfelder = "Keine Pflichtfelder vorhanden";
        public static string Positionstabelle_vollstaendig = "Die Positionstabelle ist vollständig";
        /// <summary>
        /// Needs four arguments: the total and its detail in parentheses, then the table amounts
        /// and their detail.
        /// </summary>
        public static string Betraege_p0p1_aus_Tabellen_p2p3_passen_nicht = "Der gefundene Endbetrag {0} ({1}) unterscheidet sich von den einzelnen Tabellen Beträgen {2} ({3}).";
        public static string Positionstabelle_ist_vollstaendig = "Die Positionstabelle ist vollständig.";
        public static string Pruefung_erfolgreich = "Die Prüfung war erfolgreich";
        public static string Pruefung_fehlgeschlagen = "Die Prüfung ist fehlgeschlagen";
        /// <summary>
        /// Takes one argument, appended after "mit".
        /// </summary>
        public static string Einzelpositionen_vollstaendig_mit_p0 = "Einzelpositionen vollständig mit {0}";

        //nachfolgende Konstanten sind obsolet, liegen noch im Code vor, sind aber durch Übersetzungskeys ersetzt worden.
        [Obsolete("Gleiche Bedeutung wie Buchungstabelle_aus_Positionsdaten_keine_Zeilen_vorhanden, wird noch in alten VD Prüfungen verwendet")]
        public static string Buchungstabelle_aus_Positionsdaten_keine_Zeilen = Buchungstabelle_aus_Positionsdaten_keine_Zeilen_vorhanden;
        /// <summary>
        /// Marked Obsolete, like the alias above it, and it takes no arguments.
        /// </summary>
        [Obsolete("ggf obsolet, siehe *_Neu")]
        public static string Buchungstabelle_aus_Positionsdaten_falsche_Quelle = "Die Buchungstabelle aus Positionsdaten stammt aus der falschen Quelle.";
    }
}
