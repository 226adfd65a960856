/*
 * A WinForms control that lets a profile pick its document direction (incoming, outgoing, or both)
 * from a combo box. The chosen direction is stored as a custom setting on the profile, and it
 * decides which company, creditor and debitor boxes on the document sender and receiver controls
 * are checked and enabled. Initialize must run before anything else: it binds the five addressee
 * controls to the profile, snapshots six check states, fills and selects the combo, and only then
 * hooks its change event. Changes in the addressee controls add command-line switches to a string.
 * The create button passes those switches to an external master-data console process and waits for
 * it to finish.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Recognition;
using valreza.Translation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace valreza.LearningTool.UI.Admin.Controls.ProfileControls
{
    /// <summary>
    /// The HandleException called from the button handler is not declared here, so it comes from
    /// ControlBase or a further base type.
    /// </summary>
    public class DocumentDirectionConfigControl : ControlBase
    {
        /// <summary>
        /// While this is Initializing, Save returns without writing to the profile. Initialize and
        /// ResetCheckState set it temporarily.
        /// </summary>
        private InitializationState _initializationState;
        private Profile _profile;
        private GroupBox groupBox6;
        private DevExpress.XtraEditors.CheckEdit checkBox7;
        private DevExpress.XtraEditors.CheckEdit checkBox8;
        private DevExpress.XtraEditors.CheckEdit checkBox9;
        private GroupBox groupBox8;
        private DevExpress.XtraEditors.CheckEdit checkBox10;
        private DevExpress.XtraEditors.CheckEdit checkBox11;
        private DevExpress.XtraEditors.CheckEdit checkBox12;
        private GroupBox groupBox4;
        private DevExpress.XtraEditors.CheckEdit chkSenderOfGoodsDebitors;
        private DevExpress.XtraEditors.CheckEdit chkSenderOfGoodsCreditors;
        private DevExpress.XtraEditors.CheckEdit chkSenderOfGoodsCompany;
        private DevExpress.XtraEditors.SimpleButton btnCreateAddressData;
        private AddresseeConfigControl receiverOfGoodsConfig;
        private Label lblOtherAddresses;
        private AddresseeConfigControl senderOfGoodsConfig;
        private Label lblDocumentAddresses;
        private AddresseeConfigControl receiverOfInvoiceConfig;
        private ComboBox cboPossibleDocumentInputTypes;
        private AddresseeConfigControl documentReceiverConfig;
        private TableLayoutPanel tlpInformationTexts;
        private Label IconWarn;
        private Label lblWarnText;
        private AddresseeConfigControl documentSenderConfig;
        private Label lblPossibleDocumentInputTypes;
        private Panel panel1;
        /// <summary>
        /// Snapshot of the six document sender and receiver check states, keyed by fixed strings.
        /// RememberCheckStates fills it once per Initialize, and ResetCheckState reads every key,
        /// so a reset before the snapshot would throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, bool> CheckedUndoList = new Dictionary<string, bool>();
        /// <summary>
        /// Accumulated console switches, each stored with a leading space, for example "
        /// /OnlyCreateGoodsAddressData". The button handler empties it right after the process
        /// starts.
        /// </summary>
        private string _createAddressDataArguments = string.Empty;
        private System.ComponentModel.IContainer components = null;
        private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentDirectionConfigControl));

        /// <summary>
        /// Initialize is not called from here, so the control stays unbound to a profile until the
        /// host calls it.
        /// </summary>
        public DocumentDirectionConfigControl()
        {
            InitializeComponent();

            // In the designer or under Visual Studio it stops here, so TranslationService and
            // LayoutContainer are never touched there.
            if (DesignMode || DebugTools.IsVisualStudio)
                return;

            Translate();

            // Replaces the 16x16 warning image set by InitializeComponent with the image from the
            // current layout container.
            IconWarn.Image = LayoutContainer.CurrentLayoutContainer.Circle_exclamation_mark_Orange_24;
        }

        /// <summary>
        /// Overwrites the designer's German default texts with translations. The three combo item
        /// names are translated separately when FillCboPossibleDocumentInputTypes adds them.
        /// </summary>
        public void Translate()
        {
            lblPossibleDocumentInputTypes.Text = TranslationService.Translate("MoeglicheDokumentenRichtungen");
            lblDocumentAddresses.Text = TranslationService.Translate(TranslationKeys.DokumentenAdressaten);
            lblOtherAddresses.Text = TranslationService.Translate(TranslationKeys.WeitereAdressaten);
            documentReceiverConfig.Title = TranslationService.Translate(TranslationKeys.Dokumentenempfaenger);
            documentSenderConfig.Title = TranslationService.Translate(TranslationKeys.Dokumentenabsender);
            receiverOfGoodsConfig.Title = TranslationService.Translate(TranslationKeys.Warenempfaenger);
            senderOfGoodsConfig.Title = TranslationService.Translate(TranslationKeys.Warenabsender);
            receiverOfInvoiceConfig.Title = TranslationService.Translate(TranslationKeys.Rechnungsempfaenger);
            lblWarnText.Text = TranslationService.Translate(TranslationKeys.ChangeRequiresAddressDateUpdateOrMasterDataSync);
            btnCreateAddressData.Text = TranslationService.Translate(TranslationKeys.AdressdatenErstellen);
        }

        /// <summary>
        /// A null profile throws before any state changes. Each addressee control gets its own
        /// custom-setting key. RememberCheckStates runs after those Initialize calls, so the
        /// snapshot holds the check states the controls have at that point. Load then runs while
        /// the state is Initializing, so its Save call writes nothing.
        /// </summary>
        public void Initialize(Profile profile)
        {
            _profile = profile ?? throw new ArgumentNullException(nameof(profile));
            _initializationState = InitializationState.Initializing;
            documentSenderConfig.Initialize(profile, ProfileCustomSettingConstants.MasterData_Sender_AddressTypes);
            documentReceiverConfig.Initialize(profile, ProfileCustomSettingConstants.MasterData_Receiver_OrganizationvalreZaAddressTypes);
            receiverOfGoodsConfig.Initialize(profile, ProfileCustomSettingConstants.MasterData_ReceiverOfGoods_OrganizationvalreZaAddressTypes);
            senderOfGoodsConfig.Initialize(profile, ProfileCustomSettingConstants.MasterData_SenderOfGoods_OrganizationvalreZaAddressTypes);
            receiverOfInvoiceConfig.Initialize(profile, ProfileCustomSettingConstants.MasterData_ReceiverOfInvoice_OrganizationvalreZaAddressTypes);
            RememberCheckStates();
            Load();
            _initializationState = InitializationState.Initialized;
        }

        /// <summary>
        /// Applies the direction rules once by hand with null arguments, because on the first call
        /// the event is not yet attached when the profile value is selected. The -= before += keeps
        /// a repeated Initialize from attaching the handler twice. On such a repeat, the handler is
        /// already attached when the selection is set, so it fires then, but Save is still skipped.
        /// </summary>
        private void Load()
        {
            FillCboPossibleDocumentInputTypes();
            SelectCboPossibleDocumentInputTypesValueByProfile();
            CboPossibleDocumentInputTypesOnSelectedValueChanged(null, null);

            cboPossibleDocumentInputTypes.SelectedValueChanged -= CboPossibleDocumentInputTypesOnSelectedValueChanged;
            cboPossibleDocumentInputTypes.SelectedValueChanged += CboPossibleDocumentInputTypesOnSelectedValueChanged;
        }

        /// <summary>
        /// The snapshot is restored before the rules are applied so that earlier rules do not carry
        /// over. For example, after Incoming forces receiver companies on and sender companies off,
        /// switching to IncomingAndOutgoing (which only enables boxes) shows the original checks
        /// again. Save persists the new direction unless initialization is in progress.
        /// </summary>
        private void CboPossibleDocumentInputTypesOnSelectedValueChanged(object sender, EventArgs e)
        {
            ResetCheckState();

            var nameValueItem = cboPossibleDocumentInputTypes.SelectedItem as GenericNameValueItem<PossibleDocumentInputTypes>;
            SetEnabledAndUncheckByPossibleDocumentInputTypes(nameValueItem);

            Save();
        }

        private void RememberCheckStates()
        {
            CheckedUndoList["SenderCompanies"] = documentSenderConfig.CompaniesChecked;
            CheckedUndoList["SenderDebitors"] = documentSenderConfig.DebitorsChecked;
            CheckedUndoList["SenderCreditors"] = documentSenderConfig.CreditorsChecked;

            CheckedUndoList["ReceiverCompanies"] = documentReceiverConfig.CompaniesChecked;
            CheckedUndoList["ReceiverDebitors"] = documentReceiverConfig.DebitorsChecked;
            CheckedUndoList["ReceiverCreditors"] = documentReceiverConfig.CreditorsChecked;
        }

        /// <summary>
        /// The previous state is put back in finally, so it is restored even if a dictionary lookup
        /// throws.
        /// </summary>
        private void ResetCheckState()
        {
            var old = _initializationState;
            try
            {
                _initializationState = InitializationState.Initializing;
                documentSenderConfig.CompaniesChecked = CheckedUndoList["SenderCompanies"];
                documentSenderConfig.DebitorsChecked = CheckedUndoList["SenderDebitors"];
                documentSenderConfig.CreditorsChecked = CheckedUndoList["SenderCreditors"];

                documentReceiverConfig.CompaniesChecked = CheckedUndoList["ReceiverCompanies"];
                documentReceiverConfig.DebitorsChecked = CheckedUndoList["ReceiverDebitors"];
                documentReceiverConfig.CreditorsChecked = CheckedUndoList["ReceiverCreditors"];
            }
            finally
            {
                _initializationState = old;
            }
        }

        /// <summary>
        /// A null item leaves the restored states untouched, and so does any enum value without a
        /// case. Incoming checks receiver companies only, unchecks sender companies, and disables
        /// all three receiver boxes plus sender companies. Sender creditors and debitors stay
        /// enabled and keep their restored checks. Outgoing is the mirror image with sender and
        /// receiver swapped.
        /// </summary>
        private void SetEnabledAndUncheckByPossibleDocumentInputTypes(GenericNameValueItem<PossibleDocumentInputTypes> nameValueItem)
        {
            if (nameValueItem == null)
                return;

            switch (nameValueItem.Value)
            {
                case PossibleDocumentInputTypes.Incoming:
                    {
                        documentReceiverConfig.CompaniesChecked = true;
                        documentReceiverConfig.CompaniesEnabled = false;
                        
                        documentReceiverConfig.CreditorsChecked = false;
                        documentReceiverConfig.CreditorsEnabled = false;
                        
                        documentReceiverConfig.DebitorsChecked = false;
                        documentReceiverConfig.DebitorsEnabled = false;

                        documentSenderConfig.CompaniesChecked = false;
                        documentSenderConfig.CompaniesEnabled = false;
                        
                        documentSenderConfig.CreditorsEnabled = true;
                        documentSenderConfig.DebitorsEnabled = true;
                        break;
                    }

                case PossibleDocumentInputTypes.Outgoing:
                    {
                        documentReceiverConfig.CompaniesChecked = false;
                        documentReceiverConfig.CompaniesEnabled = false;
                        
                        documentReceiverConfig.CreditorsEnabled = true;
                        documentReceiverConfig.DebitorsEnabled = true;

                        documentSenderConfig.CompaniesChecked = true;
                        documentSenderConfig.CompaniesEnabled = false;
                        
                        documentSenderConfig.CreditorsChecked = false;
                        documentSenderConfig.CreditorsEnabled = false;
                        
                        documentSenderConfig.DebitorsChecked = false;
                        documentSenderConfig.DebitorsEnabled = false;
                        break;
                    }

                // Only the Enabled flags change here, so each box shows the state restored from
                // the snapshot.
                case PossibleDocumentInputTypes.IncomingAndOutgoing:
                    {
                        documentReceiverConfig.CompaniesEnabled = true;
                        documentReceiverConfig.CreditorsEnabled = true;
                        documentReceiverConfig.DebitorsEnabled = true;

                        documentSenderConfig.CompaniesEnabled = true;
                        documentSenderConfig.CreditorsEnabled = true;
                        documentSenderConfig.DebitorsEnabled = true;
                        break;
                    }
            }
        }

        /// <summary>
        /// Display and value members are set on every call, but the items are added only when the
        /// list is empty. A repeated Initialize therefore does not duplicate the three entries.
        /// </summary>
        private void FillCboPossibleDocumentInputTypes()
        {
            cboPossibleDocumentInputTypes.DisplayMember = nameof(GenericNameValueItem<PossibleDocumentInputTypes>.Name);
            cboPossibleDocumentInputTypes.ValueMember = nameof(GenericNameValueItem<PossibleDocumentInputTypes>.Value);
            
            if (cboPossibleDocumentInputTypes.Items.Count > 0)
                return;

            cboPossibleDocumentInputTypes.Items.AddRange(new object[]
            {
                new GenericNameValueItem<PossibleDocumentInputTypes>
                {
                    Name = TranslationService.Translate("Eingangsdokumente"),
                    Value = PossibleDocumentInputTypes.Incoming
                },
                new GenericNameValueItem<PossibleDocumentInputTypes>
                {
                    Name = TranslationService.Translate("Ausgangsdokumente"),
                    Value = PossibleDocumentInputTypes.Outgoing
                },
                new GenericNameValueItem<PossibleDocumentInputTypes>
                {
                    Name = TranslationService.Translate("EingangsUndAusgangsdokumente"),
                    Value = PossibleDocumentInputTypes.IncomingAndOutgoing
                }
            });
        }

        private void SelectCboPossibleDocumentInputTypesValueByProfile()
        {
            // A missing setting falls back to Incoming.
            var selectedValue = ProfileExtension.GetCustomSettingValue(_profile, ProfileCustomSettingConstants.PossibleDocumentInputTypes,
                                                                       PossibleDocumentInputTypes.Incoming);
            // The loop has no break, so the last matching item is selected. Since the three values
            // are distinct, at most one matches. If none matches, the current selection is kept.
            foreach (var item in cboPossibleDocumentInputTypes.Items)
            {
                if (!(item is GenericNameValueItem<PossibleDocumentInputTypes> itemVal) || !itemVal.Value.Equals(selectedValue))
                    continue;

                cboPossibleDocumentInputTypes.SelectedItem = item;
            }
        }

        /// <summary>
        /// Writes the enum member name as text, for example "Outgoing". With no selected item
        /// nothing is written.
        /// </summary>
        private void Save()
        {
            if (_initializationState == InitializationState.Initializing)
                return;

            var nameValueItem = cboPossibleDocumentInputTypes.SelectedItem as GenericNameValueItem<PossibleDocumentInputTypes>;

            if (nameValueItem != null)
            {
                _profile.SetCustomSettingValue(ProfileCustomSettingConstants.PossibleDocumentInputTypes, nameValueItem.Value.ToString());
            }
        }

        /// <summary>
        /// Shared by the document receiver and sender controls. The Contains checks keep each
        /// switch from being appended twice. For example, a document change followed by an invoice
        /// change yields " /OnlyCreateReceiverData /OnlyCreatePersonalAccountData
        /// /OnlyCreateInvoiceAddressData".
        /// </summary>
        private void DocumentAddressesRecognitionControl_SettingsChanged(object sender, EventArgs e)
        {
            if (!_createAddressDataArguments.Contains("OnlyCreateReceiverData"))
            {
                _createAddressDataArguments += " /OnlyCreateReceiverData";
                btnCreateAddressData.Enabled = true;
            }

            if (!_createAddressDataArguments.Contains("OnlyCreatePersonalAccountData"))
            {
                _createAddressDataArguments += " /OnlyCreatePersonalAccountData";
                btnCreateAddressData.Enabled = true;
            }
        }

        /// <summary>
        /// Wired to both the goods receiver and goods sender controls, which add the same single
        /// switch.
        /// </summary>
        private void GoodsAdressesRecognitionControl_SettingsChanged(object sender, EventArgs e)
        {
            if (!_createAddressDataArguments.Contains("OnlyCreateGoodsAddressData"))
            {
                _createAddressDataArguments += " /OnlyCreateGoodsAddressData";
                btnCreateAddressData.Enabled = true;
            }
        }

        private void InvoiceAdressesRecognitionControl_SettingsChanged(object sender, EventArgs e)
        {
            if (!_createAddressDataArguments.Contains("OnlyCreateInvoiceAddressData"))
            {
                _createAddressDataArguments += " /OnlyCreateInvoiceAddressData";
                btnCreateAddressData.Enabled = true;
            }
        }

        /// <summary>
        /// Every exit passes through finally, including the early returns, so the button is always
        /// enabled again afterwards. The Enabled = false set after the start therefore lasts only
        /// while the handler waits for the process.
        /// </summary>
        private void btnCreateAddressData_Click(object sender, EventArgs e)
        {
            try
            {
                // Switches are only added by the SettingsChanged handlers, so an empty string
                // means no addressee setting changed since the last run.
                if (string.IsNullOrWhiteSpace(_createAddressDataArguments))
                {
                    MessageBoxAdapter.Show("Es wurden keine Argumente für die Erstellung der Adressdaten gesetzt.", null, MessageBoxButtons.OK, MessageBoxIcon.Asterisk,
                                           MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    return;
                }

                var question = "Es wird der Teil des Stammdatenimports ausgeführt, der für das Kopieren der Adressdaten verantwortlich ist." + Environment.NewLine
                               + "Die Adressdaten stehen nach Beendigung des Kopiervorgangs verzögert, aber spätestens nach Neustart von CaptureThis! zur Verfügung.";

                var dialogResult = MessageBoxAdapter.Show(question, null, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk,
                                                          MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                // Cancel or closing the box aborts without starting anything.
                if (dialogResult != DialogResult.OK)
                {
                    return;
                }

                // When the workflow is not local, the user is told to run the sync on the server,
                // and nothing is started.
                if (!WorkflowSession.Instance.IsWorkflowLocal)
                {
                    MessageBoxAdapter.Show("Abgleich bitte auf dem Server ausführen", null, MessageBoxButtons.OK, MessageBoxIcon.None,
                                           MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    return;
                }

                // get console path
                var localCapturePath = "valreza.MasterDataSyncConsole.exe";
                string consolePath;
                // The relative name resolves against the process's current directory, not against
                // the assembly folder.
                if (File.Exists(localCapturePath))
                {
                    consolePath = localCapturePath;
                }
                else
                {
                    // Falls back to a sibling Server folder one level above the current directory.
                    consolePath = Path.Combine("../Server/", localCapturePath);
                    if (!File.Exists(consolePath))
                    {
                        DebugCTTools.WriteLine4Debug(consolePath + " not found", true);
                        MessageBoxAdapter.Show("Abgleich bitte auf dem Server ausführen", null, MessageBoxButtons.OK, MessageBoxIcon.None,
                                               MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        return;
                    }
                }
                // Made absolute so the working directory below can be taken from it.
                consolePath = Path.GetFullPath(consolePath);

                // start console
                var usedDatabase = string.Format("{0}", WorkflowSession.Instance.WorkflowDocumentManager.GetUsedDatabase()).Replace("\"", string.Empty);
                var consoleArgs = string.Format("/DB=\"{0}\"", usedDatabase);
                consoleArgs += _createAddressDataArguments;

                if (Debugger.IsAttached)
                {
                    consoleArgs += " /attachDebugger";
                }

                var startInfo = new ProcessStartInfo(consolePath, consoleArgs);
                // The console runs with its own folder as working directory.
                startInfo.WorkingDirectory = Path.GetDirectoryName(consolePath);

                var msg = "Start " + consolePath + " in " + startInfo.WorkingDirectory + "...";
                DebugCTTools.WriteLine4Debug(msg, true);
                _log.InfoFormatOrConsole(msg);

                // The switches are cleared only after Process.Start returns. If starting throws,
                // they are kept for the next click. If Process.Start returns null, there is no
                // wait and no completion message.
                var process = Process.Start(startInfo);
                _createAddressDataArguments = string.Empty;
                btnCreateAddressData.Enabled = false;
                if (process != null)
                {
                    // Both the one-second sleep and WaitForExit run on the UI thread, so the
                    // control does not respond until the console exits.
                    Thread.Sleep(1000);
                    process.WaitForExit();
                    MessageBoxAdapter.Show("Abgleich wurde durchgeführt", null, MessageBoxButtons.OK, MessageBoxIcon.None,
                                           MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }
            }
            catch (Exception ex)
            {
                // All failures, including the process start, go to HandleException instead of
                // propagating out of the click handler.
                HandleException(ex, false);
            }
            finally
            {
                btnCreateAddressData.Enabled = true;
            }
        }

        /// <summary>
        /// Disposes the designer container only when called with disposing true, then defers to the
        /// base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The generated layout wires the document sender and receiver controls to the document
        /// handler, both goods controls to the goods handler, and invoice receiver to the invoice
        /// handler. The button starts disabled, and the combo is a DropDownList, so only its three
        /// added items can be chosen.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentDirectionConfigControl));
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.chkSenderOfGoodsDebitors = new DevExpress.XtraEditors.CheckEdit();
            this.chkSenderOfGoodsCreditors = new DevExpress.XtraEditors.CheckEdit();
            this.chkSenderOfGoodsCompany = new DevExpress.XtraEditors.CheckEdit();
            this.checkBox12 = new DevExpress.XtraEditors.CheckEdit();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.checkBox11 = new DevExpress.XtraEditors.CheckEdit();
            this.checkBox10 = new DevExpress.XtraEditors.CheckEdit();
            this.checkBox9 = new DevExpress.XtraEditors.CheckEdit();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.checkBox8 = new DevExpress.XtraEditors.CheckEdit();
            this.checkBox7 = new DevExpress.XtraEditors.CheckEdit();
            this.btnCreateAddressData = new DevExpress.XtraEditors.SimpleButton();
            this.receiverOfGoodsConfig = new valreza.LearningTool.UI.Admin.Controls.ProfileControls.AddresseeConfigControl();
            this.lblOtherAddresses = new System.Windows.Forms.Label();
            this.senderOfGoodsConfig = new valreza.LearningTool.UI.Admin.Controls.ProfileControls.AddresseeConfigControl();
            this.lblDocumentAddresses = new System.Windows.Forms.Label();
            this.receiverOfInvoiceConfig = new valreza.LearningTool.UI.Admin.Controls.ProfileControls.AddresseeConfigControl();
            this.cboPossibleDocumentInputTypes = new System.Windows.Forms.ComboBox();
            this.documentReceiverConfig = new valreza.LearningTool.UI.Admin.Controls.ProfileControls.AddresseeConfigControl();
            this.tlpInformationTexts = new System.Windows.Forms.TableLayoutPanel();
            this.lblWarnText = new System.Windows.Forms.Label();
            this.IconWarn = new System.Windows.Forms.Label();
            this.documentSenderConfig = new valreza.LearningTool.UI.Admin.Controls.ProfileControls.AddresseeConfigControl();
            this.lblPossibleDocumentInputTypes = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkSenderOfGoodsDebitors.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkSenderOfGoodsCreditors.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkSenderOfGoodsCompany.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkBox12.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkBox11.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkBox10.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkBox9.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkBox8.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkBox7.Properties)).BeginInit();
            this.tlpInformationTexts.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox4
            // 
            this.groupBox4.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox4.Controls.Add(this.chkSenderOfGoodsDebitors);
            this.groupBox4.Controls.Add(this.chkSenderOfGoodsCreditors);
            this.groupBox4.Location = new System.Drawing.Point(6, 46);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(138, 80);
            this.groupBox4.TabIndex = 46;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Personenkonten";
            // 
            // chkSenderOfGoodsDebitors
            // 
            this.chkSenderOfGoodsDebitors.Location = new System.Drawing.Point(6, 50);
            this.chkSenderOfGoodsDebitors.Name = "chkSenderOfGoodsDebitors";
            this.chkSenderOfGoodsDebitors.Properties.Caption = "Debitoren";
            this.chkSenderOfGoodsDebitors.Size = new System.Drawing.Size(72, 19);
            this.chkSenderOfGoodsDebitors.TabIndex = 29;
            // 
            // chkSenderOfGoodsCreditors
            // 
            this.chkSenderOfGoodsCreditors.Location = new System.Drawing.Point(6, 27);
            this.chkSenderOfGoodsCreditors.Name = "chkSenderOfGoodsCreditors";
            this.chkSenderOfGoodsCreditors.Properties.Caption = "Kreditoren";
            this.chkSenderOfGoodsCreditors.Size = new System.Drawing.Size(74, 19);
            this.chkSenderOfGoodsCreditors.TabIndex = 28;
            // 
            // chkSenderOfGoodsCompany
            // 
            this.chkSenderOfGoodsCompany.Location = new System.Drawing.Point(6, 23);
            this.chkSenderOfGoodsCompany.Name = "chkSenderOfGoodsCompany";
            this.chkSenderOfGoodsCompany.Properties.Caption = "Firmen";
            this.chkSenderOfGoodsCompany.Size = new System.Drawing.Size(57, 19);
            this.chkSenderOfGoodsCompany.TabIndex = 27;
            // 
            // checkBox12
            // 
            this.checkBox12.Location = new System.Drawing.Point(6, 23);
            this.checkBox12.Name = "checkBox12";
            this.checkBox12.Properties.Caption = "Firmen";
            this.checkBox12.Size = new System.Drawing.Size(57, 19);
            this.checkBox12.TabIndex = 27;
            // 
            // groupBox8
            // 
            this.groupBox8.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox8.Location = new System.Drawing.Point(6, 46);
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.Size = new System.Drawing.Size(138, 80);
            this.groupBox8.TabIndex = 46;
            this.groupBox8.TabStop = false;
            // 
            // checkBox11
            // 
            this.checkBox11.Location = new System.Drawing.Point(6, 27);
            this.checkBox11.Name = "checkBox11";
            this.checkBox11.Properties.Caption = "Kreditoren";
            this.checkBox11.Size = new System.Drawing.Size(74, 19);
            this.checkBox11.TabIndex = 28;
            // 
            // checkBox10
            // 
            this.checkBox10.Location = new System.Drawing.Point(6, 50);
            this.checkBox10.Name = "checkBox10";
            this.checkBox10.Properties.Caption = "Debitoren";
            this.checkBox10.Size = new System.Drawing.Size(72, 19);
            this.checkBox10.TabIndex = 29;
            // 
            // checkBox9
            // 
            this.checkBox9.Location = new System.Drawing.Point(6, 23);
            this.checkBox9.Name = "checkBox9";
            this.checkBox9.Properties.Caption = "Firmen";
            this.checkBox9.Size = new System.Drawing.Size(57, 19);
            this.checkBox9.TabIndex = 24;
            // 
            // groupBox6
            // 
            this.groupBox6.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox6.Location = new System.Drawing.Point(6, 46);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(138, 80);
            this.groupBox6.TabIndex = 27;
            this.groupBox6.TabStop = false;
            // 
            // checkBox8
            // 
            this.checkBox8.Location = new System.Drawing.Point(6, 50);
            this.checkBox8.Name = "checkBox8";
            this.checkBox8.Properties.Caption = "Debitoren";
            this.checkBox8.Size = new System.Drawing.Size(72, 19);
            this.checkBox8.TabIndex = 26;
            // 
            // checkBox7
            // 
            this.checkBox7.Location = new System.Drawing.Point(6, 27);
            this.checkBox7.Name = "checkBox7";
            this.checkBox7.Properties.Caption = "Kreditoren";
            this.checkBox7.Size = new System.Drawing.Size(74, 19);
            this.checkBox7.TabIndex = 25;
            // 
            // btnCreateAddressData
            // 
            this.btnCreateAddressData.Enabled = false;
            this.btnCreateAddressData.Location = new System.Drawing.Point(6, 452);
            this.btnCreateAddressData.Name = "btnCreateAddressData";
            this.btnCreateAddressData.Size = new System.Drawing.Size(161, 27);
            this.btnCreateAddressData.TabIndex = 53;
            this.btnCreateAddressData.Text = "Adressdaten erstellen";
            this.btnCreateAddressData.Click += new System.EventHandler(this.btnCreateAddressData_Click);
            // 
            // receiverOfGoodsConfig
            // 
            this.receiverOfGoodsConfig.CompaniesChecked = false;
            this.receiverOfGoodsConfig.CreditorsChecked = false;
            this.receiverOfGoodsConfig.DebitorsChecked = false;
            this.receiverOfGoodsConfig.Location = new System.Drawing.Point(6, 247);
            this.receiverOfGoodsConfig.Margin = new System.Windows.Forms.Padding(5);
            this.receiverOfGoodsConfig.Name = "receiverOfGoodsConfig";
            this.receiverOfGoodsConfig.Prefix = null;
            this.receiverOfGoodsConfig.Size = new System.Drawing.Size(160, 143);
            this.receiverOfGoodsConfig.TabIndex = 54;
            this.receiverOfGoodsConfig.Title = "Warenempfänger";
            this.receiverOfGoodsConfig.SettingsChanged += new System.EventHandler(this.GoodsAdressesRecognitionControl_SettingsChanged);
            // 
            // lblOtherAddresses
            // 
            this.lblOtherAddresses.AutoSize = true;
            this.lblOtherAddresses.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblOtherAddresses.Location = new System.Drawing.Point(15, 228);
            this.lblOtherAddresses.Name = "lblOtherAddresses";
            this.lblOtherAddresses.Size = new System.Drawing.Size(145, 16);
            this.lblOtherAddresses.TabIndex = 49;
            this.lblOtherAddresses.Text = "Weitere Adressaten";
            // 
            // senderOfGoodsConfig
            // 
            this.senderOfGoodsConfig.CompaniesChecked = false;
            this.senderOfGoodsConfig.CreditorsChecked = false;
            this.senderOfGoodsConfig.DebitorsChecked = false;
            this.senderOfGoodsConfig.Location = new System.Drawing.Point(172, 247);
            this.senderOfGoodsConfig.Margin = new System.Windows.Forms.Padding(5);
            this.senderOfGoodsConfig.Name = "senderOfGoodsConfig";
            this.senderOfGoodsConfig.Prefix = null;
            this.senderOfGoodsConfig.Size = new System.Drawing.Size(160, 143);
            this.senderOfGoodsConfig.TabIndex = 55;
            this.senderOfGoodsConfig.Title = "Warenabsender";
            this.senderOfGoodsConfig.SettingsChanged += new System.EventHandler(this.GoodsAdressesRecognitionControl_SettingsChanged);
            // 
            // lblDocumentAddresses
            // 
            this.lblDocumentAddresses.AutoSize = true;
            this.lblDocumentAddresses.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDocumentAddresses.Location = new System.Drawing.Point(12, 53);
            this.lblDocumentAddresses.Name = "lblDocumentAddresses";
            this.lblDocumentAddresses.Size = new System.Drawing.Size(177, 16);
            this.lblDocumentAddresses.TabIndex = 48;
            this.lblDocumentAddresses.Text = "Dokumenten Adressaten";
            // 
            // receiverOfInvoiceConfig
            // 
            this.receiverOfInvoiceConfig.CompaniesChecked = false;
            this.receiverOfInvoiceConfig.CreditorsChecked = false;
            this.receiverOfInvoiceConfig.DebitorsChecked = false;
            this.receiverOfInvoiceConfig.Location = new System.Drawing.Point(338, 247);
            this.receiverOfInvoiceConfig.Margin = new System.Windows.Forms.Padding(5);
            this.receiverOfInvoiceConfig.Name = "receiverOfInvoiceConfig";
            this.receiverOfInvoiceConfig.Prefix = null;
            this.receiverOfInvoiceConfig.Size = new System.Drawing.Size(160, 143);
            this.receiverOfInvoiceConfig.TabIndex = 56;
            this.receiverOfInvoiceConfig.Title = "Rechnungsempfänger";
            this.receiverOfInvoiceConfig.SettingsChanged += new System.EventHandler(this.InvoiceAdressesRecognitionControl_SettingsChanged);
            // 
            // cboPossibleDocumentInputTypes
            // 
            this.cboPossibleDocumentInputTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboPossibleDocumentInputTypes.FormattingEnabled = true;
            this.cboPossibleDocumentInputTypes.Location = new System.Drawing.Point(12, 19);
            this.cboPossibleDocumentInputTypes.Name = "cboPossibleDocumentInputTypes";
            this.cboPossibleDocumentInputTypes.Size = new System.Drawing.Size(232, 21);
            this.cboPossibleDocumentInputTypes.TabIndex = 46;
            // 
            // documentReceiverConfig
            // 
            this.documentReceiverConfig.CompaniesChecked = false;
            this.documentReceiverConfig.CreditorsChecked = false;
            this.documentReceiverConfig.DebitorsChecked = false;
            this.documentReceiverConfig.Location = new System.Drawing.Point(6, 72);
            this.documentReceiverConfig.Margin = new System.Windows.Forms.Padding(5);
            this.documentReceiverConfig.Name = "documentReceiverConfig";
            this.documentReceiverConfig.Prefix = null;
            this.documentReceiverConfig.Size = new System.Drawing.Size(160, 143);
            this.documentReceiverConfig.TabIndex = 57;
            this.documentReceiverConfig.Title = "Dokumentenempfänger";
            this.documentReceiverConfig.SettingsChanged += new System.EventHandler(this.DocumentAddressesRecognitionControl_SettingsChanged);
            // 
            // tlpInformationTexts
            // 
            this.tlpInformationTexts.ColumnCount = 2;
            this.tlpInformationTexts.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpInformationTexts.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpInformationTexts.Controls.Add(this.IconWarn, 0, 1);
            this.tlpInformationTexts.Controls.Add(this.lblWarnText, 1, 1);
            this.tlpInformationTexts.Location = new System.Drawing.Point(12, 393);
            this.tlpInformationTexts.Name = "tlpInformationTexts";
            this.tlpInformationTexts.RowCount = 2;
            this.tlpInformationTexts.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpInformationTexts.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpInformationTexts.Size = new System.Drawing.Size(602, 56);
            this.tlpInformationTexts.TabIndex = 45;
            // 
            // lblWarnText
            // 
            this.lblWarnText.AutoSize = true;
            this.lblWarnText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblWarnText.Location = new System.Drawing.Point(30, 3);
            this.lblWarnText.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.lblWarnText.Name = "lblWarnText";
            this.lblWarnText.Size = new System.Drawing.Size(569, 53);
            this.lblWarnText.TabIndex = 76;
            this.lblWarnText.Text = resources.GetString("lblWarnText.Text");
            // 
            // IconWarn
            // 
            this.IconWarn.Image = global::valreza.LearningTool.Properties.Resources._109_AllAnnotations_Warning_16x16_72;
            this.IconWarn.Location = new System.Drawing.Point(3, 0);
            this.IconWarn.Name = "IconWarn";
            this.IconWarn.Size = new System.Drawing.Size(21, 21);
            this.IconWarn.TabIndex = 77;
            // 
            // documentSenderConfig
            // 
            this.documentSenderConfig.CompaniesChecked = false;
            this.documentSenderConfig.CreditorsChecked = false;
            this.documentSenderConfig.DebitorsChecked = false;
            this.documentSenderConfig.Location = new System.Drawing.Point(172, 72);
            this.documentSenderConfig.Margin = new System.Windows.Forms.Padding(5);
            this.documentSenderConfig.Name = "documentSenderConfig";
            this.documentSenderConfig.Prefix = null;
            this.documentSenderConfig.Size = new System.Drawing.Size(160, 143);
            this.documentSenderConfig.TabIndex = 58;
            this.documentSenderConfig.Title = "Dokumentenabsender";
            this.documentSenderConfig.SettingsChanged += new System.EventHandler(this.DocumentAddressesRecognitionControl_SettingsChanged);
            // 
            // lblPossibleDocumentInputTypes
            // 
            this.lblPossibleDocumentInputTypes.AutoSize = true;
            this.lblPossibleDocumentInputTypes.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPossibleDocumentInputTypes.Location = new System.Drawing.Point(12, 0);
            this.lblPossibleDocumentInputTypes.Name = "lblPossibleDocumentInputTypes";
            this.lblPossibleDocumentInputTypes.Size = new System.Drawing.Size(232, 16);
            this.lblPossibleDocumentInputTypes.TabIndex = 47;
            this.lblPossibleDocumentInputTypes.Text = "Mögliche Dokumentenrichtungen";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblPossibleDocumentInputTypes);
            this.panel1.Controls.Add(this.documentSenderConfig);
            this.panel1.Controls.Add(this.tlpInformationTexts);
            this.panel1.Controls.Add(this.btnCreateAddressData);
            this.panel1.Controls.Add(this.documentReceiverConfig);
            this.panel1.Controls.Add(this.receiverOfGoodsConfig);
            this.panel1.Controls.Add(this.cboPossibleDocumentInputTypes);
            this.panel1.Controls.Add(this.lblOtherAddresses);
            this.panel1.Controls.Add(this.receiverOfInvoiceConfig);
            this.panel1.Controls.Add(this.senderOfGoodsConfig);
            this.panel1.Controls.Add(this.lblDocumentAddresses);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1093, 1500);
            this.panel1.TabIndex = 59;
            // 
            // DocumentDirectionConfigControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Location = new System.Drawing.Point(15, 15);
            this.Name = "DocumentDirectionConfigControl";
            this.Size = new System.Drawing.Size(1093, 1500);
            this.groupBox4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chkSenderOfGoodsDebitors.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkSenderOfGoodsCreditors.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkSenderOfGoodsCompany.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkBox12.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkBox11.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkBox10.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkBox9.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkBox8.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkBox7.Properties)).EndInit();
            this.tlpInformationTexts.ResumeLayout(false);
            this.tlpInformationTexts.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
