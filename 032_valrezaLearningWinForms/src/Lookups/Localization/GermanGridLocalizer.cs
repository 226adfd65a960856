/*
 * Supplies German text for the DevExpress grid by overriding GetLocalizedString, the lookup that
 * maps a GridStringId to display text. The method is one switch whose cases each return a fixed
 * literal, and the base call after the switch answers every id the switch does not name. An
 * instance has no effect until it is assigned to GridLocalizer.Active, which the static Localizer
 * class in this namespace does for the code "1031".
 */
using DevExpress.XtraGrid.Localization;

namespace valreza.Learning.WinForms.Lookups.Localization
{
    /// <summary>
    /// German captions for the DevExpress grid. Only the ids listed here are translated, and any
    /// other GridStringId gets the built-in text of the base localizer.
    /// </summary>
    public class GermanGridLocalizer : GridLocalizer
    {
        /// <summary>
        /// The grid calls this with the id of a caption, menu entry or hint it needs. The method
        /// holds no state, so a listed id always yields the same string. Example:
        /// MenuColumnSortDescending returns "Absteigend sortieren" from its case, while an id with
        /// no case leaves the switch and the base localizer answers.
        /// </summary>
        public override string GetLocalizedString(GridStringId id)
        {
            // Each case ends in a return, which C# accepts in place of a break, so only the
            // matching case runs and a listed id never reaches the base call.
            switch (id)
            {
                // The card view texts are independent of the layout view texts further down, even
                // where the words agree: CardViewCaptionFormat and LayoutViewCardCaptionFormat
                // both return "Format" in separate cases.
                case GridStringId.CardViewCaptionFormat:
                    return "Format";

                case GridStringId.CardViewNewCard:
                    return "Neue Karte";

                case GridStringId.CardViewQuickCustomizationButton:
                    return "Schnellkonfiguration";

                case GridStringId.CardViewQuickCustomizationButtonFilter:
                    return "Filter";

                case GridStringId.CardViewQuickCustomizationButtonSort:
                    return "Sortieren";

                case GridStringId.ColumnViewExceptionMessage:
                    return "Fehler bei einer Spalte";

                // Cancel buttons of the filter dialog, filter builder, summary editor and layout
                // view each return "Abbrechen" in their own case, and their OK buttons each return
                // "Ok". A wording change must be repeated in every case to keep the dialogs
                // consistent.
                case GridStringId.CustomFilterDialogCancelButton:
                    return "Abbrechen";

                case GridStringId.CustomFilterDialogClearFilter:
                    return "Alle Filter löschen";

                case GridStringId.CustomFilterDialogEmptyOperator:
                    return "Operator wählen";

                case GridStringId.CustomFilterDialogEmptyValue:
                    return "hier Werte eingeben";

                // CustomFilterDialogFormCaption, FilterBuilderCaption and MenuColumnFilterEditor
                // all return "Filter-Editor", so the menu entry and both editor windows carry one
                // name. CustomFilterDialogCaption uses the distinct "Filter-Konfiguration".
                case GridStringId.CustomFilterDialogFormCaption:
                    return "Filter-Editor";

                case GridStringId.CustomFilterDialogHint:
                    return "Hinweis";

                case GridStringId.CustomFilterDialogOkButton:
                    return "Ok";

                case GridStringId.CustomFilterDialogRadioAnd:
                    return "Und";

                case GridStringId.CustomFilterDialogRadioOr:
                    return "Oder";

                case GridStringId.CustomFilterDialog2FieldCheck:
                    return "Feld prüfen";

                case GridStringId.CustomFilterDialogCaption:
                    return "Filter-Konfiguration";

                case GridStringId.CustomizationCaption:
                    return "Konfiguration";

                case GridStringId.CustomizationColumns:
                    return "Spalten konfigurieren";

                case GridStringId.FileIsNotFoundError:
                    return "Datei konnte nicht gefunden werden";

                case GridStringId.FilterBuilderApplyButton:
                    return "Anwenden";

                case GridStringId.FilterBuilderCancelButton:
                    return "Abbrechen";

                case GridStringId.FilterBuilderOkButton:
                    return "Ok";

                case GridStringId.FilterBuilderCaption:
                    return "Filter-Editor";

                case GridStringId.FilterPanelCustomizeButton:
                    return "Konfigurieren";

                // GridGroupPanelText is the prompt in the grid's group panel. Unlike the other
                // cases, it is a complete sentence ending in a period.
                case GridStringId.GridGroupPanelText:
                    return "Klicken Sie mit rechts auf eine Spalte, um zu gruppieren.";

                case GridStringId.GridNewRowText:
                    return "Neue Zeile";

                case GridStringId.GroupSummaryEditorFormCancelButton:
                    return "Abbrechen";

                // The summary editor form caption and its column-menu entry,
                // MenuColumnGroupSummaryEditor below, both read "Bericht-Editor", so the two cases
                // must change together.
                case GridStringId.GroupSummaryEditorFormCaption:
                    return "Bericht-Editor";

                case GridStringId.GroupSummaryEditorFormOkButton:
                    return "Ok";

                // These are the aggregate names offered by the summary editor. Max and Min keep
                // the same spelling in German.
                case GridStringId.GroupSummaryEditorSummaryAverage:
                    return "Mittelwert";

                case GridStringId.GroupSummaryEditorSummaryCount:
                    return "Anzahl";

                case GridStringId.GroupSummaryEditorSummaryMax:
                    return "Max";

                case GridStringId.GroupSummaryEditorSummaryMin:
                    return "Min";

                case GridStringId.GroupSummaryEditorSummarySum:
                    return "Summe";

                case GridStringId.LayoutModifiedWarning:
                    return "Das Layout wurde geändert";

                // Layout view customization buttons come in show/hide and save/load pairs, each
                // with its own case. LayoutViewButtonSaveLayout returns just "Speichern", while
                // its load partner returns "Layout laden".
                case GridStringId.LayoutViewButtonApply:
                    return "Anwenden";

                case GridStringId.LayoutViewButtonCancel:
                    return "Abbrechen";

                case GridStringId.LayoutViewButtonCustomizeHide:
                    return "Konfiguration ausblenden";

                case GridStringId.LayoutViewButtonCustomizeShow:
                    return "Konfiguration anzeigen";

                case GridStringId.LayoutViewButtonLoadLayout:
                    return "Layout laden";

                case GridStringId.LayoutViewButtonOk:
                    return "Ok";

                case GridStringId.LayoutViewButtonPreview:
                    return "Vorschau";

                case GridStringId.LayoutViewButtonReset:
                    return "Zurücksetzen";

                case GridStringId.LayoutViewButtonSaveLayout:
                    return "Speichern";

                case GridStringId.LayoutViewButtonShrinkToMinimum:
                    return "Minimieren";

                case GridStringId.LayoutViewCardCaptionFormat:
                    return "Format";

                case GridStringId.LayoutViewCloseZoomBtnHintClose:
                    return "Schließen";

                case GridStringId.LayoutViewCloseZoomBtnHintZoom:
                    return "Zoomen";

                case GridStringId.LayoutViewCustomizationFormDescription:
                    return "Beschreibung";

                case GridStringId.LayoutViewFieldCaptionFormat:
                    return "Feldformat";

                // Column header context menu. MenuColumnBestFit and MenuColumnBestFitAllColumns
                // share one wording and differ only by the trailing "(alle)".
                case GridStringId.MenuColumnBestFit:
                    return "Spaltenbreite automatisch anpassen";

                case GridStringId.MenuColumnBestFitAllColumns:
                    return "Spaltenbreite automatisch anpassen (alle)";

                case GridStringId.MenuColumnClearFilter:
                    return "Filter entfernen";

                case GridStringId.MenuColumnClearSorting:
                    return "Sortierung entfernen";

                case GridStringId.MenuColumnColumnCustomization:
                    return "Spalte anpassen";

                case GridStringId.MenuColumnGroup:
                    return "Nach Spalte Gruppieren";

                case GridStringId.MenuColumnGroupSummaryEditor:
                    return "Bericht-Editor";

                case GridStringId.MenuColumnRemoveColumn:
                    return "Spalte entfernen";

                case GridStringId.MenuColumnShowColumn:
                    return "Spalte anzeigen";

                case GridStringId.MenuColumnSortAscending:
                    return "Aufsteigend sortieren";

                case GridStringId.MenuColumnSortDescending:
                    return "Absteigend sortieren";

                case GridStringId.MenuColumnFilter:
                    return "Filter";

                case GridStringId.MenuColumnFilterEditor:
                    return "Filter-Editor";

                case GridStringId.MenuColumnUnGroup:
                    return "Gruppierung entfernen";

                case GridStringId.MenuColumnGroupIntervalDay:
                    return "Tag";

                case GridStringId.MenuColumnGroupIntervalMenu:
                    return "Menü";

                case GridStringId.MenuColumnGroupIntervalMonth:
                    return "Monat";

                case GridStringId.MenuColumnGroupIntervalNone:
                    return "kein Intervall";

                case GridStringId.MenuColumnGroupIntervalYear:
                    return "Jahr";

                case GridStringId.MenuColumnSortGroupBySummaryMenu:
                    return "Format sortieren";

                // MenuFooterMin and LayoutViewButtonShrinkToMinimum both return "Minimieren".
                // MenuFooterMax and MenuGroupPanelFullExpand both return "Maximieren".
                case GridStringId.MenuFooterMax:
                    return "Maximieren";

                case GridStringId.MenuFooterMin:
                    return "Minimieren";

                // MenuGroupPanelClearGrouping returns the same "Gruppierung entfernen" as
                // MenuColumnUnGroup above.
                case GridStringId.MenuGroupPanelClearGrouping:
                    return "Gruppierung entfernen";

                case GridStringId.MenuGroupPanelFullCollapse:
                    return "Schließen";

                case GridStringId.MenuGroupPanelFullExpand:
                    return "Maximieren";

                case GridStringId.MenuGroupPanelHide:
                    return "Gruppierungsleiste ausblenden";

                case GridStringId.MenuGroupPanelShow:
                    return "Anzeigen";

                // Column filter popup entries. Blanks and non-blanks use the lower-case "leer" and
                // "nicht leer".
                case GridStringId.PopupFilterAll:
                    return "Alle anzeigen";

                case GridStringId.PopupFilterBlanks:
                    return "leer";

                case GridStringId.PopupFilterCustom:
                    return "Benutzerdefiniert";

                case GridStringId.PopupFilterNonBlanks:
                    return "nicht leer";

                case GridStringId.PrintDesignerGridView:
                    return "Anzeige";

                // WindowErrorCaption returns "Fehler", the same word GermanLocalizer returns for
                // the editors' CaptionError.
                case GridStringId.WindowErrorCaption:
                    return "Fehler";
            }
            // Reached only for ids without a case, and the base GridLocalizer supplies their text.
            // To translate one more id, add a case above this line.
            return base.GetLocalizedString(id);
        }
    }
}
