/*
 * Runs the login window of the learning tool: language choice, user name and password, an
 * expandable area for database and workflow-server settings, and the login that builds and shows
 * the main learning form and then hides this one. On Load, Initialize merges saved settings with
 * command-line arguments, applies a database connection through UseDBConnection, loads profiles,
 * checks licensing and may log in automatically. UseDBConnection sets up the connection factory
 * and NHibernate, checks the schema version and rebuilds the shared singletons and the profile
 * list. LoginUser validates input, connects the workflow server, authenticates and calls
 * CreateMainForm. Shared state lives in process-wide singletons, so Reset precedes every
 * re-initialization.
 */
using DevExpress.XtraEditors;
using Ninject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using valreza.AF.Core.Services;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Tools;
using valreza.AF.Data.NHibernate;
using valreza.AF.Presentation.Forms;

using valreza.AF.Presentation.SplashScreen;
using valreza.AF.Common.Logging;

using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.App;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.SQL;
using valreza.CaptureThis.Common.Workflow;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Files;

using valreza.Data;
using valreza.Data.Controls;

using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Licensing;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Core.IServices.Version;
using valreza.Learning.Core.Services.Licensing;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Domain.Entities.Licensing;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.VersionManagement;
using valreza.Learning.WinForms;
using valreza.Learning.WinForms.Lookups.V2;
using valreza.Licensing.Presentation;

using valreza.CompletionV2.Services;
using valreza.FieldMigrator.UI;

using valreza.LearningTool.Tools;
using valreza.LearningTool.Properties;

using valreza.Recognition;
using valreza.Translation;
using valreza.Translation.Domain;
using valreza.Translation.Service;
using valreza.Workflow.ArchiveLink;

namespace valreza.LearningTool.LoginAndProfile
{
    public sealed partial class frmLoginSplash : XtraForm
    {
        /// <summary>
        /// One logger shared by all instances of the form; every handler below logs its caught
        /// exceptions here before showing anything to the user.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(frmLoginSplash));

        /// <summary>
        /// Captured in the constructor from the designer size, which includes the tab control
        /// placed below the login panel. It stays at its default when the constructor returns early
        /// in design mode, so toggling the extended area there has no real target size.
        /// </summary>
        private readonly Size _bigSize;
        /// <summary>
        /// Matches the size of backgroundBorderPanel, so only the login panel is visible; the tab
        /// control starts at y 528 and is cut off. Switching Size between this and _bigSize is the
        /// whole show/hide mechanism for the extended settings.
        /// </summary>
        private readonly Size _smallSize = new Size(399, 516);

        /// <summary>
        /// The form has no border (FormBorderStyle.None), so these three fields are the only way to
        /// move it: form_MouseDown arms dragging and stores the press point, form_MouseMove shifts
        /// the form, form_MouseUp disarms it.
        /// </summary>
        private bool _isFormBeingDragged;
        private int _mouseDownX;
        private int _mouseDownY;

        /// <summary>
        /// Command line argument Parser
        /// </summary>
        private readonly LearningArgumentParser _learningArgumentParser;

        /// <summary>
        /// Check License
        /// </summary>
        private readonly bool _checkLicense;

        /// <summary>
        /// If true auto login will be skipped
        /// </summary>
        private bool _disableAutoLogin;

        /// <summary>
        /// The main form
        /// </summary>
        private Form _mainForm;

        /// <summary>
        /// Hauptform
        /// </summary>
        private frmLearning form;

        /// <summary>
        /// Connections chosen in the connection control during this session, kept in step with the
        /// items of cbConnectionHistory; a connection is added only when no stored one is similar
        /// to it, so repeated selections do not grow the list.
        /// </summary>
        private readonly List<DBConnection> _allConnections = new List<DBConnection>();

        /// <summary>
        /// Decides which of the two password boxes (placed at the same spot) is shown and read;
        /// SetPassword and GetPassword route through it, so all other code stays unaware of which
        /// box is live.
        /// </summary>
        private readonly bool _usePasswordAlternative;

        private readonly ILicensingService _licensingService;
        /// <summary>
        /// Keeps license pop-ups to one per form instance: UpdateLicenseText and ShowLicenseEmpty
        /// show their message only while this is false and then set it.
        /// </summary>
        private bool _hasShownLicenseHint = false;
        /// <summary>
        /// Field initializers run before the constructor body, so this service already exists when
        /// InitCultures triggers Translate and when ShowVersion formats the version text.
        /// </summary>
        private readonly ITranslationService _translationService = Kernel.Instance.Get<ITranslationService>();

        /// <summary>
        /// The parser is optional; a null parser means no command-line overrides for workflow,
        /// database, profile, user or password, and Initialize then falls back to saved settings
        /// and the app config.
        /// </summary>
        public frmLoginSplash(LearningArgumentParser parser = null)
        {
            InitializeComponent();

            // Selecting the initial language raises languageComboBox_SelectedIndexChanged, which
            // may already call Translate before the remaining constructor steps have run.
            InitCultures();

            // In the designer or under the IDE check, the constructor stops here, leaving
            // _bigSize, the parser and the licensing service unset.
            if (DesignMode || DebugTools.IsVisualStudio)
            {
                return;
            }

            // The scale mode is switched to Dpi after the designer has laid everything out; the
            // full size is then stored and the window shrunk to the login panel, so the extended
            // area starts hidden.
            AutoScaleMode = AutoScaleMode.Dpi;
            _bigSize = Size;
            Size = _smallSize;

            _learningArgumentParser = parser;

            ShowVersion();

            _usePasswordAlternative = false;
            try
            {
                // The flag comes from the process command line; if reading it throws, the field
                // keeps the false assigned above and the standard password box stays in use.
                _usePasswordAlternative = Environment.GetCommandLineArgs().GetValueForArgument("UsePasswordAlternative", true);
                // Exactly one of the two overlapping password boxes is made visible, matching what
                // GetPassword will read.
                txtPasswordAlternative.Visible = _usePasswordAlternative;
                txtPassword.Visible = !_usePasswordAlternative;
            }
            catch (Exception ex3)
            {
                _log.Error(ex3);
            }

            // Runs after the password box choice is known, so any preset password lands in the
            // visible box and focus goes to the right one.
            PresetUsernameAndPassword(_usePasswordAlternative);

            _licensingService = Kernel.Instance.Get<ILicensingService>();

            // Only ever assigned here; the value is passed to CheckLicense and guards the
            // CheckLicenseCount warning in UpdateLicenseText.
            _checkLicense = false;

            // Replaces the designer colors and caption with the current theme before the form is
            // first shown.
            InitOEMLayout();
        }

