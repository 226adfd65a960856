// Stand-in for the DevExpress WinForms localizers (DevExpress.Utils.Localization and the localizers of the
// editors, the grid and the rich-text editor), written for this project. A localizer hands out the text for an
// id; the active one of each kind is what the controls of this stand-in ask for their captions.
using System;
using System.Collections.Generic;

namespace DevExpress.Utils.Localization
{
    public abstract class XtraLocalizer<T> where T : struct
    {
        static XtraLocalizer<T> _active;
        public static XtraLocalizer<T> Active
        {
            get => _active ?? (_active = new DefaultLocalizer());
            set { _active = value; ActiveChanged?.Invoke(null, EventArgs.Empty); }
        }
        public static event EventHandler ActiveChanged;
        public abstract string GetLocalizedString(T id);

        /// <summary>Without a localizer set, a text is its id split into words (OkButtonText -> "Ok Button Text").</summary>
        sealed class DefaultLocalizer : XtraLocalizer<T>
        {
            public override string GetLocalizedString(T id) => System.Text.RegularExpressions.Regex.Replace(id.ToString(), "(?<=[a-z])(?=[A-Z])", " ");
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum StringId
    {
        Apply, Cancel, CaptionError, FilterClauseAnyOf, FilterClauseBeginsWith, FilterClauseBetween,
        FilterClauseBetweenAnd, FilterClauseContains, FilterClauseDoesNotContain, FilterClauseDoesNotEqual, FilterClauseEndsWith, FilterClauseEquals,
        FilterClauseGreater, FilterClauseGreaterOrEqual, FilterClauseIsNotNull, FilterClauseIsNull, FilterClauseLess, FilterClauseLessOrEqual,
        FilterClauseLike, FilterClauseNoneOf, FilterClauseNotBetween, FilterClauseNotLike, FilterEmptyEnter, FilterEmptyParameter,
        FilterEmptyValue, FilterGroupAddCondition, FilterGroupAnd, FilterGroupClearAll, FilterShowAll, NavigatorCancelEditButtonHint,
        NavigatorNextButtonHint, NavigatorPreviousButtonHint, OK, TextEditMenuCopy, TextEditMenuCut, TextEditMenuDelete,
        TextEditMenuPaste, TextEditMenuSelectAll, TextEditMenuUndo, XtraMessageBoxAbortButtonText, XtraMessageBoxCancelButtonText, XtraMessageBoxIgnoreButtonText,
        XtraMessageBoxNoButtonText, XtraMessageBoxOkButtonText, XtraMessageBoxRetryButtonText, XtraMessageBoxYesButtonText
    }

