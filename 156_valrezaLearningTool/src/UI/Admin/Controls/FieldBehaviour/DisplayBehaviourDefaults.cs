/*
 * Maps a field name to its default CompletionFieldBehavior using an exact, case-sensitive string
 * switch with no shared state. Every branch returns one of three values: H2Completion, Light or
 * Full. A name that matches no case falls through to Full. This includes null, a name with
 * different casing or spacing, and any field added later. For example, "Brutto" yields
 * H2Completion, while "brutto" yields Full through the default. The keys are the same names that
 * DisplayNameDefaults.GetDisplayName switches on, so a new field needs a case in both places to
 * get both a non-default behaviour and a label.
 */
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;

namespace valreza.LearningTool.UI.Admin.Controls.FieldBehaviour
{
    public class DisplayBehaviourDefaults
    {

        public static CompletionFieldBehavior GetDisplayBehaviour(string fieldname)
        {

            switch (fieldname)
            {
                // H2Completion is returned only for the 19 percent tax, Brutto, InvoiceDate,
                // InvoiceNo, NetCash, SummeNetto19, SupplierRefId, TaxRate, TotalPrice and
                // VatTotal.
                case "19-Prozent-Steuer":
                    return CompletionFieldBehavior.H2Completion;
                // The 7 percent counterparts, 7-Prozent-Steuer here and SummeNetto7 below, map to
                // Light, while their 19 percent partners map to H2Completion. Changing one rate's
                // entry does not change the other's.
                case "7-Prozent-Steuer":
                    return CompletionFieldBehavior.Light;
                case "Annahmedatum":
                    return CompletionFieldBehavior.Full;
                case "Artikelnummer":
                    return CompletionFieldBehavior.Light;
                case "AT-Steuer":
                    return CompletionFieldBehavior.Full;
                case "Auftragsnummer":
                    return CompletionFieldBehavior.Full;
                // BC and BC-Kategorie are separate keys, and both map to Light.
                case "BC":
                    return CompletionFieldBehavior.Light;
                case "BC-Kategorie":
                    return CompletionFieldBehavior.Light;
                case "Beschreibung":
                    return CompletionFieldBehavior.Light;
                case "Brutto":
                    return CompletionFieldBehavior.H2Completion;
                case "Category":
                    return CompletionFieldBehavior.Light;
                // The three document-type names, CreditMemo / Gutschrift, Invoice / Rechnung and
                // Release / Angebot, all map to Full. Each must match exactly, including the
                // spaces around the slash.
                case "CreditMemo / Gutschrift":
                    return CompletionFieldBehavior.Full;
                case "Discount":
                    return CompletionFieldBehavior.Light;
                // Explicit Full cases such as Dummy return the same value as the default. If only
                // the default is changed, these names still return Full.
                case "Dummy":
                    return CompletionFieldBehavior.Full;
                case "DVN":
                    return CompletionFieldBehavior.Light;
                case "Erste Zulassung":
                    return CompletionFieldBehavior.Full;
                case "Fahrzeugtyp":
                    return CompletionFieldBehavior.Full;
                case "Fester Wert":
                    return CompletionFieldBehavior.Full;
                case "Freigabenummer":
                    return CompletionFieldBehavior.Full;
                case "Hersteller":
                    return CompletionFieldBehavior.Full;
                case "Invoice / Rechnung":
                    return CompletionFieldBehavior.Full;
                case "InvoiceDate":
                    return CompletionFieldBehavior.H2Completion;
                case "InvoiceNo":
                    return CompletionFieldBehavior.H2Completion;
                case "IsWage":
                    return CompletionFieldBehavior.Light;
                case "KFZ Kennzeichen":
                    return CompletionFieldBehavior.Full;
                case "Laufleistung":
                    return CompletionFieldBehavior.Full;
                case "Leistungsdatum":
                    return CompletionFieldBehavior.Full;
                case "MessageId":
                    return CompletionFieldBehavior.Full;
                case "NetCash":
                    return CompletionFieldBehavior.H2Completion;
                case "Quantity":
                    return CompletionFieldBehavior.Full;
                case "RabattProzent":
                    return CompletionFieldBehavior.Light;
                case "Receiver":
                    return CompletionFieldBehavior.Full;
                case "Release / Angebot":
                    return CompletionFieldBehavior.Full;
                case "Summe Auslagen":
                    return CompletionFieldBehavior.Full;
                case "Summe Ersatzteile":
                    return CompletionFieldBehavior.Light;
                case "Summe Kulanz":
                    return CompletionFieldBehavior.Light;
                case "Summe Lohnkosten":
                    return CompletionFieldBehavior.Light;
                case "Summe Rabatt":
                    return CompletionFieldBehavior.Light;
                case "SummeNetto19":
                    return CompletionFieldBehavior.H2Completion;
                case "SummeNetto7":
                    return CompletionFieldBehavior.Light;
                case "SupplierRefId":
                    return CompletionFieldBehavior.H2Completion;
                case "TaxRate":
                    return CompletionFieldBehavior.H2Completion;
                case "TotalPrice":
                    return CompletionFieldBehavior.H2Completion;
                case "Unit":
                    return CompletionFieldBehavior.Light;
                case "UnitPrice":
                    return CompletionFieldBehavior.Full;
                case "VatTotal":
                    return CompletionFieldBehavior.H2Completion;
                case "Verknüpfungselement":
                    return CompletionFieldBehavior.Full;
                case "VIN":
                    return CompletionFieldBehavior.Full;
                case "Währung":
                    return CompletionFieldBehavior.Light;
                // Reached for any unlisted or non-matching name, including null. For example,
                // "KFZ-Kennzeichen" with a hyphen lands here, not in the "KFZ Kennzeichen" case.
                default:
                    return CompletionFieldBehavior.Full;
            }
        }
    }
}
