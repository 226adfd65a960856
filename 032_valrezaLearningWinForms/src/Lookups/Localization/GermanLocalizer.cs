/*
 * Supplies German text for the XtraEditors controls by overriding GetLocalizedString, which maps a
 * StringId to a fixed German literal through one switch. Ids with a case return at once. Every
 * other id leaves the switch and takes the base Localizer's answer. The instance takes effect only
 * once assigned to DevExpress.XtraEditors.Controls.Localizer.Active, as the static Localizer class
 * in this namespace does for the code "1031".
 */
using DevExpress.XtraEditors.Controls;

namespace valreza.Learning.WinForms.Lookups.Localization
{
    /// <summary>
    /// German text for the XtraEditors controls: filter clauses, navigator hints, the text-edit
    /// context menu and message box buttons. Unlisted ids get the text of the base localizer.
    /// </summary>
    public class GermanLocalizer : DevExpress.XtraEditors.Controls.Localizer
    {
        /// <summary>
        /// The method holds no state, so a listed id always returns the same literal. Example:
        /// FilterClauseGreaterOrEqual returns "größer oder gleich", and FilterClauseBetween and
        /// FilterClauseBetweenAnd return "zwischen" and "und" from two separate cases.
        /// </summary>
        public override string GetLocalizedString(StringId id)
        {
            switch (id)
            {
                case StringId.Apply:
                    return "Anwenden";

                case StringId.Cancel:
                    return "Abbrechen";

                case StringId.CaptionError:
                    return "Fehler";

                // Filter operator names come in positive and negative pairs: contains, like,
                // between, equals, and any of versus none of. Each side has its own case, so a
                // rewording should be mirrored in its partner.
                case StringId.FilterClauseAnyOf:
                    return "ist einer aus";

                case StringId.FilterClauseBeginsWith:
                    return "beginnt mit";

                case StringId.FilterClauseBetween:
                    return "zwischen";

                case StringId.FilterClauseBetweenAnd:
                    return "und";

                case StringId.FilterClauseContains:
                    return "enthält";

                case StringId.FilterClauseDoesNotContain:
                    return "enthält nicht";

                case StringId.FilterClauseDoesNotEqual:
                    return "ist nicht gleich";

                case StringId.FilterClauseEndsWith:
                    return "endet mit";

                case StringId.FilterClauseEquals:
                    return "ist gleich";

                case StringId.FilterClauseGreater:
                    return "größer als";

                case StringId.FilterClauseGreaterOrEqual:
                    return "größer oder gleich";

                // Both null clauses keep NULL in upper case, and only the negated clause adds
                // "nicht".
                case StringId.FilterClauseIsNotNull:
                    return "ist nicht NULL";

                case StringId.FilterClauseIsNull:
                    return "ist NULL";

                case StringId.FilterClauseLess:
                    return "kleiner als";

                case StringId.FilterClauseLessOrEqual:
                    return "kleiner oder gleich";

                case StringId.FilterClauseLike:
                    return "ist so ähnlich wie";

                case StringId.FilterClauseNoneOf:
                    return "ist keiner aus";

                case StringId.FilterClauseNotBetween:
                    return "ist nicht zwischen";

                case StringId.FilterClauseNotLike:
                    return "ist nicht so ähnlich wie";

                case StringId.FilterEmptyEnter:
                    return "Wert eingeben";

                case StringId.FilterEmptyParameter:
                    return "leerer Parameter";

                case StringId.FilterEmptyValue:
                    return "leerer Wert";

                case StringId.FilterGroupAddCondition:
                    return "Neuen Parameter hinzufügen";

                case StringId.FilterGroupClearAll:
                    return "Alle entfernen";

                case StringId.FilterGroupAnd:
                    return "Und";

                case StringId.FilterShowAll:
                    return "Alle anzeigen";

                case StringId.OK:
                    return "Ok";

                case StringId.NavigatorCancelEditButtonHint:
                    return "Schließen";

                case StringId.NavigatorNextButtonHint:
                    return "Weiter";

                case StringId.NavigatorPreviousButtonHint:
                    return "Zurück";

                // These text-edit context menu words match the ones GermanRichEditLocalizer
                // returns for the rich editor's cut, copy, paste and undo commands. Plain and rich
                // editors therefore read alike, and a change here should be made there too.
                case StringId.TextEditMenuCopy:
                    return "Kopieren";

                case StringId.TextEditMenuCut:
                    return "Ausschneiden";

                case StringId.TextEditMenuDelete:
                    return "Löschen";

                case StringId.TextEditMenuPaste:
                    return "Einfügen";

                case StringId.TextEditMenuSelectAll:
                    return "Alles markieren";

                case StringId.TextEditMenuUndo:
                    return "Rückgängig";

                // XtraMessageBoxAbortButtonText and XtraMessageBoxCancelButtonText are separate
                // cases that both return "Abbrechen".
                case StringId.XtraMessageBoxAbortButtonText:
                    return "Abbrechen";

                case StringId.XtraMessageBoxCancelButtonText:
                    return "Abbrechen";

                case StringId.XtraMessageBoxIgnoreButtonText:
                    return "Ignorieren";

                case StringId.XtraMessageBoxNoButtonText:
                    return "Nein";

                case StringId.XtraMessageBoxOkButtonText:
                    return "Ok";

                case StringId.XtraMessageBoxRetryButtonText:
                    return "Wiederholen";

                case StringId.XtraMessageBoxYesButtonText:
                    return "Ja";
            }
            // Reached for every StringId without a case above, including any the editors request
            // that are not listed; those fall through to the base localizer.
            return base.GetLocalizedString(id);
        }
    }
}
