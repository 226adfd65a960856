/*
 * Settings dialog logic that ties the designer's controls to profile data: page-splitting and XML
 * options, a six-slot file-name builder, installing and controlling the Windows service, printing
 * separator sheets, and a blank-page tolerance slider. Most control changes are handled by
 * cascading event handlers. Choosing a part in one name slot enables the next slot, and disabling
 * a slot clears every later slot. ValidateSettings then reapplies the append and separator-sheet
 * rules, and it only does so once the initializing flag is false. Each service button first
 * refreshes the shared controller field. Initialize must supply the profile before
 * InitializeFilenameSettings reads its name configuration.
 */
using System;
using System.ServiceProcess;
using valreza.BarcodeRecognizer.Service;
using System.IO;
using valreza.BarcodeRecognition;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using log4net;
using System.Collections.Generic;
using valreza.SplitThis.Ui;

namespace valreza.BarcodeRecognizer
{
    public partial class frmBarcodeSettings : frmSettings
    {

        #region Members

        private static readonly ILog _log = LogManager.GetLogger(typeof(frmBarcodeSettings));
        /// <summary>
        /// Handle to the installed recognizer service, or null when none is found; every service
        /// button refreshes it through GetServiceController before using it.
        /// </summary>
        private ServiceController controller;
        /// <summary>
        /// Tracks whether the service is known to be installed; the start button uses it to choose
        /// between installing and starting.
        /// </summary>
        private bool installed;
        /// <summary>
        /// Created once in the constructor and reused for every standard separator sheet print; its
        /// PrintPage handler draws the page.
        /// </summary>
        private PrintDocument printDocument;
        private SeperatorSheetPrinter seperatorSheetPrinter;


        /// <summary>
        /// Profile passed to Initialize; InitializeFilenameSettings reads its NameConfiguration, so
        /// Initialize has to run before that method.
        /// </summary>
        private valreza.BarcodeRecognition.NewProfile.SplitThisProfileSettings splitThisProfileSettings;
        private System.ComponentModel.ComponentResourceManager resources;

        /// <summary>
        /// Profile folder under the machine-wide application data directory, with a trailing
        /// backslash so file names can be appended directly.
        /// </summary>
        private string profilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Valreza\Profiles\";
        /// <summary>
        /// While true, ValidateSettings skips every rule check, so values written into controls
        /// during setup cannot trigger the warning dialogs or forced corrections.
        /// </summary>
        private bool initializing = true;

        #endregion

        #region Initialization

        public frmBarcodeSettings()
        {
            // Controls must exist before the lines below touch the tab pages, the progress bar and
            // the print document.
            InitializeComponent();
            // Removes the restrictions tab from view; its text boxes still exist, so GetMinLength
            // and GetMaxLength read their designer defaults of 4 and 99 unless code changes them.
            tbctrlSettings.TabPages.Remove(tbpBarcodeRestrictions);
            Load += new EventHandler(frmBarcodeSettings_Load);
            FormClosing += new FormClosingEventHandler(frmBarcodeSettings_FormClosing);
            // Looks up the service once at construction so the dialog opens with the right
            // installed flag and progress-bar style.
            GetServiceController();
            if (controller != null)
            {
                installed = true;
                if (controller.Status == ServiceControllerStatus.Running)
                {
                    // A running service is shown as a moving marquee bar; the start and stop
                    // handlers switch between this and a reset Blocks bar.
                    prgbStatusService.Style = ProgressBarStyle.Marquee;
                }
            }

            printDocument = new PrintDocument();
            printDocument.PrintPage += new PrintPageEventHandler(printDocument_PrintPage);

            // Created once here and reused by btnCreateSeperatorSheet_Click for custom separator
            // sheets.
            seperatorSheetPrinter = new SeperatorSheetPrinter();
        }




