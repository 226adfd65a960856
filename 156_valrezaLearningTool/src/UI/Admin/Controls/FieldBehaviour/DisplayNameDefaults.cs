/*
 * Turns an internal field name into the German label shown in the admin controls, using an exact,
 * case-sensitive string switch with no state. It covers the same keys as
 * DisplayBehaviourDefaults.GetDisplayBehaviour. Names that match no case, including null, are
 * returned unchanged, so an unknown field shows its raw name.
 */
namespace valreza.LearningTool.UI.Admin.Controls.FieldBehaviour
{
    public class DisplayNameDefaults
    {
        /// <summary>
        /// The mapping is not one-to-one, so a label cannot be turned back into a unique field
        /// name. Example: all three document-type keys return "Dokumenttyp".
        /// </summary>
        public static string GetDisplayName(string fieldname)
        {

            switch (fieldname)
            {
                // Only the tax keys are reformatted with a percent sign. "19-Prozent-Steuer"
                // becomes "19% Steuer".
                case "19-Prozent-Steuer":
                    return "19% Steuer";
                case "7-Prozent-Steuer":
                    return "7% Steuer";
                case "Annahmedatum":
                    return "Annahmedatum";
                case "Artikelnummer":
                    return "Artikelnummer";
                case "AT-Steuer":
                    return "AT-Steuer";
                case "Auftragsnummer":
                    return "Auftragsnummer";
                // The label "BC" belongs to the BC-Kategorie key, while the key BC itself is shown
                // as "Buchungscode". Code that searches by label would find the category field for
                // "BC".
                case "BC":
                    return "Buchungscode";
                case "BC-Kategorie":
                    return "BC";
                case "Beschreibung":
                    return "Beschreibung";
                case "Brutto":
                    return "Brutto";
                case "Category":
                    return "Kategorie";
                // The three document-type keys all collapse to the one label "Dokumenttyp".
                case "CreditMemo / Gutschrift":
                    return "Dokumenttyp";
                case "Discount":
                    return "Rabatt";
                case "Dummy":
                    return "Dummy";
                case "DVN":
                    return "DVN";
                case "Erste Zulassung":
                    return "Erste Zulassung";
                case "Fahrzeugtyp":
                    return "Fahrzeugtyp";
                case "Fester Wert":
                    return "Fester Wert";
                case "Freigabenummer":
                    return "Freigabenummer";
                case "Hersteller":
                    return "Hersteller";
                case "Invoice / Rechnung":
                    return "Dokumenttyp";
                case "InvoiceDate":
                    return "Rechnungsdatum";
                case "InvoiceNo":
                    return "Rechnungsnummer";
                case "IsWage":
                    return "Ist Lohn";
                case "KFZ Kennzeichen":
                    return "KFZ-Kennzeichen";
                case "Laufleistung":
                    return "Laufleistung";
                case "Leistungsdatum":
                    return "Leistungsdatum";
                case "MessageId":
                    return "MessageId";
                case "NetCash":
                    return "Netto";
                case "Quantity":
                    return "Menge";
                case "RabattProzent":
                    return "Rabatt %";
                case "Receiver":
                    return "Empfänger";
                case "Release / Angebot":
                    return "Dokumenttyp";
                // "Summe Auslagen" is labelled "Netto 0" and sits beside "Netto 19" and "Netto 7"
                // for SummeNetto19 and SummeNetto7. The label does not resemble the key.
                case "Summe Auslagen":
                    return "Netto 0";
                case "Summe Ersatzteile":
                    return "Summe Teile";
                case "Summe Kulanz":
                    return "Summe Kulanz";
                case "Summe Lohnkosten":
                    return "Summe Lohn";
                case "Summe Rabatt":
                    return "Summe Rabatt";
                case "SummeNetto19":
                    return "Netto 19";
                case "SummeNetto7":
                    return "Netto 7";
                // SupplierRefId is shown as "Absender", and Receiver, above, as "Empfänger".
                case "SupplierRefId":
                    return "Absender";
                case "TaxRate":
                    return "Steuersatz";
                case "TotalPrice":
                    return "Gesamtpreis";
                case "Unit":
                    return "Einheit";
                case "UnitPrice":
                    return "Einzelpreis";
                case "VatTotal":
                    return "Steuer gesamt";
                case "Verknüpfungselement":
                    return "Verknüpfungselement";
                case "VIN":
                    return "VIN";
                case "Währung":
                    return "Währung";
                // Any unlisted name comes back as is. For example, "Steuer" returns "Steuer", and
                // null returns null.
                default:
                    return fieldname;
            }
        }
    }
}