    public class Localizer : DevExpress.Utils.Localization.XtraLocalizer<StringId>
    {
        public new static Localizer Active
        {
            // Unless a Localizer has been assigned, every read returns a new Localizer. It has
            // English texts only for the eleven ids in English and gives the id's name for all
            // others, whereas DevExpress's default localizer has an English text for every id.
            get => DevExpress.Utils.Localization.XtraLocalizer<StringId>.Active as Localizer ?? new Localizer();
            set => DevExpress.Utils.Localization.XtraLocalizer<StringId>.Active = value;
        }
        static readonly Dictionary<StringId, string> English = new Dictionary<StringId, string>
        {
            { StringId.OK, "OK" }, { StringId.Cancel, "Cancel" }, { StringId.Apply, "Apply" }, { StringId.CaptionError, "Error" },
            { StringId.XtraMessageBoxOkButtonText, "OK" }, { StringId.XtraMessageBoxCancelButtonText, "Cancel" },
            { StringId.XtraMessageBoxYesButtonText, "Yes" }, { StringId.XtraMessageBoxNoButtonText, "No" },
            { StringId.XtraMessageBoxAbortButtonText, "Abort" }, { StringId.XtraMessageBoxRetryButtonText, "Retry" },
            { StringId.XtraMessageBoxIgnoreButtonText, "Ignore" },
        };
        public override string GetLocalizedString(StringId id) => English.TryGetValue(id, out var text) ? text : id.ToString();
    }
}

namespace DevExpress.XtraGrid.Localization
{
    public enum GridStringId
    {
        CardViewCaptionFormat, CardViewNewCard, CardViewQuickCustomizationButton, CardViewQuickCustomizationButtonFilter, CardViewQuickCustomizationButtonSort, ColumnViewExceptionMessage,
        CustomFilterDialog2FieldCheck, CustomFilterDialogCancelButton, CustomFilterDialogCaption, CustomFilterDialogClearFilter, CustomFilterDialogEmptyOperator, CustomFilterDialogEmptyValue,
        CustomFilterDialogFormCaption, CustomFilterDialogHint, CustomFilterDialogOkButton, CustomFilterDialogRadioAnd, CustomFilterDialogRadioOr, CustomizationCaption,
        CustomizationColumns, FileIsNotFoundError, FilterBuilderApplyButton, FilterBuilderCancelButton, FilterBuilderCaption, FilterBuilderOkButton,
        FilterPanelCustomizeButton, GridGroupPanelText, GridNewRowText, GroupSummaryEditorFormCancelButton, GroupSummaryEditorFormCaption, GroupSummaryEditorFormOkButton,
        GroupSummaryEditorSummaryAverage, GroupSummaryEditorSummaryCount, GroupSummaryEditorSummaryMax, GroupSummaryEditorSummaryMin, GroupSummaryEditorSummarySum, LayoutModifiedWarning,
        LayoutViewButtonApply, LayoutViewButtonCancel, LayoutViewButtonCustomizeHide, LayoutViewButtonCustomizeShow, LayoutViewButtonLoadLayout, LayoutViewButtonOk,
        LayoutViewButtonPreview, LayoutViewButtonReset, LayoutViewButtonSaveLayout, LayoutViewButtonShrinkToMinimum, LayoutViewCardCaptionFormat, LayoutViewCloseZoomBtnHintClose,
        LayoutViewCloseZoomBtnHintZoom, LayoutViewCustomizationFormDescription, LayoutViewFieldCaptionFormat, MenuColumnBestFit, MenuColumnBestFitAllColumns, MenuColumnClearFilter,
        MenuColumnClearSorting, MenuColumnColumnCustomization, MenuColumnFilter, MenuColumnFilterEditor, MenuColumnGroup, MenuColumnGroupIntervalDay,
        MenuColumnGroupIntervalMenu, MenuColumnGroupIntervalMonth, MenuColumnGroupIntervalNone, MenuColumnGroupIntervalYear, MenuColumnGroupSummaryEditor, MenuColumnRemoveColumn,
        MenuColumnShowColumn, MenuColumnSortAscending, MenuColumnSortDescending, MenuColumnSortGroupBySummaryMenu, MenuColumnUnGroup, MenuFooterMax,
        MenuFooterMin, MenuGroupPanelClearGrouping, MenuGroupPanelFullCollapse, MenuGroupPanelFullExpand, MenuGroupPanelHide, MenuGroupPanelShow,
        PopupFilterAll, PopupFilterBlanks, PopupFilterCustom, PopupFilterNonBlanks, PrintDesignerGridView, WindowErrorCaption
    }

    public class GridLocalizer : DevExpress.Utils.Localization.XtraLocalizer<GridStringId>
    {
        public new static GridLocalizer Active
        {
            get => DevExpress.Utils.Localization.XtraLocalizer<GridStringId>.Active as GridLocalizer ?? new GridLocalizer();
            set => DevExpress.Utils.Localization.XtraLocalizer<GridStringId>.Active = value;
        }
        /// <summary>
        /// Only the group panel text is English here and every other id returns its own name,
        /// whereas DevExpress's GridLocalizer has an English text for each id.
        /// </summary>
        public override string GetLocalizedString(GridStringId id) => id == GridStringId.GridGroupPanelText ? "Drag a column header here to group by that column" : id.ToString();
    }
}

namespace DevExpress.XtraRichEdit.Localization
{
    public enum XtraRichEditStringId
    {
        MenuCmd_CopySelection, MenuCmd_CopySelectionDescription, MenuCmd_CutSelection, MenuCmd_CutSelectionDescription, MenuCmd_Paste, MenuCmd_PasteDescription,
        MenuCmd_Undo, MenuCmd_UndoDescription
    }

    public class XtraRichEditLocalizer : DevExpress.Utils.Localization.XtraLocalizer<XtraRichEditStringId>
    {
        /// <summary>
        /// Every id returns its own name, such as MenuCmd_Paste, whereas DevExpress returns English
        /// command texts.
        /// </summary>
        public override string GetLocalizedString(XtraRichEditStringId id) => id.ToString();
    }
}

