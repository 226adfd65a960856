/*
 * Shows recognition statistics for one field, table or document type as a small read-only grid
 * under a caption label, and lets a click on a row step through the matching learning files.
 * Translate loads the row texts; Initialize then takes a StatisticOverviewData, sets the caption
 * and binds a list of FieldAnalysisResult rows. gridView1_CustomDrawCell paints each row's label
 * in that row's color. gridView1_RowClick queries the statistic service for the training session's
 * learning files one by one and selects a file in the learning form. Between clicks, ok_File,
 * nok_File and found remember which file was last shown, so repeated clicks move on to the next
 * match.
 */
using valreza.AF.Common.Tools;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.ValueObjects.UIClasses ;
using valreza.Learning.Domain.ValueObjects.Files;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.ImageViewer;
using DevExpress.XtraEditors;
using Ninject;
using System.IO;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Profiles;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList.Translation;

namespace valreza.LearningTool.UI.ToolControls.HeaderControls
{
    /// <summary>
    /// Provides a controls breaking down statistic data on a field basis.
    /// </summary>
    public partial class FieldStatisticControl : ControlBaseWithServices
    {
        #region [---  Private Members  ---]

        /// <summary>
        /// Shared by all instances; used to warn when Initialize receives data for a different
        /// table and field.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(FieldStatisticControl));

        /// <summary>
        /// Translated row and column texts, filled by Translate. Initialize and gridView1_RowClick
        /// compare row names against them, so Translate must run before either.
        /// </summary>
        private string _recognisedText;
        private string _amountText;
        private string _unrecognisedText;
        private string _quotaText;
        private string _totalText;
        /// <summary>
        /// Last data passed to Initialize; exposed by Data and read by the row click to pick which
        /// service query to run.
        /// </summary>
        private StatisticOverviewData _data;

        /// <summary>
        /// Set while scanning files once the previously selected file has been passed, so the next
        /// matching file is selected; reset after each selection.
        /// </summary>
        private bool found = false;

        /// <summary>
        /// Archive id of the file last selected from the recognised row; an empty value selects the
        /// first matching file.
        /// </summary>
        private string ok_File = "";
        /// <summary>
        /// Same as ok_File, for the unrecognised row.
        /// </summary>
        private string nok_File = "";

        /// <summary>
        /// Counts copied from the data in Initialize; a value of 1 makes every click select the
        /// first matching file.
        /// </summary>
        private int okFileCount = 0;
        private int nokFileCount = 0;

        #endregion [---  Private Members  ---]

        #region [---  Constructor/Destructer  ---]

        /// <summary>
        /// Initializes a new instance of the <see cref="FieldStatisticControl" /> class.
        /// </summary>
        public FieldStatisticControl()
        {
            // Builds the child controls only at run time, so in the designer or under Visual
            // Studio the label and grid stay null and Initialize must not be called.
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                // eliminate black panning effect
                InitializeComponent();
                lblFieldName.BackColor = Color.Transparent;
                BackColor = Color.Transparent;
                Translate();
            }
        }

        #endregion [---  Constructor/Destructer  ---]

        #region [---  Public Methods  ---]

        /// <summary>
        /// Translate each text value in actual culture.
        /// </summary>
        public void Translate()
        {
            // Only fills the cached strings; rows already bound keep their old names, so
            // Initialize has to be called again to show a new language.
            _amountText = TranslationService.Translate(valreza.Translation.TranslationKeys.Anzahl);
            _recognisedText = TranslationService.Translate(valreza.Translation.TranslationKeys.Erkannt);
            _unrecognisedText = TranslationService.Translate(valreza.Translation.TranslationKeys.NichtErkannt);
            _quotaText = TranslationService.Translate(valreza.Translation.TranslationKeys.Quote);
            _totalText = TranslationService.Translate(valreza.Translation.TranslationKeys.Gesamt);
        }

        /// <summary>
        /// Gets overview statistics data.
        /// </summary>
        public StatisticOverviewData Data
        {
            get { return _data; }
        }

