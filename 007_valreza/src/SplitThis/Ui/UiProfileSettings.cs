/*
 * A user control that edits one document-splitting profile: its directories, barcode types, file
 * name layout, split mode and empty-page filter. Init or SetProfile binds the barcode grid to the
 * profile's own barcode list and subscribes to profile events. It then copies the profile's values
 * into the controls. From then on each control's change handler writes its edit straight back into
 * the shared currentProfile field. The "edit" buttons show one data panel at a time through
 * SetPanelVisibility. Switching to separator-sheet mode overwrites the profile's barcode list with
 * a fixed preset and keeps a copy of the previous values, which is restored when document-barcode
 * mode is checked again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using valreza.AF.Presentation.Forms;
using valreza.BarcodeRecognizer;
using valreza.SplitThis.DocumentProcessing;
using valreza.SplitThis.DocumentProcessing.BarcodeComponentExternal.GdPicture;
using valreza.SplitThis.DocumentProcessing.Profile;
using valreza.SplitThis.DocumentProcessing.Profiles;
using log4net;
using valreza.AF.Presentation;
using System.Drawing;
using valreza.SplitThis.DocumentProcessing.ValrezaBarcodeComponentns.Enum;
using valreza.SplitThis.DocumentProcessing.ValrezaBarcodeComponentns.Struct;
using SplitThisStatics = valreza.BarcodeRecognition.SplitThisStatics;


namespace valreza.SplitThis.Ui
{
    public partial class UiProfileSettings : UserControl
    {

        /// <summary>
        /// A single logger for the class, keyed to this type. Every catch block in the control logs
        /// here and does not rethrow, so failures surface only in the log unless a message box is
        /// also shown.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The profile being edited. Handlers write into this object directly, so whoever replaces
        /// it (Init, BtnLoad_Click, the createNew action) must do so before calling SetProfile. The
        /// constructor gives it an empty ProfileSettings so handlers have an object to write to
        /// before Init runs.
        /// </summary>
        private ProfileSettings currentProfile = null;
        /// <summary>
        /// Loads the profile for the load and create-new actions and saves currentProfile for the
        /// save action.
        /// </summary>
        private SettingsController settingsController = null;

        /// <summary>
        /// The barcode entry whose settings the detail boxes show, taken from the grid's current
        /// row. The two length handlers write into it without re-reading the grid, so a row must
        /// have been selected before those boxes change.
        /// </summary>
        private ProfileBarcodeSingle _selectedBarcodeSettingsType;
        /// <summary>
        /// Stays false until Init has filled every control. The file-name handlers and the append
        /// hint act only once it is true, so the change events fired while Init fills the combo
        /// boxes neither rewrite NameParts nor pop up messages.
        /// </summary>
        private bool _initialized;

        /// <summary>
        /// Snapshot of the barcode settings taken when separator-sheet mode is switched on.
        /// rbSplitTypeBarcode_CheckedChanged copies it back into the profile. While it is empty
        /// there is nothing to restore and that handler does nothing.
        /// </summary>
        private List<ProfileBarcodeSingle> lastBarocodeSettings = new List<ProfileBarcodeSingle>();

        /// <summary>
        /// Maps trackbar positions to white-page tolerances in coloured pixels. The entry at index
        /// k-1 holds trackbar value k, and the pixel counts ascend.
        /// </summary>
        private List<Tuple<int, int>> _whitepageTrackbarValueToTolerancePixels;

        /// <summary>
        /// The preset barcode list applied in separator-sheet mode, built by
        /// CreateSplitSheetBarcodeSettings. It starts empty, and overwriting with an empty list
        /// changes nothing.
        /// </summary>
        private List<ProfileBarcodeSingle> splitSheetActiveBarcodes = new List<ProfileBarcodeSingle>();

        /// <summary>
        /// Set to true by DgvBarcodeTypeList_CellClick only while it calls the dirty-state handler,
        /// so that handler commits even when the grid does not report the cell dirty. CellClick
        /// resets it afterwards.
        /// </summary>
        private bool _currentCellDirty = false;

        /// <summary>
        /// Builds the controls, creates a default profile and controller, hides the warning labels,
        /// fills the tolerance table, styles the grid and sets up the profile buttons. An exception
        /// at any step is logged, and the control is left set up only up to that step.
        /// </summary>
        public UiProfileSettings()
        {
            try
            {
                // Must come first, since every statement below uses controls created here.
                InitializeComponent();

                settingsController = new SettingsController();
                currentProfile = new ProfileSettings();

                // Each chained assignment hides and disables one label in a single statement. Two
                // of these labels are visible as laid out, so this is what hides them at start.
                LblOneOrMoreBarcodeActive.Visible = LblOneOrMoreBarcodeActive.Enabled = false;
                LblAtLeastOneExportMethod.Visible = LblAtLeastOneExportMethod.Enabled = false;
                LblExportEelements.Visible = LblExportEelements.Enabled = false;
                LblPathStatus.Visible = LblPathStatus.Enabled = false;

                // Six ascending steps. GetSliderWhitePageToleranceValue searches them in order and
                // ConvertTbValueToBlackPixelCount indexes them by trackbar value minus one, so
                // both rely on this order and on there being six entries to match the trackbar
                // range of 1 to 6.
                _whitepageTrackbarValueToTolerancePixels = new List<Tuple<int, int>>()
                {
                    new Tuple<int, int>(1,100),
                    new Tuple<int, int>(2,200),
                    new Tuple<int, int>(3,350),
                    new Tuple<int, int>(4,500),
                    new Tuple<int, int>(5,750),
                    new Tuple<int, int>(6,1000)
                };
                
                // Overrides the grid's laid-out look, hiding column headers and narrowing column
                // 3, the Active checkbox column.
                SetBarcodeDatagridVisualSettings();
                DgvBarcodeTypeList.DataBindings.DefaultDataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged;
                // Selection changes refill the detail boxes. Dirty-state changes commit checkbox
                // edits at once instead of when the cell is left.
                DgvBarcodeTypeList.SelectionChanged += new EventHandler(DgvBarcodeTypeListSelectionChanged);
                DgvBarcodeTypeList.CurrentCellDirtyStateChanged += new EventHandler(DgvBarcodeTypeListCurrentCellDirtyStateChanged);

                tbConfigByDocumentText.Text = "Wählen Sie ein Beispieldokument aus. SplitThis! versucht die Barcodetypen zu erkennen und sich entsprechend zu konfigurieren.";

                // Layout is suspended while the buttons and caption are changed, so the control
                // lays itself out only once, in ResumeLayout.
                cmControl.SuspendLayout();
                // The action flags are combined, so only the create-new and save buttons are
                // shown. These are the two actions cmControl_Click handles.
                cmControl.ViewButtons(ContentManagementControl.Action.createNew | ContentManagementControl.Action.save);
                cmControl.Initialize("Profil");
                cmControl.ResumeLayout(true);
            }
            catch (Exception e)
            {
                _log.Error(e); 
            }
        }

        /// <summary>
        /// Order matters here. SetProfile binds the grid and fills the controls.
        /// CreateSplitSheetBarcodeSettings needs the profile's barcode list.
        /// ChangeSelectedRowToFirstActive needs the bound rows. InitializeFilenameSettings fills
        /// the name combo boxes before _initialized is set, so their change events leave NameParts
        /// alone. The directories panel is shown first.
        /// </summary>
        public void Init(ProfileSettings profile)
        {
            // Assigned before SetProfile because SetProfile subscribes to and writes into
            // currentProfile, not into its argument.
            currentProfile = profile;
            SetProfile(profile);
            CreateSplitSheetBarcodeSettings(profile);
            ChangeSelectedRowToFirstActive();
            InitializeFilenameSettings();
            SetPanelVisibility(pnlDirectoryData.Name);
            _initialized = true;
            // The displayed path is built from the standard profile name and extension in the
            // profile directory, whatever profile was passed in.
            var profileFileName = SplitThisStatics.StandardProfileName + SplitThisStatics.ProfileExtension;
            tbSettingsPath.Text = Path.Combine(SplitThisStatics.GetProfilePath(), profileFileName);
            // Moves the separator-sheet hint to the top-left of the barcode-types group. The hint
            // is shown in that spot while the group is hidden.
            LblInfoForSplitsheetMethodActiveText.Location = new Point(gpBarcodetypes.Location.X +5, gpBarcodetypes.Location.Y + 10);

        }
            
        /// <summary>
        /// Commits the current cell's pending value to the bound ProfileBarcodeSingle, so a
        /// checkbox edit reaches the profile without the user leaving the cell. CellClick also
        /// calls this handler directly with _currentCellDirty set.
        /// </summary>
        private void DgvBarcodeTypeListCurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (DgvBarcodeTypeList.IsCurrentCellDirty || _currentCellDirty)
            {
                // Commit any uncommmitted data in the view's cells to the data            
                // source.            
                DgvBarcodeTypeList.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

       /// <summary>
       /// Copies currentProfile into the controls. First the current row's demo barcode and regex
       /// go into their boxes, and only when non-empty, so an empty value leaves the previous text
       /// in place. Then come the paths, flags, split mode, tolerance and separator. Setting each
       /// control fires its change handler, which writes the same value back into the profile.
       /// </summary>
       private void SetProfileDataToUi()
        {
            if (DgvBarcodeTypeList.CurrentRow != null)
            {
                try
                {
                    // The grid is bound to a list of ProfileBarcodeSingle, so each row's
                    // DataBoundItem is the profile's own entry.
                    _selectedBarcodeSettingsType = (ProfileBarcodeSingle)DgvBarcodeTypeList.CurrentRow.DataBoundItem;

                    if (!string.IsNullOrEmpty(_selectedBarcodeSettingsType.DemoBarcode))
                    {
                        tbDemoBarcode.Text = _selectedBarcodeSettingsType.DemoBarcode;
                    }

                    if (!string.IsNullOrEmpty(_selectedBarcodeSettingsType.RegEx))
                    {
                        tbRegEx.Text = _selectedBarcodeSettingsType.RegEx;
                    }
                }
                catch (Exception e)
                {
                    _log.Error(e);
                }
            }
            try
            {
                tbImportPath.Text = currentProfile.ImportPath;
                tbExportPath.Text = currentProfile.ExportPath;
                tbBackupPath.Text = currentProfile.BackupPath;

                CbxXmlExport.Checked = currentProfile.ExportXml;

                // Exactly one radio button ends up checked. Checking the separator-sheet button
                // fires rbSplitTypeSeperatorSheet_CheckedChanged, which hides the barcode groups
                // and applies splitSheetActiveBarcodes. On the first Init that list is still
                // empty, because CreateSplitSheetBarcodeSettings runs after SetProfile, so the
                // overwrite changes nothing.
                rbSplitTypeSeperatorSheet.Checked = currentProfile.SeparatorSheet;
                rbSplitTypeBarcode.Checked = !currentProfile.SeparatorSheet;

                // Writes the mode back and enables or locks the barcode placement and discard
                // controls to match it.
                SetUseSeperatorSheet();


                // The checkbox means "discard", so it shows the inverse of KeepBarcodePage, and
                // its handler inverts it back.
                cbDiscardBarcodePage.Checked = !currentProfile.KeepBarcodePage;
                CbxAppend.Checked = currentProfile.AppendFiles;

                CbxDeleteEmptyPages.Checked = currentProfile.DeleteEmptyPages;

                // Rounds the stored pixel count up to a slider step. A tolerance of 300 selects
                // step 3 (350 pixels), but the stored 300 is kept until the slider is moved.
                var sliderValue = GetSliderWhitePageToleranceValue();
                TbTolerance.Value = sliderValue;

                // The label shows the stored pixel count itself, not the step's value, so a
                // profile holding 300 reads 300 here.
                LblTolerance.Text = string.Format("Toleranz {0} farbige Pixel", currentProfile.WhitePageTolerance);
                LblToleranceDescription.Text = GetWhiteToleranceDescription();


                // The tolerance slider and its labels are usable only while empty-page deletion is
                // checked.
                SetEmptyPagesOptionsToggle();
                CbxAppend.Checked = currentProfile.AppendFiles;

                // Setting the text fires TxbSeperator_TextChanged, which can shorten the stored
                // separator to its first character or clear it.
                tbFileNameSeperator.Text = currentProfile.NameConfiguration.FileNameSeparator;

                CheckIfProfileIsValid();

            }
            catch (Exception e)
            {

                _log.Error(e);
            }

        }

        /// <summary>
        /// Returns the first step whose pixel count is at least the stored tolerance. For example
        /// 100 gives 1, 101 gives 2 and 1000 gives 6. A negative value also gives 1, since 100 is
        /// already at least as large. Anything above 1000 matches no step and falls back to 1.
        /// </summary>
        private int GetSliderWhitePageToleranceValue()
        {
            foreach (var portion in _whitepageTrackbarValueToTolerancePixels)
            {
                if (portion.Item2 >= currentProfile.WhitePageTolerance)
                {
                    return portion.Item1; 
                }
            }

            return 1; // default entry
        }

        /// <summary>
        /// Picks a text by the stored tolerance. The ranges are half-open and start at the table's
        /// pixel counts, so each slider step falls at the start of its own range: step 2 (200)
        /// gives the "wenig Störungen" text. 1000 has its own branch, and values below 0 or above
        /// 1000 get the out-of-range text.
        /// </summary>
        private string GetWhiteToleranceDescription()
        {
            var currentValue = currentProfile.WhitePageTolerance;

            var returnValue = "Wert ungültig.";

            if (currentValue >= 0 && currentValue < 100)
            {
                returnValue = "Löscht nur rein weiße Seiten";
            }
            else if (currentValue >= 100 && currentValue < 200)
            {
                returnValue = "Löscht Seiten mit sehr wenig Störungen";
            }
            else if (currentValue >= 200 && currentValue < 350)
            {
                returnValue = "Löscht Seiten mit wenig Störungen.";
            }
            else if (currentValue >= 350 && currentValue < 500)
            {
                returnValue = "Löscht Seiten mit Störungen.";
            }
            else if (currentValue >= 500 && currentValue < 750)
            {
                returnValue = "Löscht Seiten mit einigen Störungen.";
            }
            else if (currentValue >= 750 && currentValue < 1000)
            {
                returnValue = "Löscht Seiten mit mehr Störungen.";
            }
            else if (currentValue == 1000)
            {
                returnValue = "Löscht Seiten mit vielen Störungen.";
            }
            else if (currentValue < 0 || currentValue > 1000)
            {
                returnValue = "Wert außerhalb des gültigen Wertebreiches";
            }

            return returnValue;
        }

        /// <summary>
        /// Sets up the profile's internal handlers and subscribes this control to path and
        /// active-barcode changes. It always acts on currentProfile, and SetProfile calls it each
        /// time a profile is loaded.
        /// </summary>
        private void ProfileEvents()
        {
            currentProfile.ProfileBarcodesAll.SetEventhandler();
            currentProfile.SetEventHandler();
            currentProfile.OnImportPathChanged += CurrentProfileOnImportPathChanged;
            currentProfile.OnExportPathChanged += CurrentProfileOnExportPathChanged;
            currentProfile.OnBackupPathChanged += CurrentProfileOnBackupPathChanged;
            currentProfile.OnActiveBarcodesCountChanged += CurrentProfileOnActiveBarcodesCountChanged;
        }

        /// <summary>
        /// Rechecks the profile whenever the number of active barcodes changes.
        /// </summary>
        private void CurrentProfileOnActiveBarcodesCountChanged(object sender, EventArgs e)
        {
            CheckIfProfileIsValid();
        }

        private void CheckIfProfileIsValid()
        {
        }

        /// <summary>
        /// Reloads the stored profile. currentProfile is replaced only when loading succeeds, and
        /// SetProfile reports a null result to the user.
        /// </summary>
        private void BtnLoad_Click(object sender, EventArgs e)
        {
            var profile = GetProfile();
            if (profile != null) currentProfile = profile;
            SetProfile(profile);
        }

        /// <summary>
        /// Binds the grid to the profile's SplitThisBarcodes list itself, not a copy, so grid edits
        /// change the profile's entries directly. A null profile shows an error box and leaves the
        /// controls as they were. Exceptions are only logged.
        /// </summary>
        public void SetProfile(ProfileSettings profile)
        {
            try
            {
                if (profile != null)
                {
                    DgvBarcodeTypeList.DataSource = profile.ProfileBarcodesAll.SplitThisBarcodes;
                    ProfileEvents();
                    SetProfileDataToUi();

                }
                else
                {
                    MessageBox.Show("Profil konnte nicht geladen werden", "Fehler");
                }
            }
            catch (Exception e)
            {

                _log.Error(e);
            }


        }

        /// <summary>
        /// Returns the loaded profile, or null when loading throws. The exception goes only to the
        /// log, so callers must check for null.
        /// </summary>
        public ProfileSettings GetProfile()
        {
            var returnProfile = (ProfileSettings)null;

            try
            {
                returnProfile = settingsController.LoadProfile();
                return returnProfile;
            }
            catch (Exception e)
            {

                _log.Error(e);
            }

            return returnProfile;
        }

        /// <summary>
        /// Starts processing with a new DocumentProcessingCore. Neither its constructor nor RunUi
        /// receives currentProfile from this control.
        /// </summary>
        private void btnSplit_Click(object sender, EventArgs e)
        {
            var core = new DocumentProcessingCore();
            core.RunUi();
        }

        /// <summary>
        /// Stores the flag, then enables or disables the tolerance controls to match.
        /// </summary>
        private void CbxDeleteEmptyPages_CheckedChanged(object sender, EventArgs e)
        {
            currentProfile.DeleteEmptyPages = CbxDeleteEmptyPages.Checked;
            SetEmptyPagesOptionsToggle();
        }

        private void SetEmptyPagesOptionsToggle()
        {
            TbTolerance.Enabled = CbxDeleteEmptyPages.Checked;
            LblToleranceDescription.Enabled = CbxDeleteEmptyPages.Checked;
            LblTolerance.Enabled = CbxDeleteEmptyPages.Checked;
        }

        /// <summary>
        /// Converts first, so the description and label below read the new tolerance. For example,
        /// step 4 stores 500, which falls in the 500 to 749 range.
        /// </summary>
        private void TbTolerance_Scroll(object sender, EventArgs e)
        {
            ConvertTbValueToBlackPixelCount();
            LblToleranceDescription.Text = GetWhiteToleranceDescription();
            LblTolerance.Text = string.Format("Toleranz {0} farbige Pixel", currentProfile.WhitePageTolerance);
        }

        /// <summary>
        /// The trackbar runs from 1 to 6, so Value - 1 indexes 0 to 5 of the table. A null entry
        /// would store 0.
        /// </summary>
        private void ConvertTbValueToBlackPixelCount()
        {
            var convertValue = _whitepageTrackbarValueToTolerancePixels[TbTolerance.Value - 1];
            currentProfile.WhitePageTolerance = convertValue?.Item2 ?? 0;
        }

        /// <summary>
        /// Lets the user pick a sample PDF or TIF, runs barcode recognition on it and shows the
        /// results in scanResultsPopupForm together with currentProfile. Afterwards the grid is
        /// redrawn so it shows any changes the popup made to the bound barcode entries. The dialog
        /// starts in the import folder when that folder exists.
        /// </summary>
        private void btnSelectBarcodeFromDocument_Click(object sender, EventArgs e)
        {
            var dia = new OpenFileDialog();
            dia.Filter = "PDF-Dokument (*.pdf)|*.pdf|TIF-Bild (*.tif, *.tiff)|*.tif*|All files (*.*)|*.*";

            if (!string.IsNullOrEmpty(tbImportPath.Text) && Directory.Exists(tbImportPath.Text))
            {
                dia.InitialDirectory = tbImportPath.Text;
            }

            if (dia.ShowDialog() == DialogResult.OK)
            {
                DocumentInfoContainer container;
                try
                {
                    // A missing file, or an exception during recognition, ends the handler with a
                    // message box before any popup is shown.
                    if (!File.Exists(dia.FileName))
                    {
                        MessageBox.Show("Das Dokument '" + dia.FileName + "' ist nicht vorhanden.", "Achtung",
                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                        return;
                    }

                    container = new GdBarcodeReader().GetImportDocumentContainer(dia.FileName);
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    var error = "Beim Ausführen der Barcodeerkennung auf dem Dokument '" + dia.FileName +
                                "' ist ein Fehler aufgetreten. " + Environment.NewLine + ex.Message;
                    MessageBox.Show(error, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // A null result from the reader shows nothing and leaves the grid untouched.
                if (container != null)
                {
                    using (var popup = new scanResultsPopupForm(container, currentProfile))
                    {
                        popup.ShowDialog();
                    }

                    DgvBarcodeTypeList.Update();
                    DgvBarcodeTypeList.Refresh();
                }
            }
        }

        /// <summary>
        /// Selects the first row whose barcode is active by making its Active cell (column 3)
        /// current. If no barcode is active, the selection is left as it was.
        /// </summary>
        private void ChangeSelectedRowToFirstActive()
        {
            foreach (DataGridViewRow row in DgvBarcodeTypeList.Rows)
            {
                var barcode = (ProfileBarcodeSingle)row.DataBoundItem;

                if (barcode.Active)
                {
                    DgvBarcodeTypeList.CurrentCell = row.Cells[3];
                    row.Selected = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Refills the detail boxes from the newly current row. Inactive barcodes show lengths 1
        /// and 99 instead of their stored values. Setting those texts fires the length handlers,
        /// which then write 1 and 99 into the selected entry.
        /// </summary>
        private void DgvBarcodeTypeListSelectionChanged(object sender, EventArgs e)
        {
            if (DgvBarcodeTypeList.CurrentRow != null)
            {
                try
                {
                    _selectedBarcodeSettingsType = (ProfileBarcodeSingle)DgvBarcodeTypeList.CurrentRow.DataBoundItem;

                    tbRegEx.Text = _selectedBarcodeSettingsType.RegEx;
                    tbDemoBarcode.Text = _selectedBarcodeSettingsType.DemoBarcode;
                    LblBarcodeName.Text = _selectedBarcodeSettingsType.BarcodeType.ToString();
                    tbBarcodeMinLength.Text = _selectedBarcodeSettingsType.Active ? _selectedBarcodeSettingsType.MinLength.ToString() : "1";
                    tbBarcodeMaxLength.Text = _selectedBarcodeSettingsType.Active ? _selectedBarcodeSettingsType.MaxLength.ToString() : "99";
                }
                catch (Exception exception)
                {
                    _log.Error(exception);

                }

            }
        }    

        /// <summary>
        /// Applied once from the constructor. Single full-row selection keeps exactly one current
        /// barcode for the detail boxes to show.
        /// </summary>
        private void SetBarcodeDatagridVisualSettings()
        {
            DgvBarcodeTypeList.RowHeadersVisible = false;
            DgvBarcodeTypeList.BorderStyle = BorderStyle.None;
            DgvBarcodeTypeList.ColumnHeadersVisible = false;
            DgvBarcodeTypeList.RowsDefaultCellStyle.ForeColor = Color.Black;
            DgvBarcodeTypeList.RowsDefaultCellStyle.SelectionBackColor = Color.SlateGray;
            DgvBarcodeTypeList.RowsDefaultCellStyle.SelectionForeColor = Color.White;
            DgvBarcodeTypeList.AllowUserToResizeRows = false;
            DgvBarcodeTypeList.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            DgvBarcodeTypeList.MultiSelect = false;
            DgvBarcodeTypeList.Columns[3].Width = 30;
        }

        /// <summary>
        /// Parses the box and assigns the value to the selected barcode. If the stored value then
        /// differs from the typed one, it tells the user what was stored instead. It then rewrites
        /// both boxes from the stored values. Any text that is not an integer, including an empty
        /// box, only shows a warning, and nothing is stored.
        /// </summary>
        private void TxBBarcodeMinLength_TextChanged(object sender, EventArgs e)
        {
            var minLength = 0;
            if (int.TryParse(tbBarcodeMinLength.Text, out minLength))
            {
                var length = minLength;
                // The comparison that follows reads the value back from the property, so any
                // adjustment made on assignment is what gets reported and shown.
                _selectedBarcodeSettingsType.MinLength = minLength;
                if (length != _selectedBarcodeSettingsType.MinLength)
                {
                    string message = string.Format("Die eingegebene Mindestlänge von {0} ist nicht gültig und {1} wurde auf {2} gesetzt", length,
                        Environment.NewLine, _selectedBarcodeSettingsType.MinLength);
                    MessageBox.Show(message, "Hinweis", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                tbBarcodeMaxLength.Text = _selectedBarcodeSettingsType.MaxLength.ToString();
                tbBarcodeMinLength.Text = _selectedBarcodeSettingsType.MinLength.ToString();
            }
            else
            {
                MessageBox.Show(tbBarcodeMinLength.Text + " ist keine Zahl. " + Environment.NewLine +
                                " Bitte geben Sie eine Zahl ein.", "Achtung");
            }
        }

        /// <summary>
        /// Mirror of the minimum-length handler for MaxLength: parse, store, report any adjusted
        /// value, then rewrite both boxes from the stored values.
        /// </summary>
        private void TxBBarcodeMaxLength_TextChanged(object sender, EventArgs e)
        {
            int maxLength = 0;
            if (int.TryParse(tbBarcodeMaxLength.Text, out maxLength))
            {
                var length = maxLength;
                _selectedBarcodeSettingsType.MaxLength = maxLength;
                if (length != _selectedBarcodeSettingsType.MaxLength)
                {
                    string message = string.Format("Die eigegebene Maximallänge von {0} ist nicht gültig und {1} wurde auf {2} gesetzt", length,
                        Environment.NewLine, _selectedBarcodeSettingsType.MaxLength);
                    MessageBox.Show(message, "Hinweis", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                tbBarcodeMinLength.Text = _selectedBarcodeSettingsType.MinLength.ToString();
                tbBarcodeMaxLength.Text = _selectedBarcodeSettingsType.MaxLength.ToString();
            }
            else
            {
                MessageBox.Show(tbBarcodeMaxLength.Text + " ist keine Zahl. " + Environment.NewLine +
                                " Bitte geben Sie eine Zahl ein.", "Achtung");
            }
        }

        /// <summary>
        /// Re-reads the current row on each keystroke and stores the text as that barcode's regex.
        /// With no current row the cast fails, and the exception is only logged.
        /// </summary>
        private void TxbRegularExpression_TextChanged(object sender, EventArgs e)
        {
            try
            {
                _selectedBarcodeSettingsType = (ProfileBarcodeSingle)DgvBarcodeTypeList.CurrentRow.DataBoundItem;
                _selectedBarcodeSettingsType.RegEx = tbRegEx.Text;
            }
            catch (Exception exception)
            {
                _log.Error(exception);

            }
        }

        /// <summary>
        /// Same as the regex handler, but for the demo barcode. The value is stored on every
        /// change, with no validation.
        /// </summary>
        private void TxbDemoBarcode_TextChanged(object sender, EventArgs e)
        {
            try
            {
                _selectedBarcodeSettingsType = (ProfileBarcodeSingle)DgvBarcodeTypeList.CurrentRow.DataBoundItem;
                _selectedBarcodeSettingsType.DemoBarcode = tbDemoBarcode.Text;
            }
            catch (Exception exception)
            {
                _log.Error(exception);

            }
        }

        /// <summary>
        /// Handles clicks on column 3, the Active checkbox, itself. It flips the bound barcode's
        /// Active value directly, then forces a commit through the dirty-state handler with
        /// _currentCellDirty set. Clicks on other columns only reset the flag.
        /// </summary>
        private void DgvBarcodeTypeList_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView dgBarcodeTypeList = sender as DataGridView;
            if (null == dgBarcodeTypeList) return;
            bool checkBoxClicked = (e.ColumnIndex == 3);

            if (checkBoxClicked)
            {
                DataGridViewRow row = dgBarcodeTypeList.Rows[e.RowIndex];
                DataGridViewCheckBoxCell cell = row.Cells[e.ColumnIndex] as DataGridViewCheckBoxCell;
                if (cell != null)
                {
                    ProfileBarcodeSingle barcode = (ProfileBarcodeSingle)row.DataBoundItem;
                    bool boolValue = barcode.Active;
                    // The cell's Selected state carries the new value from the flipped Active flag
                    // into the bound entry.
                    cell.Selected = !boolValue;
                    barcode.Active = cell.Selected;
                    _currentCellDirty = true;
                    DgvBarcodeTypeListCurrentCellDirtyStateChanged(sender, e);
                }
            }
            _currentCellDirty = false;
        }

        /// <summary>
        /// Tests the demo barcode against what is in the boxes now, not the stored settings. An
        /// empty regex counts as a match, and a regex that fails to compile counts as no match.
        /// Match searches anywhere in the text, so an unanchored \d{3} matches "ab123c". A length
        /// box that is not a number fails its check. Example: "12345" with lengths 3 to 4 passes
        /// the minimum, fails the maximum, and shows a warning.
        /// </summary>
        private void btnTestBarcode_Click(object sender, EventArgs e)
        {
            bool hasValidMinLength = false;
            bool hasValidMaxLength = false;
            var regexMatch = false;

            var barcodeString = tbDemoBarcode.Text;


            if (!string.IsNullOrEmpty(barcodeString))
            {
                var regexString = tbRegEx.Text;
                if (!string.IsNullOrEmpty(regexString))
                {
                    try
                    {
                        var regex = new Regex(regexString);
                        var match = regex.Match(barcodeString);
                        regexMatch = match.Success;
                    }
                    catch (Exception ex)
                    {
                        regexMatch = false;
                        _log.Error(ex);
                    }

                }
                else
                {
                    regexMatch = true;
                }



                var minLength = 0;
                if (int.TryParse(tbBarcodeMinLength.Text, out minLength))
                {
                    hasValidMinLength = barcodeString.Length >= minLength;
                }

                var maxLength = 0;
                if (int.TryParse(tbBarcodeMaxLength.Text, out maxLength))
                {
                    hasValidMaxLength = barcodeString.Length <= maxLength;
                }

                var conditionsMet = regexMatch && hasValidMinLength && hasValidMaxLength;
                // Each check's message has three forms: passed, box empty, or failed. In the empty
                // form, minLength stays 0 and is formatted as 0.
                var minLengthMessage = hasValidMinLength ? "Prüfung auf Minimallänge '{0}' erfolgreich" :
                                         string.IsNullOrEmpty(tbBarcodeMinLength.Text) ?
                                           "Es wurde keine Minimallänge eingegeben {0}" :
                                               "Prüfung auf Minimallänge '{0}' nicht erfolgreich";


                var maxLengthMessage = hasValidMaxLength ? "Prüfung auf Maximallänge '{0}' erfolgreich" :
                                         string.IsNullOrEmpty(tbBarcodeMaxLength.Text) ?
                                           "Es wurde keine Maximallänge eingegeben {0}" :
                                               "Prüfung auf Maximallänge '{0}' nicht erfolgreich";


                var regExMessage = regexMatch ? "Regex Prüfung auf '{0}' erfolgreich." :
                    string.IsNullOrEmpty(regexString) ? "Es wurde kein regulärer Ausdruck eingegeben {0}" : "Regex Prüfung auf '{0}' nicht erfolgreich.";



                var conditionsMetMessage = conditionsMet ? "Prüfung von Testbarcode '{0}' war erfolgreich." :
                    "Prüfung von Testbarcode '{0}' war nicht erfolgreich.";

                // Puts the overall result first, then the regex, minimum and maximum checks as
                // numbered lines.
                var message = string.Format(conditionsMetMessage, barcodeString) + Environment.NewLine + Environment.NewLine + "1. " + string.Format(regExMessage, regexString) +
                                      Environment.NewLine + "2. " + string.Format(minLengthMessage, minLength) +
                                          Environment.NewLine + "3. " + string.Format(maxLengthMessage, maxLength)
                    ;
                var image = conditionsMet ? MessageBoxIcon.Information : MessageBoxIcon.Warning;

                MessageBox.Show(message, "Hinweis", MessageBoxButtons.OK, image);
            }
            else
            {
                MessageBox.Show("Bitte geben sie einen Testbarcode ein der geprüft werden soll.", "Achtung.",
                   MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

        }

        /// <summary>
        /// Asks for confirmation, resets the barcode counters through CounterManager, and reports
        /// whether the reset succeeded.
        /// </summary>
        private void btnDeleteBarcodeCounter_Click(object sender, EventArgs e)
        {
            var result = MessageBox.Show("Möchten Sie den Barcodezähler zurücksetzen?", "Frage",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (result == DialogResult.Yes)
            {
                var success = CounterManager.ResetBarcodeCounters();
                var message = success ? "Der Barodezähler wurde erfolgreich zurückgesetzt." :
                                "Der Barcodezähler konnte nicht zurückgesetzt werden.";

                var caption = success ? "Hinweis" : "Achtung";

                var image = success ? MessageBoxIcon.Information : MessageBoxIcon.Warning;
                MessageBox.Show(message, caption, MessageBoxButtons.OK, image);
            }
        }

        /// <summary>
        /// Same flow for the document counters: confirm, reset through CounterManager, report the
        /// result.
        /// </summary>
        private void btnDeleteDocumentCounter_Click(object sender, EventArgs e)
        {
            var result = MessageBox.Show("Möchten Sie den Dokumentzähler zurücksetzen", "Frage",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (result == DialogResult.Yes)
            {
                var success = CounterManager.ResetCounters();
                var message = success ? "Der Dokumentzähler wurde erfolgreich zurückgesetzt" :
                                "Der Dokumentzähler konnte nicht zurückgesetzt werden";

                var caption = success ? "Hinweis" : "Achtung";

                var image = success ? MessageBoxIcon.Information : MessageBoxIcon.Warning;
                MessageBox.Show(message, caption, MessageBoxButtons.OK, image);
            }
        }

        /// <summary>
        /// True as soon as any of the six combo boxes holds something other than blank or "Keine".
        /// The boxes are checked in order.
        /// </summary>
        private bool CheckIfAtLeastNamePartSelected()
        {
            if (!string.IsNullOrWhiteSpace(cbxPart1.Text) && cbxPart1.Text != "Keine")
                return true;
            if (!string.IsNullOrWhiteSpace(cbxPart2.Text) && cbxPart2.Text != "Keine")
                return true;
            if (!string.IsNullOrWhiteSpace(cbxPart3.Text) && cbxPart3.Text != "Keine")
                return true;
            if (!string.IsNullOrWhiteSpace(cbxPart4.Text) && cbxPart4.Text != "Keine")
                return true;
            if (!string.IsNullOrWhiteSpace(cbxPart5.Text) && cbxPart5.Text != "Keine")
                return true;
            if (!string.IsNullOrWhiteSpace(cbxPart6.Text) && cbxPart6.Text != "Keine")
                return true;

            return false;
        }

        /// <summary>
        /// Shared by all six name-part combo boxes. Text that does not parse as a PartType counts
        /// as Keine. Keine disables the following combo box, and any other choice enables it, so
        /// parts can only be filled in order. The ControlCollection string indexer returns null for
        /// a name it doesn't find, and those cases are skipped.
        /// </summary>
        private void CbxPart_SelectedIndexChanged(object sender, EventArgs e)
        {
            var cbx = (ComboBox)sender;
            var selectedText = cbx.Text;

            if (!Enum.TryParse(selectedText, out PartType selectedType))
            {
                selectedType = PartType.Keine;
            }

            // decide if next combobox enabled?
            if (selectedType == PartType.Keine)
            {
                var nextCbx = (ComboBox)gbFilenameLayout.Controls[cbx.Name.Next()];
                if (nextCbx != null)
                {
                    if (nextCbx.Enabled)
                    {
                        nextCbx.Enabled = false;
                    }
                }

            }
            else
            {
                var nextCbx = (ComboBox)gbFilenameLayout.Controls[cbx.Name.Next()];
                if (nextCbx != null)
                {
                    if (!nextCbx.Enabled)
                    {
                        nextCbx.Enabled = true;
                    }
                }
            }



            //(optional TextBox enabeld with value

            if (selectedType.NeedsConfig())
            {
                // Parts that need a value show and enable their text box. All others hide, disable
                // and clear it, and clearing fires TxtPart_TextChanged.
                var tbx = (TextBox)gbFilenameLayout.Controls[cbx.Name.ToTextBox()];
                if (tbx != null)
                {
                    tbx.Enabled = true;
                    tbx.Visible = true;
                }
            }
            else
            {
                var tbx = (TextBox)gbFilenameLayout.Controls[cbx.Name.ToTextBox()];
                if (tbx != null)
                {
                    tbx.Enabled = false;
                    tbx.Visible = false;
                    tbx.Text = "";
                }
            }


            // Until Init has finished, the profile's name configuration is left alone and the
            // preview is not rebuilt.
            if (_initialized)
            {
                SetNameConfiguration();
                SetExampleFileName();
            }

        }

        /// <summary>
        /// Rewrites NameParts in place from the six combo boxes. i walks the boxes and removed
        /// counts list entries deleted so far, so i - removed is the list index for box i. Example:
        /// with two stored parts and boxes Barcode, Datum, Freitext, Keine, steps 0 and 1 overwrite
        /// indexes 0 and 1, step 2 appends Freitext, and Keine is not appended.
        /// </summary>
        public void SetNameConfiguration()
        {

            var removed = 0;
            for (var i = 0; i < 6; i++)
            {
                var cbx = (ComboBox)gbFilenameLayout.Controls["cbxPart" + (i + 1)];
                var tbx = (TextBox)gbFilenameLayout.Controls[cbx.Name.ToTextBox()];

                var namePart = new NamePart();
                // Parses the selected item's text back into a PartType, so each box's selected
                // item must be a PartType name.
                namePart.Type = (PartType)Enum.Parse(typeof(PartType), cbx.SelectedItem.ToString());
                namePart.Value = tbx.Text;

                if (currentProfile.NameConfiguration.NameParts.Count - 1 < i - removed)
                {
                    if(cbx.SelectedItem.ToString() != "Keine") { 
                    currentProfile.NameConfiguration.NameParts.Add(namePart);
                    }
                }
                else
                {
                    // A disabled box or Keine removes the entry at this position. removed then
                    // shifts the index for every later box.
                    if (!cbx.Enabled || cbx.SelectedItem.ToString() == "Keine")
                    {
                        currentProfile.NameConfiguration.NameParts.RemoveAt(i - removed);
                        removed++;

                    }
                    else
                    {
                        currentProfile.NameConfiguration.NameParts[i - removed] = namePart;
                    }

                }
            }
        }

        /// <summary>
        /// Builds a preview name from NameParts using fixed sample values. The separator goes
        /// before every part except the first. With the parts Barcode, Zähler and separator "_" the
        /// preview is the sample barcode followed by "_123". The date part uses the current time,
        /// formatted as yyyyMMddHHmmss.
        /// </summary>
        public void SetExampleFileName()
        {
            var examplename = "";

            var exampleBarcode = "9780201379624";

            var separator = currentProfile.NameConfiguration.FileNameSeparator;

            var i = 0;
            foreach (var namePart in currentProfile.NameConfiguration.NameParts)
            {
                if (i != 0)
                {
                    examplename += separator;
                }

                if (namePart.Type == PartType.Barcode)
                {
                    examplename += exampleBarcode;
                }
                else if (namePart.Type == PartType.Zähler)
                {
                    examplename += "123";
                }
                else if (namePart.Type == PartType.BarcodeZähler)
                {
                    examplename += "123";
                }
                else if (namePart.Type == PartType.Datum)
                {
                    examplename += System.DateTime.Now.ToString("yyyyMMddHHmmss");
                }
                else if (namePart.Type == PartType.Freitext)
                {
                    examplename += namePart.Value;
                }
                else if (namePart.Type == PartType.ErsteXZeichenVomBarcode)
                {
                    var number = 0;
                    var left = "";
                    // ErsteXZeichenVomBarcode takes the first n characters of the 13-character sample, so "4"
                    // gives "9780". A non-number or an n outside 0 to 13 gives an empty part.
                    if (int.TryParse(namePart.Value, out number) && number >= 0 && number <= exampleBarcode.Length)
                    {
                        left = exampleBarcode.Substring(0, number);
                    }


                    examplename += left;
                }
                else if (namePart.Type == PartType.LetzteXZeichenVomBarcode)
                {
                    var number = 0;
                    var right = "";
                    if (int.TryParse(namePart.Value, out number) && number >= 0 && number <= exampleBarcode.Length)
                    {
                        // LetzteXZeichenVomBarcode takes the last n characters, so "3" gives "624".
                        var start = exampleBarcode.Length - number;
                        right = exampleBarcode.Substring(start, number);
                    }


                    examplename += right;
                }


                else if (namePart.Type == PartType.OrdnernameInput)
                {
                    // Uses the last backslash-separated segment of the import path, so
                    // "C:\scan\in" gives "in". An empty path gives an empty part.
                    var dirname = !string.IsNullOrWhiteSpace(currentProfile.ImportPath) ? currentProfile.ImportPath : "";
                    var split = dirname.Split(new string[] { "\\" }, StringSplitOptions.None);
                    var lastDir = split.LastOrDefault();
                    examplename += lastDir;
                }
                else if (namePart.Type == PartType.OrdnernameOutput)
                {
                    // The same as for the import path, applied to the export path.
                    var dirname = !string.IsNullOrWhiteSpace(currentProfile.ExportPath) ? currentProfile.ExportPath : "";
                    var split = dirname.Split(new string[] { "\\" }, StringSplitOptions.None);
                    var lastDir = split.LastOrDefault();
                    examplename += lastDir;
                }
                else if (namePart.Type == PartType.OriginalName)
                {
                    // A fixed sample stands in for the source file's name.
                    examplename += "Rechnung201901";
                }
                else if (namePart.Type == PartType.Keine)
                {
                    // Keine ends the preview, and the parts after it are not shown.
                    break;
                }

                i++;
            }

            tbFilenamePreview.Text = examplename; // do not show extension only in preview

        }

        /// <summary>
        /// Binds every combo box in the group whose name contains "P" to the PartType values. It
        /// then fills boxes 1 to 6 from NameParts, and the unused boxes get Keine and are disabled.
        /// Finally it enables the box after the last configured part. Example: two parts fill boxes
        /// 1 and 2, box 3 shows Keine but is enabled, and boxes 4 to 6 stay disabled.
        /// </summary>
        private void InitializeFilenameSettings()
        {
            foreach (Control c in gbFilenameLayout.Controls)
            {
                if (c is ComboBox && c.Name.Contains("P"))
                {
                    ((ComboBox)c).DataSource = Enum.GetValues(typeof(PartType));
                }
            }


            var nameconfig = currentProfile.NameConfiguration;
            tbFileNameSeperator.Text = currentProfile.NameConfiguration.FileNameSeparator;

            for (var i = 0; i < 6; i++)
            {
                if (i < nameconfig.NameParts.Count)
                {
                    var namepart = nameconfig.NameParts[i];

                    var cbx = (ComboBox)gbFilenameLayout.Controls["cbxPart" + (i + 1)];
                    // Works because the data source holds the enum values themselves, so the boxed
                    // PartType matches an item.
                    cbx.SelectedItem = namepart.Type;
                    cbx.Enabled = true;

                    // Only parts that need a value enable their text box and load it. Other text
                    // boxes keep their current state.
                    if (namepart.Type.NeedsConfig())
                    {
                        var tbx = (TextBox)gbFilenameLayout.Controls[cbx.Name.ToTextBox()];
                        tbx.Enabled = true;
                        tbx.Text = namepart.Value;
                    }
                }
                else
                {
                    var cbx = (ComboBox)gbFilenameLayout.Controls["cbxPart" + (i + 1)];
                    cbx.SelectedItem = PartType.Keine;
                    cbx.Enabled = false;

                    var tbx = (TextBox)gbFilenameLayout.Controls[cbx.Name.ToTextBox()];
                    tbx.Text = "";
                    tbx.Enabled = false;
                }
            }

            // With six parts every box is already in use, so no extra box is enabled.
            if (nameconfig.NameParts.Count != 6)
            {
                var next = (ComboBox)gbFilenameLayout.Controls["cbxPart" + (nameconfig.NameParts.Count + 1)];
                next.Enabled = true;
            }
        }

        /// <summary>
        /// Each part text edit rebuilds the name configuration and the preview, but only after
        /// Init.
        /// </summary>
        private void TxtPart_TextChanged(object sender, EventArgs e)
        {
            if (_initialized)
            {
                SetNameConfiguration();
                SetExampleFileName();
            }
        }

        /// <summary>
        /// Normalises the separator to one character. "/" becomes "\", and longer text is cut to
        /// its first character, so "-_" becomes "-". Setting Text re-enters this handler with the
        /// shortened value. A character from Path.GetInvalidPathChars shows a notice and stores an
        /// empty separator. An empty box also stores an empty separator. The preview is then
        /// rebuilt.
        /// </summary>
        private void TxbSeperator_TextChanged(object sender, EventArgs e)
        {
            var seperatorString = "";

            if (!string.IsNullOrEmpty(tbFileNameSeperator.Text))
            {
                if (tbFileNameSeperator.Text.Equals("/"))
                {
                    tbFileNameSeperator.Text = "\\";
                }

                if (tbFileNameSeperator.Text.Length > 1)
                {
                    tbFileNameSeperator.Text = tbFileNameSeperator.Text[0].ToString();
                }

                var separator = tbFileNameSeperator.Text[0];
                // A backslash is not among the invalid path characters, so a "\" separator,
                // including one converted from "/", is accepted here.
                var isValid = !Path.GetInvalidPathChars().Contains(separator);

                if (isValid)
                {
                    seperatorString = separator.ToString();

                }
                else
                {
                    MessageBoxAdapter.Show("Das eingegebene Trennzeichen {0} ist nicht gültig. ", "Hinweis", MessageBoxButtons.OK, MessageBoxIcon.Asterisk,
                            MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

                }

            }

            currentProfile.NameConfiguration.FileNameSeparator = seperatorString;
            SetExampleFileName();
        }

        private void CbxXmlExport_CheckedChanged(object sender, EventArgs e)
        {
            // Stored directly. The checkbox is disabled as laid out, so only code that enables it
            // lets this handler run from user input.
            currentProfile.ExportXml = CbxXmlExport.Checked;
        }

        //*****************Directories

        private void BtnOpenImportPath_Click(object sender, EventArgs e)
        {
            // Opens the import folder through the shell, but only when the profile reports the
            // path valid and the directory exists. A missing directory is shown in LblPathStatus.
            // An invalid path is only logged.
            if (currentProfile.ValidImportPath)
            {
                if (Directory.Exists(currentProfile.ImportPath))
                {
                    Process.Start(@currentProfile.ImportPath);
                }
                else
                {
                    LblPathStatus.Text = "Importpfad existiert nicht";
                    LblPathStatus.Visible = true;
                }
            }
            else
            {
                _log.Warn(currentProfile.ImportPath + " kein gültiger Pfad, kann nicht geöffnet werden");
            }
        }

        private void BtnOpenExportPath_Click(object sender, EventArgs e)
        {
            // The same flow as the import button, for the export path.
            if (currentProfile.ValidExportPath)
            {
                if (Directory.Exists(currentProfile.ExportPath))
                {
                    Process.Start(@currentProfile.ExportPath);
                }
                else
                {
                    LblPathStatus.Text = "Exportpfad existiert nicht";
                    LblPathStatus.Visible = true;
                }
            }
            else
            {
                _log.Warn(currentProfile.ExportPath + " kein gültiger Pfad, kann nicht geöffnet werden");
            }
        }

        private void BtnOpenBackupPath_Click(object sender, EventArgs e)
        {
            // The same flow as the import button, for the backup path.
            if (currentProfile.ValidBackupPath)
            {
                if (Directory.Exists(@currentProfile.BackupPath))
                {
                    Process.Start(@currentProfile.BackupPath);
                }
                else
                {
                    LblPathStatus.Text = "Backuppfad existiert nicht";
                    LblPathStatus.Visible = true;
                }
            }
            else
            {
                _log.Warn(currentProfile.BackupPath + " kein gültiger Pfad, kann nicht geöffnet werden");
            }
        }

        private void CurrentProfileOnImportPathChanged(object sender, EventArgs e)
        {
            //button is only set to enabled if status is ok
            BtnOpenImportPath.Enabled = currentProfile.ValidImportPath; 
        }

        private void CurrentProfileOnExportPathChanged(object sender, EventArgs e)
        {
            //button is only set to enabled if status is ok
            BtnOpenExportPath.Enabled = currentProfile.ValidExportPath;
        }

        private void CurrentProfileOnBackupPathChanged(object sender, EventArgs e)
        {
            //button is only set to enabled if status is ok
            BtnOpenBackupPath.Enabled = currentProfile.ValidBackupPath;
        }

        private void TxbImportPath_TextChanged(object sender, EventArgs e)
        {
            // Each path edit is stored at once and hides any earlier "does not exist" status,
            // which may no longer apply.
            currentProfile.ImportPath = tbImportPath.Text;
            LblPathStatus.Visible = false;
        }

        private void TxbExportPath_TextChanged(object sender, EventArgs e)
        {

            currentProfile.ExportPath = tbExportPath.Text;
            LblPathStatus.Visible = false;
        }

        private void TxbBackupPath_TextChanged(object sender, EventArgs e)
        {
            currentProfile.BackupPath = tbBackupPath.Text;
            LblPathStatus.Visible = false;
        }

        //*********Panel SplitPages
        private void cbDiscardBarcodePage_CheckedChanged(object sender, EventArgs e)
        {
            // The checkbox means "discard", so the profile stores the opposite as KeepBarcodePage.
            currentProfile.KeepBarcodePage = !cbDiscardBarcodePage.Checked;
        }

        private void CbxAppend_CheckedChanged(object sender, EventArgs e)
        {
            // The hint appears only when appending is switched on after Init, not when Init loads
            // a profile that already appends.
            currentProfile.AppendFiles = CbxAppend.Checked;
            if (currentProfile.AppendFiles && _initialized)
            {
                var message = "Wenn sie die getrennten Seiten wieder zusammenfügen wollen, muss der Exportdateiname " + Environment.NewLine + " mit der Auswahl 'Barcode' beginnen, da sonst keine korrekte Zuordnung des Dokumenbts erfolgen kann.";
                MessageBox.Show(message, "Hinweis");
            }
        }

        /// <summary>
        /// These radio buttons share a panel. Each mouse-up handler sets the other button to the
        /// opposite state, then stores whether the first-page button is checked.
        /// </summary>
        private void rbBarcodeOnFirstPage_MouseUp(object sender, MouseEventArgs e)
        {
            rbBarcodeOnLastPage.Checked = !rbBarcodeOnFirstPage.Checked;
            SetBarcodeOnFirstPage();
        }

        private void rbBarcodeOnLastPage_MouseUp(object sender, MouseEventArgs e)
        {
            rbBarcodeOnFirstPage.Checked = !rbBarcodeOnLastPage.Checked;

            SetBarcodeOnFirstPage();
        }

        /// <summary>
        /// FirstPageBarcode follows the first-page button alone. Both mouse-up handlers end here.
        /// </summary>
        private void SetBarcodeOnFirstPage()
        {
            currentProfile.FirstPageBarcode = rbBarcodeOnFirstPage.Checked;
        }



        /// <summary>
        /// Stores the split mode from the separator-sheet button. In separator mode the placement
        /// controls are disabled, and the barcode page is always discarded: KeepBarcodePage is
        /// forced false and the checkbox is checked and locked. In document-barcode mode the
        /// placement buttons are restored from the profile and the discard box is unlocked.
        /// </summary>
        private void SetUseSeperatorSheet()
        {
            currentProfile.SeparatorSheet = rbSplitTypeSeperatorSheet.Checked;

            lblBarcodePlacement.Enabled = rbBarcodeOnFirstPage.Enabled =
                rbBarcodeOnLastPage.Enabled = !currentProfile.SeparatorSheet;

            if (!currentProfile.SeparatorSheet)
            {
                rbBarcodeOnFirstPage.Checked = currentProfile.FirstPageBarcode;
                rbBarcodeOnLastPage.Checked = !currentProfile.FirstPageBarcode;
                cbDiscardBarcodePage.Enabled = true;
            }
            else
            {
                currentProfile.KeepBarcodePage = false;
                // Checking the box fires its own handler, which also sets KeepBarcodePage to
                // false.
                cbDiscardBarcodePage.Checked = true;
                cbDiscardBarcodePage.Enabled = false;
            }
        }

        private void rbSplitTypesPages_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Both click handlers work out the separator-sheet state from the document-barcode button,
        /// then apply the mode.
        /// </summary>
        private void rbSplitTypeBarcode_Click(object sender, EventArgs e)
        {
            rbSplitTypeSeperatorSheet.Checked = !rbSplitTypeBarcode.Checked;
            SetUseSeperatorSheet();
        }
        private void rbSplitTypeSeperatorSheet_Click(object sender, EventArgs e)
        {
            rbSplitTypeSeperatorSheet.Checked = !rbSplitTypeBarcode.Checked;
            SetUseSeperatorSheet();
        }

        //helpers

        private void SetPanelVisibility(string panelName)
        {
            // Shows the named panel and hides every other direct child panel whose name contains
            // "Data". The grey header panels and the top content panel stay visible. Layout is
            // suspended so the top-docked panels restack only once.
            this.SuspendLayout();

            foreach (var control in Controls)
            {
                if (control is Panel)
                {
                    var panel = control as Panel;
                    if (panel.Name.Equals(panelName))
                    {
                        panel.Visible = panel.Enabled = true;
                    }
                    else
                    {
                        if (panel.Name.Contains("Data"))
                        {
                            panel.Enabled = panel.Visible = false;
                        }
                    }
                }
            }
            this.ResumeLayout(true);
        }

        private void btnEditDirectories_Click(object sender, EventArgs e)
        {
            SetPanelVisibility(pnlDirectoryData.Name);
        }

        private void btnEditBarcodes_Click(object sender, EventArgs e)
        {
            SetPanelVisibility(pnlBarcodeData.Name);
        }

        private void btnEditFiles_Click(object sender, EventArgs e)
        {
            SetPanelVisibility(pnlFileData.Name);
        }

        private void btnEditPagesplitting_Click(object sender, EventArgs e)
        {
            SetPanelVisibility(pnlSplitPageData.Name);
        }

        private void btnEditEmptyPages_Click(object sender, EventArgs e)
        {
            SetPanelVisibility(pnlEmptyPagesData.Name);
        }

        /// <summary>
        /// Save hands currentProfile to the controller and confirms only when it returns true. A
        /// false result or an exception shows nothing, and the exception is only logged. Create-new
        /// reloads the stored profile through GetProfile, the same way as BtnLoad_Click.
        /// </summary>
        private void cmControl_Click(object sender, ContentManagementControl.MenuButtonClickedEventArgs e)
        {
            if (e == null) return;

            switch (e.clickedButton)
            {
                case ContentManagementControl.Action.save:
                    bool save = false;

                    try
                    {
                        save = settingsController.SaveProfile(currentProfile);
                    }
                    catch (Exception exception)
                    {
                        _log.Error(exception);
                    }

                    if (save)
                    {
                        MessageBox.Show("Profil erfolgreich gespeichert", "Hinweis", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    break;
                case ContentManagementControl.Action.createNew:

                    var profile = GetProfile();
                    if (profile != null) currentProfile = profile;
                    SetProfile(profile);
                    break;

            }
        }

        private void btnPrintSeparatorSheet_Click(object sender, EventArgs e)
        {
            // A relative name, so the file is looked up in the process's current working
            // directory.
            var filename = "VALREZA Standard Trennblatt.pdf";
            var message = @"Datei ""VALREZA Standard Trennblatt.pdf"" nicht gefunden." + Environment.NewLine + @"Diese Datei muss sich im SplitThis! Hauptverzeichnis befinden.";

            if (!File.Exists(filename))
            {
                MessageBox.Show(message, "Fehler: Datei nicht vorhanden", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            try
            {
                // The file is printed through the shell "print" verb in a hidden window, started
                // after the print dialog closes.
                using (var dialog = new PrintDialog())
                {
                    dialog.ShowDialog();
                    var info = new ProcessStartInfo()
                    {
                        Verb = "print",
                        CreateNoWindow = true,
                        FileName = filename,
                        WindowStyle = ProcessWindowStyle.Hidden
                    };

                    var p = new Process();
                    p.StartInfo = info;
                    p.Start();
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);

            }

        }

        /// <summary>
        /// Also fires when the button is unchecked. On check it shrinks the barcode panel to 50
        /// pixels, hides both barcode groups and shows the hint. It then snapshots the grid's list
        /// and copies the preset into the profile's entries. On uncheck it restores the panel
        /// height of 243 and the groups. rbSplitTypeBarcode_CheckedChanged restores the barcode
        /// values themselves.
        /// </summary>
        private void rbSplitTypeSeperatorSheet_CheckedChanged(object sender, EventArgs e)
        {
            if (rbSplitTypeSeperatorSheet.Checked)
            {
                currentProfile.SeparatorSheet = true;
                pnlBarcodeData.Height = 50;
                gpBarcodetypes.Visible = false;
                gpAdditional.Visible = false;
                LblInfoForSplitsheetMethodActiveText.Visible = true;
                // The snapshot is taken before the overwrite, so it holds the user's values. The
                // cast assumes the grid's data source is a List, as SetProfile assigns.
                lastBarocodeSettings = CloneBarcodeList((List<ProfileBarcodeSingle>)DgvBarcodeTypeList.DataSource);
                OverWriteBarcodelist(splitSheetActiveBarcodes, currentProfile.ProfileBarcodesAll.SplitThisBarcodes);
            }
            else
            {
                currentProfile.SeparatorSheet = false;
                pnlBarcodeData.Height = 243;
                gpBarcodetypes.Visible = true;
                gpAdditional.Visible = true;
                LblInfoForSplitsheetMethodActiveText.Visible = false;

            }


        }

        /// <summary>
        /// Builds the separator-sheet preset from a copy, so the profile's list stays untouched
        /// until the mode is switched. Ocr and Code128 become active with lengths 1 to 99 and fixed
        /// regex values. Every other type is made inactive.
        /// </summary>
        private void CreateSplitSheetBarcodeSettings(ProfileSettings profile)
        {
            splitSheetActiveBarcodes = CloneBarcodeList(profile.ProfileBarcodesAll.SplitThisBarcodes);

            foreach (var barcode in splitSheetActiveBarcodes)
            {
                switch (barcode.BarcodeType)
                {
                    case ValrezaBarcodeType.Ocr:
                        barcode.Active = true;
                        barcode.MaxLength = 99;
                        barcode.MinLength = 1;
                        barcode.RegEx = "OCR-1-180";
                        break;
                    case ValrezaBarcodeType.Code128:
                        barcode.Active = true;
                        barcode.MaxLength = 99;
                        barcode.MinLength = 1;
                        barcode.RegEx = "9783890112701";
                        break;
                    default:
                        barcode.Active = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Makes new entries copying BarcodeType, Active, DemoBarcode, MaxLength, MinLength and
        /// RegEx. Any other property takes its default, so later edits to the copies never reach
        /// the originals.
        /// </summary>
        private List<ProfileBarcodeSingle> CloneBarcodeList(List<ProfileBarcodeSingle> barcodeList)
        {
            var settings = barcodeList.Select(barcode => new ProfileBarcodeSingle()
            {
                BarcodeType = barcode.BarcodeType,
                Active = barcode.Active,
                DemoBarcode = barcode.DemoBarcode,
                MaxLength = barcode.MaxLength,
                MinLength = barcode.MinLength,
                RegEx = barcode.RegEx
            }).ToList();

            return settings;
        }

        /// <summary>
        /// Copies values into the existing target entries with the same BarcodeType, keeping the
        /// objects the grid is bound to. Source types with no match in the target are skipped.
        /// SingleOrDefault throws if the target holds two entries of one type.
        /// </summary>
        private void OverWriteBarcodelist(List<ProfileBarcodeSingle> source, List<ProfileBarcodeSingle> target)
        {
            foreach (var sourceBarcode in source)
            {
                var targetBarcode = target.SingleOrDefault(x => x.BarcodeType == sourceBarcode.BarcodeType);

                if (targetBarcode != null)
                {
                    targetBarcode.Active = sourceBarcode.Active;
                    targetBarcode.DemoBarcode = sourceBarcode.DemoBarcode;
                    targetBarcode.MaxLength = sourceBarcode.MaxLength;
                    targetBarcode.MinLength = sourceBarcode.MinLength;
                    targetBarcode.RegEx = sourceBarcode.RegEx;
                }
            }
        }

        private void rbSplitTypeBarcode_CheckedChanged(object sender, EventArgs e)
        {
            // Restores the pre-separator snapshot only when one exists and document-barcode mode
            // is now checked.
            if (lastBarocodeSettings.Count > 0 && rbSplitTypeBarcode.Checked)
            {
                OverWriteBarcodelist(lastBarocodeSettings, currentProfile.ProfileBarcodesAll.SplitThisBarcodes);
            }
        }

        private void UiProfileSettings_DragEnter(object sender, DragEventArgs e)
        {
            var console = Console.Out;
            console.WriteLine();
        }
    }
}