        void frmBarcodeSettings_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // A successful install clears the password box, so a password still present here
                // means the entered credentials were never used to install the service.
                if (!string.IsNullOrWhiteSpace(servicePasswordTextBox.Text))
                {
                    DialogResult result = MessageBox.Show("Der Dienst wurde noch nicht installiert. Möchten Sie trotzdem die Einstellungen verlassen?", "?", MessageBoxButtons.YesNo);
                    if (result == DialogResult.No)
                    {
                        // Cancelling the event keeps the dialog open, and the return skips closing
                        // the scheduler control.
                        e.Cancel = true;
                        return;
                    }
                }
                // Runs only when the dialog really closes, after the user confirms or when no
                // unused password is left.
                barcodeSchedulerControl.Close();

            }
            catch (Exception ex)
            {
                // Any failure while closing goes to the base class handler instead of leaving the
                // event unhandled.
                HandleException(ex);
            }
        }

        void frmBarcodeSettings_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Initialization with Profile
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="profiles"></param>
        public void Initialize(valreza.BarcodeRecognition.NewProfile.SplitThisProfileSettings profile, string[] profiles)
        {
            this.splitThisProfileSettings = profile;
            // Service credentials can be preset in the application config; the password is only
            // filled in when a user name is configured.
            string serviceUser = System.Configuration.ConfigurationManager.AppSettings["ServiceUser"];

            if (!string.IsNullOrEmpty(serviceUser))
            {
                serviceUserTextBox.Text = serviceUser;
                string password = System.Configuration.ConfigurationManager.AppSettings["ServicePassword"];

                // Putting text in the password box also turns on the unsaved-install warning in
                // frmBarcodeSettings_FormClosing.
                servicePasswordTextBox.Text = password;
            }
        }

        public void UpdateProfile()
        {
        }

        #endregion


        #region Settings

        private valreza.BarcodeRecognition.Profiles.SplitConfiguration GetSplitConfiguration()
        {
            // Builds a new split configuration from the current radio buttons and the append
            // checkbox; it is not read back from the stored profile.
            var config = new valreza.BarcodeRecognition.Profiles.SplitConfiguration();
            config.BarcodeFirstPage = rbtnBarcodeOnFirstPage.Checked;
            config.KeepBarcodePage = rbtnBarcodePageKeep.Checked;
            config.AppendFiles = chkAppendFileToBarcode.Checked;
            return config;
        }

        #endregion

        #region Page splitting / Xml generation settings

        /// <summary>
        /// If this checkbox is deactivated, the whole groupbox is disabled
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkbxEnableSplitting_CheckedChanged(object sender, EventArgs e)
        {
            // Splitting and XML output may not both be off; in that case this handler re-checks
            // splitting.
            if (!chkbxBarcodeToXML.Checked && !chkbxEnableSplitting.Checked)
            {
                MessageBox.Show("Sie müssen entweder die Barcodetrennung oder die Xml-Verarbeitung aktivieren.");
                // Setting Checked runs this handler again; splitting is now checked, so the else
                // branch enables both group boxes.
                chkbxEnableSplitting.Checked = true;
            }
            else
            {
                // The page-position and page-action groups only make sense while splitting is on,
                // so they follow this checkbox.
                grpbxBarcodeOnPage.Enabled = chkbxEnableSplitting.Checked;
                grpbxBarcodePageActions.Enabled = chkbxEnableSplitting.Checked;
            }
        }

        /// <summary>
        /// Either the splitting or the xml generation has to stay activated
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkbxBarcodeToXML_CheckedChanged(object sender, EventArgs e)
        {
            // Mirrors the splitting guard: turning XML off while splitting is also off turns XML
            // back on.
            if (!chkbxBarcodeToXML.Checked && !chkbxEnableSplitting.Checked)
            {
                MessageBox.Show("Sie müssen entweder die Barcodetrennung oder die Xml-Verarbeitung aktivieren.");
                chkbxBarcodeToXML.Checked = true;
            }
        }

        private void chkbxBarcodeToFilename_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// If this checkbox is checked, barcodes are no longer used to split pages to documents.
        /// Instead, the user can print a standard seperator sheet which is used to split documents.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkbxSeperatorSheet_CheckedChanged(object sender, EventArgs e)
        {
            // A standard separator sheet replaces the barcode-driven options, so printing is
            // allowed while it is checked and the barcode controls are locked.
            btnPrintSeperatorSheet.Enabled = chkbxSeperatorSheet.Checked;
            chkbxBarcodeToXML.Enabled = !chkbxSeperatorSheet.Checked;
            grpbxSeperatingSettings.Enabled = !chkbxSeperatorSheet.Checked;
            rbtnBarcodeOnFirstPage.Enabled = !chkbxSeperatorSheet.Checked;
            rbtnBarcodePageDrop.Enabled = !chkbxSeperatorSheet.Checked;
            rbtnBarcodeOnLastPage.Enabled = !chkbxSeperatorSheet.Checked;
            rbtnBarcodePageKeep.Enabled = !chkbxSeperatorSheet.Checked;
            if (chkbxSeperatorSheet.Checked)
            {
                // With separator sheets the sheet is always the first page and is dropped, so
                // these two radio buttons are forced to those values.
                rbtnBarcodeOnFirstPage.Checked = true;
                rbtnBarcodePageDrop.Checked = true;
            }
            else
            {
                // Splitting is turned on before XML is turned off so that both are never off at
                // once, which would trip the guard in the splitting and XML handlers.
                chkbxEnableSplitting.Checked = true;
                chkbxBarcodeToXML.Checked = false;
            }
        }

        /// <summary>
        /// This converts the modes used by the CaptureStarter to the settings used here
        /// </summary>
        /// <param name="mode"></param>
        public void SetSplitMode(int mode)
        {
            // Mode -1 means no splitting and XML output only; any other mode turns splitting on
            // and encodes both radio choices.
            if (mode != -1)
            {
                chkbxEnableSplitting.Checked = true;
                // Modes below 2 keep the barcode page and modes 2 and up drop it; for example,
                // mode 3 drops it.
                rbtnBarcodePageKeep.Checked = mode < 2;
                rbtnBarcodePageDrop.Checked = !rbtnBarcodePageKeep.Checked;
                // Even modes mean barcode on the first page and odd modes mean the last page, so
                // mode 0 is keep/first, 1 is keep/last, 2 is drop/first and 3 is drop/last.
                rbtnBarcodeOnFirstPage.Checked = mode % 2 == 0;
                rbtnBarcodeOnLastPage.Checked = !rbtnBarcodeOnFirstPage.Checked;
            }
            else
            {
                chkbxEnableSplitting.Checked = false;
                chkbxBarcodeToXML.Checked = true;
            }
        }
        #endregion



        #region Other Settings

        #region Length restrictions

        /// <summary>
        /// Reads the minimum barcode length
        /// </summary>
        /// <returns></returns>
        public int GetMinLength()
        {
            // An empty box falls back to 4, the same value the designer puts in the field.
            if (txtMinLength.Text != "")
            {
                try
                {
                    // Text that is not an integer, or is out of Int32 range, lands in the catch
                    // block, which reports it and returns -1 as the error value.
                    return Convert.ToInt32(txtMinLength.Text);
                }
                catch
                {
                    MessageBox.Show("An error occured while reading the minimum length.\nPlease check your configurations");
                    return -1;
                }
            }
            else
                return 4;
        }
        public int GetMaxLength()
        {
            // An empty box falls back to 99, matching the designer default; unreadable text gives
            // -1 after a message, as in GetMinLength.
            if (txtMaxLength.Text != "")
            {
                try
                {
                    return Convert.ToInt32(txtMaxLength.Text);
                }
                catch
                {
                    MessageBox.Show("An error occured while reading the maximum length.\nPlease check your configurations");
                    return -1;
                }
            }
            else
                return 99;
        }

        #endregion
        #endregion

        #region Service

        /// <summary>
        /// Gets the service controller if installed
        /// </summary>
        private void GetServiceController()
        {
            List<ServiceController> services = new List<ServiceController>();
            // Scans every installed service and matches either the service name constant or the
            // display name, so a service registered under either name is found.
            foreach (ServiceController serviceController in ServiceController.GetServices())
            {
                if (serviceController.ServiceName == BarcodeRecognizerService.ConstantServiceName
                    || serviceController.DisplayName == "valreza.BarcodeRecognizer")
                {
                    services.Add(serviceController);
                }
            }

            //more than one controller with the same service name, should not happen, anyway don't care!
            if (services.Count > 0)
            {
                // If several services match, the first one in enumeration order is used.
                controller = services[0];
            }
            else
            {
                controller = null;
            }
        }

        /// <summary>
        /// Button clicked, starts service!
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnStartService_Click(object sender, EventArgs e)
        {
            // Refreshes the controller so that an install or uninstall since the last click is
            // taken into account.
            GetServiceController();

            if (controller == null)
            {
                installed = false;
            }

            // Reduces to: the service is missing, or it exists but is not running; a running
            // service only gets the already-running message.
            if ((controller != null && controller.Status != ServiceControllerStatus.Running) || controller == null) //wenn der Controller da ist und noch nicht läuft
            {
                // Nothing happens unless ServiceSettings.Ready() succeeds; when it fails, no
                // message is shown from here.
                if (ServiceSettings.Ready())
                {
                    // The service is started without command-line arguments.
                    string[] arg = null;

                    // When the service is not installed, this click only installs it; Start is
                    // called on the else path, so a later click is needed once installed is true.
                    if (!installed) //wenn der Dienst noch nicht installiert ist
                    {
                        try
                        {
                            string execPath = Path.Combine(Application.StartupPath, "SplitThis!.Service.exe"); //Exe path of Service
                            // Installs the service executable that sits next to this application,
                            // under the credentials typed on this tab.
                            if (!BarcodeRecognizerService.Install(execPath, serviceUserTextBox.Text, servicePasswordTextBox.Text))
                            {
                                MessageBox.Show("Der Dienst konnte nicht gestartet werden.");
                                return;
                            }
                            // Clearing the password after a successful install is also what stops
                            // the unsaved-install warning in frmBarcodeSettings_FormClosing.
                            servicePasswordTextBox.Text = string.Empty;

                            prgbStatusService.Style = ProgressBarStyle.Marquee;
                            installed = true;
                        }
                        catch
                        {
                            MessageBox.Show("Der Dienst konnte nicht installiert werden. Möglicherweise verfügen Sie nicht über die nötigen Berechtigungen." + SplitThisStatics.VistaErrorString, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            installed = false;
                        }
                    }
                    else //Dienst starten
                    {
                        // On failure the bar is reset to an empty Blocks bar; on success it shows
                        // the marquee used for a running service.
                        if (!BarcodeRecognizerService.Start(controller, arg)) //Service starten, Argumente der Service Exe übergeben
                        {
                            prgbStatusService.Style = ProgressBarStyle.Blocks;
                            prgbStatusService.Value = 0;
                            MessageBox.Show("Der Dienst konnte nicht gestartet werden.");
                        }
                        else
                        {
                            prgbStatusService.Style = ProgressBarStyle.Marquee;
                        }
                    } //end else
                } //end if ready
            }
            else
            {
                MessageBox.Show("Der Dienst läuft bereits.");
            }
        }

        /// <summary>
        /// Button clicked, deletes service!
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDeinstallService_Click(object sender, EventArgs e)
        {
            // The current controller decides the outcome: uninstall if it exists, otherwise report
            // that nothing is installed.
            GetServiceController();

            if (controller != null) //If the controller is there, like on the first calling of a new installed service
            {
                if (BarcodeRecognizerService.Uninstall(controller))
                {
                    // After a successful uninstall, the next start click goes down the install
                    // path.
                    installed = false;
                    prgbStatusService.Style = ProgressBarStyle.Blocks;
                    prgbStatusService.Value = 0;
                    MessageBox.Show("Der Dienst wurde erfolgreich deinstalliert");
                }
                else
                {
                    MessageBox.Show("Beim Deinstallieren des Dienstes ist ein Fehler aufgetreten. Der Dienst wurde nicht deinstalliert");
                }
            }
            else
            {
                MessageBox.Show("Der Dienst ist nicht installiert.");
            }
        }

        /// <summary>
        /// Button clicked, stops the service!
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnStopService_Click(object sender, EventArgs e)
        {
            // Stop is only tried when the service exists and is running; the other states each get
            // their own message.
            GetServiceController();
            if (controller != null)
            {
                if (controller.Status == ServiceControllerStatus.Running)
                {
                    BarcodeRecognizerService.Stop(controller);
                    // The bar is reset after the stop call no matter what that call returns.
                    prgbStatusService.Style = ProgressBarStyle.Blocks;
                    prgbStatusService.Value = 0;
                }
                else
                {
                    MessageBox.Show("Der Dienst ist nicht gestartet.");
                }
            }
            else
            {
                MessageBox.Show("Der Dienst ist nicht installiert.");
            }
        }


        #endregion

        #region Filename Settings

        private void InitializeFilenameSettings()
        {
            // Only the six part combos contain a capital P in their names, so the separator combo
            // keeps its fixed item list and each part combo is bound to every PartType value.
            foreach (Control c in grpbxFilenameLayout.Controls)
            {
                if (c is ComboBox && c.Name.Contains("P"))
                {
                    ((ComboBox)c).DataSource = Enum.GetValues(typeof(PartType));
                }
            }

            valreza.BarcodeRecognition.Profiles.NameConfiguration nameConfiguration = this.splitThisProfileSettings.NameConfiguration;
            // Goes through all six slots. Slots covered by a stored part take its type, are
            // enabled, and get their value box filled when the type needs one. The remaining slots
            // are reset to Keine and disabled.
            for (int i = 0; i < 6; i++)
            {
                if (i < nameConfiguration.NameParts.Count)
                {
                    valreza.BarcodeRecognition.Profiles.NamePart namePart = nameConfiguration.NameParts[i];
                    ComboBox cbxTemp = (ComboBox)grpbxFilenameLayout.Controls["cbxPart" + (i + 1)];
                    cbxTemp.SelectedItem = namePart.Type;
                    cbxTemp.Enabled = true;

                    // Only part types that report NeedsConfig get an enabled value box; for other
                    // types the box keeps whatever state it had.
                    if (namePart.Type.NeedsConfig())
                    {
                        TextBox txtTemp = (TextBox)grpbxFilenameLayout.Controls[cbxTemp.Name.ToTextBox()];
                        txtTemp.Enabled = true;
                        txtTemp.Text = namePart.Value;
                    }
                }
                else
                {
                    ComboBox cbxTemp = (ComboBox)grpbxFilenameLayout.Controls["cbxPart" + (i + 1)];
                    cbxTemp.SelectedItem = PartType.Keine;
                    cbxTemp.Enabled = false;
                    TextBox txtTemp = (TextBox)grpbxFilenameLayout.Controls[cbxTemp.Name.ToTextBox()];
                    txtTemp.Text = "";
                    txtTemp.Enabled = false;
                }
            }

            // Enables the first free slot so the user can add one more part; with two stored
            // parts, slots 1 to 3 are enabled and slots 4 to 6 stay disabled.
            if (nameConfiguration.NameParts.Count != 6)
            {
                ((ComboBox)grpbxFilenameLayout.Controls["cbxPart" + (nameConfiguration.NameParts.Count + 1)]).Enabled = true;
            }
        }

        #endregion

        protected override void LoadForm()
        {
        }

        #region Seperator Sheet

        /// <summary>
        /// Prints the seperator sheet using the printdialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrintSeperatorSheet_Click(object sender, EventArgs e)
        {
            // The dialog is bound to the shared print document, so the printer chosen here is the
            // one that Print uses.
            PrintDialog printDialog = new PrintDialog();
            printDialog.UseEXDialog = true;
            printDialog.Document = printDocument;
            if (printDialog.ShowDialog() == DialogResult.OK)
            {
                // Printing only happens when the user confirms the dialog; cancelling leaves the
                // document untouched.
                printDocument.DocumentName = "VALREZA Standard Trennblatt";
                printDocument.Print();
            }
        }

        /// <summary>
        /// Prints the standard seperator sheet image on the page.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void printDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            // Draws the separator-sheet image at the page origin. HasMorePages is left at false,
            // so each print job has a single page.
            e.Graphics.DrawImage(valreza.BarcodeRecognizer.Properties.Resources.FourDirections, Point.Empty);
        }



        #region RBTN Checked Changed

        private void rbtnBarcodeOnFirstPage_CheckedChanged(object sender, EventArgs e)
        {
            // Each radio handler sets its partner to the opposite state. The partner's handler
            // then writes back the value this one already has, so the pair settles without
            // looping.
            rbtnBarcodeOnLastPage.Checked = !rbtnBarcodeOnFirstPage.Checked;
        }

        private void rbtnBarcodeOnLastPage_CheckedChanged(object sender, EventArgs e)
        {
            rbtnBarcodeOnFirstPage.Checked = !rbtnBarcodeOnLastPage.Checked;
        }

        private void rbtnBarcodePageKeep_CheckedChanged(object sender, EventArgs e)
        {
            // Same pairing as the page-position radios, applied to the keep and drop choices for
            // the barcode page.
            rbtnBarcodePageDrop.Checked = !rbtnBarcodePageKeep.Checked;
        }

        private void rbtnBarcodePageDrop_CheckedChanged(object sender, EventArgs e)
        {
            rbtnBarcodePageKeep.Checked = !rbtnBarcodePageDrop.Checked;
        }



        #endregion

        #endregion

        #region Filename Part Settings

        /// <summary>
        /// Resets and locks the controls when one control is disabled as its previous dependency was deactivated
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbxPart_EnabledChanged(object sender, EventArgs e)
        {
            // Disabling a slot resets it to Keine and disables the next enabled slot found
            // under Name.Next(). That slot's own EnabledChanged repeats this, so one disable
            // clears every later slot.
            if (!((ComboBox)sender).Enabled)
            {
                ((ComboBox)sender).Enabled = false;
                ((ComboBox)sender).SelectedItem = PartType.Keine;
                // A control name that is not found in the group gives null, which happens for the
                // last slot; the null check ends the cascade there.
                var cbxNext = (ComboBox)(grpbxFilenameLayout.Controls[((ComboBox)sender).Name.Next()]);
                if (cbxNext != null)
                {
                    if (cbxNext.Enabled)
                    {
                        cbxNext.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// If the combobox selection changes the following ones are enabled / disabled
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbxPart_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rules are checked before the slot states change; the forced values they write fire
            // this handler again for the combos they change.
            ValidateSettings();

            ComboBox cbx = (ComboBox)sender;

            // The text is parsed rather than SelectedItem; empty or unknown text counts as
            // Keine.
            string pType = cbx.Text;

            PartType partType;
            // If the text does not parse as a PartType name, the slot is treated as empty.
            if (!Enum.TryParse(pType, out partType))
            {
                partType = PartType.Keine;
            }

            if (partType == PartType.Keine)
            {
                // Keine ends the name here, so the next slot is disabled, which cascades
                // through cbxPart_EnabledChanged.
                ComboBox cbxNext = (ComboBox)(grpbxFilenameLayout.Controls[cbx.Name.Next()]);
                if (cbxNext != null)
                {
                    if (cbxNext.Enabled)
                    {
                        cbxNext.Enabled = false;
                    }
                }
            }
            else
            {
                // Enabling the next slot does not cascade, because cbxPart_EnabledChanged only
                // acts when a slot becomes disabled.
                ComboBox cbxNext = (ComboBox)(grpbxFilenameLayout.Controls[cbx.Name.Next()]);
                if (cbxNext != null)
                {
                    if (!cbxNext.Enabled)
                    {
                        cbxNext.Enabled = true;
                    }
                }
            }

            // The value box is enabled for part types that need a value; otherwise it is disabled
            // and its text cleared, so stale values are not saved.
            if (partType.NeedsConfig())
            {
                TextBox txtTemp = (TextBox)(grpbxFilenameLayout.Controls[cbx.Name.ToTextBox()]);
                if (txtTemp != null)
                {
                    txtTemp.Enabled = true;
                }
            }
            else
            {
                TextBox txtTemp = (TextBox)(grpbxFilenameLayout.Controls[cbx.Name.ToTextBox()]);
                if (txtTemp != null)
                {
                    txtTemp.Enabled = false;
                    txtTemp.Text = "";
                }
            }
        }

        #endregion

        #region Update Filename

        public valreza.BarcodeRecognition.Profiles.NameConfiguration GetNameConfiguration()
        {
            valreza.BarcodeRecognition.Profiles.NameConfiguration config = new valreza.BarcodeRecognition.Profiles.NameConfiguration();

            // With no separator chosen, the name parts are joined with an empty string.
            if (cbxFieldSeperator.SelectedItem == null)
            {
                config.FileNameSeparator = string.Empty;
            }
            else
            {
                config.FileNameSeparator = cbxFieldSeperator.SelectedItem.ToString();
            }
            // Slots are read in order, and disabled or Keine slots are skipped, so the stored list
            // has no gaps: slots 1 and 3 set with slot 2 on Keine gives a two-part list.
            for (int i = 0; i < 6; i++)
            {
                ComboBox cbxTemp = (ComboBox)(grpbxFilenameLayout.Controls["cbxPart" + (i + 1)]);
                TextBox txtTemp = (TextBox)(grpbxFilenameLayout.Controls[cbxTemp.Name.ToTextBox()]);
                if (cbxTemp.Enabled && (PartType)cbxTemp.SelectedItem != PartType.Keine)
                {
                    {
                        valreza.BarcodeRecognition.Profiles.NamePart partConfig = new valreza.BarcodeRecognition.Profiles.NamePart();
                        // The type is parsed back from the item's text rather than cast, giving
                        // the same enum value.
                        partConfig.Type = (PartType)Enum.Parse(typeof(PartType), cbxTemp.SelectedItem.ToString());
                        partConfig.Value = txtTemp.Text;

                        // Logs each saved part as type=value.
                        _log.InfoFormat("{0}={1}", partConfig.Type, partConfig.Value);
                        config.NameParts.Add(partConfig);
                    }
                }
            }

            return config;
        }

        /// <summary>
        /// This method handles all the checking of the user input in the filename construction,
        /// the selection changed events of the comboboxes and all textchanged events of all the textfields
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtPart_TextChanged(object sender, EventArgs e)
        {
            var txt = (TextBox)sender;
            // Free text is only checked while a separator is chosen; with none, any error already
            // shown on the box stays.
            if (cbxFieldSeperator.Text != String.Empty)
            {
                // Only letters, digits, plus, minus, underscore and parentheses are allowed; a
                // match here means some other character is present.
                var charChecker = new Regex(@"[^a-zA-Z0-9+\-_()]");
                var matchCharChecker = charChecker.Match(txt.Text);

                if (matchCharChecker.Success)
                {
                    errIllegalCharInFreeText.SetError(txt, "Der Freitext enthält illegale Zeichen!");
                }
                else if (txt.Text.Contains(cbxFieldSeperator.Text))
                {
                    errIllegalCharInFreeText.SetError(txt, "Der Freitext enthält das eingestellte Trennzeichen!");
                }
                else
                {
                    // Passing null clears the error icon on this box.
                    errIllegalCharInFreeText.SetError(txt, null);
                }
            }
        }
        #endregion

        /// <summary>
        /// Allows the user to use dynamic filenames instead of the orginal ones
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkbxDynamicFileName_CheckedChanged(object sender, EventArgs e)
        {
            // Dynamic naming swaps which controls are usable: the layout group becomes active and
            // the two fixed-name checkboxes are locked.
            grpbxFilenameLayout.Enabled = chkbxDynamicFileName.Checked;
            chkbxBarcodeInOutput.Enabled = !chkbxDynamicFileName.Checked;
            chkbxFileNameInOutput.Enabled = !chkbxDynamicFileName.Checked;
            // Disabling slot 1 runs cbxPart_EnabledChanged, which resets it to Keine and disables
            // every later slot; enabling it lets the user build the name again from the start.
            cbxPart1.Enabled = chkbxDynamicFileName.Checked;
            ValidateSettings();
        }

        private void chkbxBarcodeInOutput_CheckedChanged(object sender, EventArgs e)
        {
            if (chkbxBarcodeInOutput.Checked)
            {
                // With the original name shown, the sample barcode segment goes after the first
                // underscore; 'Scan01_1.tif' becomes 'Scan01_99000000057845_1.tif'.
                if (chkbxFileNameInOutput.Checked)
                {
                    txtPreview.Text = txtPreview.Text.Substring(0, txtPreview.Text.IndexOf('_') + 1)
                                    + "99000000057845_" + txtPreview.Text.Substring(txtPreview.Text.IndexOf('_') + 1);
                }
                else
                {
                    // Without the original-name prefix, the barcode segment is simply put in front
                    // of the preview.
                    txtPreview.Text = "99000000057845_" + txtPreview.Text;
                }
            }
            else
            {
                // Cuts the sample barcode segment, including its trailing underscore, out of the
                // preview and joins the text on both sides.
                txtPreview.Text = txtPreview.Text.Substring(0, txtPreview.Text.IndexOf("99000000057845_"))
                                + txtPreview.Text.Substring(txtPreview.Text.IndexOf("99000000057845_") + "99000000057845_".Length);
            }
        }

        private void chkbxFileNameInOutput_CheckedChanged(object sender, EventArgs e)
        {
            if (chkbxFileNameInOutput.Checked)
            {
                // Puts the fixed 'Scan01_' prefix back in front of the current preview.
                txtPreview.Text = "Scan01_" + txtPreview.Text;
            }
            else
            {
                // Drops the first seven characters, the length of 'Scan01_', so 'Scan01_1.tif'
                // becomes '1.tif'.
                txtPreview.Text = txtPreview.Text.Substring("Scan01_".Length);
            }
        }

        /// <summary>
        /// Deletes the current realtive counter positions indicating the minimum and maximum positions to make and xml file out of
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDeleteCounters_Click(object sender, EventArgs e)
        {
            // The second button, No, is the default, so pressing Enter does not reset the
            // counters.
            if (MessageBox.Show("Sind Sie sicher, dass Sie die Zähler löschen möchten?", "Löschen", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                CounterManager.ResetCounters();
            }
        }

        private void btnDeleteBarcodeCounter_Click(object sender, EventArgs e)
        {
            // Same confirmation as above, but only the barcode counters are reset.
            if (MessageBox.Show("Sind Sie sicher, dass Sie die Barcode Zähler löschen möchten?", "Löschen", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                CounterManager.ResetBarcodeCounters();
            }
        }

        private void ValidateSeperationPageSettings()
        {
            // Applies only when standard separator sheets are used together with dynamic file
            // names.
            if (chkbxSeperatorSheet.Checked)
            {
                ComboBox combobox = null;
                //check if dynamic filename with Barcode or Terrenzeichhen
                if (chkbxDynamicFileName.Checked)
                {
                    // With separator sheets and dynamic names, at least one slot must be Barcode
                    // (PartType has no separator part).
                    bool set = false;
                    // All six slots are checked for a Barcode part, including disabled slots,
                    // which hold Keine after a cascade.
                    for (int i = 1; i <= 6; i++)
                    {
                        combobox = (ComboBox)grpbxFilenameLayout.Controls["cbxPart" + i];
                        if ((PartType)combobox.SelectedItem != PartType.Keine)
                        {
                            if ((PartType)combobox.SelectedItem == PartType.Barcode)
                            {
                                set = true;
                            }
                        }
                    }
                    if (!set)
                    {
                        // The user is warned first; the code below then forces Barcode into the
                        // first slot that is not taken by OriginalName.
                        MessageBox.Show("Achtung! Wenn sie die Option '" + chkbxDynamicFileName.Text + "' unter '" + tbpFilename.Text + "' aktiviert haben, muss '" + PartType.Barcode.ToString() + "' aktiviert sein." + Environment.NewLine + "Die erste Einstellung unter 'Aufbau des Dateinamens' wird auf '" + PartType.Barcode.ToString() + "' geändert. Bitte überprüfen Sie die Datei-Benennungs Einstellungen.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        combobox = (ComboBox)grpbxFilenameLayout.Controls["cbxPart" + 1];
                        // Slot 1 becomes Barcode unless it holds OriginalName, which the append rule
                        // requires there; in that case slot 2 takes Barcode.
                        if (!((PartType)combobox.SelectedItem == PartType.OriginalName))
                            combobox.SelectedItem = PartType.Barcode;
                        else
                        {
                            combobox = (ComboBox)grpbxFilenameLayout.Controls["cbxPart" + 2];
                            combobox.SelectedItem = PartType.Barcode;
                        }
                    }
                }
            }
        }

        private void ValidateAppendSettings()
        {
            // These rules apply only while appending pages to an existing barcode file is turned
            // on.
            if (chkAppendFileToBarcode.Checked)
            {
                bool set = false;
                ComboBox combobox = null;
                //check if dynamic filename activated
                if (!chkbxDynamicFileName.Checked)
                {
                    MessageBox.Show("Achtung! Die Einstellung '" + chkbxDynamicFileName.Text + "' ist nicht aktiviert." + Environment.NewLine + "Die Einstellung wird eingeschaltet. Bitte überprüfen Sie die Datei-Benennungs Einstellungen.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // Setting Checked runs chkbxDynamicFileName_CheckedChanged, which calls
                    // ValidateSettings again, so these checks run once more with dynamic names
                    // already on.
                    chkbxDynamicFileName.Checked = true;
                    combobox = (ComboBox)grpbxFilenameLayout.Controls["cbxPart" + 1];
                    // Assigning SelectedItem raises cbxPart_SelectedIndexChanged, which runs the
                    // rules again and enables slot 2.
                    combobox.SelectedItem = PartType.OriginalName;
                }
                //check the first part of the dynamic filename
                combobox = (ComboBox)grpbxFilenameLayout.Controls["cbxPart" + 1];
                ComboBox combobox2 = (ComboBox)grpbxFilenameLayout.Controls["cbxPart" + 2];
                // Slot 2 counts as used only when it has a selection that is not Keine; this
                // decides below whether a separator is required.
                if (combobox2.SelectedIndex != -1 && (PartType)combobox2.SelectedItem != PartType.Keine)
                {
                    set = true;
                }
                // Appending requires OriginalName in slot 1.
                if (!((PartType)combobox.SelectedItem == PartType.OriginalName))
                {
                    MessageBox.Show("Achtung! Die erste Einstellung unter '" + chkbxDynamicFileName.Text + "' muss 'Barcode' sein." + Environment.NewLine + "Die Einstellung wird eingeschaltet. Bitte überprüfen Sie die Datei-Benennungs Einstellungen.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    combobox.SelectedItem = PartType.OriginalName;
                }
                //check if filename seperator is set
                if (cbxFieldSeperator.SelectedItem == null || cbxFieldSeperator.SelectedItem.ToString() == "")
                {
                    // A separator is forced only when slot 2 holds a part; a lone OriginalName needs
                    // none.
                    if (set)
                    {
                        MessageBox.Show("Achtung! Der ausgewählte Trenner in den Dateinamenseinstellung darf bei dieser Einstellung nicht leer sein." + Environment.NewLine + "Die Einstellung wird auf '_' gestellt", "Information", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        // '_' is the first item of the separator list; picking it runs
                        // cbxFieldSeperator_SelectedIndexChanged and so the rules once more.
                        cbxFieldSeperator.SelectedItem = "_";
                    }
                }
            }
        }

        private void ValidateSettings()
        {
            if (!initializing)
            {
                // Append rules run first because they can force slot 1 to OriginalName. The
                // separator-sheet check then sees OriginalName in slot 1 and writes Barcode into slot
                // 2 instead of overwriting slot 1. In the other order, the append check would
                // replace the Barcode the sheet check had just put into slot 1.
                ValidateAppendSettings();
                ValidateSeperationPageSettings();
            }
        }

        /// <summary>
        /// If the checkbox changes, all the following controls have to be checked again
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkAppendFileToBarcode_CheckedChanged(object sender, EventArgs e)
        {
            // Turning append on or off can force dynamic naming, slot values and the separator, so
            // all rules run again.
            ValidateSettings();
        }

        private void cbxFieldSeperator_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The append rule about an empty separator depends on this choice, so the rules run
            // again here.
            ValidateSettings();
        }

        #region Seperator Sheet Settings

        /// <summary>
        /// Creates the the seperator sheet
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCreateSeperatorSheet_Click(object sender, EventArgs e)
        {
            // Hands the typed text to the separator-sheet printer; nothing here checks the text
            // first.
            seperatorSheetPrinter.Print(txtCreateSeperatorSheet.Text);
        }

        #endregion

        #region Tolerance Settings

        private void tbTolerance_ValueChanged(object sender, EventArgs e)
        {
            // Turns the slider value into a label for how much gets filtered; 0 is only pure
            // white, and the maximum of 500 reaches the last branch.
            if (tbTolerance.Value == 0)
                lbToleranceInfo.Text = "Filtert: rein weiße Seiten";
            else if (tbTolerance.Value < 50)
                lbToleranceInfo.Text = "Filtert: leichte Störungen / Falten";
            else if (tbTolerance.Value < 150)
                lbToleranceInfo.Text = "Filtert: leichte Störungen / ca. 2 Zeichen";
            else if (tbTolerance.Value < 350)
                lbToleranceInfo.Text = "Filtert: Locherspuren / ca. 5 Zeichen";
            else if (tbTolerance.Value < 500)
                lbToleranceInfo.Text = "Filtert: ca. ein Wort (10 Zeichen)";
            else
                lbToleranceInfo.Text = "Filtert: Scanränder + Locherspuren / kleine Texte (ca. 30 Zeichen)";
        }

        private void tbTolerance_MouseUp(object sender, MouseEventArgs e)
        {
            // Snaps the released slider to the nearest multiple of 50: 130 has remainder 30 and
            // rounds up to 150, and 120 has remainder 20 and rounds down to 100. Since 500 is
            // itself a multiple of 50, the result stays within range.
            int rest = tbTolerance.Value % 50;
            if (rest != 0)
                if (rest < 25)
                    tbTolerance.Value -= rest;
                else
                    tbTolerance.Value += 50 - rest;
        }

        #endregion
    }
}
