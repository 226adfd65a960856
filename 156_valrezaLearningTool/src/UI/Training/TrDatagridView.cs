/*
 * Extends the WinForms DataGridView to show a LineItemDataTable held in LinkedTable, matching the
 * table's columns and rows to the grid's by position. Cell painting picks each background from
 * learning mode or from the cell's row and validity state, and header painting greys out
 * rule-field columns. Entering or clicking a cell maps the grid indices back to the table and
 * draws the matching table, column, row or cell regions on the attached image viewer; showing a
 * row also raises RowSelected, and validation messages appear as tooltips. When the data source
 * changes, columns are shown or hidden, headers are translated and empty cell texts are filled
 * from OCR items. LinkedTable and Viewer have to be set by the owner before these events arrive,
 * and double-clicks open sums, position checks, search forms or field-text forms.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Recognition;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.CompletionV2.WinForm.Controls;
using valreza.CompletionV2.WinForm.Controls.Fields;
using valreza.CompletionV2.WinForm.Layout;
using valreza.FieldDefinitions;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Translation;
using valreza.Translation.Service;

namespace valreza.LearningTool.UI.Training
{
    public class TrDatagridView : DataGridView
    {
        #region Fields
        /// <summary>
        /// One tooltip instance is reused for every validation message, so showing a new one
        /// replaces the previous popup.
        /// </summary>
        private readonly ToolTip _cellValidationInfoToolTip = new ToolTip();
        /// <summary>
        /// Read once when the type is loaded, from DebugCTTools.EnableWriteLine4Debug.
        /// </summary>
        private static readonly bool _writeLineForDebug = DebugCTTools.EnableWriteLine4Debug;
        private static readonly ILog _log = LogManager.GetLogger(typeof(TrDatagridView));
        /// <summary>
        /// Switches painting and viewer highlighting between learning colours and validity-based
        /// colours.
        /// </summary>
        private bool _learningMode;
        /// <summary>
        /// The table behind the grid. Most handlers return early while it is null, and column and
        /// row indices are used on it exactly as the grid reports them.
        /// </summary>
        private LineItemDataTable _linkedTable;
        private bool _showValidationState;
        /// <summary>
        /// Target for all region highlighting; ShowColumn, ShowRow and ShowCell draw nothing while
        /// it is null.
        /// </summary>
        private ISimpleImageviewer _viewer;
        /// <summary>
        /// Resolved only at runtime, so it stays null when the constructor returns early.
        /// </summary>
        private readonly ILineItemTypeService _lineItemTypeService;
        #endregion

        #region Constructors
        public TrDatagridView()
        {
            // In the designer or under Visual Studio the container is not consulted, so the
            // service field stays null and the grid keeps its default settings.
            if (DesignMode || DebugTools.IsVisualStudio) return;
            
            // Needed so the grid raises OnCellToolTipTextNeeded, which supplies validation
            // messages per cell.
            ShowCellToolTips = true;
            _lineItemTypeService = IoC_Kernel.Kernel.Instance.Get<ILineItemTypeService>();
            // With visual styles on, header BackColor is ignored; turning them off lets the grey
            // set for rule-field headers in OnCellPainting show.
            EnableHeadersVisualStyles = false;
        }
        #endregion
        #region Properties

        /// <summary>
        /// Hidden from the designer so the flag is never written into form code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool LearningMode
        {
            get => _learningMode;
            set => _learningMode = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ISimpleImageviewer Viewer
        {
            get => _viewer;
            set => _viewer = value;
        }
        #region ShowValidationState

        /// <summary>
        /// Stored for callers; the painting and highlighting code shown here does not read it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowValidationState
        {
            get => _showValidationState;
            set => _showValidationState = value;
        }
        #endregion ShowValidationState

        /// <summary>
        /// Set this before the data source so OnDataSourceChanged can match grid columns to table
        /// columns.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public LineItemDataTable LinkedTable
        {
            get => _linkedTable;
            set => _linkedTable = value;
        }
        #endregion Properties

        #region SolidState

        /// <summary>
        /// Stores the choice in the shared TrainingSession, then walks table columns and grid
        /// columns side by side, recomputing visibility until either list runs out.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public void ShowRuleFields(bool showRuleFields)
        {
            TrainingSession.Instance.ShowRuleFields = showRuleFields;
            if (_linkedTable != null)
            {
                var count = 0;
                foreach (LineItemDataColumn lineItemDataColumn in _linkedTable.Columns)
                {
                    // Guards against a table with more columns than the grid; extra table columns
                    // are ignored.
                    if (count >= Columns.Count) break;
                    var gridColumn = Columns[count++];
                    gridColumn.Visible = DetermineColumnVisibility(lineItemDataColumn);
                }
            }
        }

        /// <summary>
        /// Sets the background in e.CellStyle before calling the base painter, so the chosen colour
        /// is what gets drawn.
        /// </summary>
        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            try
            {
                if (_linkedTable == null) return;
                // Both indices are zero or more only for data cells; -1 marks a header.
                if (e.RowIndex != -1 && e.ColumnIndex != -1)
                {
                    // Rows or columns that exist in the grid but not in the table are left with
                    // their default style.
                    if (_linkedTable.Rows.Count < (e.RowIndex + 1)) return;
                    if (_linkedTable.Columns.Count < (e.ColumnIndex + 1)) return;
                    var row = _linkedTable[e.RowIndex];
                    LineItemDataCell cell = row[e.ColumnIndex];
                    if (cell != null)
                    {
                        // In learning mode the colour depends only on whether the row is
                        // recommended for training, not on validity.
                        if (_learningMode)
                        {
                            if (cell.ParentRow != null && cell.ParentRow.IsRecommendedForTraining)
                            {
                                e.CellStyle.BackColor = ColorLibrary.lineItem_DmsRecommendedRow;
                            }
                            else
                            {
                                e.CellStyle.BackColor = ColorLibrary.lineItem_TrainedRow;
                            }
                        }
                        else
                        {
                            // Outside learning mode an incomplete row overrides any validity
                            // state; after that the checks run safe, wrong, unsafe, then
                            // everything else.
                            if (!cell.ParentRow.GoodRow)
                            {
                                e.CellStyle.BackColor = ColorLibrary.LineItem_IncompleteRow;
                            }
                            else if (cell.Validity.IsSafe())
                            {
                                e.CellStyle.BackColor = ColorsForCompletion.ValidCellColor;
                            }
                            else if (cell.Validity.IsWrong())
                            {
                                e.CellStyle.BackColor = ColorsForCompletion.Error;
                            }
                            else if (cell.Validity.IsUnsafe())
                            {
                                //orig | auswale zwsichen weiß und gelb hängt vom LineItemType ab
                                if (row.LineItemTypeId <= 0 ||
                                    InternalNameLineItemTypeMapper.IsHelper(
                                        _lineItemTypeService.GetLineItemType(row.LineItemTypeId)?.InternalName))
                                {
                                    // A row with no line-item type (id zero or below) counts like
                                    // a helper type and stays white.
                                    e.CellStyle.BackColor = ColorsForCompletion.White;
                                }
                                else
                                {
                                    e.CellStyle.BackColor = ColorsForCompletion.Yellow;
                                }
                            }
                            else
                            {
                                // Cells matching none of the validity checks fall through here;
                                // only column field types containing "Sentence" stay white.
                                if (cell.ParentColumn.InternalNameOfFieldType.Contains("Sentence"))
                                {
                                    e.CellStyle.BackColor = Color.White;
                                }
                                else if ((cell.ParentColumn.InternalNameOfFieldType.Contains("Description")))
                                {
                                    e.CellStyle.BackColor = ColorLibrary.lineItem_InvalidCell;

                                }
                                else
                                {
                                    e.CellStyle.BackColor = ColorLibrary.lineItem_InvalidCell;
                                }
                                
                            }
                        }
                    }
                }

                // Column header cells: rule-field columns get a light grey header.
                if (e.RowIndex == -1 && e.ColumnIndex != -1)
                {
                    if (_linkedTable.Columns.Count < (e.ColumnIndex + 1)) return;
                    // FieldDefinitionHelper.GetMainCategory decides the category from the column's
                    // field internal name.
                    var internalName = _linkedTable.Columns[e.ColumnIndex]?.InternalNameOfField;
                    var mainCategory = FieldDefinitionHelper.GetMainCategory(internalName);
                    var isCalculatedField = mainCategory == MainCategory.RuleField;
                    if (isCalculatedField)
                    {
                        e.CellStyle.BackColor = Color.LightGray;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
                if (Debugger.IsAttached)
                    HandleException(ex);
            }

            // Runs even after an early return's try block is left, because returns inside try only
            // leave the try, not the method... painting continues here with whatever style was
            // set.
            base.OnCellPainting(e);
        }


        /// <summary>
        /// Looks up whether the field behaviour for this cell, document type and table resolves to
        /// OptionalField; any lookup error is logged and answered with false.
        /// </summary>
        private bool IsOptionalCell(LineItemDataCell cell)
        {
            try
            {
                var behaviorService = IoC_Kernel.Kernel.Instance.Get<ICompletionFieldBehaviorService>();
                var overriddenBehavior = behaviorService.Get(cell.FieldId,TrainingSession.Instance.ChosenDoctype.Id, _linkedTable.TableId);
                var result = (overriddenBehavior == CompletionFieldBehavior.OptionalField);
                return result;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return false;
            }
            
        }


        protected override void OnCellStyleChanged(DataGridViewCellEventArgs e)
        {
            base.OnCellStyleChanged(e);
        }


        protected override void OnRowDefaultCellStyleChanged(DataGridViewRowEventArgs e)
        {    
            base.OnRowDefaultCellStyleChanged(e);
            

        }


        protected override void OnBindingContextChanged(EventArgs e)
        {
            
            base.OnBindingContextChanged(e);
        }

        protected override void OnDataSourceChanged(EventArgs e)
        {
            // The base call runs first so the grid's columns exist before they are matched to the
            // table's columns.
            base.OnDataSourceChanged(e);
            var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

            if (_linkedTable != null)
            {
                try
                {
                    var position = 0;
                    // With no grid columns there is nothing to adjust.
                    if (Columns.Count == 0) return;
                    bool psIsOnTop = false;
                    // Alignment and auto-sizing below are applied only when DebugTools reports
                    // this machine as the Ps PC.
                    psIsOnTop = DebugTools.IsCurrentPc(DebugTools.CompanyPc.Ps);

                    var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                    
                    // Table columns are paired with grid columns by position; position advances
                    // once per table column, at the end of the loop body.
                    foreach (LineItemDataColumn lineItemDataColumn in _linkedTable.Columns)
                    {
                        if (position >= Columns.Count) break;

                        // Cells that have a linked OCR item with a real region but no text of
                        // their own take the OCR text, so the grid shows recognised values even
                        // when no text was entered.
                        foreach (var lineItemDataCell in lineItemDataColumn.LinkedDataCells)
                        {
                            if (lineItemDataCell != null)
                            {
                                if (lineItemDataCell.LinkedOcrItem != null && lineItemDataCell.LinkedOcrItem.Region != Rectangle.Empty && String.IsNullOrEmpty(lineItemDataCell.Text))
                                {
                                    lineItemDataCell.Text = lineItemDataCell.LinkedOcrItem.Text;
                                }
                            }
                        }


                        var column = Columns[position];
                        var visible = DetermineColumnVisibility(lineItemDataColumn);
                        // A column with data can still be hidden when its field is flagged
                        // DoNotShowInTraining; fields with id zero or below skip this lookup.
                        if (visible && lineItemDataColumn.FieldId > 0)
                        {
                            var field = fieldService.GetField(lineItemDataColumn.FieldId);
                            if (field.DoNotShowInTraining)
                            {
                                _log.Info($"Hide Column {field.DisplayName} ({field.InternalName}) by DoNotShowInTraining=true");
                                visible = false;
                            }
                        }

                        column.Visible = visible;
                        if (column.Name == "Typ")
                        {
                            // The grid column named "Typ" gets a translated header, falling back
                            // to "Typ".
                            column.HeaderText = translationService.Translate(TranslationKeys.Typ, "Typ");
                        }

                        if (psIsOnTop)
                        {
                            // An alignment from the column is used when it converts to a
                            // DataGridView value; when conversion gives NotSet, amount fields are
                            // right-aligned instead.
                            var ali = FieldInternalNameExtensions.GetAlignment(lineItemDataColumn);
                            if (ali != Alignment.Unknown)
                            {
                                var alignment = ali.ConvertAlignment();
                                if (alignment != DataGridViewContentAlignment.NotSet)
                                {
                                    column.DefaultCellStyle.Alignment = alignment;
                                }
                                else
                                {
                                    if (!String.IsNullOrWhiteSpace(lineItemDataColumn.InternalNameOfField))
                                    {
                                        if (InternalNameFieldMapper.IsAmount(lineItemDataColumn.InternalNameOfField))
                                        {
                                            column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                                        }
                                    }
                                }
                            }
                        }

                        // The last two header characters are read as a number. A header ending in
                        // "07" gives 7, and the header becomes the translated text plus " 7"; " 3"
                        // also parses because int.TryParse accepts leading white space. A result
                        // of 0 leaves the header unchanged.
                        if (column.Name.StartsWith(TranslationKeys.Undefinierte_Zelle))
                        {
                            string headerText = column.HeaderText;
                            string substring = headerText.Substring(headerText.Length - 2, 2);
                            if (!String.IsNullOrWhiteSpace(substring) && int.TryParse(substring, out int headerNumber))
                            {
                                if (headerNumber > 0)
                                {
                                    column.HeaderText = translationService.Translate(TranslationKeys.Undefinierte_Zelle, TranslationKeys.Undefinierte_Zelle) + " " + headerNumber.ToString();
                                }
                            }
                        }
                        // Same numbering rule as above, for static-text columns.
                        if (column.Name.StartsWith(TranslationKeys.Statischer_Text))
                        {
                            string headerText = column.HeaderText;
                            string substring = headerText.Substring(headerText.Length - 2, 2);
                            if (!String.IsNullOrWhiteSpace(substring) && int.TryParse(substring, out int headerNumber))
                            {
                                if (headerNumber > 0)
                                {
                                    column.HeaderText = translationService.Translate(TranslationKeys.Statischer_Text, TranslationKeys.Statischer_Text) + " " + headerNumber.ToString();
                                }
                            }
                        }



                        // Columns without their own tooltip show their (possibly translated)
                        // header text.
                        if (string.IsNullOrWhiteSpace(column.ToolTipText)) column.ToolTipText = column.HeaderText;

                        if (psIsOnTop)
                        {
                            column.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                        }

                        position++;
                    }
                }
                catch(Exception ex)
                {
                    // Any failure stops the remaining columns from being adjusted and is only
                    // logged.
                    _log.Error(ex);
                }
            }
        }

        /// <summary>
        /// A column is visible only if at least one cell is filled; rule and table-calculated
        /// fields additionally need ShowRuleFields on. Example: a RuleField column with 3 filled
        /// cells is hidden while ShowRuleFields is false and shown once it is true; a column with 0
        /// filled cells is hidden either way.
        /// </summary>
        private bool DetermineColumnVisibility(LineItemDataColumn lineItemDataColumn)
        { 
            var columnHasData = lineItemDataColumn.FilledCellCount != 0;
            var mainCategory = FieldDefinitionHelper.GetMainCategory(lineItemDataColumn.InternalNameOfField);
            var notVisibleRuleField = (mainCategory == MainCategory.RuleField || mainCategory == MainCategory.TableCalculated);
            var result = columnHasData && (!notVisibleRuleField || TrainingSession.Instance.ShowRuleFields);
            return result;
        }

        /// <summary>
        /// Draws the column's region on the viewer's current page plus a rectangle for each of its
        /// cells on that page; cells on other pages are skipped.
        /// </summary>
        private void ShowColumn(LineItemDataColumn column, PaintMode paintMode = PaintMode.ClearExistingRegions)
        {
            if (DisableDraw) return;
            if (_viewer != null)
            {

                if (column != null)
                {
                    var highlightRegionList = new List<HighlightRegion>();
                    highlightRegionList.Add(new HighlightRegion(column.Region(_viewer.Page), ColorLibrary.lineItem_rowRegionOnViewer));
                    foreach (LineItemDataCell cell in column)
                    {
                        if (cell.Page == _viewer.Page)
                        {
                            if (_learningMode) highlightRegionList.Add(new HighlightRegion("", cell.Region, ColorLibrary.lineItem_TrainedRow, cell.Page));
                            else highlightRegionList.Add(new HighlightRegion("", cell.Region, ColorLibrary.lineItem_cellRegionOnViewer, cell.Page));
                        }
                    }
                    _viewer.DrawRectangle(highlightRegionList, paintMode, true);
                }
            }
        }

       
        /// <summary>
        /// RowSelected is raised before any drawing, so listeners are notified even when no viewer
        /// is attached, but not when DisableDraw is set.
        /// </summary>
        private void ShowRow(LineItemDataRow row, PaintMode paintMode = PaintMode.ClearExistingRegions)
        {
            if (DisableDraw) return;
            OnRowSelected(_linkedTable, row);

            if (_viewer != null)
            {
                if (row != null)
                {
                    // Switches the viewer to the row's page before computing the row rectangle for
                    // that page.
                    _viewer.Page = row.Page;
                    List<HighlightRegion> highlightRegionList = new List<HighlightRegion>();

                    Color color = ColorLibrary.lineItem_rowRegionOnViewer;
                    if (!row.GoodRow)
                    {
                        color = ColorLibrary.LineItem_IncompleteRow;
                    }

                    // For every table except "AccountingTable" a surrounding row rectangle is
                    // drawn, computed without the columns returned by
                    // GetFieldsToIgnoreInRegionCalculation.
                    if(_linkedTable.InternalName != "AccountingTable")
                    {
                        var fieldsToIgnoreInRegionCalculation = GetFieldsToIgnoreInRegionCalculation(row.DataTable, row);
                        var rectangle = row.Region(_viewer.Page, fieldsToIgnoreInRegionCalculation);
                        highlightRegionList.Add(new HighlightRegion("", rectangle, color, _viewer.Page));
                    }

                    foreach (LineItemDataCell cell in row)
                    {
                        // Only cells with a page number above zero get their own rectangle; each
                        // uses its own page, which may differ from the viewer's.
                        if (cell.Page > 0)
                        {
                            highlightRegionList.Add(new HighlightRegion("", cell.Region, ColorLibrary.lineItem_cellRegionOnViewer, cell.Page));
                        }
                    }

                    _viewer.DrawRectangle(highlightRegionList, paintMode, false, true, true);
                }
            }
        }

        /// <summary>
        /// Collects the field names of the delivery note, service date, order number and project
        /// columns that exist in the table, looked up by internal name or name; missing columns are
        /// simply left out. An error is logged and whatever was collected so far is returned.
        /// </summary>
        private static List<string> GetFieldsToIgnoreInRegionCalculation(LineItemDataTable mergedTable, LineItemDataRow row = null)
        {
            var result = new List<string>();
            try
            {
                var deliveryNoteColumn = mergedTable.GetColumnByInternalNameOrName(@"DeliveryNoteNumber");
                if (deliveryNoteColumn != null)
                {
                    result.Add(deliveryNoteColumn.FieldName);
                }

                var serviceDateColumn = mergedTable.GetColumnByInternalNameOrName(@"ServiceDate");
                if (serviceDateColumn != null)
                {
                    result.Add(serviceDateColumn.FieldName);
                }

                var orderNrColumn = mergedTable.GetColumnByInternalNameOrName(@"OrderNo");
                if (orderNrColumn != null)
                {
                    result.Add(orderNrColumn.FieldName);
                }

                var projectColumn = mergedTable.GetColumnByInternalNameOrName(@"Project");
                if (projectColumn != null)
                {
                    result.Add(projectColumn.FieldName);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            return result;
        }

        /// <summary>
        /// Colours a single cell region: learning mode uses one fixed colour; otherwise an
        /// incomplete row wins, then safe, then wrong, and any other state gets the plain cell
        /// colour.
        /// </summary>
        private void ShowCell(LineItemDataCell cell, PaintMode paintMode)
        {
            if (DisableDraw) return;
            if (_viewer != null)
            {
                if (cell != null)
                {
                    if (_learningMode)
                    {
                        _viewer.DrawRectangle(
                            new HighlightRegion("", cell.Region, ColorLibrary.lineItem_cellRegionOnViewer, cell.Page),
                            paintMode, false);

                    }
                    else
                    {
                        if (!cell.ParentRow.GoodRow)
                        {
                            _viewer.DrawRectangle(
                                new HighlightRegion("", cell.Region, ColorLibrary.LineItem_IncompleteRow, cell.Page),
                                paintMode, false);
                        }
                        else
                        {
                            var color = cell.Validity.IsSafe()
                                ? ColorLibrary.lineItem_ValidCell
                                : (cell.Validity.State == ValidityState.Wrong
                                    ? ColorLibrary.lineItem_InvalidCell
                                    : ColorLibrary.lineItem_cellRegionOnViewer);
                            _viewer.DrawRectangle(new HighlightRegion("", cell.Region, color, cell.Page), paintMode, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Dispatches on the grid's header convention: (-1,-1) is the corner header and highlights
        /// the whole table, row -1 is a column header, column -1 is a row header, anything else is
        /// a data cell.
        /// </summary>
        private void ShowRegion(int rowIndex, int columnIndex)
        {
            if (DisableDraw) return;
            if (_linkedTable == null)
            {
                return;
            }

            // Every highlight started from the grid clears the regions drawn before.
            var paintMode = PaintMode.ClearExistingRegions;
            if (rowIndex == -1 && columnIndex == -1)
            {
                // Table
                HighlightTableOnViewer(_linkedTable, paintMode);
            }
            else if (rowIndex == -1)
            {
                // Column
                LineItemDataColumn column = _linkedTable.Columns[columnIndex];
                ShowColumn(column, paintMode);
            }
            else if (columnIndex == -1)
            {
                // Row
                LineItemDataRow row = _linkedTable[rowIndex];
                ShowRow(row, paintMode);
            }
            else
            {
                // Cell
                try
                {
                    // The cell is looked up by column name rather than index; a lookup failure
                    // only logs a warning.
                    LineItemDataRow row = _linkedTable[rowIndex];
                    if (row != null)
                    {
                        LineItemDataColumn column = _linkedTable.Columns[columnIndex];
                        var columnName = column.ColumnName;
                        var cell = row[columnName];
                        ShowCell(cell, paintMode);
                    }
                }
                catch (Exception ex)
                {
                    _log.Warn(ex);
                }
            }
        }

        /// <summary>
        /// Highlights first, then shows the validation tooltip, then lets the base raise CellEnter;
        /// any exception goes to the exception handler.
        /// </summary>
        protected override void OnCellEnter(DataGridViewCellEventArgs e)
        {   
            try
            {
                ShowRegion(e.RowIndex, e.ColumnIndex);
                ShowCellInfo(e);
                base.OnCellEnter(e);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Column 0 and header rows are skipped; ContainsColumn is checked before the name lookup
        /// so rows lacking that column are ignored.
        /// </summary>
        private void ShowCellInfo(DataGridViewCellEventArgs e)
        {
            if (_linkedTable != null)
            {
                var rowIndex = e.RowIndex;
                var columnIndex = e.ColumnIndex;
                if (rowIndex >= 0 && columnIndex > 0)
                {
                    try
                    {
                        LineItemDataRow row = _linkedTable[rowIndex];
                        if (row != null)
                        {
                            LineItemDataColumn column = _linkedTable.Columns[columnIndex];
                            var columnName = column.ColumnName;
                            if (row.ContainsColumn(columnName))
                            {
                                LineItemDataCell cell = row[columnName];
                                if (cell != null)
                                {
                                    ValidityContainer validityContainer = cell.Validity;
                                    ShowValidationToolTip(validityContainer, columnIndex, rowIndex);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Warn(ex);
                    }
                }
            }
        }

        
        /// <returns> tooltip text</returns>
        private string ShowValidationToolTip(ValidityContainer validityContainer, int columnIndex, int rowIndex)
        {
            var message = validityContainer != null ? validityContainer.Message : string.Empty;
            if (!String.IsNullOrWhiteSpace(message))
            {
                var layoutForValidityStateFactory = IoC_Kernel.Kernel.Instance.Get<ILayoutForValidityStateFactory>();
                var layout = layoutForValidityStateFactory.Create(validityContainer, CompletionFieldBehavior.MandatoryField);
                // The cut-off display rectangle is used, so the point is the cell's visible
                // top-left; adding its height puts the tooltip under the cell.
                var rectangle = GetCellDisplayRectangle(columnIndex, rowIndex, true);
                var point = rectangle.Location;
                point.Y += rectangle.Height;
                _cellValidationInfoToolTip.BackColor = layout.Color;
                _cellValidationInfoToolTip.ToolTipIcon = ToolTipIcon.Info;
                _cellValidationInfoToolTip.Show(message, this, point, 2500);
            }

            return message;
        }



        /// <summary>
        /// Supplies the validation message as the hover text; the same call also pops up the
        /// coloured tooltip. Column 0 and header rows keep the default text.
        /// </summary>
        protected override void OnCellToolTipTextNeeded(DataGridViewCellToolTipTextNeededEventArgs e)
        {
            if (_linkedTable != null)
            {
                var rowIndex = e.RowIndex;
                var columnIndex = e.ColumnIndex;
                if (rowIndex >= 0 && columnIndex > 0)
                {
                    try
                    {
                        LineItemDataRow row = _linkedTable[rowIndex];
                        if (row != null)
                        {
                            LineItemDataColumn column = _linkedTable.Columns[columnIndex];
                            var columnName = column.ColumnName;
                            LineItemDataCell cell = row[columnName];
                            if (cell != null)
                            {
                                ValidityContainer validityContainer = cell.Validity;
                                var message =ShowValidationToolTip(validityContainer, columnIndex, rowIndex);
                                e.ToolTipText = message;
                            }
                            else
                            {
                                // A missing cell clears the text so no stale tooltip is shown.
                                e.ToolTipText = string.Empty;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Warn(ex);
                    }
                }
            }
            base.OnCellToolTipTextNeeded(e);
        }

        /// <summary>
        /// Clicking a cell already entered redraws its highlight, since CellEnter does not fire
        /// again.
        /// </summary>
        protected override void OnCellClick(DataGridViewCellEventArgs e)
        {
            try
            {
                ShowRegion(e.RowIndex, e.ColumnIndex);
                base.OnCellClick(e);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Double-clicking a column header (except column 0) reports gaps in position numbers for
        /// the PositionNumber column, or shows the column sum for amount columns; nothing is shown
        /// when the analysis or sum text is empty.
        /// </summary>
        protected override void OnColumnHeaderMouseDoubleClick(DataGridViewCellMouseEventArgs e)
        {
            base.OnColumnHeaderMouseDoubleClick(e);
            if (_linkedTable != null)
            {
                var columnIndex = e.ColumnIndex;
                if (columnIndex > 0)
                {
                    try
                    {
                        LineItemDataColumn column = _linkedTable.Columns[columnIndex];
                        if (column.InternalNameOfField == "PositionNumber")
                        {
                            var msgForMissingPosition = LineItemDataTablePositionNumberAnalyzer.CheckForMissingRows(_linkedTable);
                            if (!string.IsNullOrWhiteSpace(msgForMissingPosition))
                            {
                                MessageBoxAdapter.Show(msgForMissingPosition, null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                            }
                        }
                        else if (InternalNameFieldMapper.IsAmount(column.InternalNameOfField))
                        {
                            var sum = _linkedTable.GetSumForColumn(column.FieldId, false).ToStringByDefaultFormat();
                            if(!string.IsNullOrWhiteSpace(sum))
                            {
                                // The message reads like "∑(Amount) => 123.45", with the sum
                                // formatted by ToStringByDefaultFormat.
                                MessageBoxAdapter.Show(@"∑(" + column.ColumnName + @") => " + sum, null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        HandleException(ex);
                    }
                }
            }
        }


        protected override void OnCellDoubleClick(DataGridViewCellEventArgs e)
        {
            if (_linkedTable != null)
            {
                // Ctrl plus a double-click on a boundary between column headers auto-sizes every
                // visible column; the handling below still runs for the same click.
                if (ModifierKeys == Keys.Control && e.IsClickBetweenColumnHeader(this))
                {
                    AutoSizeAllColumns();
                }

                var columnIndex = e.ColumnIndex;
                // Only data cells outside column 0 whose column has a field id above zero open a
                // form.
                if (columnIndex > 0 && e.RowIndex >= 0)
                {
                    try
                    {
                        LineItemDataColumn column = _linkedTable.Columns[columnIndex];
                        if (column.FieldId > 0)
                        {
                            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                            Field field = fieldService.GetField(column.FieldId);
                            if (field != null)
                            {
                                // Value-list and address fields open a database search form for
                                // the current client and chosen profile, prefilled with the cell's
                                // recognised text; other fields open a text form on the cell's
                                // recognition result.
                                if (field.IsValueList || field.IsAddressType())
                                {
                                    var databaseSearchCacheHelper = new DatabaseSearchCacheHelper();
                                    var clientId = TrainingSession.Instance.GetClientId();
                                    var curClient = new List<int> { clientId };
                                    // curClient is passed by ref, so the helper may change the
                                    // client list that the form then receives.
                                    IDatabaseSearchCacheList databaseSearchCache = databaseSearchCacheHelper.GetDatabaseSearchCache(field, ref curClient,
                                        WorkingObject.Instance.ChosenProfileId);

                                    if (databaseSearchCache != null)
                                    {
                                        var databaseSearchFormWithGrid = DatabaseSearchFormWithGrid.Create(databaseSearchCache, curClient,
                                            CompletionV2.Services.CompletionSession.Instance.Viewer,
                                            null, false, null, null);
                                        string text = GetText(e.RowIndex, column);
                                        databaseSearchFormWithGrid.SearchText = text;
                                        databaseSearchFormWithGrid.Field = field;
                                        databaseSearchFormWithGrid.Show(this);
                                    }

                                }
                                else
                                {
                                    var result = GetRecognitionResult(e.RowIndex, column);
                                    if (result != null)
                                    {
                                        var fieldTextForm = new FieldTextForm();
                                        Profile chosenProfile = WorkingObject.Instance.ChosenProfile;
                                        fieldTextForm.Initialize(result, field, chosenProfile);
                                        fieldTextForm.Show(this);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        HandleException(ex);
                    }
                }
            }

            base.OnCellDoubleClick(e);
        }

        /// <summary>
        /// Sets each visible column to size from all its cells, then sets the grid-wide mode as
        /// well.
        /// </summary>
        private void AutoSizeAllColumns()
        {

            foreach (DataGridViewColumn column in this.Columns)
            {
                if (column.Visible)
                {
                    column.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                }
            }
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
        }

        /// <summary>
        /// Returns the recognised text for the cell, or an empty string when there is no
        /// recognition result.
        /// </summary>
        private string GetText(int rowIndex, LineItemDataColumn lineItemDataColumn)
        {
            var result = string.Empty;
            RecognitionResult recResult = GetRecognitionResult(rowIndex,lineItemDataColumn);
            if(recResult != null)
            {
                result = recResult.Text;
            }

            return result;

        }

        /// <summary>
        /// Returns null for a negative row index, a missing row or a missing cell; otherwise the
        /// cell's RecognitionResult.
        /// </summary>
        private RecognitionResult GetRecognitionResult(int rowIndex, LineItemDataColumn lineItemDataColumn)
        {
            RecognitionResult result = null;

            if (rowIndex >= 0)
            {
                LineItemDataRow row = _linkedTable[rowIndex];
                if (row != null)
                {
                    var columnName = lineItemDataColumn.ColumnName;
                    LineItemDataCell cell = row[columnName];
                    if (cell != null)
                    {
                        result = cell.RecognitionResult;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Enter moves to the next visible cell on the right instead of down; from the last visible
        /// column it sends Tab, so the grid's own Tab handling decides the next cell. Without a
        /// current cell nothing moves. The key is always marked as handled.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            
            Point cellAddress = CurrentCellAddress;
            if (keyData == Keys.Return)
            {
                if (cellAddress.X < 0 || cellAddress.Y < 0)
                {
                    return true;
                }
                // Skips hidden columns. Example: current column 2 with columns 3 and 4 hidden and
                // 5 visible moves to column 5; if every column to the right is hidden, nextX
                // reaches ColumnCount.
                var nextX = cellAddress.X + 1;
                while (nextX < this.ColumnCount && !this.Columns[nextX].Visible) nextX++;
                if (nextX == this.ColumnCount)
                {
                    SendKeys.Send("{TAB}");
                }
                else
                {
                    this.CurrentCell = this[nextX, cellAddress.Y];
                }
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }


        /// <summary>
        /// The body is empty and the base is not called, so the base class does not raise Enter
        /// from here.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {

        }

        /// <summary>
        /// Raised only from ShowRow, that is when a row header is entered or clicked.
        /// </summary>
        public event TrRowSelectedEventHandler RowSelected;

        private void OnRowSelected(LineItemDataTable table, LineItemDataRow row)
        {
            if (RowSelected != null)
            {
                RowSelected(this, new TrRowSelectedEventArgs(table, row));
            }
        }

        /// <summary>
        /// When true, every highlight method returns immediately and ShowRow does not raise
        /// RowSelected.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DisableDraw { get; set; }


        /// <summary>
        /// Draws all table regions, computed without the ignored columns, using the flags false,
        /// false, true for full, wide and horizontal painting.
        /// </summary>
        public void HighlightTableOnViewer(LineItemDataTable dataTable, PaintMode paintMode = PaintMode.ClearExistingRegions)
        {
            if (DisableDraw) return;
            var fieldsToIgnoreInRegionCalculation = GetFieldsToIgnoreInRegionCalculation(dataTable);
            List<HighlightRegion> regions = dataTable.GetRegions(fieldsToIgnoreInRegionCalculation);

            var drawFullRectangle = false;
            var drawWideRectangle = false;
            var doPaintHorizontal = true;
            _viewer.DrawRectangle(regions, paintMode, drawFullRectangle, drawWideRectangle, doPaintHorizontal);
        }


        /// <summary>
        /// Resolves the exception handler from the container on each call instead of keeping it in
        /// a field.
        /// </summary>
        private void HandleException(Exception ex)
        {
            IoC_Kernel.Kernel.Instance.Get<IExceptionHandler>().HandleException(ex);
        }

        #endregion SolidState
    }
}
