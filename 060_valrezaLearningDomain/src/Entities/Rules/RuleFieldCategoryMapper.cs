/*
 * Assigns a rule condition or check, identified by its display name, to one of five categories:
 * Erfassen (capturing), Prüfen (checking), Verteilen (distributing), Kontieren (accounting) or
 * Weitere (unknown). GetCategory first looks at the optional internal field name, then at exact
 * names in a switch, and finally falls back to ordered substring tests where the first match wins.
 * Every call returns a new RuleFieldCategory object, and the mapper keeps no state between calls.
 */
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Domain.Entities.Rules
{
    public class RuleFieldCategoryMapper
    {
        /// <summary>
        /// internalFieldName defaults to empty, which skips the first test.
        /// conditionFieldOrCheckInternalName must not be null when no internal name applies: a null
        /// string matches no case and reaches the default branch, where Contains throws a
        /// NullReferenceException.
        /// </summary>
        public RuleFieldCategory GetCategory(string conditionFieldOrCheckInternalName, string internalFieldName = "")
        {
            RuleFieldCategory retval;

            // The internal field name takes precedence over the condition name. A receiver or
            // company field, or exactly "MandantNo", always gives Erfassen regardless of the first
            // argument.
            if (!string.IsNullOrEmpty(internalFieldName) &&
                (InternalNameFieldMapper.IsReceiverField(internalFieldName) ||
                InternalNameFieldMapper.IsCompanyOrganizationvalreZaField(internalFieldName) ||
                internalFieldName == "MandantNo"))
            {
                retval = new RuleFieldCategory {Name = "Erfassen", Type = CategoryTypes.Capturing};
            } else
                switch (conditionFieldOrCheckInternalName)
                {
                    // These are exact, case-sensitive matches. A name that differs only in case or
                    // spacing drops to the substring rules in default and may land in another
                    // category.
                    case "Nettogesamt sicher und aus Training":
                    case "Einzelpositionen Brutto/Netto vollständig":
                    case "Einzelpositionen vollständig mit Artikelnummern":
                    case "Einzelpositionen Brutto-/Nettogewicht vollständig":
                    case "Endbeträge sicher und aus Training":
                    case "Rechnungsdaten komplett trainiert (Brutto)":
                    case "Rechnungsdaten komplett trainiert":
                    case "Rechnungsdaten komplett":
                    case "Rechnungsdaten komplett (unsicher)":
                    case "Einzelpositionen vollständig":
                    case "Einzelpositionen vollständig (nur Training zulässig)":
                    case "Pflichtfelder in Einzelpositionen befüllt":
                    case "Avisdaten komplett trainiert":
                    case "Lieferscheindaten komplett trainiert":
                    case "Pflichtfelder komplett trainiert":
                    case "Pflichtfelder komplett (unsicher)":
                    case "Statistik ok":
                    case "Statistik ok erkannt":
                    case "Statistik ok trainiert":
                    case "Alle Pflichtfelder gefüllt":
                    case "Alle Pflichtfelder gefüllt (nur Training zulässig)":
                    case "Leistungsdatum":
                    case "Absendergruppe":
                    case "Firma":
                    case "Client number":
                    case "Mandant":
                    case "MandantNo":
                    case "DebitorNumber":
                    case "Mandantengruppe":
                    case "Dokumenttyp":
                    case "Unterdokumenttyp":
                    case "Doctype":
                    case "SubDoctype":
                        retval = new RuleFieldCategory { Name = "Erfassen", Type = CategoryTypes.Capturing };
                        break;
                    // "Einzelpositionen vollständig mit Bestellpositionsnummern" is listed here,
                    // so it gives Prüfen even though the vollständig substring test in default
                    // would make it Erfassen.
                    case "Lieferung/Rechnung stimmt mit Bestellung überein":
                    case "Einzelpositionen vollständig mit Bestellpositionsnummern":
                    case "Bankdaten stimmen":
                    case "Bankdaten OK":
                    case "Absender sicher":
                    case "Hinterlegte IBAN auf Dokument gefunden":
                    case "Hinterlegte IBAN des Absenders auf Dokument gefunden":
                    case "Hinterlegte Umsatzsteuer-ID auf Dokument gefunden":
                    case "Hinterlegte Umsatzsteuer-Id des Empfängers auf Dokument gefunden":
                    case "Status der formalen Prüfung":
                    case "Status des Lieferabgleichs":
                    case "Status des Bestellabgleichs":
                    case "Status des Auftragsabgleichs":
                    case "Status Lieferscheinabgleich":
                    case "Status Bestellabgleich":
                    case "Status Auftragsbestätigungsabgleich":
                    case "ERP-Positionen vollständig":
                    case "Bestellabgleich erfolgreich":
                    case "Formale Prüfung Status":
                    case "Sachliche Prüfung Status":
                    case "Rechnerische Prüfung Status":
                        retval = new RuleFieldCategory { Name = "Prüfen", Type = CategoryTypes.Checking };
                        break;
                    case "Abteilung":
                    case "Ansprechpartner":
                    case "Workflowschritt 1 befüllt":
                    case "Workflowschritt 2 befüllt":
                    case "Workflowschritt 3 befüllt":
                    case "Alle 3 Workflowschritte befüllt":
                    case "2 Personenkontrolle erfüllt":
                        retval = new RuleFieldCategory { Name = "Verteilen", Type = CategoryTypes.Distributing };
                        break;
                    // Recognition of sender, debtor, creditor or client gives Kontieren, the same
                    // category as the booking-table group that follows.
                    case "Absender erkannt":
                    case "Debitor erkannt":
                    case "Kreditor erkannt":
                    case "Mandant erkannt":
                    case "Kreditor":
                    case "Absendernummer":
                    case "Absender":
                    case "Sender No.":
                        retval =  new RuleFieldCategory { Name = "Kontieren", Type = CategoryTypes.Accounting };
                        break;
                    // "Buchungstabelle vollständig aus Einzelpositionen mit Mengen" is matched
                    // here exactly. Without this entry, the vollständig test in default would
                    // classify it as Erfassen before the Buchungstabelle test is reached.
                    case "Buchungstabelle befüllt":
                    case "Sachkonten zu Endbeträgen vorhanden":
                    case "Kostenstellen zu Endbeträgen vorhanden":
                    case "Steuerschlüssel zu Endbeträgen vorhanden":
                    case "Kostenträger zu Endbeträgen vorhanden":
                    case "Projekt zu Endbeträgen vorhanden":
                    case "Einzelpositionen vollständig trainiert":
                    case "Einzelpositionen vollständig mit Sachkonten":
                    case "Einzelpositionen vollständig mit Kostenstellen":
                    case "Einzelpositionen vollständig mit Mengen":
                    case "Einzelpositionen vollständig mit Kostenträger":
                    case "Einzelpositionen vollständig mit Steuerschlüsseln":
                    case "Einzelpositionen mit Projekt":
                    case "Sachkonten vorhanden":
                    case "Kostenstellen vorhanden":
                    case "Kostenstellen 2 vorhanden":
                    case "Steuerschlüssel vorhanden":
                    case "Kostenträger vorhanden":
                    case "Projekt vorhanden":
                    case "Buchungstabelle vollständig aus Einzelpositionen mit Mengen":
                        retval = new RuleFieldCategory { Name = "Kontieren", Type = CategoryTypes.Accounting };
                        break;
                    // Listing these sends them to Weitere without the developer-PC log message
                    // that the unmatched fallback writes.
                    case "Tabelle":
                    case "Erkennung durchgeführt wurde":
                        retval = new RuleFieldCategory { Name = "Weitere", Type = CategoryTypes.Unknown };
                        break;
                    // The substring tests run in this order and the first hit decides. A name
                    // containing both "vollständig" and "Buchungstabelle" gives Erfassen, and one
                    // containing both "Status" and "Workflow" gives Prüfen.
                    default:
                        // Pflichtfelder, ...
                        if (conditionFieldOrCheckInternalName.Contains("Pflichtfelder") ||
                            conditionFieldOrCheckInternalName.Contains("trainiert") ||
                            conditionFieldOrCheckInternalName.Contains("vollständig") || 
                            conditionFieldOrCheckInternalName.Contains("gefüllt"))
                        {
                            retval = new RuleFieldCategory { Name = "Erfassen", Type = CategoryTypes.Capturing };
                        } 
                        // Einzelpositionen, ...
                        else if (conditionFieldOrCheckInternalName.StartsWith("Einzelpositionen"))
                        {
                            // Only reached for names starting with Einzelpositionen that contain
                            // none of the four words above; "Einzelpositionen mit Sachkonten"
                            // gives Erfassen this way.
                            retval = new RuleFieldCategory { Name = "Erfassen", Type = CategoryTypes.Capturing };
                        }
                        else if (conditionFieldOrCheckInternalName.Contains("Buchungstabelle"))
                        {
                            // "Buchungstabelle geprüft" ends here as Kontieren, since it contains
                            // none of the earlier words.
                            retval = new RuleFieldCategory { Name = "Kontieren", Type = CategoryTypes.Accounting };
                        }
                        // ... , Status, ...
                        else if (conditionFieldOrCheckInternalName.Contains("Status") ||
                                 conditionFieldOrCheckInternalName.Contains("Prüfung") ||
                                 conditionFieldOrCheckInternalName.Contains("ERP"))
                        {
                            // Contains is case-sensitive, so "Status", "Prüfung" and "ERP" only
                            // match with exactly this capitalization.
                            retval = new RuleFieldCategory { Name = "Prüfen", Type = CategoryTypes.Checking };
                        }
                        // ... , workflow, ...
                        else if (conditionFieldOrCheckInternalName.Contains("Workflow") ||
                                 conditionFieldOrCheckInternalName.Contains("Benutzer") ||
                                 conditionFieldOrCheckInternalName.Contains("Anwender") ||
                                 conditionFieldOrCheckInternalName.Contains("Ansprechpartner") ||
                                 conditionFieldOrCheckInternalName.Contains("Abteilung"))
                        {
                            retval = new RuleFieldCategory { Name = "Verteilen", Type = CategoryTypes.Distributing };
                        }
                        else
                        {
                            // Names that no rule recognizes end up as Weitere; on a developer PC
                            // they are also written to the debug log file.
                            if (valreza.AF.Common.Tools.DebugTools.IsDeveloperPC())
                            {
                                string message = string.Format("Keine 'RuleFieldCategory' für '{0}'",
                                                               conditionFieldOrCheckInternalName);
                                valreza.CaptureThis.Common.Tools.DebugCTTools.WriteLine4Debug(message, write2File: true);
                            }

                            retval = new RuleFieldCategory { Name = "Weitere", Type = CategoryTypes.Unknown };
                        }
                        
                        break;
                }

            return retval;
        }
    }
}