        /// <summary>
        /// Initializes each ui element with given setting data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <exception cref="System.ArgumentNullException">
        /// data
        /// </exception>
        public void Initialize(StatisticOverviewData data)
        {

            // if statistick is called by show all fails the gridView1_CustomDrawCell is called with outdated data, therefore a break is placed here to prevent imcomplete initialisation.
            // DevExpress HideContainerIfUnavaliable feature is used. If a new tab is created, the headercontrols are only initialized on demand as not all tabs are opened all times.
            // this dramatically reducess loading times of the application, but reduces the number of ".Initialize" call. If for example a show all fails calls are not mached with thier respecitve FieldStatisticControl control.

            if (data == null) throw new ArgumentNullException("data");


            if (_data != null)
            {
                // Warns, and breaks into an attached debugger, only when both TableId and FieldId
                // differ from the previous data; the new data is stored in either case.
                if (_data.TableId != data.TableId && _data.FieldId != data.FieldId)
                {
                    DebugTools.BreakIfDebuggerIsAttached();
                    _log.Warn("Datensätze gehören ggf. nicht zusammen!");
                }
            }
            _data = data;

            #region Fieldname or Tablename

            string labelName;

            // A positive TableId means a line-item table: the caption comes from the table's
            // DisplayName, looked up through the IoC kernel, and takes precedence over the data's
            // own DisplayName.
            if (data.TableId > 0) //lineitem
            {
                var lineItemService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
                var displayName = lineItemService.GetTable(data.TableId).DisplayName;

                labelName = displayName;
            }
            else if (data.DisplayName == "Dokumenttyp")
            {
                // The document type entry arrives with the fixed name "Dokumenttyp" and is
                // replaced by its translation; any other field shows its DisplayName unchanged.
                labelName = TranslationService.Translate(valreza.Translation.TranslationKeys.Dokumenttyp);
            }
            else
            {
                labelName = data.DisplayName;
            }



            lblFieldName.Text = labelName;

            #endregion Fieldname or Tablename

            #region Ergebnisse

            // Builds two to four rows: recognised and unrecognised only when their count is above
            // 0, quota and total always.
            var list = new List<FieldAnalysisResult>();

            var redColor = LayoutContainer.CurrentLayoutContainer.Admin_Red;
            var yellowColor = LayoutContainer.CurrentLayoutContainer.Admin_Yellow;
            var greenColor = LayoutContainer.CurrentLayoutContainer.Admin_Green;


            var analysisOk = new FieldAnalysisResult(_recognisedText, data.RecognizedCount, greenColor);
            okFileCount = data.RecognizedCount;
            if (analysisOk.Anzahl > 0) list.Add(analysisOk);

            var analysisNok = new FieldAnalysisResult(_unrecognisedText, data.NotRecognizedCount, redColor);
            nokFileCount = data.NotRecognizedCount;
            if (analysisNok.Anzahl > 0) list.Add(analysisNok);

            // Threshold read from the chosen profile, 80 when not set. A quota at or below it is
            // red and above it green, so with 80 a quota of 80.0 is red and 80.01 is green.
            var trashold = WorkingObject.Instance.ChosenProfile.GetCustomSettingValue(ProfileCustomSettingConstants.TRAINING_STATISTIC_TRESHOLD, 80);

            var quotaColor = data.ProdQuota <= trashold ? redColor : greenColor;
            // The quota is rounded to two decimals for display, for example 83.456 becomes 83.46;
            // the coloring above uses the unrounded value.
            var analysisQuote = new FieldAnalysisResult(_quotaText + " %", Math.Round(data.ProdQuota, 2), quotaColor);
            list.Add(analysisQuote);

            var analysisTotal = new FieldAnalysisResult(_totalText, data.DocumentCount, Color.Black);
            list.Add(analysisTotal);

            // Binding the list makes the grid create its columns from the FieldAnalysisResult
            // properties. The index-based caption and visibility changes below expect Name, Anzahl
            // and Color in that order.
            gridControl1.DataSource = list;

            gridView1.Columns[0].Caption = " ";
            gridView1.Columns[1].Caption = _amountText;
            gridView1.Columns[2].Visible = false;

            // Turns off focus and selection highlighting so a clicked row keeps its look; the grid
            // serves only as a clickable list.
            gridView1.FocusRectStyle = DrawFocusRectStyle.None;
            gridView1.OptionsSelection.EnableAppearanceFocusedCell = false;
            gridView1.OptionsSelection.EnableAppearanceFocusedRow = false;
            gridView1.OptionsSelection.EnableAppearanceHideSelection = false;

            #endregion Ergebnisse
        }
        #endregion [---  Public Methods  ---]

        #region [---  Private Methods  ---]


        private void gridView1_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            // Only the Name cell is custom drawn; all other cells use the grid's default painting.
            if (e.Column.FieldName != "Name")
                return;

