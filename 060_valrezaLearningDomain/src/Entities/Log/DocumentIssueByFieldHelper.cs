using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Domain.Entities.Log
{
    /// <summary>
    /// Chooses the issue class and resolve text for a field from one property: whether the field is
    /// ERP.
    /// </summary>
    public static class DocumentIssueByFieldHelper
    {
        /// <summary>
        /// Ermittlung Dokumentenstapelfehler klasse und Hilfstext zur Fehlerbehebung
        /// </summary>
        /// <param name="field">Das Feld für das der jeweilige/ein korrespondierender ResolveAction ermittelt werden soll.</param>
        /// <param name="issueClass">Zum Feld zugehörige Fehlerklasse / Issue.Class aus der Rechnungserkennung: "ERP" oder "AE" (automatischer Export)</param>
        /// <param name="issueResolveAction">Zeichenfolge mit einem Lösungstext. Inhalt ist abhängig vom vorhandene ERP-Konfiguration.</param>
        /// <returns>gibt true/false zurück</returns>
        public static bool GetDocumentIssueClassAndResolveAction(Field field, out string issueClass, out string issueResolveAction)
        {
            // ERP fields point the user to their transaction data. All other fields fall into the
            // automatic-export class.
            if (field.IsERP())
            {
                issueClass = "ERP";
                issueResolveAction = DocumentIssueConstants.ERP_ResolveAction;
                // Both branches return true and set both out values, so callers never see false.
                return true;
            }
            else
            {
                issueClass = "AE";
                // This branch uses AE_ResolveAction_2, which is about training and export
                // settings, not AE_ResolveAction_1.
                issueResolveAction = DocumentIssueConstants.AE_ResolveAction_2;
                return true;
            }
        }
    }
}