        /// <summary>
        /// Relabels the login controls in the current TranslationSession culture; control-level
        /// Translate overloads handle the named controls, and assistant name and type are taken
        /// from the selected profile in the hidden profile combo. Any failure, including an expired
        /// trial thrown from UseNonLicense, is logged and shown in an error box instead of
        /// propagating.
        /// </summary>
        private void Translate()
        {
            if (!DebugTools.IsVisualStudio && DesignMode == false)
            {
                try
                {
                    btnLogin.Text = _translationService.Translate(TranslationKeys.Anmelden);
                    btnErweitert.Text = _translationService.Translate(TranslationKeys.Erweitert);
                    lblEscape.Text = _translationService.Translate(TranslationKeys.ESC_zum_beenden);
                    _translationService.Translate(xtraTabPageDbConnection);
                    _translationService.Translate(currentDatabaseLabel);
                    _translationService.Translate(databaseHistoryLabel);
                    _translationService.Translate(dbConnectionControl1);

                    _translationService.Translate(xtraTabPageWorkflow);
                    _translationService.Translate(activateWorkflowLabelControl);
                    btnSaveWFConnectionSettings.Text = _translationService.Translate(TranslationKeys.Speichern);
                    _translationService.Translate(wfPortLabel);

                    _translationService.Translate(serverNameLabel);
                    _translationService.Translate(wfHistoryCaptionLabel);
                    _translationService.Translate(btnCheckConnection);
                    btnLogin.Text = _translationService.Translate(TranslationKeys.Anmelden);

                    // cbProfiles is hidden, but its selection still decides which assistant name
                    // and type the header shows; with no selection the header keeps its previous
                    // text.
                    Profile profile = cbProfiles.SelectedItem as Profile;
                    if (profile != null)
                    {
                        lblAssistentName.Text = profile.DisplayName;
                        lblAssistentType.Text = profile.GetTranslatedAssistentType(_translationService);
                    }

                    //License
                    if (!LicensingCounterHelper.UseLicensing())
                    {
                        // Re-running the trial check refreshes the counter label text in the new
                        // language; it throws OperationCanceledException when the trial has run
                        // out, which the catch below turns into an error box.
                        UseNonLicense();
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    // The full exception text is followed by its message, so the box shows stack
                    // details as well as the short reason.
                    var descriptionMessage = ex + Environment.NewLine + ex.Message;
                    var caption = _translationService.Translate(TranslationKeys.Fehler);
                    MessageBoxAdapter.Show(descriptionMessage, caption, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
            }
        }

        /// <summary>
        /// Fills the language combo with one entry per LCID the translation session offers, then
        /// selects the saved LCID. A saved value of zero or below (the default in Settings) falls
        /// back to the session's current LCID; if no entry matches, the first entry is taken, and
        /// with an empty list the selection becomes null.
        /// </summary>
        private void InitCultures()
        {
            try
            {
                var factory = new CultureDisplayContainerFactory();
                var cultureDisplayContainerList = new List<CultureDisplayContainer>();
                foreach (var lcid in TranslationSession.Instance.Available_LCIDs)
                {
                    var cultureDisplayContainer = factory.Create(lcid);
                    cultureDisplayContainerList.Add(cultureDisplayContainer);
                }
                languageComboBox.Properties.Items.AddRange(cultureDisplayContainerList);

                var lastLCID = Settings.Default.LastLCID;
                if (lastLCID <= 0)
                {
                    lastLCID = TranslationSession.Instance.Current_LCID;
                }

                // Example: saved LCID 0 becomes the current session LCID; if that LCID is also not
                // in the list, the next line picks the first entry instead.
                var item = cultureDisplayContainerList.FirstOrDefault(x => x.LCID == lastLCID);
                if (item == null)
                {
                    item = cultureDisplayContainerList.FirstOrDefault();
                }

                // Setting the selection raises SelectedIndexChanged, which reinitializes the
                // translation session and calls Translate when the culture differs.
                languageComboBox.SelectedItem = item;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Reinitializes the translation session only when the chosen culture differs from the
        /// active one, so programmatic reselection of the same item does not retranslate the form.
        /// </summary>
        private void languageComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var item = languageComboBox.SelectedItem as CultureDisplayContainer;
                if (item != null && object.Equals(TranslationSession.Instance.CultureInfo, item.CultureInfo) == false)
                {
                    TranslationSession.Instance.Initialize(item.CultureInfo);
                    Translate();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Applies the current theme: main color on the login button and the border panel, product
        /// name as caption, and font color on labels and input boxes. An optional layout updater,
        /// fetched with TryGet so an unbound service yields null, may then adjust the form further.
        /// Called again after the dev tool closes and after a profile list is loaded.
        /// </summary>
        private void InitOEMLayout()
        {
            // OEM LAYOUT
            btnLogin.Appearance.BackColor = LayoutContainer.CurrentLayoutContainer.MainThemeColor;
            btnLogin.Appearance.BackColor2 = LayoutContainer.CurrentLayoutContainer.MainThemeColor;
            btnLogin.Appearance.BorderColor = LayoutContainer.CurrentLayoutContainer.MainThemeColor;
            backgroundBorderPanel.BackColor = LayoutContainer.CurrentLayoutContainer.MainThemeColor;
            lblCaption.Text = LayoutContainer.CurrentLayoutContainer.ProductName;
            lblCaption.Appearance.ForeColor = LayoutContainer.CurrentLayoutContainer.MainFontColor;
            lblAssistentType.Appearance.ForeColor = LayoutContainer.CurrentLayoutContainer.MainFontColor;
            lblAssistentName.Appearance.ForeColor = LayoutContainer.CurrentLayoutContainer.MainFontColor;
            txtUsername.Properties.Appearance.BorderColor = LayoutContainer.CurrentLayoutContainer.MainFontColor;
            txtUsername.Properties.Appearance.ForeColor = LayoutContainer.CurrentLayoutContainer.MainFontColor;
            txtPassword.Properties.Appearance.BorderColor = LayoutContainer.CurrentLayoutContainer.MainFontColor;
            txtPassword.Properties.Appearance.ForeColor = LayoutContainer.CurrentLayoutContainer.MainFontColor;
            txtPasswordAlternative.Properties.Appearance.BorderColor = LayoutContainer.CurrentLayoutContainer.MainFontColor;
            txtPasswordAlternative.Properties.Appearance.ForeColor = LayoutContainer.CurrentLayoutContainer.MainFontColor;
            languageComboBox.Properties.Appearance.BorderColor = LayoutContainer.CurrentLayoutContainer.MainFontColor;
            languageComboBox.Properties.Appearance.ForeColor = LayoutContainer.CurrentLayoutContainer.MainFontColor;
            lblEscape.Appearance.ForeColor = LayoutContainer.CurrentLayoutContainer.MainFontColor;
            documentCounterLabel.Appearance.ForeColor = LayoutContainer.CurrentLayoutContainer.MainFontColor;
            versionLabel.Appearance.ForeColor = LayoutContainer.CurrentLayoutContainer.MainFontColor;
            // CONTROLS

            var LayoutUpdater = Kernel.Instance.TryGet<valreza.CaptureThis.Common.Presentation.Layout.ILayoutUpdater>();
            if (LayoutUpdater != null)
            {
                LayoutUpdater.Update(this);
            }

            // Forces the language combo back to 30 pixels, the height the designer gives the other
            // login inputs, after any layout updater has run.
            languageComboBox.Height = 30;
        }

        /// <summary>
        /// Puts the translated version into versionLabel and a tooltip with version, the fixed
        /// culture marker and the linker build time formatted as year.month.day hour:minute. A
        /// pre-release warning box appears only for a revision of 999 when no debugger is attached,
        /// the developer-machine check fails and the IgnorePreVersionWarning app setting does not
        /// parse as true. Any failure replaces the label with the error message.
        /// </summary>
        private void ShowVersion()
        {
            try
            {
                string cultureinfo = "";
                cultureinfo = "D";

                var version = VersionHelper.GetAssemblyFileVersion();
                var buildDate = BuildDateTool.RetrieveLinkerTimestamp().ToString("yyyy.MM.dd HH:mm");

                var currentAppVersion = string.Format(_translationService.Translate(TranslationKeys.Version) + ": {0}", version.ToStringByDefaultFormat());
                versionLabel.Text = currentAppVersion;

                var toolTipText = $"{currentAppVersion} {cultureinfo} ({buildDate})";
                _toolTip.SetToolTip(versionLabel, toolTipText);

                if ((version.Revision == 999) && !Debugger.IsAttached && !DebugTools.IsValrezaPC())
                {
                    var ignorePreVersionWarning = ConfigurationManager.AppSettings.Get("IgnorePreVersionWarning");
                    // A missing or unparseable setting is taken as false, so the warning shows by
                    // default.
                    var ignore = valreza.AF.Common.Converter.BooleanConverter.ToBoolean(ignorePreVersionWarning, false);
                    if (!ignore)
                    {
                        var caption = _translationService.Translate(TranslationKeys.Hinweis);
                        var warningText = _translationService.Translate(TranslationKeys.Achtung) + ": " + _translationService.Translate(TranslationKeys.Vorabversion);
                        MessageBoxAdapter.Show(warningText, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            catch (Exception e)
            {
                versionLabel.Text = "Error Reading Version: " + e.Message;
            }
        }

        /// <summary>
        /// Prefills fixed credentials when a debugger is attached or a developer machine is
        /// detected; a saved last user then overrides the user name and moves focus to whichever
        /// password box is active, so only the password has to be typed.
        /// </summary>
        private void PresetUsernameAndPassword(bool usePasswordAlternative)
        {
            if (Debugger.IsAttached || DebugTools.IsDeveloperPC())
            {
                // Login speed: entwickler arbeit
                txtUsername.Text = "valreza";
                SetPassword("admin");
            }

            // Runs after the developer preset, so a stored last user always wins over the preset
            // name while the preset password stays.
            var lastUser = Settings.Default.LastUser;
            if (!string.IsNullOrWhiteSpace(lastUser))
            {
                txtUsername.Text = lastUser;
                if (usePasswordAlternative)
                {
                    txtPasswordAlternative.Focus();
                }
                else
                {
                    txtPassword.Focus();
                }
            }
        }

        #region Initialize

        /// <summary>
        /// Full startup sequence, also rerun by F5, Ctrl+R, the refresh button and login errors
        /// about profiles. Returns true only when every step completed; caught exceptions are shown
        /// and leave the result false. The loading splash is always closed in the finally block,
        /// and the app-config redirect check runs afterwards in every case.
        /// </summary>
        public bool Initialize()
        {
            bool result = false;

            try
            {
                // The loading splash is themed and shown before the slow work below and closed in
                // the finally block whatever happens.
                LoadingSplashScreen.Initialize(LayoutContainer.CurrentLayoutContainer.ProductName, LayoutContainer.CurrentLayoutContainer.MainThemeColor, LayoutContainer.CurrentLayoutContainer.MainFontColor);
                LoadingSplashScreen.ShowSplashScreen();
                var message = _translationService.Translate(TranslationKeys.Bitte_warten_Sie_einen_Moment, "Bitte warten Sie einen Moment.");
                LoadingSplashScreen.SetStatus(message, 0);

                // - Variables ---------------
                Reset();

                // - Verzeichnisse ---------------
                var appDataPath = CaptureThisPathHelper.GetAppDataPath();
                // Reset has already cleared the singletons and the profile combo, so a rerun
                // starts clean. Legacy connection files are then copied from the app-data folder
                // to the current directory, without overwriting existing copies.
                MoveOldConnectionFiles(appDataPath, DbConnectionPath);

                // - Workflow persistente Variablen ---------------
                cbxUseWF.Checked = Settings.Default.UseWorkflow;
                // Saved workflow settings fill the inputs first; any command-line values below
                // then override both the inputs and the in-memory Settings, which are persisted
                // when a later Save call runs.
                tbxWFHost.Text = Settings.Default.WorkflowServer;
                tbxWFPort.Text = Settings.Default.WorkflowPort;
                chxWFHttps.Checked = Settings.Default.WorkflowUseHttps;

                if (_learningArgumentParser != null)
                {
                    if (!string.IsNullOrWhiteSpace(_learningArgumentParser.Port))
                    {
                        // Port and server arguments are applied only when non-blank, so an empty
                        // argument keeps the saved value.
                        Settings.Default.WorkflowPort = _learningArgumentParser.Port;
                        tbxWFPort.Text = _learningArgumentParser.Port;
                        _log.InfoFormat("Use Port " + _learningArgumentParser.Port + " for Workflow by Arguments");
                    }

                    if (!string.IsNullOrWhiteSpace(_learningArgumentParser.Workflow))
                    {
                        Settings.Default.WorkflowServer = _learningArgumentParser.Workflow;
                        tbxWFHost.Text = _learningArgumentParser.Workflow;
                    }

                    // Unlike port and server, the HTTPS flag always takes the argument's value
                    // once a parser exists.
                    Settings.Default.WorkflowUseHttps = _learningArgumentParser.UseHttps;
                    chxWFHttps.Checked = _learningArgumentParser.UseHttps;
                    // Any parser forces workflow on; the CheckedChanged handler then also sets
                    // Settings.Default.UseWorkflow to true.
                    cbxUseWF.Checked = true;
                }

                // - Datenbank ---------------
                if (_learningArgumentParser != null && !string.IsNullOrEmpty(_learningArgumentParser.LearningDB))
                {
                    // ClientCommandline Argument
                    var factory = new DBConnectionFactory();
                    // A LearningDB argument takes priority over the LearningToolDatabase
                    // connection string from the app config. The connection is applied with
                    // ignoreInitCache true, so the entity cache and main manager are not built now
                    // but later in CreateMainForm.
                    var connectionFactory = factory.Setup(_learningArgumentParser.LearningDB);

                    DBConnection = connectionFactory.Create();
                    UseDBConnection(DBConnection, true);

                    // - Profilauswahl
                    var profile = GetProfile();
                    // When a profile is found it is selected and its custom settings decide
                    // whether the translation session writes dummy entries and fails hard on
                    // missing translations; both default to false. Translate then refreshes the
                    // header for that profile.
                    if (profile != null)
                    {
                        cbProfiles.SelectedItem = profile;

                        bool defaultValue = false;
                        TranslationSession.Instance.WriteDummyEntries = profile.GetCustomSettingValue(ProfileCustomSettingConstants.TRANSLATION_SESSION_WRITE_DUMMYENTRIES, defaultValue);
                        TranslationSession.Instance.TranslationFailHard = profile.GetCustomSettingValue(ProfileCustomSettingConstants.TRANSLATION_SESSION_WRITE_TRANSLATIONFAIL_HARD, false);

                        Translate();
                    }
                    else
                    {
                        _log.WarnFormat("Profil mit dem Namen {0} nicht gefunden", _learningArgumentParser.Profile);
                    }
                }
                else
                {
                    // Without a database argument, the app-config string is used; an empty or
                    // missing string leaves the form without a connection, and the extended
                    // settings must be used to pick one.
                    var connectionString = GetConnectionString();
                    if (!string.IsNullOrWhiteSpace(connectionString))
                    {
                        var connectionFactory = Kernel.Instance.Get<IDBConnectionFactory>();
                        DBConnection = connectionFactory.Setup(connectionString).Create();

                        UseDBConnection(DBConnection, true);
                    }
                }

                Translate();

                // Re-evaluates the extended-settings permission now that a connection may exist
                // and credentials may already be filled in.
                EnableConnectionControl();
                // Also initializes the workflow connection and may throw when a trial has expired,
                // which lands in the generic catch below.
                CheckLicenseInitialize();

                MigrateClientToCompanyOrganizationalUnit3();

                // Auto-login needs a user argument, a non-blank password argument and
                // DisableAutoLogin false. AutoLogin is set first so OnVisibleChanged keeps the
                // splash hidden while LoginUser runs.
                if (_learningArgumentParser != null && !string.IsNullOrWhiteSpace(_learningArgumentParser.User))
                {
                    txtUsername.Text = _learningArgumentParser.User;

                    if (DisableAutoLogin == false)
                    {
                        if (!string.IsNullOrWhiteSpace(_learningArgumentParser.Password))
                        {
                            //startup with commandline
                            SetPassword(_learningArgumentParser.Password);
                            AutoLogin = true;

                            LoginUser();
                        }
                    }
                }

                // Reached only when no exception occurred. Otherwise result stays false, and the
                // finally block shows the refresh button when initialization failed or no profile
                // was loaded, so the user can retry.
                result = true;
            }
            catch (EndpointNotFoundException ex)
            {
                _log.Error(ex);
                // Shown raw with the endpoint message and no translation, so this failure is
                // readable even when translation setup is broken.
                MessageBoxAdapter.Show(string.Format("Connection to Server failed! '{0}'", ex.Message), null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                // Splashscreen schliessen
                LoadingSplashScreen.CloseForm();

                // Profile has Error - open refreshbutton
                refreshButton.Visible = !result || !(cbProfiles.Properties.Items.Count > 0);
            }

            // Runs on every Initialize, successful or not, so binding redirects are checked even
            // when the database connection failed.
            UpdateAppConfig();

            return result;
        }

        /// <summary>
        /// Ensures two groups of assembly binding redirects in LearningTool.exe.config. Each call
        /// may set refRedirectAdded to true; the user is informed only when at least one redirect
        /// was added, otherwise the method returns silently.
        /// </summary>
        private void UpdateAppConfig()
        {
            try
            {
                var refRedirectAdded = false;
                string Appl = "LearningTool.exe.config";
                AppConfigBindingRedirectUpdater.CreateOrUpdateAssemblyBinding(AppConfigBindingRedirectUpdater.BindingRedirects.AF, Appl, ref refRedirectAdded);
                AppConfigBindingRedirectUpdater.CreateOrUpdateAssemblyBinding(AppConfigBindingRedirectUpdater.BindingRedirects.DevExpress, Appl, ref refRedirectAdded);
                if (!refRedirectAdded)
                {
                    return;
                }

                var msg = string.Format(_translationService.Translate(TranslationKeys.ClientAppConfigChangedText_p0), Environment.NewLine);
                var caption = _translationService.Translate(TranslationKeys.ClientAppConfigChangedCaption);
                MessageBoxAdapter.Show(this, msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                _log.Error(ex.InnerException);
            }
        }

        /// <summary>
        /// Asks once per database whether company organizational units should be migrated. The
        /// custom setting defaults to true, so only an explicit false triggers the prompt.
        /// Answering No leaves the flag unset, so the question comes back on the next Initialize.
        /// Answering Yes runs the migrator window modally with the current connection string and
        /// workflow session, then records the flag on the default profile even if the migrator was
        /// cancelled inside. Failures are only logged.
        /// </summary>
        private void MigrateClientToCompanyOrganizationalUnit3()
        {
            try
            {
                var profileService = Kernel.Instance.Get<IProfileService>();
                var profile = profileService.GetDefaultProfile();
                if (!profile.GetCustomSettingValue("CompanyOrganizationvalreZaFieldsWereMigrated", true))
                {
                    // The loading splash is closed first so the question box is not hidden behind
                    // it.
                    LoadingSplashScreen.CloseForm();

                    var translationService = Kernel.Instance.Get<ITranslationService>();
                    var descriptionMessage = translationService.Translate(TranslationKeys.Firmen_Organisationsebenen_noch_nicht_konfiguriert);
                    DialogResult dialogResult = MessageBoxAdapter.Show(descriptionMessage, "Migration", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2, MessageBoxOptions.DefaultDesktopOnly);
                    if (dialogResult != DialogResult.Yes)
                    {
                        return;
                    }

                    var mainForm = new MainForm(new string[] { });
                    mainForm.SetParameter(DBConnection.GetConnectionString(), WorkflowSession.Instance);
                    mainForm.ShowDialog();

                    // alles gut gegangen, migration darf nicht wieder auftauchen, falls sie übersprungen/abgebrochen wird, mit manuell migrieren
                    profile.SetCustomSettingValue("CompanyOrganizationvalreZaFieldsWereMigrated", true);
                    profileService.Update(profile);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Only called when a parser exists. With exactly one active profile that profile is always
        /// returned, even if a different name was requested; the mismatch is only logged. Example:
        /// active profiles {A}, requested "B" gives A plus an error log. With several profiles, a
        /// requested name is looked up and otherwise the default profile is used; either lookup may
        /// yield null.
        /// </summary>
        private Profile GetProfile()
        {
            var profileService = Kernel.Instance.Get<IProfileService>();
            var profiles = profileService.GetAllActiveProfiles();
            var expectedProfileName = _learningArgumentParser.Profile;
            if (profiles.Count == 1)
            {
                // es gibt nur ein Profil, das wird genommen
                var profile = profiles.FirstOrDefault();
                if ((profile != null) && !string.IsNullOrWhiteSpace(expectedProfileName))
                {
                    if (profile.Name != expectedProfileName)
                    {
                        _log.Error("Load Profile " + profile.Name + " vs expected " + expectedProfileName);
                    }
                }
                return profile;
            }
            else
            {
                // mehrere Profile vorhanden
                // falls Profill gesetzt, dann diese nehmen.
                var profile = string.IsNullOrWhiteSpace(expectedProfileName) ? profileService.GetDefaultProfile() : profileService.GetByName(expectedProfileName);

                return profile;
            }
        }

        /// <summary>
        /// Returns the LearningToolDatabase connection string from the app config, or an empty
        /// string when that entry is missing; it never returns null.
        /// </summary>
        private static string GetConnectionString()
        {
            string connectionString = "";

            var connectionStringSettings = ConfigurationManager.ConnectionStrings["LearningToolDatabase"];
            if (connectionStringSettings != null)
            {
                connectionString = connectionStringSettings.ConnectionString;
            }

            return connectionString;
        }

        /// <summary>
        /// Writes to whichever password box _usePasswordAlternative marks as active, keeping the
        /// hidden box untouched.
        /// </summary>
        private void SetPassword(string password)
        {
            if (_usePasswordAlternative)
            {
                txtPasswordAlternative.Text = password;
            }
            else
            {
                txtPassword.Text = password;
            }
        }

        private string GetPassword()
        {
            var password = string.Empty;

            if (_usePasswordAlternative)
            {
                password = txtPasswordAlternative.Text;
            }
            else
            {
                password = txtPassword.Text;
            }

            return password;
        }

        /// <summary>
        /// Returns true without any network access when the workflow checkbox is off. Otherwise the
        /// result of InitializeWorkflowConnection decides; forceTest makes it reconnect even when
        /// host, port and HTTPS are unchanged and the last check succeeded.
        /// </summary>
        private bool InitializeWorkflow(bool forceTest = false)
        {
            if (cbxUseWF.Checked)
            {
                if (!InitializeWorkflowConnection(tbxWFHost.Text, tbxWFPort.Text, chxWFHttps.Checked, forceTest))
                {
                    return false;
                }
            }

            return true;
        }

        #endregion

        /// <summary>
        /// If true auto login will be skipped
        /// </summary>
        public bool DisableAutoLogin
        {
            get => _disableAutoLogin;
            set => _disableAutoLogin = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [automatic login] is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [automatic login]; otherwise, <c>false</c>.
        /// </value>
        public bool AutoLogin
        {
            // Set by Initialize just before a command-line login; OnVisibleChanged reads it and
            // keeps the form hidden while it is true.
            get; set;
        }

        #region DataMigration

        /// <summary>
        /// Copies, and does not move, the two connection files from the old to the new folder, only
        /// when the source exists and the target does not. The old copies are removed later by
        /// DeleteOldConnectionFiles after a successful login.
        /// </summary>
        private void MoveOldConnectionFiles(string oldConnectionPath, string newConnectionPath)
        {
            string currentDbOrderFile = oldConnectionPath + "\\LearningConnectionV3.bin";
            string newDbOrderFile = newConnectionPath + "\\LearningConnectionV3.bin";
            string currentAllConnectionsFile = oldConnectionPath + "\\AllConnections.bin";
            string newAllConnectionsFile = newConnectionPath + "\\AllConnections.bin";
            if (File.Exists(currentDbOrderFile) && !File.Exists(newDbOrderFile)) File.Copy(currentDbOrderFile, newDbOrderFile);
            if (File.Exists(currentAllConnectionsFile) && !File.Exists(newAllConnectionsFile)) File.Copy(currentAllConnectionsFile, newAllConnectionsFile);
        }

        /// <summary>
        /// Deletes both file names from both folders, so after a successful login neither location
        /// keeps them.
        /// </summary>
        private void DeleteOldConnectionFiles(string oldConnectionPath, string newConnectionPath)
        {
            string currentDbOrderFile = oldConnectionPath + "\\LearningConnectionV3.bin";
            string newDbOrderFile = newConnectionPath + "\\LearningConnectionV3.bin";
            string currentAllConnectionsFile = oldConnectionPath + "\\AllConnections.bin";
            string newAllConnectionsFile = newConnectionPath + "\\AllConnections.bin";
            if (File.Exists(currentDbOrderFile)) File.Delete(currentDbOrderFile);
            if (File.Exists(newDbOrderFile)) File.Delete(newDbOrderFile);
            if (File.Exists(currentAllConnectionsFile)) File.Delete(currentAllConnectionsFile);
            if (File.Exists(newAllConnectionsFile)) File.Delete(newAllConnectionsFile);
        }

        #endregion

        #region events

        /// <summary>
        /// Initialize handles its own errors; this outer catch is a last guard so nothing escapes
        /// the Load event.
        /// </summary>
        private void frmLogin_Load(object sender, EventArgs e)
        {
            try
            {
                Initialize();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// KeyPreview is on, so the form sees keys before the focused control: Enter logs in, F5 or
        /// Ctrl+R rerun Initialize, F12 opens the developer tool only with debug settings or on a
        /// specific machine and then reapplies the theme, and Escape cancels and closes, which runs
        /// the FormClosing cleanup.
        /// </summary>
        private void frmLoginSplash_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                Keys key = e.KeyCode;
                if (key == Keys.Enter)
                {
                    LoginUser();
                }
                else if ((key == Keys.F5) || (e.Control && key == Keys.R))
                {
                    Initialize();
                }
                else if (key == Keys.F12)
                {
                    if (Kernel.Instance.Get<LearningSettings>().IsDebug || DebugTools.IsCurrentPc(DebugTools.CompanyPc.VALREZA_PC2))
                    {
                        DevToolForm devForm = new DevToolForm();
                        devForm.ShowDialog();

                        //Switch to OEM layout if needed
                        InitOEMLayout();
                    }
                }
                else if (key == Keys.Escape)
                {
                    DialogResult = DialogResult.Cancel;
                    Close();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Every keystroke in the user name re-evaluates the extended-settings permission; once
        /// both fields reach four characters and a connection exists, this means a user lookup
        /// against the database on each change.
        /// </summary>
        private void txtUsername_TextChanged(object sender, EventArgs e)
        {
            try
            {
                EnableConnectionControl();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Logs first, then shows the error. A SqlException is shown with the app-config connection
        /// string passed through ConnectionStringAnonymizer when such a string exists; other
        /// exceptions go to the kernel's IExceptionHandler. If that handling itself fails, the
        /// failure is logged as fatal and the original exception text is shown raw.
        /// </summary>
        private void HandleException(Exception ex)
        {
            _log.Error(ex);

            try
            {
                if (ex is SqlException)
                {
                    var connectionString = GetConnectionString();
                    var exceptionDetails = ex.Message;
                    if (!string.IsNullOrWhiteSpace(connectionString))
                    {
                        var cs = new ConnectionStringAnonymizer();
                        exceptionDetails = ex.Message + " : " + cs.Anonymize(connectionString);
                    }
                    MessageBoxAdapter.Show(exceptionDetails, null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }
                else
                {
                    var exceptionHandler = Kernel.Instance.Get<IExceptionHandler>();
                    exceptionHandler.HandleException(ex);
                }
            }
            catch (Exception exc)
            {
                _log.Fatal(exc);
                MessageBoxAdapter.Show(ex.ToString(), null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        private void txtPasswordAlternative_TextChanged(object sender, EventArgs e)
        {
            try
            {
                EnableConnectionControl();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void txtPassword_TextChanged(object sender, EventArgs e)
        {
            try
            {
                EnableConnectionControl();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Toggles the extended-settings button, tab control, connection control and history combo
        /// together. It returns early when the button already has the target state, so the controls
        /// are only touched on a change. Losing permission also collapses the window to the small
        /// size.
        /// </summary>
        private void EnableConnectionControl()
        {
            var shouldEnable = CanShowExtendedConfig();

            if (btnErweitert.Enabled == shouldEnable)
            {
                return;
            }

            btnErweitert.Enabled = shouldEnable;
            xtraTabControl1.Enabled = shouldEnable;
            dbConnectionControl1.Enabled = shouldEnable;
            cbConnectionHistory.Enabled = shouldEnable;

            if (!shouldEnable)
            {
                HideExtendedConfig(true);
            }
        }

        /// <summary>
        /// Check password and username and decide if Buttons for settings are accesable
        /// </summary>
        /// <returns>
        /// if true, Button is visibel
        /// </returns>
        private bool CanShowExtendedConfig()
        {
            // Grants the extended settings only when user name and password are both at least four
            // characters and WorkingObject.Instance exists. Example: user "abc" returns false
            // without any database call. With a connection, the upper-cased user is looked up and
            // must hold the ExtendedConfiguration permission. A SqlException marks a database
            // error; then, or when no connection exists, only the fixed fallback credentials
            // checked below unlock the settings. Other exceptions propagate to the calling text
            // handler.
            bool result = false;

            var password = GetPassword();
            if ((!string.IsNullOrEmpty(txtUsername.Text)) && (!string.IsNullOrEmpty(password)))
            {
                if (password.Length >= 4 && txtUsername.Text.Length >= 4 && WorkingObject.Instance != null)
                {
                    var isDbError = false;

                    if (DBConnection != null)
                    {
                        try
                        {
                            var userLoginService = Kernel.Instance.Get<IUserLoginService>();
                            var user = userLoginService.GetUser(txtUsername.Text.ToUpper(), password, true);

                            if (user != null)
                            {
                                if (userLoginService.HasPermission(user, Permissions.ExtendedConfiguration))
                                {
                                    result = true;
                                }
                                _log.InfoFormat($"User {user.Name} has Permission for Extendedconfiguration: {result}");
                            }
                        }
                        catch (SqlException ex)
                        {
                            _log.Error(ex);
                            isDbError = true;
                            result = false;
                            // Non haben wir erstmal keine Datenbankverbindung
                        }
                    }

                    if (DBConnection == null || isDbError)
                    {
                        if (txtUsername.Text.ToUpper() == "VALREZA" && password == "admin")
                        {
                            result = true;

                            if (isDbError) _log.Warn("Datenbank Verbindung ist nicht möglich und Initialdaten werden verwendet");
                            else _log.Warn("Datenbank Verbindung ist nicht gesetzt und Initialdaten werden verwendet");
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Stops the global stopwatch labelled for loading the login form once the form is first
        /// shown.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            GlobalPerformanceStopWatch.Stop("Anmeldemaske laden");
        }

        /// <summary>
        /// Performs one login attempt. The 64-bit check throws before the try block, so it reaches
        /// the caller; KeyDown and Initialize catch it. Inside, both buttons are disabled against
        /// re-entry, caches are cleared, user and profile presence are checked, the workflow is
        /// connected, and then Login and CreateMainForm run under the loading splash. Any failure
        /// there is shown with a login-error caption. The finally block always re-enables the login
        /// button and restores the previous state of the extended button.
        /// </summary>
        private void LoginUser()
        {
            DebugCTTools.WriteLine4Debug(nameof(LoginUser) + "()");
            if (!(Environment.Is64BitOperatingSystem && Environment.Is64BitProcess))
            {
                throw new OperationCanceledException("64 Bit Process required!");
            }

            var oldBtnErwEnabled = btnErweitert.Enabled;
            try
            {
                btnLogin.Enabled = false;
                btnErweitert.Enabled = false;
                DebugCTTools.WriteLine4Debug("Clear Caches started");
                // The entity, completion and lookup caches are cleared before each attempt so
                // nothing from a previous user or profile leaks into the new session.
                Kernel.Instance.Get<IEntityCache>().Clear();

                CompletionSession.Instance.Clear();
                LookupCompletionService.Clear();
                DebugCTTools.WriteLine4Debug("Clear Caches finished");

                if (string.IsNullOrEmpty(txtUsername.Text))
                {
                    MessageBoxAdapter.Show(_translationService.Translate(TranslationKeys.Kein_Benutzer_ausgewählt), _translationService.Translate(TranslationKeys.Fehler), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    txtUsername.Focus();
                    return;
                }

                // An empty profile list triggers a full re-Initialize and ends the attempt; the
                // user has to log in again afterwards.
                if (cbProfiles.Properties.Items.Count == 0)
                {
                    _log.Error("Profilelist ist empty");
                    MessageBoxAdapter.Show(_translationService.Translate(TranslationKeys.Kein_Profil_ausgewählt), _translationService.Translate(TranslationKeys.Fehler), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    Initialize();
                    return;
                }

                if (cbProfiles.Properties.Items.Count > 0 && cbProfiles.SelectedItem == null)
                {
                    _log.Error("No Selected Profile");
                    MessageBoxAdapter.Show(_translationService.Translate(TranslationKeys.Kein_Profil_ausgewählt), _translationService.Translate(TranslationKeys.Fehler), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    Initialize();
                    return;
                }

                // The workflow connection is made before credentials are checked; on failure
                // InitializeWorkflowConnection has already shown its message, so this just stops.
                if (!InitializeWorkflow())
                {
                    return;
                }

                try
                {
                    var profile = (Profile)cbProfiles.SelectedItem;
                    if (profile == null)
                    {
                        _log.Error("Selected Profile ist empty");
                        return;
                    }

                    var user = txtUsername.Text;
                    var pwd = GetPassword();

                    // Started here and stopped in _mainForm_Shown, so the measured time spans from
                    // credential check to the main form being visible.
                    GlobalPerformanceStopWatch.Start("Anmelden");

                    try
                    {
                        var login = Login(user, pwd);

                        // A user blocked by maintenance mode ends the attempt here; only a log
                        // entry is written at this point.
                        if (MaintenanceHelper.CheckMaintenanceState(login.User))
                        {
                            _log.Info("Login im Wartungsmodus für den Benutzer " + login.User.Name + " nicht erlaubt");
                            return;
                        }

                        Stopwatch sw = new Stopwatch();
                        sw.Start();
                        LoadingSplashScreen.ShowSplashScreen();
                        var message = _translationService.Translate(TranslationKeys.Bitte_warten_Sie_einen_Moment);
                        LoadingSplashScreen.SetStatus(message, 0);

                        // A main form from an earlier login is disposed before a new one is built,
                        // so only one main form exists per splash.
                        if (_mainForm != null && !_mainForm.IsDisposed) _mainForm.Dispose();

                        // Clears the password, except on developer machines, so a later return to
                        // this form asks for it again; clearing it also revokes the
                        // extended-settings permission.
                        if (!DebugTools.IsDeveloperPC())
                        {
                            ResetLogin();
                        }

                        LoadingSplashScreen.SetStatus(message, 0);
                        // Builds the main form; a null result is turned into an
                        // OperationCanceledException with a translated message, which the catch
                        // below shows.
                        _mainForm = CreateMainForm(login, profile.Name);
                        LoadingSplashScreen.SetStatus(message, 0);

                        if (_mainForm == null)
                            throw new OperationCanceledException(_translationService.Translate(TranslationKeys.Hauptform_nicht_erstellt));

                        // Settings are saved only after the main form exists, so a failed login
                        // never records the user or language.
                        UpdateUserSettings();

                        // Removing before adding guarantees exactly one Shown subscription on the
                        // main form.
                        _mainForm.Shown -= _mainForm_Shown;
                        _mainForm.Shown += _mainForm_Shown;
                        _mainForm.Show();

                        LoadingSplashScreen.SetStatus(message, 0);

                        var appDataPath = CaptureThisPathHelper.GetAppDataPath();
                        // The legacy connection files are removed only after a successful login,
                        // so a failed first start can still copy them again.
                        DeleteOldConnectionFiles(appDataPath, DbConnectionPath);


                        // The form is hidden rather than closed, so it keeps its fields (including
                        // _mainForm) alive; FormClosing cleanup does not run at this point.
                        DialogResult = DialogResult.OK;
                        Hide();

                        //Stop StopWatch
                        sw.Stop();
                        _log.InfoFormat($"Start in {sw.ElapsedMilliseconds} ms");
                    }
                    finally
                    {
                        LoadingSplashScreen.CloseForm();
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    var caption = _translationService.Translate(TranslationKeys.Fehler_bei_Anmeldung);
                    MessageBoxAdapter.Show(ex.Message, caption, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    txtPassword.Focus();
                }
            }
            finally
            {
                btnErweitert.Enabled = oldBtnErwEnabled;
                btnLogin.Enabled = true;
            }
        }

        /// <summary>
        /// Throws a plain Exception with the translated wrong-credentials text when user or
        /// password is blank or whitespace; otherwise returns whatever IUserLoginService.LoginUser
        /// gives, which LoginUser then reads for maintenance state and user data.
        /// </summary>
        private valreza.Learning.Domain.Entities.Login.Login Login(string user, string password)
        {
            if (!string.IsNullOrWhiteSpace(user) && !string.IsNullOrWhiteSpace(password))
            {
            }
            else
            {
                var msg = _translationService.Translate(TranslationKeys.Benutzername_Passwort_falsch);
                var exception = new Exception(msg);
                throw exception;
            }

            var loginService = Kernel.Instance.Get<IUserLoginService>();

            valreza.Learning.Domain.Entities.Login.Login login = null;

            if (login == null)
            {
                login = loginService.LoginUser(user, password);
            }

            return login;
        }

        /// <summary>
        /// Stops the login timer started in LoginUser once the new main form becomes visible.
        /// </summary>
        private void _mainForm_Shown(object sender, EventArgs e)
        {
            GlobalPerformanceStopWatch.Stop("Anmelden");
        }

        /// <summary>
        /// Always stores the current LCID, stores the user name only when StoreLastUser is set,
        /// then saves all changed settings, including workflow values taken from command-line
        /// arguments.
        /// </summary>
        private void UpdateUserSettings()
        {
            try
            {
                Settings.Default.LastLCID = TranslationSession.Instance.Current_LCID;
                if (Settings.Default.StoreLastUser)
                {
                    Settings.Default.LastUser = txtUsername.Text;
                }
                Settings.Default.Save();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Erstellt das Hauptform und führt alle global relevanten Operationen aus
        /// Ablauf:
        /// 1. laden der Einstellungen in der Datenbank
        /// 2. Initialisierung des Hauptmanagers und des Cachemanagers
        /// 3. Initialisierung der Caches
        /// 4. setzen der mandantenabhängigen Datenbankverbindung
        /// </summary>
        /// <param name="login">Login Informationen</param>
        public Form CreateMainForm(valreza.Learning.Domain.Entities.Login.Login login, string profileName)
        {
            // Both arguments are required: a null login or blank profile name throws
            // ArgumentNullException before any shared state is touched.
            if (login == null) throw new ArgumentNullException(nameof(login));
            if (string.IsNullOrWhiteSpace(profileName)) throw new ArgumentNullException(nameof(profileName));

            _log.InfoFormatOrConsole("CreateMainForm started");

            // Aktuelles Profil sichern
            var profileService = Kernel.Instance.Get<IProfileService>();
            // The profile is fetched again by name, so the main form works with the stored version
            // rather than the combo item; an unknown name throws OperationCanceledException.
            var profile = profileService.GetByName(profileName);
            if (profile == null)
            {
                string msg = string.Format(_translationService.Translate(TranslationKeys.Profilname_nicht_gefunden), profileName);
                throw new OperationCanceledException(msg);
            }

            SettingsUpdaterByProfile.RunUpdatesByProfile(profile);

            // Login-Objekte besorgen
            var workingObject = WorkingObject.Instance;
            // Login and profile are put on the shared working object before the cache and main
            // manager are built, because those read them.
            workingObject.Login = login;
            workingObject.ChosenProfile = profile;

            var settings = Kernel.Instance.Get<LearningSettings>();
            // The profile setting is taken as minutes; the default 10 gives a lock timeout of ten
            // minutes.
            settings.FingerprintLockTimeOut = new TimeSpan(0, profile.GetCustomSettingValue(ProfileCustomSettingConstants.Training_FingerprintLockTimeOut, 10), 0);

            // These two date-normalization switches are static and apply to the whole process,
            // default false.
            valreza.CaptureIntelligence.Services.OcrNormalizations.NormalizationProvider.SimpleDateNormalizationProvider.AllowSeparatorReplacement = profile.GetCustomSettingValue(ProfileCustomSettingConstants.DateTimeFormat_AllowSeparatorReplacement, false);
            valreza.CaptureIntelligence.Services.OcrNormalizations.NormalizationProvider.SimpleDateNormalizationProvider.UseLastDayOfMonth = profile.GetCustomSettingValue(ProfileCustomSettingConstants.DateTimeFormat_UseLastDayOfMonth, false);

            // Main-Manager, CacheManager, etc. initialisieren
            InitCacheAndMainManager(true);

            // The setting defaults to true only on the developer-machine check. The catalog name
            // of the last set-up client connection is compared, ignoring case, with the initial
            // catalog in the workflow server's connection string; "Docs" and "DOCS" count as
            // equal, while any other difference throws OperationCanceledException and ends the
            // login.
            if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.CheckLTvsWFDatabase, DebugTools.IsValrezaPC()))
            {
                var connectionFactory = Kernel.Instance.Get<IDBConnectionFactory>();
                var usedLTDatabase = connectionFactory.LastSetupDbConnection.Catalog;

                var usedWFdatabase = WorkflowSession.Instance.WorkflowDocumentManager.GetUsedDatabase();
                var builder = new SqlConnectionStringBuilder(usedWFdatabase);
                var usedWFdatabase2 = builder.InitialCatalog;

                if (!string.Equals(usedLTDatabase, usedWFdatabase2, StringComparison.InvariantCultureIgnoreCase))
                {
                    var msg = string.Format(_translationService.Translate(TranslationKeys.Datenbanken_stimmen_nicht_überein) + " ({0} != {1})!", usedLTDatabase, usedWFdatabase2);
                    throw new OperationCanceledException(msg);
                }
            }

            // löschen des profilabhängigen Caches und der lookups
            LookupCompletionService.Clear();
            CompletionSession.Instance.Clear();
            // The completion session is cleared before the profile is assigned, so cached
            // completions never belong to a previous profile.
            CompletionSession.Instance.ChosenProfile = profile;

            // Profilabhängige Settings abfragen
            DelayTextBox.DelayDefault = profile.GetCustomSettingValue(ProfileCustomSettingConstants.DELAYTEXTBOX_SEARCH_DELAY_IN_SECONDS, 1) * 1000;
            // The search delay on the line above turns profile seconds into milliseconds, so the
            // default 1 becomes 1000. The background cache load is started only when its profile
            // setting is true (the default); RunWorkerAsync throws while the worker is still busy,
            // and any exception here is logged and the login continues without the background
            // load.
            if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.InitEntityCacheOnLogin, true))
            {
                _log.Warn("Init BackgroundWorker4EntityCache");
                try
                {
                    if (backgroundWorker4EntityCache.IsBusy)
                    {
                        _log.Warn("Cancel BackgroundWorker4EntityCache");
                        backgroundWorker4EntityCache.CancelAsync();
                        Thread.Sleep(10);
                    }
                    backgroundWorker4EntityCache.RunWorkerAsync();
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }

            // Shortcutlist bauen
            ShortCutListHelper.InitShortCutList();

            // Rest des Logins
            var user = workingObject.Login.User;
            // Root users get extra checks: the log folder under the current directory must exist,
            // otherwise the thrown DirectoryNotFoundException is caught below and reported through
            // HandleException; an unwritable folder turns log4net off after a warning. The
            // workflow database check follows in every case.
            _log.InfoFormat("Login: {0}", user.Name);

            if (user.IsRoot)
            {
                DebugCTTools.WriteLine4Debug($"Login as Root: {user}");
                string path = Directory.GetCurrentDirectory();
                string pathString = Path.Combine(path, "log");
                // Folder log always required for further processing
                try
                {
                    if (!Directory.Exists(pathString))
                    {
                        var directoryNotFoundException = string.Format(_translationService.Translate(TranslationKeys.Verzeichnis_existiert_nicht), pathString);
                        _log.Fatal(directoryNotFoundException);
                        throw new DirectoryNotFoundException(directoryNotFoundException);
                    }
                    // we continue without logging
                    if (!DiskTools.CanWriteToPath(pathString))
                    {
                        string caption = _translationService.Translate(TranslationKeys.Achtung);
                        string noLog = string.Format(_translationService.Translate(TranslationKeys.KeinZugriffPfad_p0), pathString) + Environment.NewLine + _translationService.Translate(TranslationKeys.Kein_Protokoll_fuer_ct);
                        MessageBoxAdapter.Show(noLog, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        LogManager.Log4NetDisabled = true;
                    }
                }
                catch (UnauthorizedAccessException ex)
                {
                    string caption = _translationService.Translate(TranslationKeys.Achtung);
                    string noLog = string.Format(_translationService.Translate(TranslationKeys.Benutzer_p0_kein_Zugriff_Pfad_p1), EnvironmentTools.FullUserName, pathString) + Environment.NewLine + ex.Message;
                    MessageBoxAdapter.Show(noLog, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }
                catch (Exception exc)
                {
                    HandleException(exc);
                }

                CheckWorkflowDB();
            }

            var loginService = Kernel.Instance.Get<ILoginLogService>();
            // Every login is recorded with the application user, the operating-system user and the
            // machine name.
            loginService.LogLogin(user.Name, EnvironmentTools.FullUserName, EnvironmentTools.MachineName);

            if (user.IsRoot)
            {
                // KeyColumns prüfen
                List<String> list = null;
                // For root users, fields without key columns are listed in a warning box; the
                // login still proceeds.
                var valueListService = Kernel.Instance.Get<IValueListService>();
                var all = valueListService.CheckForKeyColumnsByFields(out list);
                if (!all)
                {
                    StringBuilder result = new StringBuilder();
                    result.AppendLine(_translationService.Translate(TranslationKeys.KeyColumnSplashLine1));
                    result.AppendLine(string.Join(Environment.NewLine, list));
                    result.AppendLine();
                    result.AppendLine(_translationService.Translate(TranslationKeys.KeyColumnSplashLine2));
                    result.AppendLine(_translationService.Translate(TranslationKeys.KeyColumnSplashLine3));

                    MessageBoxAdapter.Show(result.ToString(), _translationService.Translate(TranslationKeys.Achtung), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }
            }

            // Writes an info and a debug entry to the system log; a failure here is only logged so
            // it never blocks the login.
            try
            {
                var version = VersionHelper.GetAssemblyFileVersion();
                var versionString = version.ToStringByDefaultFormat();

                var logEntry = "Login of " + EnvironmentTools.FullUserName + " as " + user.Name + " with " + versionString;
                // System Log: Startups
                var systemLogService = Kernel.Instance.Get<ISystemLogService>();
                systemLogService.Insert("Login", logEntry, "Info");

                systemLogService.Insert("Login", $"Login from Host:{EnvironmentTools.MachineName} CPU={SystemInfo.ProcessorCount} RAM={SystemInfo.TotalPhysicalMemoryInMB}MB", "Debug");
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            // The new main form is kept in the field and returned; LoginUser stores it again as
            // _mainForm.
            form = new frmLearning();

            _log.InfoFormatOrConsole("CreateMainForm finished");
            return form;
        }

        /// <summary>
        /// Runs on the background worker thread. After a two-second pause it builds the entity
        /// cache for the chosen profile and the selected client ids and logs the elapsed time in
        /// readable form. It does nothing without a profile or when the profile disables the cache
        /// load, and any exception is only logged.
        /// </summary>
        private void backgroundWorker4EntityCache_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                //Backgroundworker für Cache-Initialisirug
                var profile = WorkingObject.Instance.ChosenProfile;
                if (profile != null)
                {
                    if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.InitEntityCacheOnLogin, true))
                    {
                        Application.DoEvents();

                        Thread.Sleep(2000);

                        Stopwatch sw = new Stopwatch();
                        sw.Start();
                        var entityCacheInitializer = Kernel.Instance.Get<IEntityCacheInitializer>();

                        var clientIdList = WorkingObject.Instance.SelectedClientIds;
                        entityCacheInitializer.Initialize(profile, clientIdList);

                        sw.Stop();
                        var s = $"Initialisierung des Caches: {HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed)}";
                        DebugCTTools.WriteLine4Debug(s);
                        _log.Info(s);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Used by UseDBConnection: resets shared state, optionally builds the cache and main
        /// manager, and then loads the profile list. An exception whose message contains
        /// NeededUpdateApplicationClose ends the application; every other exception is rethrown to
        /// UseDBConnection's caller.
        /// </summary>
        private void Initialize(bool ignoreUpdate, bool ignoreInitCache)
        {
            try
            {
                DebugCTTools.WriteLine4Debug("InitializeWorkingObject");
                Reset();

                if (!ignoreInitCache)
                {
                    //Die Entity-Cache Geschichte zu der Workflow-Connection gezogen,
                    InitCacheAndMainManager(ignoreUpdate);
                }

                InitProfileList();
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("NeededUpdateApplicationClose"))
                    Application.Exit();
                else
                    throw;
            }
        }

        /// <summary>
        /// Gives the working object a fresh, cleared entity cache from the kernel, resets the
        /// training session and initializes the main manager with the saved workflow flag. With
        /// ignoreUpdate true no version updater is passed, as happens for a read-only start and
        /// from CreateMainForm. The recognition runner is always put into learning mode.
        /// </summary>
        private static void InitCacheAndMainManager(bool ignoreUpdate)
        {
            WorkingObject.Instance.EntityCache = Kernel.Instance.Get<IEntityCache>();
            WorkingObject.Instance.EntityCache.Clear();

            TrainingSession.Instance.Reset();

            IVersionUpdater versionUpdater = ignoreUpdate ? null : Kernel.Instance.Get<IVersionUpdater>();
            WorkingObject.Instance.InitializeMainManager(WorkingObject.Instance.EntityCache, false, Settings.Default.UseWorkflow, versionUpdater);

            ManagerMode mode = ManagerMode.Learning;
            WorkingObject.Instance.RecognitionRunner.Initialize(mode);
        }

        /// <summary>
        /// Loads the active profiles, creating and re-reading a profile named Standard when none
        /// exist, so the combo is never left empty by a fresh database. Default users and
        /// permissions are ensured next. The combo is enabled only with more than one profile,
        /// filled inside Begin/EndUpdate to avoid redrawing per item, and the first profile is
        /// selected and the theme reapplied.
        /// </summary>
        private void InitProfileList()
        {
            var profileService = Kernel.Instance.Get<IProfileService>();
            var profiles = profileService.GetAllActiveProfiles();
            // create default profile
            if (profiles == null || profiles.Count == 0)
            {
                var profile = new Profile() { Name = "Standard" };
                profileService.Insert(profile);
                profiles = profileService.GetAllActiveProfiles();
            }

            CheckUsersAndPermissions();

            if (profiles != null && cbProfiles != null)
            {
                //Combo muss aktiv sein!
                cbProfiles.Enabled = profiles.Count > 1;
                cbProfiles.Properties.Items.BeginUpdate();
                // Wegen hässlichem redraw Effekt
                foreach (var profile in profiles)
                {
                    cbProfiles.Properties.Items.Add(profile);
                }
                cbProfiles.Properties.Items.EndUpdate();
                if (cbProfiles.Properties.Items.Count > 0)
                {
                    cbProfiles.SelectedIndex = 0;
                    InitOEMLayout();
                }
            }

        }

        /// <summary>
        /// Order matters: the working object is reset and its login data cleared before its
        /// instance is dropped, and the profile combo is emptied so a following InitProfileList
        /// cannot add duplicates.
        /// </summary>
        private void Reset()
        {
            WorkingObject.Instance.Reset();

            cbProfiles?.Properties.Items.Clear();
            WorkingObject.Instance.ClearLoginRelatedData();
            WorkingObject.ClearInstance();
            LookupControlCache.Reset();
        }

        /// <summary>
        /// A connection chosen in the connection control is applied with a full cache and
        /// main-manager build. It is added to the history only when no stored connection is
        /// similar; the cast to DBConnection throws for other IDBConnection types, and
        /// HandleException reports it.
        /// </summary>
        private void dbConnectionControl1_ChangedDataConnection(object sender, DataConnectionChangedEventArgs e)
        {
            try
            {
                UseDBConnection(e.DbConnection, false);

                if (!_allConnections.Any(c => c.IsSimilar(e.DbConnection)))
                {
                    _allConnections.Add((DBConnection)e.DbConnection);
                    cbConnectionHistory.Properties.Items.Add(e.DbConnection);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        #endregion

        #region FORM BEHAVIOR & VARS

        /// <summary>
        /// Resolves to the process working directory, not the executable's folder, so legacy
        /// connection files follow wherever the process was started.
        /// </summary>
        private static string DbConnectionPath
        {
            get
            {
                return Directory.GetCurrentDirectory();
            }
        }

        private void btnErweitert_Click(object sender, EventArgs e)
        {
            // Toggles the extended area: at the big size the window shrinks to the login panel, at
            // any other size it grows to show the tab control.
            var hideExtendedConfig = Size == _bigSize;
            HideExtendedConfig(hideExtendedConfig);
        }

        private void HideExtendedConfig(bool hide)
        {
            Size = hide ? _smallSize : _bigSize;
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            DebugCTTools.WriteLine4Debug(nameof(btnLogin_Click) + "()");
            LoginUser();
        }

        #endregion

        #region Methods

        /// <summary>
        /// The connection lives only inside the connection control; this property just forwards to
        /// it and is null until a connection is applied.
        /// </summary>
        public IDBConnection DBConnection
        {
            get
            {
                return dbConnectionControl1.DbConnection;
            }
            set
            {
                dbConnectionControl1.DbConnection = value;
            }
        }

        /// <summary>
        /// Applies a history entry only when no connection is active yet or the entry differs from
        /// the current one. A non-DBConnection item becomes null through the as-cast, and
        /// UseDBConnection then shows the configure-first hint.
        /// </summary>
        private void cbOldConnections_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (cbConnectionHistory.SelectedItem != null)
                {
                    DBConnection connection = cbConnectionHistory.SelectedItem as DBConnection;
                    if (DBConnection == null || !DBConnection.CompareTo(connection))
                    {
                        dbConnectionControl1.DbConnection = connection;
                        UseDBConnection(dbConnectionControl1.DbConnection);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        #endregion

        /// <summary>
        /// With a null connection only a configure-first hint is shown. Otherwise the connection is
        /// set on the factory and NHibernate, an empty database raises EmptyDataBaseException
        /// (shown below), and the schema version is compared with the application. Depending on
        /// that and on user answers the method initializes normally, starts read-only, stops for a
        /// database update, launches an updater script or exits. When initialization is skipped,
        /// shared state is reset and the refresh button appears if no profiles remain.
        /// </summary>
        public void UseDBConnection(IDBConnection connection, bool ignoreInitCache = false)
        {
            if (connection == null)
            {
                var msg = _translationService.Translate(TranslationKeys.Zuerst_Verbindung_konfigurieren);
                var caption = _translationService.Translate(TranslationKeys.Hinweis);
                MessageBoxAdapter.Show(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
            else
            {
                try
                {
                    // Get DB Info
                    var auf = _translationService.Translate(TranslationKeys.Auf);
                    // The catalog and server text is reused in the log and in the update dialogs.
                    var dbInfo = connection.Catalog + " " + auf + " " + connection.Server;
                    _log.Info("UseDBConnection: " + dbInfo);

                    // Set up connection
                    var connectionFactory = Kernel.Instance.Get<IDBConnectionFactory>();
                    connectionFactory.Setup(connection);
                    NHibernateHelper.SetupFromDBConnection(connection);

                    // Check for empty database
                    var versionService = Kernel.Instance.Get<IVersionService>();
                    versionService.CheckForEmptyDatabase();

                    // Check for current version
                    var versionUpdater = Kernel.Instance.Get<IVersionUpdater>();
                    // The updater is reset before checking, so a result from an earlier connection
                    // cannot leak into this one.
                    versionUpdater.Reset();
                    var updateCheckResult = versionUpdater.CheckForUpdate(false);

                    // Initialize app?
                    bool initApp = true;
                    // initApp decides whether Initialize runs at the end; readOnlyApp is passed as
                    // its ignoreUpdate argument, so a read-only start builds the main manager
                    // without a version updater.
                    bool readOnlyApp = false;

                    if (!updateCheckResult.IsUpToDate)
                    {
                        // This branch is taken when the database cannot be updated by this
                        // application, for example when the database version is newer. Declining
                        // the first question calls Application.Exit, which only asks the message
                        // loop to end, so the code below still runs.
                        if (!updateCheckResult.IsDataBaseUpdatePossible)
                        {
                            string caption = _translationService.Translate(TranslationKeys.Achtung);
                            string text = "";
                            if (!string.IsNullOrWhiteSpace(updateCheckResult.DataBaseVersion.ToString()) &&
                                !string.IsNullOrWhiteSpace(updateCheckResult.AssemblyVersion.ToString()))
                            {
                                var descriptionMessage = string.Format(_translationService.Translate(TranslationKeys.DB_neuer_als_Anwendung) + " {0}>{1}", updateCheckResult.DataBaseVersion, updateCheckResult.AssemblyVersion, dbInfo);
                                text = string.Format("Datenbank: {0} > Anwendung: {1}", updateCheckResult.DataBaseVersion, updateCheckResult.AssemblyVersion);
                                _log.InfoFormat(text);

                                DialogResult userResult = MessageBoxAdapter.Show(descriptionMessage, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2, MessageBoxOptions.DefaultDesktopOnly);
                                if (userResult != DialogResult.Yes)
                                {
                                    _log.InfoFormat("Anwendung wegen Versionsunterschied beendet!");
                                    initApp = false;
                                    Application.Exit();
                                }
                            }

                            var profileService = Kernel.Instance.Get<IProfileService>();
                            var profile = profileService.GetDefaultProfile();
                            // The updater script comes from the default profile and is empty by
                            // default, which skips the whole script branch.
                            var executableFile = profile.GetCustomSettingValue(ProfileCustomSettingConstants.CLIENT_UPDATER_SCRIPT, "");
                            if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.VALREZA_PC2))
                            {
                                executableFile = @"C:\VALREZA\Deployment\Network_Deployment_4_CT.bat";
                            }
                            if (!string.IsNullOrWhiteSpace(executableFile))
                            {
                                try
                                {
                                    var msg = _translationService.Translate(TranslationKeys.Updater_in_p0_ausfuehren_p1);
                                    var userMsg = string.Format(msg, executableFile, text);
                                    DialogResult userResult = MessageBoxAdapter.Show(userMsg, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2, MessageBoxOptions.DefaultDesktopOnly);
                                    if (userResult == DialogResult.Yes)
                                    {
                                        if (!File.Exists(executableFile))
                                        {
                                            var fileMsg = _translationService.Translate(TranslationKeys.Nicht_auf_Datei_p0_zugegriffen);
                                            var msgBoxText = string.Format(fileMsg, executableFile);
                                            MessageBoxAdapter.Show(msgBoxText, caption, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                                        }
                                        else
                                        {
                                            // The target path defaults to the folder containing
                                            // the executable; a different configured target is
                                            // used but logged as a warning. Missing folders are
                                            // only logged, and the script still starts.
                                            var targetProperty = profile.GetCustomSettingValue(ProfileCustomSettingConstants.CLIENT_SOURCE_PATH, "");
                                            var di = new DirectoryInfo(Application.ExecutablePath);
                                            var currentSourcePath = di.Parent.FullName;

                                            string targetPath = profile.GetCustomSettingValue(ProfileCustomSettingConstants.CLIENT_TARGET_PATH, "");
                                            if (string.IsNullOrWhiteSpace(targetPath))
                                            {
                                                targetPath = currentSourcePath;
                                            }
                                            else if (targetPath != currentSourcePath)
                                            {
                                                _log.Warn(targetPath + " != " + currentSourcePath);
                                            }

                                            if (!Directory.Exists(targetPath))
                                            {
                                                _log.Warn("Targetpath: " + targetPath + " does not exist");
                                            }
                                            else
                                            {
                                                _log.Info("Use Targetpath: " + targetPath);
                                            }

                                            if (!Directory.Exists(targetProperty))
                                            {
                                                _log.Warn("Sourcepath: " + targetProperty + " does not exist");
                                            }
                                            else
                                            {
                                                _log.Info("Use Sourcepath: " + targetProperty);
                                            }

                                            // Both paths are passed wrapped in double quotes and
                                            // separated by a space, so an empty source path still
                                            // reaches the script as an empty quoted argument.
                                            // After starting the script the application exits and
                                            // the method returns at once.
                                            var arguments = ("\"" + targetPath + "\" \"" + targetProperty + "\"").Trim();
                                            _log.InfoFormat("START: {0} {1}", executableFile, arguments);
                                            Process.Start(executableFile, arguments);
                                            Application.Exit();
                                            return;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    HandleException(ex);
                                }
                            }

                            // Last resort after a failed or skipped updater: Yes starts the
                            // application read-only, No skips initialization. When a version text
                            // exists it is appended in brackets to the question.
                            var productName = "CaptureThis!";
                            var descriptionMessageRetry = string.Format(_translationService.Translate(TranslationKeys.Trotz_versionsunterschiede_p0_starten), productName);
                            if (!string.IsNullOrWhiteSpace(text))
                            {
                                //Text = "Datenbank: xx > Anwendung: yy
                                descriptionMessageRetry += string.Format(" ({0})", text);
                            }
                            DialogResult userResultRetry = MessageBoxAdapter.Show(descriptionMessageRetry, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2, MessageBoxOptions.DefaultDesktopOnly);
                            if (userResultRetry == DialogResult.Yes)
                            {
                                initApp = true;
                                readOnlyApp = true;
                            }
                            else
                            {
                                initApp = false;
                            }
                        }
                        else
                        {
                            var descriptionMessage = string.Format(_translationService.Translate(TranslationKeys.DB_p0_aktualisieren_p1p2), dbInfo, updateCheckResult.DataBaseVersion, updateCheckResult.AssemblyVersion) + Environment.NewLine +
                                _translationService.Translate(TranslationKeys.DB_update_jetzt);
                            var caption = _translationService.Translate(TranslationKeys.Achtung);
                            DialogResult userResult = MessageBoxAdapter.Show(descriptionMessage, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2, MessageBoxOptions.DefaultDesktopOnly);
                            // The database can be updated. Yes runs CheckForUpdate(true) to
                            // perform the update; either answer leaves initApp false, so the form
                            // is reset and the user must initialize again after the update.
                            if (userResult == DialogResult.Yes)
                            {
                                //UPDATE
                                UpdateCheckResult updateCheckResult2 = versionUpdater.CheckForUpdate(true);
                                //erneuter Abbruch um Datenbankabhängigkeiten-Calculation-Mandantenfeld zu erfüllen
                                initApp = false;
                            }
                            else
                            {
                                initApp = false;
                            }
                        }
                    }


                    // AfterVersionUpdate

                    if (CheckForUpdateReRun(updateCheckResult, versionUpdater))
                    {
                        // When a rerun is reported, the application exits instead of initializing.
                        Application.Exit();
                        return;
                    }

                    if (initApp)
                    {
                        Initialize(readOnlyApp, ignoreInitCache);
                    }
                    else
                    {
                        Reset();
                        refreshButton.Visible = cbProfiles.Properties.Items.Count == 0;
                    }
                }
                catch (EmptyDataBaseException ex)
                {
                    // An empty database is reported and logged; nothing is reset here, so shared
                    // state keeps whatever it had before this call.
                    var descriptionMessage = _translationService.Translate(TranslationKeys.Leere_Datenbank);
                    var caption = _translationService.Translate(TranslationKeys.Fehler);
                    MessageBoxAdapter.Show(descriptionMessage, caption, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    _log.Error(descriptionMessage);
                    _log.Error(ex);
                }
            }
        }

        /// <summary>
        /// Throws ArgumentNullException for a null update result; otherwise it reads the default
        /// profile and returns false.
        /// </summary>
        private static bool CheckForUpdateReRun(UpdateCheckResult updateCheckResult, IVersionUpdater versionUpdater)
        {
            if (updateCheckResult == null)
            {
                throw new ArgumentNullException(nameof(updateCheckResult));
            }

            var profileService = Kernel.Instance.Get<IProfileService>();
            var profile = profileService.GetDefaultProfile();
            if (profile.IsBookingProduct())
            {
            }

            return false;
        }

        #region LoginUser-Related - Passwort und Username

        private static void CheckUsersAndPermissions()
        {
            // Ensures default login data in the database; runs every time the profile list is
            // loaded.
            var userLoginService = Kernel.Instance.Get<IUserLoginService>();
            userLoginService.InitDefaultData();
        }

        #endregion

        #region Workflow Layout and Functionality

        /// <summary>
        /// Workflow Optionen speichern
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSaveWFConnectionSettings_Click(object sender, EventArgs e)
        {
            // Host and port are required only while Settings.UseWorkflow is on, which the checkbox
            // handler keeps in step with the checkbox. The values are saved, the IoC kernel is
            // rebuilt, and then the workflow is either connected with a forced test or torn down.
            // A failed monitor close stops the method early; otherwise the current database
            // connection is applied again against the rebuilt kernel.
            try
            {
                if (Settings.Default.UseWorkflow)
                {
                    if (string.IsNullOrEmpty(tbxWFHost.Text))
                    {
                        var descriptionMessage = _translationService.Translate(TranslationKeys.Servername_nicht_angegeben);
                        var caption = _translationService.Translate(TranslationKeys.Fehlerhafte_Eingabe);
                        MessageBoxAdapter.Show(descriptionMessage, caption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        return;
                    }

                    if (string.IsNullOrEmpty(tbxWFPort.Text))
                    {
                        var descriptionMessage = _translationService.Translate(TranslationKeys.Serverport_nicht_angegeben);
                        var caption= _translationService.Translate(TranslationKeys.Fehlerhafte_Eingabe);
                        MessageBoxAdapter.Show(descriptionMessage, caption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        return;
                    }
                }

                Settings.Default.WorkflowServer = tbxWFHost.Text;
                Settings.Default.WorkflowPort = tbxWFPort.Text;
                Settings.Default.WorkflowUseHttps = chxWFHttps.Checked;
                Settings.Default.Save();

                var learningSettings = Kernel.Instance.Get<LearningSettings>();
                learningSettings.EnableFormFunctions = Settings.Default.FormsActive;

                InitializeKernel();
                if (cbxUseWF.Checked)
                {
                    // A forced test always reconnects; only success gets a message here, since
                    // failures have already been shown by InitializeWorkflowConnection.
                    if (InitializeWorkflowConnection(tbxWFHost.Text, tbxWFPort.Text, chxWFHttps.Checked, true))
                    {
                        var caption = _translationService.Translate(TranslationKeys.Hinweis);
                        var message = _translationService.Translate(TranslationKeys.Verbindung_zum_Workflow_erfolgreich);
                        MessageBoxAdapter.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    }
                }
                else
                {
                    // Disconnecting clears the archive connection and document manager first; the
                    // monitor is closed and the workflow menus are turned off through
                    // LearningSettings.
                    WorkingObject.Instance.WorkflowArchiveConnection = null;
                    WorkflowSession.Instance.WorkflowDocumentManager = null;

                    if (WorkflowSession.Instance.WorkflowMonitor != null)
                    {
                        try
                        {
                            WorkflowSession.Instance.WorkflowMonitor.Close();

                            // notwendig, damit die Menüs ausgeblendet werden
                            Kernel.Instance.Get<LearningSettings>().UseWorkflow = false;
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                            WorkflowSession.Instance.WorkflowMonitor = null;

                            MessageBoxAdapter.Show(ex.Message, _translationService.Translate(TranslationKeys.Workflow_Verbindungsfehler), MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                            return;
                        }
                    }

                    // Reached on a successful close or when no monitor existed; the monitor
                    // reference is always dropped.
                    WorkflowSession.Instance.WorkflowMonitor = null;
                }

                // Re-applies the current database connection so database setup, version check and
                // profile list run again after the kernel reset.
                UseDBConnection(dbConnectionControl1.DbConnection);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Kernel initialisieren
        /// </summary>
        private void InitializeKernel()
        {
            // The web flag and module search are set before the kernel reset so the rebuilt kernel
            // sees them; the training session then registers its services in the new kernel.
            ServiceBase.UseWeb = Settings.Default.UseWebConnection;

            valreza.AF.Common.IoC_Kernel.Kernel.SearchModules = true;
            valreza.AF.Common.IoC_Kernel.Kernel.Reset();

            TrainingSession.InitializeKernel();
        }

        private void cbxUseWF_CheckedChanged(object sender, EventArgs e)
        {
            // Mirrors the checkbox into the in-memory Settings, which are persisted only by a
            // later Save. Host, port and history inputs follow the checkbox, while the HTTPS box
            // stays enabled.
            Settings.Default.UseWorkflow = cbxUseWF.Checked;

            workflowHistoryComboBox.Enabled = cbxUseWF.Checked;
            tbxWFHost.Enabled = cbxUseWF.Checked;
            tbxWFPort.Enabled = cbxUseWF.Checked;
        }

        /// <summary>
        /// Validates host and port, then copies host, port and HTTPS into the workflow session and
        /// notes whether any of them changed. A reconnect happens only when forced, changed, the
        /// last check failed, or monitor or archive connection are missing; otherwise it returns
        /// true without network access. Example: unchanged settings after a successful check, with
        /// both objects present, return true at once. Every failure shows a message, marks the last
        /// check as failed and returns false.
        /// </summary>
        private bool InitializeWorkflowConnection(string workflow, string port, bool https, bool forceTest = false)
        {
            var caption = _translationService.Translate(TranslationKeys.Workflow_Verbindungsfehler);

            string host = workflow;
            if (string.IsNullOrEmpty(host))
            {
                MessageBoxAdapter.Show(_translationService.Translate(TranslationKeys.Servername_nicht_angegeben), caption, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return false;
            }

            string aport = port;
            if (string.IsNullOrEmpty(aport))
            {
                MessageBoxAdapter.Show(_translationService.Translate(TranslationKeys.Serverport_nicht_angegeben), caption, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return false;
            }

            try
            {
                //Falsche Verbindung wegwerfen
                var connectionChanged = false;
                if (WorkflowSession.Instance.WorkFlowHost != host)
                {
                    WorkflowSession.Instance.WorkFlowHost = host;
                    connectionChanged = true;
                }
                if (WorkflowSession.Instance.WorkFlowPort != port)
                {
                    WorkflowSession.Instance.WorkFlowPort = port;
                    connectionChanged = true;
                }
                if (WorkflowSession.Instance.UseHttps != https)
                {
                    WorkflowSession.Instance.UseHttps = https;
                    connectionChanged = true;
                }

                // EndpointNotFoundException derives from CommunicationException, so an unreachable
                // endpoint lands in the first catch below rather than propagating.
                if (forceTest || connectionChanged || WorkflowSession.Instance.LastCheckSuccessful == false || WorkflowSession.Instance.WorkflowMonitor == null || WorkingObject.Instance.WorkflowArchiveConnection == null)
                {
                    // Workflow Initialisieren
                    if (Environment.UserInteractive)
                    {
                        DebugCTTools.WriteLine4Debug($"{nameof(InitializeWorkflowConnection)}");
                    }
                    WorkflowSession.Instance.InitializeWorkflow(host, port, https);

                    // The archive connection is rebuilt on the new document manager so the working
                    // object never keeps one bound to the previous server.
                    WorkingObject.Instance.WorkflowArchiveConnection = new WorkflowArchiveConnection(WorkflowSession.Instance.WorkflowDocumentManager);

                    // check connection
                    var check = WorkflowSession.Instance.WorkflowDocumentManager.CheckConnection();
                    DebugCTTools.WriteLine4Debug($"CheckConnectionResult: {check}");
                    if (!check)
                    {
                        // The service address is shown with one part masked by asterisks.
                        var descriptionMessage = _translationService.Translate(TranslationKeys.Keine_Verbindung_zum_WorkflowSupervisor) + Environment.NewLine + valreza.Workflow.Core.ServicePortHelper.GetUriString(https, host, port, "**********");
                        MessageBoxAdapter.Show(descriptionMessage, caption, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

                        WorkflowSession.Instance.LastCheckSuccessful = false;

                        return false;
                    }

                    // A mismatch between client and server database only produces a warning here;
                    // the connection still counts as successful.
                    CheckWorkflowDB();

                    // notwendig, damit die Menüs sichtbar sind
                    var settings = Kernel.Instance.Get<LearningSettings>();
                    // The workflow menus rely on this flag, and the success flag lets later calls
                    // skip the reconnect.
                    settings.UseWorkflow = true;
                    WorkflowSession.Instance.LastCheckSuccessful = true;
                }
                else
                {
                    _log.DebugFormat("Verbindung nicht notwendig!");
                }

                return true;
            }
            catch (CommunicationException ex)
            {
                _log.Error(ex);
                WorkflowSession.Instance.LastCheckSuccessful = false;

                string text = _translationService.Translate(TranslationKeys.CTServer_keine_verbindung) + Environment.NewLine + _translationService.Translate(TranslationKeys.Bitte_wenden_sie_sich_an_Ihren_CT_Administrator);

                MessageBoxAdapter.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return false;
            }
            catch (TimeoutException ex)
            {
                _log.Error(ex);
                WorkflowSession.Instance.LastCheckSuccessful = false;
                string text = _translationService.Translate(TranslationKeys.CTServer_keine_verbindung) + Environment.NewLine + _translationService.Translate(TranslationKeys.Bitte_wenden_sie_sich_an_Ihren_CT_Administrator);

                MessageBoxAdapter.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return false;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                WorkflowSession.Instance.LastCheckSuccessful = false;

                MessageBoxAdapter.Show(ex.Message, caption, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return false;
            }
        }

        /// <summary>
        /// Compares, ignoring case, the initial catalog in the workflow server's connection string
        /// with the catalog of the last set-up client connection. A mismatch is logged and shown as
        /// an error box but does not stop anything, unlike the check in CreateMainForm. Exceptions,
        /// such as a missing document manager, are logged and shown only on developer machines.
        /// </summary>
        private static void CheckWorkflowDB()
        {
            try
            {
                var documentManager = WorkflowSession.Instance.WorkflowDocumentManager;
                var serverDbString = documentManager.GetUsedDatabase();
                var builder = new SqlConnectionStringBuilder(serverDbString);
                var serverDB = builder.InitialCatalog;

                var connectionFactory = Kernel.Instance.Get<IDBConnectionFactory>();
                var clientDBConnection = connectionFactory.LastSetupDbConnection;
                var clientDB = clientDBConnection.Catalog;
                var fm = "Server: " + serverDB + " vs Client: " + clientDB;

                if (!string.Equals(serverDB, clientDB, StringComparison.InvariantCultureIgnoreCase))
                {
                    var message = "Warning - Used Database is different from " + fm;
                    _log.Error(message);
                    MessageBoxAdapter.Show(message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }
                else
                {
                    _log.Info(fm);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                if (DebugTools.IsDeveloperPC())
                {
                    MessageBoxAdapter.Show(ex.ToString(), null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }
            }
        }

        #endregion

        #region Custom Control-Colors

        #region Password Textbox

        // Select all
        private void txtPassword_Enter(object sender, EventArgs e)
        {
            // Selecting everything on entry means typing replaces a prefilled or remembered
            // password instead of appending to it.
            txtPassword.SelectAll();
        }

        #endregion

        #region Password-Alternative Textbox

        // Select all
        private void txtPasswordAlternative_Enter(object sender, EventArgs e)
        {
            txtPasswordAlternative.SelectAll();
        }

        #endregion

        #region Drag Window

        /// <summary>
        /// Stores the press point relative to the control under the cursor. That control moves with
        /// the form, so in MouseMove the offset from this point is the distance to shift the form.
        /// </summary>
        private void form_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                _isFormBeingDragged = true;
                _mouseDownX = e.X;
                _mouseDownY = e.Y;
            }
        }

        private void form_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                _isFormBeingDragged = false;
            }
        }

        private void form_MouseMove(object sender, MouseEventArgs e)
        {
            if (_isFormBeingDragged)
            {
                Point temp = new Point();
                // Example: pressed at x 10, now at x 14, so the form moves 4 pixels right; it then
                // sits under the cursor again at x 10 for the next event.
                temp.X = Location.X + (e.X - _mouseDownX);
                temp.Y = Location.Y + (e.Y - _mouseDownY);
                Location = temp;
            }
        }

        #endregion Drag Window

        #endregion

        private void txtUsername_Enter(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// While AutoLogin is true, every attempt to show the form hides it again, so a
        /// command-line login never flashes the splash.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            if (AutoLogin == true)
                Visible = false;
        }

        private void CheckLicenseInitialize()
        {
            // The workflow is initialized first because the licensing data comes from the database
            // it pulls in; its result is ignored and its errors have already been shown.
            var useLicensing = LicensingCounterHelper.UseLicensing();
            // init wf, hier wird die Datenbank gezogen... 
            InitializeWorkflow();

            bool isWFLocal = WorkflowSession.Instance.IsWorkflowLocal;
            _log.InfoFormat($"IsWorkflowLocal={isWFLocal}");
            if (!isWFLocal) // außerhalb unserer Kontrolle
            {
            }


            if (!useLicensing)
            {
                _log.WarnFormat($"Lizenz wird nicht verwendet!");
            }

            // solange wir noch Dongles im Einsatz haben, prüfen wir die Lizenz
            if (!useLicensing)
            {
                // Without licensing, the trial calculation fills the counter label and may throw
                // when the trial has ended; CheckLicense is still called. With licensing, the
                // counter is shown only when a connection exists.
                documentCounterLabel.Visible = true;
                UseNonLicense();
                _licensingService.CheckLicense(_checkLicense);
            }
            else
            {
                if (DBConnection != null)
                {
                    UpdateLicenseText(false);
                }
            }
        }

        /// <summary>
        /// Computes the trial end from the linker build time. A build time more than 24 hours ahead
        /// of the clock throws, treating the system time as invalid. Developer machines get 30 days
        /// from now; everyone else runs until the end of the year that the build time plus three
        /// months falls in. Example: a November build is valid to the end of the next year, a March
        /// build to the end of the same year. Warnings start 14 days before the end.
        /// </summary>
        private void UseNonLicense()
        {
            var dllDate = BuildDateTool.RetrieveLinkerTimestamp();
            var now = DateTime.Now;
            if (dllDate > now.AddHours(24))
            {
                // say BYE
                throw new OperationCanceledException($"System datetime is invalid {dllDate} > {now}!");
            }

            string message = "";
            var licenseValidToDate = dllDate.AddMonths(3);
            var licenseWarningDate = dllDate.AddMonths(2);

            if (DebugTools.IsValrezaPC())
            {
                licenseValidToDate = DateTime.Now.AddDays(30);
            }
            else
            {
                licenseValidToDate = new DateTime(dllDate.AddMonths(3).Year, 12, 31);
            }

            licenseWarningDate = licenseValidToDate.AddDays(-14);
            // Remaining days are rounded to the nearest whole number, with halves to even: 20.6
            // becomes 21 and 2.5 becomes 2.
            var days = Math.Round((licenseValidToDate - now).TotalDays, 0, MidpointRounding.ToEven);

            // An ended trial throws OperationCanceledException after logging; during the warning
            // window a box shows the remaining days; otherwise the label shows the days and a
            // tooltip shows the end date.
            if (licenseValidToDate < now)
            {
                message = _translationService.Translate(TranslationKeys.Testversion_abgelaufen);
                _log.FatalFormat(message);
                throw new OperationCanceledException(message);
            }
            else if (licenseWarningDate < now)
            {
                var warningText = _translationService.Translate(TranslationKeys.TrialVersionWarning);
                message = string.Format(warningText, days);
                _log.WarnFormat(message);
                MessageBoxAdapter.Show(message, null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
            else
            {
                var trialText = _translationService.Translate(TranslationKeys.TrialValidDays);
                message = string.Format(trialText, days);

                var until = _translationService.Translate(TranslationKeys.Bis_zum);
                _toolTip.SetToolTip(documentCounterLabel, string.Format(until+ " {0}", licenseValidToDate));
            }

            documentCounterLabel.Text = message;
        }

        /// <summary>
        /// When a license is active, the Document Counter will be updated
        /// </summary>
        private void UpdateLicenseText(bool showOnly = true)
        {
            // Skipped entirely for web connections. The IP check runs only on developer machines
            // or for admin-like user names. An expired license offers the unlock dialog and then
            // recurses with showOnly false; declining exits the application. Afterwards the
            // counter label is filled from the license data; any exception turns the label into a
            // red error text.
            if (ServiceBase.UseWeb)
            {
                return;
            }

            try
            {
                // IP?
                string ipinfo;
                if ((DebugTools.IsValrezaPC() || UserNameIsAdmin() == true) && !_licensingService.CheckIP(out ipinfo))
                {
                    string caption = _translationService.Translate(TranslationKeys.Fehler);
                    MessageBoxAdapter.Show(ipinfo, caption, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }

                // License-Count verbraucht?
                string info;
                if (_checkLicense && _licensingService.CheckLicenseCount(out info) == true)
                {
                    string caption = _translationService.Translate(TranslationKeys.Warnung);
                    MessageBoxAdapter.Show(info, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }

                // License abgelaufen?
                if (!_licensingService.CheckLicense(_checkLicense))
                {
                    var descriptionMessage = _translationService.Translate(TranslationKeys.Ihre_Lizenz_ist_abgelaufen) + Environment.NewLine + _translationService.Translate(TranslationKeys.Weitere_Dokumente_nicht_bearbeitbar) + Environment.NewLine + _translationService.Translate(TranslationKeys.Frage_Lizenz_freischalten);
                    var caption = _translationService.Translate(TranslationKeys.Lizenz_abgelaufen);
                    DialogResult dialogResult = MessageBoxAdapter.Show(descriptionMessage, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    if (dialogResult == DialogResult.Yes)
                    {
                        new frmLicensingPopup().ShowDialog();
                        UpdateLicenseText(false);
                    }
                    else
                    {
                        Application.Exit();
                    }
                }

                var now = DateTime.Now;
                bool isExpertVersion;
                int documentCount;
                // Returns the page limit and reports whether the license is an expert version and
                // the document count used in the empty check below.
                int licensePageCount = _licensingService.GetDocumentMaxCount(out isExpertVersion, out documentCount, now);
                if (!isExpertVersion)
                {
                    LicenseOveruseCheckResult licenseOveruseCheckResult = _licensingService.CheckLicenseForPossibleOverusage();
                    RecognizedDocumentCounter documentCounter = _licensingService.GetRecognizedDocumentCounterFromDB();
                    // Example: a limit of 12000 with 2500 counted documents leaves 9500, shown
                    // with group separators such as "9,500" in an English culture.
                    long documentsLeftInLicense = licensePageCount - documentCounter.GlobalDocumentCounter;
                    // && binds tighter than ||: the license counts as empty when no overuse result
                    // exists, or when (the limit equals the document count or no counting license
                    // is current) and the overuse message is blank.
                    if (licenseOveruseCheckResult == null || (licensePageCount == documentCount || _licensingService.GetActualCountingLicense(now) == null) && string.IsNullOrWhiteSpace(licenseOveruseCheckResult.Message))
                    {
                        ShowLicenseEmpty(showOnly, null);
                    }
                    else if (licenseOveruseCheckResult.AllDocumentsConsumed)
                    {
                        ShowLicenseEmpty(showOnly, licenseOveruseCheckResult);
                    }
                    else if (documentsLeftInLicense > 0)
                    {
                        var licenseFeatureData = _licensingService.GetAllFeatureData();

                        // The wording switches to files instead of pages when any feature name
                        // starts with Expert-Version.
                        var isExpert = licenseFeatureData.Any(f => f.Feature.StartsWith("Expert-Version"));

                        var seiten = isExpert ? _translationService.Translate(TranslationKeys.Dateien) : _translationService.Translate(TranslationKeys.Seiten);
                        var descriptionMessage = string.Format(_translationService.Translate(TranslationKeys.Noch_p0_p1_übrig), documentsLeftInLicense.ToString("n0"), seiten);
                        documentCounterLabel.Text = descriptionMessage;
                        documentCounterLabel.Visible = true;
                        documentCounterLabel.Appearance.ForeColor = LayoutContainer.CurrentLayoutContainer.MainFontColor;
                        // A possible overuse warning is shown at most once per form instance.
                        if (licenseOveruseCheckResult.PossibleOverusageDetected && !_hasShownLicenseHint)
                        {
                            MessageBoxAdapter.Show(licenseOveruseCheckResult.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                            _hasShownLicenseHint = true;
                        }
                    }
                }
                else
                {
                    // Expert Version - - - - - - - - - - - - - - - -
                    documentCounterLabel.Text = _translationService.Translate(TranslationKeys.Unlimitierte_Seitenanzahl);
                    // Expert versions have no page limit, so the label just states unlimited
                    // pages.
                    documentCounterLabel.Visible = true;
                    documentCounterLabel.Appearance.ForeColor = LayoutContainer.CurrentLayoutContainer.MainFontColor;
                }
            }
            catch (Exception ex)
            {
                _log.Fatal(ex);
                documentCounterLabel.Text = _translationService.Translate(TranslationKeys.Fehler_beim_Einlesen_der_Lizenz);
                documentCounterLabel.Visible = true;
                documentCounterLabel.ForeColor = System.Drawing.Color.Red;
            }
        }

        /// <summary>
        /// Show License has no Docs anymore
        /// </summary>
        /// <param name="showOnly"></param>
        private void ShowLicenseEmpty(bool showOnly, LicenseOveruseCheckResult licenseOveruseCheckResult = null)
        {
            // Marks the license as used up on the label. With showOnly false it first tries
            // SetNewLicenseInterval, which itself refreshes the text with showOnly true, so the
            // recursion stops there. The box appears only when showOnly is true or that call
            // returned false, and only once per form; an overuse message, when present, replaces
            // the default text.
            documentCounterLabel.Text = _translationService.Translate(TranslationKeys.Die_Lizenz_ist_abgelaufen);
            documentCounterLabel.Visible = true;

            var licenseSuccessfulIncreased = true;
            if (!showOnly)
            {
                licenseSuccessfulIncreased = !SetNewLicenseInterval(_licensingService);
            }

            if (licenseSuccessfulIncreased && !_hasShownLicenseHint)
            {
                documentCounterLabel.ForeColor = System.Drawing.Color.Red;
                string licenseInvalidMessage;
                if (licenseOveruseCheckResult != null && !string.IsNullOrWhiteSpace(licenseOveruseCheckResult.Message))
                    licenseInvalidMessage = licenseOveruseCheckResult.Message;
                else
                    licenseInvalidMessage = _translationService.Translate(TranslationKeys.Die_Lizenz_ist_abgelaufen);
                MessageBoxAdapter.Show(licenseInvalidMessage, "", MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                _hasShownLicenseHint = true;
            }
        }

        #region Private Methods

        private bool UserNameIsAdmin()
        {
            var name = txtUsername.Text.ToLower();
            // Compared in lower case, so "Admin" and "ADMIN" both match.
            return name == "admin" || name == "valreza";
        }

        /// <summary>
        /// License überprüfen und ggf wird die Lizenz um x verlängert.
        /// </summary>
        /// <param name="licensingService"></param>
        /// <returns></returns>
        private bool SetNewLicenseInterval(ILicensingService licensingService)
        {
            // Lets the service expire outdated licenses for the current time, then, for non-expert
            // licenses, returns false with a fatal log when the page limit is exhausted. Otherwise
            // the counter text is refreshed in show-only mode and true is returned.
            var now = DateTime.Now;
            licensingService.CheckExpiredLicenses(now);
            bool isExpertVersion;
            int licensePageCount = licensingService.GetDocumentMaxCount(out isExpertVersion, out _, now);
            if (!isExpertVersion)
            {
                if (licensingService.IsLicenseExpired(licensePageCount, now))
                {
                    var message = _translationService.Translate(TranslationKeys.Die_Lizenz_ist_abgelaufen);
                    _log.Fatal(message);
                    return false;
                }
            }

            UpdateLicenseText(true);
            return true;
        }
        #endregion

        #region BadButton

        private void refreshButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Reruns the full startup so a failed connection or empty profile list can be
                // retried without restarting.
                Initialize();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        #endregion

        public BackgroundWorker bg { get; set; }

        private void cbxUseWeb_CheckedChanged(object sender, EventArgs e)
        {
            // Stores the web-connection choice in the in-memory Settings only and warns when it is
            // switched on; it takes effect through InitializeKernel, which copies it into
            // ServiceBase.UseWeb.
            Settings.Default.UseWebConnection = ((CheckEdit)sender).Checked;
            if (Settings.Default.UseWebConnection)
            {
                var msg = _translationService.Translate(TranslationKeys.UseWebConnection_Message);
                var caption = _translationService.Translate(TranslationKeys.Hinweis);
                MessageBoxAdapter.Show(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        public void ResetLogin()
        {
            // Clears the active password box and then re-evaluates permissions, which collapses
            // the extended area because an empty password never qualifies.
            SetPassword(string.Empty);
            EnableConnectionControl();
        }

        private void btnCheckConnection_Click(object sender, EventArgs e)
        {
            try
            {

                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();
                // Forces a fresh connection test; when the workflow checkbox is off, no test runs
                // and the success message is still shown. The elapsed time is added to the message
                // only when Control alone is held.
                if (!InitializeWorkflow(true))
                {
                    return;
                }
                stopwatch.Stop();

                var message = _translationService.Translate(TranslationKeys.Verbindungstest_erfolgreich);
                if (ModifierKeys == Keys.Control)
                {
                    message += string.Format(" ({0}ms)", stopwatch.ElapsedMilliseconds);
                    _log.InfoFormatOrConsole(message);
                }
                else
                {
                    _log.InfoFormatOrConsole($"CheckConnection to Workflow-Host: ({stopwatch.ElapsedMilliseconds}ms)");
                }

                var title = _translationService.Translate(TranslationKeys.Hinweis);
                MessageBoxAdapter.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void documentCounterLabel_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                // Shows licensing diagnostics: the overuse message, then either the license file
                // name with the licensing flag, or, when licensing is on and an error is reported,
                // a dummy file named after the machine in the current directory for the user to
                // send on. The single & evaluates both flags, as both were already computed.
                var licensingService = Kernel.Instance.Get<ILicensingService>();
                LicenseOveruseCheckResult licenseOveruseCheckResult = licensingService.CheckLicenseForPossibleOverusage();
                MessageBoxAdapter.Show(licenseOveruseCheckResult.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

                if (LicensingHelper.GetLicenceFile(out var strFileName))
                {
                    var useLic = LicensingCounterHelper.UseLicensing();
                    MessageBoxAdapter.Show($"Use: {strFileName}: UseLicensing={useLic}", null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }
                else
                {
                    var useLic = LicensingCounterHelper.UseLicensing();
                    var error = LicensingCounterHelper.CheckForLicenseError();

                    if (useLic & error)
                    {
                        // write out file to send to VALREZA
                        var file = Path.Combine(Directory.GetCurrentDirectory(), Environment.MachineName ?? "");
                        LicensingHelper.CreateLicDummyFile(file);
                        if (File.Exists(file))
                        {
                            MessageBoxAdapter.Show("Please send '" + file + "' to support@vendor.example", null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void frmLoginSplash_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Runs whenever the form closes, including Escape, but not after a login, which
                // only hides it. Log files are deleted with 28 as the age limit, searched in all
                // subfolders; each cleanup has its own try block so a failure in one does not skip
                // the other.
                var deleteFileByDateHelper = new DeleteFileByDateHelper();
                var path = LogHelper.GetLogDirectory();
                deleteFileByDateHelper.DeleteFilesByDate(path, 28, "*", SearchOption.AllDirectories);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            try
            {
                var cth = new ClearTempHelper();
                cth.ClearTempForClient();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }
        protected override void Dispose(bool disposing)
        {
            // The main form's lifetime is tied to this splash, so disposing the splash also
            // disposes the main form created by the last login.
            if (_mainForm != null) _mainForm.Dispose();

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