            object grid = gridView1.GetRow(e.RowHandle);
            if (grid != null)
            {
                FieldAnalysisResult dataLabel = (grid) as FieldAnalysisResult;

                Rectangle r = e.Bounds;

                // Draws the label in the row's own Color within the cell bounds; the brush is
                // disposed after each cell.
                using (Brush brush = new SolidBrush(dataLabel.Color))
                {
                    e.Appearance.DrawString(e.Cache, dataLabel.Name, r, brush);
                }

                // Marks the cell as handled so the grid does not paint its default text over the
                // colored one.
                e.Handled = true;
            }
        }


        private void gridView1_RowClick(object sender, RowClickEventArgs e)
        {
            try
            {
                object grid = gridView1.GetRow(e.RowHandle);
                FieldAnalysisResult dataLabel = (grid) as FieldAnalysisResult;
                // Clicks on rows named "Gesamt" or starting with "Quote" do nothing; only the
                // recognised and unrecognised rows lead to a file selection.
                if (dataLabel != null && dataLabel.Name != "Gesamt" && !dataLabel.Name.StartsWith("Quote"))
                {
                    var okLernDaten = new List<LearningFile>();
                    var nokLernDaten = new List<LearningFile>();
                    LearningFile selectedLearningFile = null;

                    // The service is resolved once per click; the loop below calls it once for
                    // each learning file until a file is selected.
                    var statistickService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IStatisticService>();



                    // Each learning file is checked on its own by querying statistics for its
                    // archive id alone. The first positive value among DoctypeId, FieldId and
                    // TableId of the current Data decides which query is used.
                    foreach (LearningFile lf in TrainingSession.Instance.LearningFileContainer.Files)
                    {
                        var archiveId = lf.ArchiveId;
                        if (Data.DoctypeId > 0)
                        {

                            // Check if the returned data is valid before linq
                            var data = statistickService.GetStatisticOverviewDataForDoctype(TrainingSession.Instance.CurrentSupplierInTraining, WorkingObject.Instance.ChosenProfile.Id, TrainingSession.Instance.ClientId, TrainingSession.Instance.AddressType, new List<string>() { archiveId }, true, null, true);

                            if ((data != null) && (data.Any()))
                            {



                                if (dataLabel.Name == _recognisedText) // für ok
                                {

                                    // A file counts as recognised when any returned entry has a
                                    // RecognizedCount of at least 1.
                                    if (data.Any(x => x.RecognizedCount >= 1))
                                    {
                                        okLernDaten.Add(lf);
                                        // Selects this file and stops scanning when nothing was
                                        // selected before, when the row count is 1, or when the
                                        // previous selection has already been passed; otherwise,
                                        // meeting the previous file sets found so the next match
                                        // wins. Example with matching files A, B and C: the first
                                        // click picks A, the second passes A and picks B, the
                                        // third picks C, and a fourth reaches the end without a
                                        // selection and falls back to A.
                                        if ((ok_File != archiveId && found) || okFileCount == 1 || string.IsNullOrEmpty(ok_File))
                                        {
                                            selectedLearningFile = lf;
                                            break;
                                        }
                                        else if (ok_File == lf.ArchiveId)
                                        {
                                            found = true;
                                        }

                                    }
                                }
                                else if (dataLabel.Name == _unrecognisedText) // für nok
                                {

                                    // A file counts as unrecognised only when every returned entry
                                    // has a NotRecognizedCount of at least 1.
                                    if (data.All(x => x.NotRecognizedCount >= 1))
                                    {
                                        nokLernDaten.Add(lf);
                                        // Same stepping rule as for the recognised row, driven by
                                        // nok_File and nokFileCount.
                                        if ((nok_File != archiveId && found) || nokFileCount == 1 || string.IsNullOrEmpty(nok_File))
                                        {
                                            selectedLearningFile = lf;
                                            break;
                                        }
                                        else if (nok_File == lf.ArchiveId)
                                        {
                                            found = true;
                                        }

                                    }

                                }
                            }
                        }
                        else if (Data.FieldId > 0)
                        {

                            // Same checks as the document type branch, but the statistics are
                            // queried for this control's single field id.
                            var ids = new List<int>() { Data.FieldId };

                            var data = statistickService.GetStatisticOverviewDataForFields(TrainingSession.Instance.CurrentSupplierInTraining, WorkingObject.Instance.ChosenProfile.Id, TrainingSession.Instance.ClientId, TrainingSession.Instance.AddressType, new List<string>() { archiveId }, ids, true);


                            if ((data != null) && (data.Any()))
                            {

                                if (dataLabel.Name == _recognisedText) // für ok
                                {

                                    if (data.Any(x => x.RecognizedCount >= 1))
                                    {
                                        okLernDaten.Add(lf);
                                        if ((ok_File != archiveId && found) || okFileCount == 1 || string.IsNullOrEmpty(ok_File))
                                        {
                                            selectedLearningFile = lf;
                                            break;
                                        }
                                        else if (ok_File == lf.ArchiveId)
                                        {
                                            found = true;
                                        }

                                    }
                                }
                                else if (dataLabel.Name == _unrecognisedText) // für nok
                                {

                                    if (data.All(x => x.NotRecognizedCount >= 1))
                                    {
                                        nokLernDaten.Add(lf);
                                        if ((nok_File != archiveId && found) || nokFileCount == 1 || string.IsNullOrEmpty(nok_File))
                                        {
                                            selectedLearningFile = lf;
                                            break;
                                        }
                                        else if (nok_File == lf.ArchiveId)
                                        {
                                            found = true;
                                        }

                                    }

                                }
                            }
                        }
                        else if (Data.TableId > 0)
                        {
                            // Same checks again, with the statistics queried for this control's
                            // single table id.
                            var data = statistickService.GetStatisticOverviewDataForTables(TrainingSession.Instance.CurrentSupplierInTraining, WorkingObject.Instance.ChosenProfile.Id, TrainingSession.Instance.ClientId, TrainingSession.Instance.AddressType, new List<string>() { archiveId }, new List<int>() { Data.TableId });

                            if ((data != null) && (data.Any()))
                            {

                                if (dataLabel.Name == _recognisedText) // für ok
                                {

                                    if (data.Any(x => x.RecognizedCount >= 1))
                                    {
                                        okLernDaten.Add(lf);
                                        if ((ok_File != archiveId && found) || okFileCount == 1 || string.IsNullOrEmpty(ok_File))
                                        {
                                            selectedLearningFile = lf;
                                            break;
                                        }
                                        else if (ok_File == lf.ArchiveId)
                                        {
                                            found = true;
                                        }

                                    }
                                }
                                else if (dataLabel.Name == _unrecognisedText) // für nok
                                {

                                    if (data.All(x => x.NotRecognizedCount >= 1))
                                    {
                                        nokLernDaten.Add(lf);
                                        if ((nok_File != archiveId && found) || nokFileCount == 1 || string.IsNullOrEmpty(nok_File))
                                        {
                                            selectedLearningFile = lf;
                                            break;
                                        }
                                        else if (nok_File == lf.ArchiveId)
                                        {
                                            found = true;
                                        }

                                    }

                                }
                            }
                        }
                    }

                    var mainLearning = WorkingObject.Instance.LearningForm;

                    // When the loop selected no file, taking the first match wraps the stepping
                    // back to the start. The chosen file is opened in the learning form, its
                    // archive id is stored and found is cleared for the next click.
                    if (nokLernDaten.Any())
                    {
                        var fileToSelect = selectedLearningFile ?? nokLernDaten.First();
                        mainLearning.SelectFile(fileToSelect.File.Id);
                        nok_File = fileToSelect.ArchiveId;
                        found = false;
                    }
                    // Only one of the two lists is filled in a click, because the row name matches
                    // at most one of the two branches, so only one selection happens.
                    if (okLernDaten.Any())
                    {
                        var fileToSelect = selectedLearningFile ?? okLernDaten.First();
                        mainLearning.SelectFile(fileToSelect.File.Id);
                        ok_File = fileToSelect.ArchiveId;
                        found = false;
                    }

                }
            }
            catch (Exception ex)
            {
                // Errors from the service or the learning form are handed to HandleException with
                // false rather than escaping the event handler.
                HandleException(ex, false);
            }
        }




        private void lblFieldName_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                // Shows the data's DetailText only when DebugTools.IsDeveloperPC() is true. Before
                // Initialize, _data is null, and the resulting exception goes to HandleException.
                if (DebugTools.IsDeveloperPC())
                {
                    MessageBoxAdapter.Show(_data.DetailText);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        } 
        #endregion [---  Private Methods  ---]
    }
}
