/*
 * Sets up the training screen and keeps its option widgets in step with the shared TrainingSession
 * singleton. At runtime the constructor binds the control to the session, loads four display and
 * recognition flags, copies them into checkboxes and menu items, and subscribes to session change
 * events. It also translates texts and shows each address or region training control only when its
 * field belongs to the current doctype, or to the profile when no doctype is set.
 * LoadTrainingUserSettings and SaveTrainingUserSettings move those four flags between the session
 * and the stored user settings. The read-only helpers walk the training tab pages recursively.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.Logging;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraNavBar;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.IServices.Training;
using valreza.Learning.WinForms;
using valreza.AF.Presentation.Forms;
using valreza.LearningTool.UI.ToolControls.HeaderControls;
using valreza.LearningTool.UI.ToolControls.HeaderControls.DoctypeControls;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Workflow;
using valreza.Translation;
using DevExpress.XtraTab;
using Ninject;

#endregion

namespace valreza.LearningTool.UI.Training
{
    /// <summary>
    /// Wird dazu verwendet um Sender und Beleggruppenregeln anzulegen.
    /// </summary>
    [System.Runtime.InteropServices.Guid("3561C3D7-1B93-4D82-8B0E-6E877413679D")]
    public partial class TrainingControl : ControlBaseWithServices
    {
        #region Fields

        /// <summary>
        /// One logger shared by all instances; the constructor uses it to record the missing
        /// doctype control before it aborts.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(TrainingControl));

        /// <summary>Keeps the background runs over the files in training (moves to recognition, refreshes) from overlapping.</summary>
        private static readonly object _lock = new object();

        /// <summary>
        /// Lookups tab page. Its caption is translated in Translate together with the other tab
        /// pages.
        /// </summary>
        private XtraTabPage _tabPageLookups;
        private RuleTrainingControl _ruleTrainingControl;
        private CheckEdit chkShowRuleFields;
        private SimpleButton btnClose;
        private valreza.LearningTool.UI.ToolControls.NavigationPanel headlineNavigationPanel;
        private valreza.LearningTool.UI.LearningMonitorControls.TrainingStatisticHeadlineControl trainedSupplierControl1;
        private XtraTabControl xtraTabLearning;
        private XtraTabPage xtraTabPageTraining;
        private XtraTabControl xtraTabControlFields;
        private XtraTabPage xtraTabPageFieldTraining;
        private FieldTrainingControl fieldTrainingControl;
        private XtraTabPage xtraTabPageTableFieldDetails;
        private MainOverviewControl fieldOverviewControl1;
        private XtraTabPage xtraTabPageLineItems;
        public LineItemControl2 lineItemControl;
        private TableLayoutPanel tableLayoutPanel1;
        private XtraTabControl lineItemTrainingTabControl;
        private XtraTabPage lineItemTrainingXtraTabPage;
        private XtraTabPage lineItemOverviewXtraTabPage;
        private valreza.LearningTool.LineItems.LineItemOverviewControl lineItemOverviewControl1;
        private XtraTabPage xtraTabPageClassification;
        private XtraTabControl xtraTabControlClassification;
        private XtraTabPage xtraTabPageDoctypeAndSupplierTraining;
        private XtraTabPage xtraTabPageDoctypeAndSupplierDetails;
        private MainOverviewControl fieldOverviewControlDoctypeAndSupplier;
        private XtraTabPage xtraTabPageTrainingConfig;
        /// <summary>
        /// This checkbox and runRecognitionOnlyOnCurrentDocumentCheckBox each have a matching
        /// context menu item. The constructor sets both from the same TrainingSession flag and
        /// gives both the same translated tooltip.
        /// </summary>
        private CheckEdit disableAutoRecCheckBox;
        private CheckEdit runRecognitionOnlyOnCurrentDocumentCheckBox;
        private ToolTip trainingToolTip;
        private SimpleButton btnMoreOptions;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem disableAutoRecToolStripMenuItem;
        private ToolStripMenuItem runRecognitionOnlyOnCurrentDocumentToolStripMenuItem;
        private ToolStripMenuItem belegdetailsAnzeigenToolStripMenuItem;
        private ToolStripMenuItem deleteTrainedRulesFromFileToolStripMenuItem;
        private TrainingActionButtonsControl trainingActionButtonsControl1;
        private AddressRegionTrainingControl receiverRegionControl;
        private ToolStripMenuItem exportTrainingRulesToolStripMenuItem;
        private AddressTrainingControl receiverOfGoodsAddressControl;
        private AddressTrainingControl senderOfGoodsAddressControl;
        private AddressRegionTrainingControl receiverOfGoodsRegionControl;
        private AddressRegionTrainingControl senderOfGoodsRegionControl;
        private AddressTrainingControl receiverOfInvoiceAddressControl;
        private AddressRegionTrainingControl receiverOfInvoiceRegionControl;
        private AddressTrainingControl companyOrganizationvalreZa7AddressControl;
        private AddressTrainingControl companyOrganizationvalreZa6AddressControl;
        private AddressTrainingControl companyOrganizationvalreZa5AddressControl;
        private AddressTrainingControl companyOrganizationvalreZa4AddressControl;
        private AddressTrainingControl companyOrganizationvalreZa3AddressControl;
        private AddressTrainingControl companyOrganizationvalreZa2AddressControl;
        private ToolStripMenuItem showCompletedValueColumnToolStripMenuItem;
        private ToolStripMenuItem saveDocumentForSupportToolStripMenuItem;
        private valreza.LearningTool.UI.ToolControls.HeaderControls.SupplierControls.SupplierFieldElementControl supplierFieldElementControl1;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem alleTrainingsregelnDiesesAbsendersLöschenToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem dokumenteFürSupportSpeichernToolStripMenuItem;
        private ToolStripMenuItem developerToolStripMenuItem;
        private ToolStripMenuItem konfliktprüfungDurchführenToolStripMenuItem;
        private ToolStripMenuItem zuAnderemAbsenderSpringenToolStripMenuItem;
        private ToolStripMenuItem konfliktprüfungFürFeldregelnToolStripMenuItem;
        private ToolStripMenuItem zurKlassifizierungsregelSpringenToolStripMenuItem;
        private ToolStripMenuItem zurFeldregelSpringenToolStripMenuItem;
        private Panel panTrainingControls;

        /// <summary>
        /// Set to false and then back to true by ArrangeSplitterPosition.
        /// </summary>
        private bool _allowSplitterPositionSave = false;
        private int previousSupplierID = 0;
        private bool _eventSetted = false;

        /// <summary>
        /// In den Optionen kann man einstellen, zusätzliche Tabseiten anzeigen zu lassen.
        /// Das ist zum Beispiel nötig bei Mobilfunkabrechnungen.
        /// Diese Liste wird mit dynamisch zur Laufzeit gefüllt.
        /// </summary>
        private readonly List<ICustomTrainingTab> _customTabControls = new List<ICustomTrainingTab>();

        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Structures

        /// <summary>
        /// A public delegate field rather than an event, so any code holding this control can
        /// invoke or replace it. The constructor does not assign it; it subscribes
        /// ctrl_ToggleStatsGraphSpinner to the child controls' notifications instead.
        /// </summary>
        public System.EventHandler ToggleStatsGraphSpinner;
        private bool _inTraining = false;

        #endregion

        #region Constructors

        /// <summary>
        /// Standard-Konstruktor.
        /// Führt die Initialisierung aller Programmfunktionalitäten aus.
        /// </summary>
        public TrainingControl()
        {
            // Must run first, because everything below reads or changes designer-created controls
            // that do not exist until it returns.
            InitializeComponent();

            // Both checks keep service lookups, singletons and profile access out of designer
            // hosting, so the whole runtime setup is skipped there.
            if (!DesignMode)
            {
                if (!DebugTools.IsVisualStudio)
                {
                    // The train button lives inside trainingActionButtonsControl1, so its click is
                    // wired here instead of in the designer code of this control.
                    trainingActionButtonsControl1.BtnTrainDocument.Click += btnTrainDocument_Click;

                    // The session singleton is the shared state for the training screen. This
                    // control reads its flags, hooks its events and registers itself as its
                    // TrainingControl.
                    TrainingSession ts = TrainingSession.Instance;

                    LearningSettings learningSettings = IoC_Kernel.Kernel.Instance.Get<LearningSettings>();
                    // The lock timer is configured from LearningSettings resolved through the
                    // Ninject kernel, before the session is tied to this control.
                    ts.InitLockTimer(learningSettings);

                    ts.TrainingControl = this;

                    // The profile chosen in the WorkingObject singleton supplies the training
                    // defaults and custom settings used in the rest of the constructor.
                    Profile profile = WorkingObject.Instance.ChosenProfile;

                    // alle einstellungen aus den Trainingsdefaults aus dem Profil lesen
                    LoadTrainingUserSettings(ts,profile);

                    // The training configuration tab is visible only when the profile's custom
                    // setting is true. A missing setting yields whatever GetCustomSettingValue
                    // returns for bool.
                    xtraTabPageTrainingConfig.PageVisible = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Training_ShowTrainingConfigTab);

                    #region Fires

                    // LoadTrainingUserSettings has already filled the session. These lines copy
                    // its flags into the widgets, setting each checkbox and its menu item from the
                    // same source so both show the same state.
                    disableAutoRecCheckBox.Checked = ts.DisableRecognitionOnTrainingAction;
                    disableAutoRecToolStripMenuItem.Checked = ts.DisableRecognitionOnTrainingAction;
                    showCompletedValueColumnToolStripMenuItem.Checked = ts.ShowCompletedValueColumn;
                    chkShowRuleFields.Checked = ts.ShowRuleFields;
                    runRecognitionOnlyOnCurrentDocumentCheckBox.Checked = ts.RecognizeOnlyCurrentSelectedFile;
                    runRecognitionOnlyOnCurrentDocumentToolStripMenuItem.Checked = ts.RecognizeOnlyCurrentSelectedFile;

                    // These subscriptions let the control hear later changes to the two
                    // recognition flags, whether made through the checkbox, the menu item or
                    // elsewhere on the session.
                    ts.DisableRecognitionOnTrainingActionChangedEvent += disableRecognitionOnTrainingActionChangedEvent;
                    ts.RecognizeOnlyCurrentSelectedFileChangedEvent += recognizeOnlyCurrentSelectedFileChangedEvent;

                    // One translated string serves as tooltip text for both the checkbox and the
                    // menu item, so the two describe the option the same way.
                    string rectooltip = TranslationService.Translate(TranslationKeys.Automatische_Erkennung_deaktivieren);
                    trainingToolTip.SetToolTip(disableAutoRecCheckBox, rectooltip);
                    disableAutoRecToolStripMenuItem.ToolTipText = rectooltip;

                    string recstr = TranslationService.Translate(TranslationKeys.Erkennung_aktuelles_Dokument);
                    trainingToolTip.SetToolTip(runRecognitionOnlyOnCurrentDocumentCheckBox, recstr);
                    runRecognitionOnlyOnCurrentDocumentToolStripMenuItem.ToolTipText = recstr;

                    #endregion

                    // colors + translations
                    SetColors();
                    // Runs after the menu items and checkboxes exist and before visibility is
                    // decided. Visibility changes below do not depend on translated text.
                    Translate();

                    // RegionMenu ausblenden, wenn kein Regionfeld im Trainingsdocumenttypen vorkommt
                    IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                    IProfileService profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                    IDoctypeService doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
                    // The doctype control is taken from the session, not from this control.
                    // Without it no field list can be built.
                    var doctypeControl = TrainingSession.Instance.DoctypeFieldElementControl;
                    // A missing doctype control logs the error and throws
                    // OperationCanceledException out of the constructor. Code creating a
                    // TrainingControl must expect construction to fail here.
                    if (doctypeControl == null)
                    {
                        _log.ErrorFormatOrConsole("Kein DoctypeFieldElementControl geladen");
                        throw new OperationCanceledException("Kein DoctypeFieldElementControl geladen");
                    }
                    // The field list decides which address and region controls appear. With no
                    // doctype chosen it is the profile's relevant fields; otherwise it is the
                    // doctype's fields, looked up by doctype Id.
                    var fields = doctypeControl.Doctype == null ? profileService.GetRelevantFieldsForProfile(profile) : doctypeService.GetFieldsForDoctype(doctypeControl.Doctype.Id);

                    // Each optional control follows one rule: visible only if the field exists by
                    // internal name, its Id is in the field list, and ShowInTraining is true. If
                    // "ReceiverRegion" is not found, the null check short-circuits, so Id is never
                    // read and the control is hidden.
                    var receiverRegionField = fieldService.GetFieldByInternalName("ReceiverRegion");
                    receiverRegionControl.Visible = receiverRegionField != null && fields.Any(x => x.Id == receiverRegionField.Id) && receiverRegionField.ShowInTraining;

                    var receiverOfGoodsRegionField = fieldService.GetFieldByInternalName("ReceiverOfGoodsRegion");
                    receiverOfGoodsRegionControl.Visible = receiverOfGoodsRegionField != null && fields.Any(x => x.Id == receiverOfGoodsRegionField.Id) && receiverOfGoodsRegionField.ShowInTraining;

                    var senderOfGoodsRegionField = fieldService.GetFieldByInternalName("SenderOfGoodsRegion");
                    senderOfGoodsRegionControl.Visible = senderOfGoodsRegionField != null && fields.Any(x => x.Id == senderOfGoodsRegionField.Id) && senderOfGoodsRegionField.ShowInTraining;

                    var receiverOfInvoiceRegionField = fieldService.GetFieldByInternalName("ReceiverOfInvoiceRegion");
                    receiverOfInvoiceRegionControl.Visible = receiverOfInvoiceRegionField != null && fields.Any(x => x.Id == receiverOfInvoiceRegionField.Id) && receiverOfInvoiceRegionField.ShowInTraining;

                    // The same three-part rule applies to the address controls. The
                    // companyOrganization address controls and the supplier element control are
                    // not changed here and keep their designer visibility.
                    var receiverOfGoodsField = fieldService.GetFieldByInternalName("ReceiverOfGoods");
                    receiverOfGoodsAddressControl.Visible = receiverOfGoodsField != null && fields.Any(x => x.Id == receiverOfGoodsField.Id) && receiverOfGoodsField.ShowInTraining;

                    var senderOfGoodsField = fieldService.GetFieldByInternalName("SenderOfGoods");
                    senderOfGoodsAddressControl.Visible = senderOfGoodsField != null && fields.Any(x => x.Id == senderOfGoodsField.Id) && senderOfGoodsField.ShowInTraining;

                    var receiverOfInvoiceField = fieldService.GetFieldByInternalName("ReceiverOfInvoice");
                    receiverOfInvoiceAddressControl.Visible = receiverOfInvoiceField != null && fields.Any(x => x.Id == receiverOfInvoiceField.Id) && receiverOfInvoiceField.ShowInTraining;

                    // The sender group check runs only when the profile allows sender groups.
                    var canUseAsSenderGroup = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Training_CanUseSenderGroups);
                    if (canUseAsSenderGroup)
                    {
                        var senderGroupField = fields.FirstOrDefault(x => x.InternalName == "SenderGroup");
                        // The missing-field notice appears only for the root user and only as a
                        // message. Construction then continues normally, and other users see
                        // nothing.
                        if (senderGroupField == null && CurrentUserHelper.IsCurrentUserRoot)
                        {
                            MessageBoxAdapter.Show("Die Absendergruppe fehlt auf dem Dokumenttypen. Bitte hinzufügen", null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        }
                    }

                    // Field training and line item changes both call ctrl_ToggleStatsGraphSpinner,
                    // so either kind of change sends the same statistics spinner notification.
                    fieldTrainingControl.ToggleStatsGraphSpinner += ctrl_ToggleStatsGraphSpinner;

                    // bei Training für Positionen tabelle Zeilenanzahl geändert
                    var eventManager = IoC_Kernel.Kernel.Instance.Get<IEventManager>();
                    // The event manager is resolved from the kernel, so this subscription ties the
                    // control to the manager's lifetime as well as its own.
                    eventManager.TrainedLineItemsChanged += ctrl_ToggleStatsGraphSpinner;

                    // These subscriptions cover the two display flags, completing the four session
                    // flags this control follows.
                    ts.ShowCompletedValueColumnChangedEvent += InstanceOnShowCompletedValueColumnChangedEvent;
                    ts.ShowRuleFieldsChangedEvent += OnShowRuleFieldsChangedEvent;

                    // Developer mode is either a developer PC or an attached debugger. Either one
                    // alone makes the two items below visible.
                    var isDebug = DebugTools.IsDeveloperPC() || System.Diagnostics.Debugger.IsAttached;

                    developerToolStripMenuItem.Visible = isDebug;
                    saveDocumentForSupportToolStripMenuItem.Visible = isDebug;

                }
            }
        }

        #endregion

        #region Private Methods


        /// <summary>
        /// Only the three training pages are switched. The details, overview and configuration
        /// pages keep their current state.
        /// </summary>
        private void ShowTrainingAsReadonly(bool showAsReadonly)
        {
            ShowControlsAsReadonlyInTab(xtraTabPageDoctypeAndSupplierTraining,showAsReadonly);
            ShowControlsAsReadonlyInTab(xtraTabPageFieldTraining, showAsReadonly);
            ShowControlsAsReadonlyInTab(lineItemTrainingXtraTabPage, showAsReadonly);
        }

        /// <summary>
        /// Recursive depth-first walk. Every descendant that implements ICanShowAsReadonly is
        /// switched, and the walk also continues into that control's own children, so nested
        /// read-only-capable controls are reached too.
        /// </summary>
        private void ShowControlsAsReadonlyInTab(Control parentControl, bool showAsReadonly)
        {
            foreach (Control ctrl in parentControl.Controls)
            {
                var readonlyControl = ctrl as ICanShowAsReadonly;
                if (readonlyControl != null)
                {
                    readonlyControl.ShowAsReadonly(showAsReadonly);
                }

                ShowControlsAsReadonlyInTab(ctrl,showAsReadonly);
            }
        }


        /// <summary>
        /// Sets the flag to false and then true, so the flag is true when the method returns.
        /// </summary>
        private void ArrangeSplitterPosition()
        {
            _allowSplitterPositionSave = false;

            _allowSplitterPositionSave = true;
        }

        /// <summary>
        /// Methode zur Übersetzung aller sichtbaren Texte
        /// </summary>
        private void Translate()
        {
            // Buttons, tab controls and tab pages are translated through their control overloads.
            // Menu items further down get their Text from translation keys instead.
            TranslationService.Translate(btnClose);
            TranslationService.Translate(btnMoreOptions);

            TranslationService.Translate(xtraTabPageDoctypeAndSupplierTraining);
            TranslationService.Translate(xtraTabPageDoctypeAndSupplierDetails);
            TranslationService.Translate(xtraTabLearning);
            TranslationService.Translate(_tabPageLookups); // "Auswertungen"
            TranslationService.Translate(xtraTabControlClassification);
            TranslationService.Translate(lineItemTrainingTabControl);

            TranslationService.Translate(xtraTabControlFields);

            TranslationService.Translate(xtraTabPageTraining);
            TranslationService.Translate(lineItemOverviewXtraTabPage);
            TranslationService.Translate(lineItemTrainingXtraTabPage);
            TranslationService.Translate(xtraTabPageTrainingConfig);
            TranslationService.Translate(xtraTabPageFieldTraining);
            TranslationService.Translate(xtraTabPageLineItems);
            TranslationService.Translate(xtraTabPageTableFieldDetails);

            // Kontextmenü
            belegdetailsAnzeigenToolStripMenuItem.Text = TranslationService.Translate(TranslationKeys.Menu_Dokument_Anzeigen, belegdetailsAnzeigenToolStripMenuItem.Text);
            disableAutoRecToolStripMenuItem.Text = TranslationService.Translate(TranslationKeys.Menu_Erkennung_nicht_starten, disableAutoRecToolStripMenuItem.Text);
            runRecognitionOnlyOnCurrentDocumentToolStripMenuItem.Text = TranslationService.Translate(TranslationKeys.Menu_Dokument_erkennen, runRecognitionOnlyOnCurrentDocumentToolStripMenuItem.Text);
            exportTrainingRulesToolStripMenuItem.Text = TranslationService.Translate(TranslationKeys.Absender_Trainingsregeln_exportieren, exportTrainingRulesToolStripMenuItem.Text);

            deleteTrainedRulesFromFileToolStripMenuItem.Text = TranslationService.Translate(TranslationKeys.Alle_trainierten_Regeln_dieses_Dokumentes_löschen);
            alleTrainingsregelnDiesesAbsendersLöschenToolStripMenuItem.Text = TranslationService.Translate(TranslationKeys.Alle_trainierten_Regeln_dieses_Absenders_löschen);

            saveDocumentForSupportToolStripMenuItem.Text = TranslationService.Translate(TranslationKeys.Aktuelles_Dokument_fuer_Support_speichern);

            dokumenteFürSupportSpeichernToolStripMenuItem.Text = TranslationService.Translate(TranslationKeys.Trainierte_Dokumente_fuer_Support_speichern);
            developerToolStripMenuItem.Text = TranslationService.Translate(TranslationKeys.Entwickleroptionen);

            showCompletedValueColumnToolStripMenuItem.Text = TranslationService.Translate(TranslationKeys.Training_ShowCompletedValueColumn);



            //Übersetzen von ControlBaseWithServices funktioniert nicht
            TranslationService.Translate(disableAutoRecCheckBox);
            TranslationService.Translate(runRecognitionOnlyOnCurrentDocumentCheckBox);

            //Übersetzen von ControlBaseWithServices funktioniert nicht
            xtraTabPageClassification.Text = TranslationService.Translate(TranslationKeys.Klassifizierung);
            chkShowRuleFields.Text = TranslationService.Translate(TranslationKeys.RegelfelderEinblenden);
            xtraTabPageDoctypeAndSupplierDetails.Text = TranslationService.Translate(TranslationKeys.Trainingsregelverwaltung);
            xtraTabPageTableFieldDetails.Text = TranslationService.Translate(TranslationKeys.Trainingsregelverwaltung);
            lineItemOverviewXtraTabPage.Text = TranslationService.Translate(TranslationKeys.Trainingsregelverwaltung);

        }

        /// <summary>
        /// User Settings von Settings fuellen
        /// </summary>
        private void LoadTrainingUserSettings(TrainingSession session, Profile profile)
        {
            // Profile defaults are read first and used for any flag that the stored user settings
            // leave unset.
            var showCompletedValueColumnDefault = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Training_ShowCompletedValueColumn);
            var showRuleFieldsDefault = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Training_ShowRuleFields);
            var runRecognitionOnlyForCurrentDocumentDefault = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Training_RunRecognitionOnlyForCurrentDocument);
            // Negated when read and negated again when assigned, so the session ends up with the
            // profile value itself. Example: the profile setting is true, the default variable is
            // false, and the session gets !false, which is true.
            var disableRecognitionOnTrainingActionDefaultValue = !profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Training_DisableRecognitionOnTrainingAction);

            // Settings come from ServiceFactory rather than the Ninject kernel used in the
            // constructor.
            var service = ServiceFactory.Get<ITrainingUserSettingsService>();
            var settings = service.Load();
            // When no settings are stored at all, every flag takes its profile default in the else
            // branch.
            if (settings != null)
            {
                // Each stored value is nullable. A non-null stored value overrides the profile,
                // and a null one falls back to the profile default. Example: stored ShowRuleFields
                // null and profile true gives true; stored false gives false whatever the profile
                // says.
                if(settings.ShowCompletedValueColumn != null)
                    session.ShowCompletedValueColumn = (bool)settings.ShowCompletedValueColumn;
                else
                    session.ShowCompletedValueColumn = showCompletedValueColumnDefault;

                if (settings.ShowRuleFields != null)
                    session.ShowRuleFields = (bool)settings.ShowRuleFields;
                else
                    session.ShowRuleFields = showRuleFieldsDefault;

                if (settings.RecognizeOnlyCurrentSelectedFile != null)
                    session.RecognizeOnlyCurrentSelectedFile = (bool)settings.RecognizeOnlyCurrentSelectedFile;
                else
                    session.RecognizeOnlyCurrentSelectedFile = runRecognitionOnlyForCurrentDocumentDefault;

                // As in the fallback branch, the double negation gives the profile's own
                // DisableRecognitionOnTrainingAction value when nothing is stored.
                if (settings.DisableRecognitionOnTrainingAction != null)
                    session.DisableRecognitionOnTrainingAction = (bool)settings.DisableRecognitionOnTrainingAction;
                else
                    // toggle
                    session.DisableRecognitionOnTrainingAction = !disableRecognitionOnTrainingActionDefaultValue;
            }
            else
            {
                session.ShowCompletedValueColumn = showCompletedValueColumnDefault;
                session.ShowRuleFields = showRuleFieldsDefault;
                session.RecognizeOnlyCurrentSelectedFile = runRecognitionOnlyForCurrentDocumentDefault;
                // toggle
                session.DisableRecognitionOnTrainingAction = !disableRecognitionOnTrainingActionDefaultValue;
            }
        }

        /// <summary>
        /// User Settings in Settings speichern
        /// </summary>
        private void SaveTrainingUserSettings()
        {
            // The existing settings are loaded first so that only the four training flags are
            // overwritten and any other stored values are kept.
            var service = ServiceFactory.Get<ITrainingUserSettingsService>();
            var settings = service.Load();
            TrainingSession session = TrainingSession.Instance;

            // All four values are written from the session and are never null. After a save, the
            // next LoadTrainingUserSettings uses these values and no longer falls back to the
            // profile defaults.
            settings.ShowCompletedValueColumn = session.ShowCompletedValueColumn;
            settings.ShowRuleFields = session.ShowRuleFields;
            settings.RecognizeOnlyCurrentSelectedFile = session.RecognizeOnlyCurrentSelectedFile;
            settings.DisableRecognitionOnTrainingAction = session.DisableRecognitionOnTrainingAction;

            // The settings are saved once, after all four assignments, so they are stored
            // together.
            service.Save(settings);
        }
        #endregion
    }
}
