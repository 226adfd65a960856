/*
 * A WinForms completion panel that lays out contact controls, three panels of input fields, an
 * amount control and a line-item table, then prunes and registers them for the active profile and
 * document type. Initialize(Profile) turns profile custom settings into visibility flags, and
 * Initialize(Doctype) reads those flags to decide which contact controls join the shared
 * CompletionSession navigation, so the profile overload has to run first; until it does, all three
 * flags are false and no contact is registered. Initialize(Doctype) then links each input field to
 * an active field by caption, drops unmatched or hidden ones and hides panels left empty. Focus
 * stops are numbered in blocks: contacts from 101, then 200, 300 and 400 for the three field
 * panels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Tools;
using valreza.Completion.Tax.Forms;
using valreza.CompletionV2.Common.HighLighting.Jumps;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Base;
using valreza.CompletionV2.WinForm.Controls;
using valreza.CompletionV2.WinForm.Supplier;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;

namespace valreza.Maintenance.Completion.Controls
{
    public class TestCompletionControl : CompletionControlBase
    {
        #region Fields

        /// <summary>
        /// Taken from the base class's service of the same name in the constructor; stays null in
        /// design mode or under Visual Studio, where Translate is never called.
        /// </summary>
        private ITranslationService _translationService;

        /// <summary>
        /// Set by Initialize(Profile) and read by Initialize(Doctype) to decide whether the client
        /// contact gets a focus stop and highlight entry.
        /// </summary>
        private bool _clientControlVisible;

        /// <summary>
        /// Set by Initialize(Profile); when false the receiver contact is also taken out of
        /// flpAddresses.
        /// </summary>
        private bool _receiverControlVisible;

        /// <summary>
        /// Only ever set to true, in Initialize(Profile); false before that call.
        /// </summary>
        private bool _senderControlVisible;

        #endregion

        #region Constructor

        public TestCompletionControl()
        {
            InitializeComponent();

            // In the designer or under Visual Studio, translation is skipped and the labels keep
            // the German texts set in InitializeComponent.
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {                
                _translationService = base._translationService;

                Translate();
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Translate All Labels And Texts
        /// </summary>
        private void Translate()
        {
            // The German text passed with each key is the same as the label's designer default
            // text.
            lblHeader.Text = _translationService.Translate(TranslationKeys.Kopfdaten, "Kopfdaten");
            lblAmounts.Text = _translationService.Translate(TranslationKeys.Betraege, "Beträge");
            lblAdressaten.Text = _translationService.Translate(TranslationKeys.Adressaten, "Adressaten");
        }

        #endregion

        #region Properties

        public override bool SearchForSubControls => true;

        #endregion        

        #region Public Methods

        public override void Initialize(Profile profile)
        {
            # region Initialize Client Control

            // Client visibility uses the Completion_ShowClientControl setting, and falls back to
            // EnableClientRecognition when that setting is absent; for example, recognition on and
            // no show setting gives a visible client control.
            var showClientControl = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.EnableClientRecognition, false);

            _clientControlVisible = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Completion_ShowClientControl, showClientControl);

            if (!_clientControlVisible)
            {
                // The client control is shrunk to 1x1 instead of removed, so it stays in
                // flpAddresses but takes almost no space.
                clientContactControl.MaximumSize = new System.Drawing.Size(width: 1, height: 1);
            }

            #endregion

            # region Initialize Receiver Control

            _receiverControlVisible = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Completion_ShowReceiverControl, false);

            // The Contains check means a repeated Initialize call does nothing once the receiver
            // has been removed.
            if (!_receiverControlVisible && flpAddresses.Controls.Contains(receiverContactControl))
            {
                flpAddresses.Controls.Remove(receiverContactControl);
            }

            # endregion

            # region Initialize Sender Control

            // The sender contact is shown whatever the profile says.
            _senderControlVisible = true;

            # endregion

            # region Initialize Invoice Period Control

            var initPeriod = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.ACCOUNTING_WithFields, false);

            # endregion

            # region Initialize Accounting Table

            var initAccountingTable = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.ACCOUNTING_WithAccountingTable, false);

            var initLineItemData = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.ACCOUNTING_WithLineItemData, false);

            var initPositionButton = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.CanFillPositionsFromCommoditiesManagement, false);

            # endregion

            // The base initialization runs only after the flags are set and the receiver control
            // has been pruned.
            base.Initialize(profile);
        }

        public override void Initialize(Doctype doctype)
        {
            // Checked before base.Initialize so a null doctype fails here with the parameter name.
            if (doctype == null) throw new ArgumentNullException("doctype");

            base.Initialize(doctype);

            // With no active fields, nothing is registered and no field panel is hidden, so every
            // designed control stays in place.
            var fields = doctype.ActiveFields;

            if (fields != null)
            {
                // Each shown contact takes the next stop in order client, sender, receiver; with
                // the client hidden and the receiver shown, the sender gets 101 and the receiver
                // 102.
                var index = 101;

                var behaviorService = Kernel.Instance.Get<ICompletionFieldBehaviorService>();

                # region client
                if (_clientControlVisible)
                {
                    ContactControl clientContact = clientContactControl;

                    CompletionSession.Instance.SelectNextControlEngine.Add(index++, clientContact);

                    // Each contact is registered under a fixed key instead of a field's
                    // InternalName.
                    CompletionSession.Instance.HighlightController.AddControl(clientContact, "MandantNo", new AlwaysJump());
                }
                # endregion

                # region sender
                if (_senderControlVisible)
                {
                    ContactControl senderContact = senderContactControl;

                    CompletionSession.Instance.SelectNextControlEngine.Add(index++, senderContact);

                    CompletionSession.Instance.HighlightController.AddControl(senderContact, "SupplierRefId", new AlwaysJump());
                }
                # endregion

                # region receiver
                if (_receiverControlVisible)
                {
                    ContactControl receiverContact = receiverContactControl;

                    CompletionSession.Instance.SelectNextControlEngine.Add(index++, receiverContact);

                    CompletionSession.Instance.HighlightController.AddControl(receiverContact, "DebitorNumber", new AlwaysJump());
                }
                # endregion

                #region flpAdressaten


                // flpAdressaten also holds invoiceNumberControl, whose caption is ObjectNumber, so
                // it is linked like any other field.
                InitializeControls(flpAdressaten.Controls, fields, 200, doctype, behaviorService);

                // The panel is hidden once every child was removed, so an empty block does not
                // stay in the layout.
                if(flpAdressaten.Controls.Count == 0) flpAdressaten.Visible = false;

                #endregion

                #region flpWorkflow

                // Stops from 300 onward, independent of how many stops the address panel used.
                InitializeControls(flpWorkflow.Controls, fields, 300, doctype, behaviorService);

                if (flpWorkflow.Controls.Count == 0) flpWorkflow.Visible = false;

                #endregion

                #region flpHeaderFields

                // Header fields start at 400.
                InitializeControls(flpHeaderFields.Controls, fields, 400, doctype, behaviorService);

                if (flpHeaderFields.Controls.Count == 0) flpHeaderFields.Visible = false;

                #endregion
            }
        }

        /// <summary>
        /// Links each InputFieldControl in the collection to the active field whose InternalName
        /// equals its Caption. It removes controls with no matching field or with HiddenField
        /// behaviour. Kept controls get consecutive stops from indexForStop and are added to
        /// highlight navigation under the field's InternalName. Other child controls are left in
        /// place untouched.
        /// </summary>
        private void InitializeControls(Control.ControlCollection controls, List<Field> fields, int indexForStop, Doctype doctype, ICompletionFieldBehaviorService behaviorService)
        {
            // Removals are collected and applied after the loop because removing from a
            // ControlCollection while enumerating it changes the collection being enumerated.
            var removeItems = new List<Control>();

            foreach (var ctrl in controls)
            {
                var field = ctrl as InputFieldControl;

                // Children that are not InputFieldControl, such as labels, are neither linked nor
                // removed.
                if(field == default(InputFieldControl)) continue;

                // Matching is exact, case-sensitive string equality and takes the first field
                // found; duplicate captions, like the two JobNumber controls in flpHeaderFields,
                // both link to the same field and both keep a stop.
                field.LinkedField = fields.FirstOrDefault(x => x.InternalName == field.Caption);

                if(field.LinkedField == default(Field))
                {
                    removeItems.Add(field);

                    continue;
                }

                // Behaviour is looked up per field and doctype, so the same field can be hidden
                // for one document type and shown for another.
                var behavior = behaviorService.Get(field.LinkedField.Id, doctype.Id);

                if(behavior == CompletionFieldBehavior.HiddenField)
                {
                    removeItems.Add(field);

                    continue;
                }

                // indexForStop is a by-value copy and only kept controls advance it; if the first
                // and third of three controls are kept, they get 300 and 301.
                CompletionSession.Instance.SelectNextControlEngine.Add(indexForStop++, field);

                CompletionSession.Instance.HighlightController.AddControl(field, field.LinkedField.InternalName, new AlwaysJump());
            }

            foreach (var item in removeItems)
            {
                controls.Remove(item);
            }
        }

        #endregion


        /// <summary>
        /// Wired to invoiceNumberControl.SizeChanged in InitializeComponent; it only writes the new
        /// size to debug output.
        /// </summary>
        private void sampleInputFieldForHeaderTab_SizeChanged(object sender, EventArgs e)
        {
            Debug.WriteLine(invoiceNumberControl.Size);
        }

        #region Component Designer generated code

        /// <summary>
        /// Dispose disposes this container only when it is non-null.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Caption ObjectNumber; it sits first in flpAdressaten.
        /// </summary>
        private InputFieldControl invoiceNumberControl;
        private FlowLayoutPanel flpAdressaten;
        private FlowLayoutPanel flpAddresses;
        /// <summary>
        /// Added to flpAddresses in client, sender, receiver order, the same order
        /// Initialize(Doctype) numbers their stops.
        /// </summary>
        private ContactControl clientContactControl;
        private ContactControl senderContactControl;
        private ContactControl receiverContactControl;
        private FlowLayoutPanel flpWorkflow;
        private InputFieldControl inputFieldControl2;
        private InputFieldControl inputFieldControl3;
        private InputFieldControl inputFieldControl4;
        private InputFieldControl inputFieldControl5;
        private InputFieldControl inputFieldControl6;
        private InputFieldControl inputFieldControl7;
        private InputFieldControl inputFieldControl8;
        private InputFieldControl inputFieldControl9;
        private InputFieldControl inputFieldControl10;
        private InputFieldControl inputFieldControl11;
        private InputFieldControl inputFieldControl12;
        private InputFieldControl inputFieldControl13;
        private InputFieldControl inputFieldControl14;
        private InputFieldControl inputFieldControl15;
        private InputFieldControl inputFieldControl16;
        private InputFieldControl inputFieldControl17;
        private InputFieldControl inputFieldControl18;
        private FlowLayoutPanel flpHeaderFields;
        private InputFieldControl inputFieldControl19;
        private InputFieldControl inputFieldControl1;
        private InputFieldControl inputFieldControl20;
        private InputFieldControl inputFieldControl21;
        private InputFieldControl inputFieldControl22;
        private InputFieldControl inputFieldControl23;
        private InputFieldControl inputFieldControl24;
        private InputFieldControl inputFieldControl25;
        private InputFieldControl inputFieldControl26;
        private InputFieldControl inputFieldControl27;
        private InputFieldControl inputFieldControl28;
        private InputFieldControl inputFieldControl29;
        private InputFieldControl inputFieldControl30;
        private InputFieldControl inputFieldControl31;
        private InputFieldControl inputFieldControl32;
        private InputFieldControl inputFieldControl33;
        private InputFieldControl inputFieldControl34;
        private InputFieldControl inputFieldControl35;
        private InputFieldControl inputFieldControl36;
        private InputFieldControl inputFieldControl37;
        private InputFieldControl inputFieldControl38;
        private InputFieldControl inputFieldControl39;
        private InputFieldControl inputFieldControl40;
        private InputFieldControl inputFieldControl41;
        private InputFieldControl inputFieldControl42;
        private InputFieldControl inputFieldControl43;
        private InputFieldControl inputFieldControl44;
        private InputFieldControl inputFieldControl45;
        private Label lblHeader;
        private Label lblAmounts;
        private Label lblAdressaten;
        private FlowLayoutPanel flpAmountVersionWithFields;
        private AmountControl amountControl1;
        private Panel pnlAccoutingTable;
        private LineItemTaxCompletionControl lineItemTaxCompletionControl1;

        /// <summary>
        /// Disposes the component container when disposing, then lets the base dispose the child
        /// controls.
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
        /// The sections are docked Top and added last-to-first, so the last-added lblAdressaten is
        /// placed at the top (Location 0) and flpAddresses below it at 19. pnlAccoutingTable, added
        /// first and docked Fill, takes the remaining space. Each InputFieldControl's Caption is
        /// the key that InitializeControls matches against field InternalNames.
        /// </summary>
        private void InitializeComponent()
        {
            this.invoiceNumberControl = new InputFieldControl();
            this.flpAdressaten = new FlowLayoutPanel();
            this.inputFieldControl2 = new InputFieldControl();
            this.inputFieldControl3 = new InputFieldControl();
            this.inputFieldControl4 = new InputFieldControl();
            this.inputFieldControl5 = new InputFieldControl();
            this.inputFieldControl6 = new InputFieldControl();
            this.inputFieldControl7 = new InputFieldControl();
            this.inputFieldControl8 = new InputFieldControl();
            this.inputFieldControl9 = new InputFieldControl();
            this.inputFieldControl10 = new InputFieldControl();
            this.inputFieldControl11 = new InputFieldControl();
            this.flpAddresses = new FlowLayoutPanel();
            this.clientContactControl = new ContactControl();
            this.senderContactControl = new ContactControl();
            this.receiverContactControl = new ContactControl();
            this.flpWorkflow = new FlowLayoutPanel();
            this.inputFieldControl12 = new InputFieldControl();
            this.inputFieldControl13 = new InputFieldControl();
            this.inputFieldControl14 = new InputFieldControl();
            this.inputFieldControl15 = new InputFieldControl();
            this.inputFieldControl16 = new InputFieldControl();
            this.inputFieldControl17 = new InputFieldControl();
            this.inputFieldControl18 = new InputFieldControl();
            this.inputFieldControl1 = new InputFieldControl();
            this.inputFieldControl20 = new InputFieldControl();
            this.inputFieldControl21 = new InputFieldControl();
            this.inputFieldControl22 = new InputFieldControl();
            this.flpHeaderFields = new FlowLayoutPanel();
            this.inputFieldControl19 = new InputFieldControl();
            this.inputFieldControl23 = new InputFieldControl();
            this.inputFieldControl24 = new InputFieldControl();
            this.inputFieldControl25 = new InputFieldControl();
            this.inputFieldControl26 = new InputFieldControl();
            this.inputFieldControl27 = new InputFieldControl();
            this.inputFieldControl28 = new InputFieldControl();
            this.inputFieldControl29 = new InputFieldControl();
            this.inputFieldControl30 = new InputFieldControl();
            this.inputFieldControl31 = new InputFieldControl();
            this.inputFieldControl32 = new InputFieldControl();
            this.inputFieldControl33 = new InputFieldControl();
            this.inputFieldControl34 = new InputFieldControl();
            this.inputFieldControl35 = new InputFieldControl();
            this.inputFieldControl36 = new InputFieldControl();
            this.inputFieldControl37 = new InputFieldControl();
            this.inputFieldControl38 = new InputFieldControl();
            this.inputFieldControl39 = new InputFieldControl();
            this.inputFieldControl40 = new InputFieldControl();
            this.inputFieldControl41 = new InputFieldControl();
            this.inputFieldControl42 = new InputFieldControl();
            this.inputFieldControl43 = new InputFieldControl();
            this.inputFieldControl44 = new InputFieldControl();
            this.inputFieldControl45 = new InputFieldControl();
            this.lblHeader = new Label();
            this.lblAmounts = new Label();
            this.lblAdressaten = new Label();
            this.flpAmountVersionWithFields = new FlowLayoutPanel();
            this.amountControl1 = new AmountControl();
            this.pnlAccoutingTable = new Panel();
            this.lineItemTaxCompletionControl1 = new LineItemTaxCompletionControl();
            this.flpAdressaten.SuspendLayout();
            this.flpAddresses.SuspendLayout();
            this.flpWorkflow.SuspendLayout();
            this.flpHeaderFields.SuspendLayout();
            this.flpAmountVersionWithFields.SuspendLayout();
            this.pnlAccoutingTable.SuspendLayout();
            this.SuspendLayout();
            // 
            // invoiceNumberControl
            // 
            this.invoiceNumberControl.Behavior = CompletionFieldBehavior.OptionalField;
            this.invoiceNumberControl.Caption = "ObjectNumber";
            this.invoiceNumberControl.FieldName = null;
            this.invoiceNumberControl.Location = new Point(3, 3);
            this.invoiceNumberControl.LocationIsFixed = false;
            this.invoiceNumberControl.Name = "invoiceNumberControl";
            this.invoiceNumberControl.NeedsValidation = false;
            this.invoiceNumberControl.ProcessIfNotFoused = false;
            this.invoiceNumberControl.RecSourceVisible = false;
            this.invoiceNumberControl.Size = new Size(314, 30);
            this.invoiceNumberControl.TabIndex = 30;
            this.invoiceNumberControl.TextBoxWidth = 214;
            this.invoiceNumberControl.SizeChanged += new EventHandler(this.sampleInputFieldForHeaderTab_SizeChanged);
            // 
            // flpAdressaten
            // 
            this.flpAdressaten.AutoSize = true;
            this.flpAdressaten.BackColor = SystemColors.Control;
            this.flpAdressaten.Controls.Add(this.invoiceNumberControl);
            this.flpAdressaten.Controls.Add(this.inputFieldControl2);
            this.flpAdressaten.Controls.Add(this.inputFieldControl3);
            this.flpAdressaten.Controls.Add(this.inputFieldControl4);
            this.flpAdressaten.Controls.Add(this.inputFieldControl5);
            this.flpAdressaten.Controls.Add(this.inputFieldControl6);
            this.flpAdressaten.Controls.Add(this.inputFieldControl7);
            this.flpAdressaten.Controls.Add(this.inputFieldControl8);
            this.flpAdressaten.Controls.Add(this.inputFieldControl9);
            this.flpAdressaten.Controls.Add(this.inputFieldControl10);
            this.flpAdressaten.Controls.Add(this.inputFieldControl11);
            this.flpAdressaten.Dock = DockStyle.Top;
            this.flpAdressaten.Location = new Point(0, 460);
            this.flpAdressaten.Name = "flpAdressaten";
            this.flpAdressaten.Size = new Size(1608, 108);
            this.flpAdressaten.TabIndex = 1007;
            // 
            // inputFieldControl2
            // 
            this.inputFieldControl2.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl2.Caption = "AreaCode";
            this.inputFieldControl2.FieldName = null;
            this.inputFieldControl2.Location = new Point(323, 3);
            this.inputFieldControl2.LocationIsFixed = false;
            this.inputFieldControl2.Name = "inputFieldControl2";
            this.inputFieldControl2.NeedsValidation = false;
            this.inputFieldControl2.ProcessIfNotFoused = false;
            this.inputFieldControl2.RecSourceVisible = false;
            this.inputFieldControl2.Size = new Size(314, 30);
            this.inputFieldControl2.TabIndex = 30;
            this.inputFieldControl2.TextBoxWidth = 214;
            // 
            // inputFieldControl3
            // 
            this.inputFieldControl3.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl3.Caption = "AccountingArea";
            this.inputFieldControl3.FieldName = null;
            this.inputFieldControl3.Location = new Point(643, 3);
            this.inputFieldControl3.LocationIsFixed = false;
            this.inputFieldControl3.Name = "inputFieldControl3";
            this.inputFieldControl3.NeedsValidation = false;
            this.inputFieldControl3.ProcessIfNotFoused = false;
            this.inputFieldControl3.RecSourceVisible = false;
            this.inputFieldControl3.Size = new Size(314, 30);
            this.inputFieldControl3.TabIndex = 30;
            this.inputFieldControl3.TextBoxWidth = 214;
            // 
            // inputFieldControl4
            // 
            this.inputFieldControl4.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl4.Caption = "RentalUnit";
            this.inputFieldControl4.FieldName = null;
            this.inputFieldControl4.Location = new Point(963, 3);
            this.inputFieldControl4.LocationIsFixed = false;
            this.inputFieldControl4.Name = "inputFieldControl4";
            this.inputFieldControl4.NeedsValidation = false;
            this.inputFieldControl4.ProcessIfNotFoused = false;
            this.inputFieldControl4.RecSourceVisible = false;
            this.inputFieldControl4.Size = new Size(314, 30);
            this.inputFieldControl4.TabIndex = 30;
            this.inputFieldControl4.TextBoxWidth = 214;
            // 
            // inputFieldControl5
            // 
            this.inputFieldControl5.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl5.Caption = "Tenant";
            this.inputFieldControl5.FieldName = null;
            this.inputFieldControl5.Location = new Point(1283, 3);
            this.inputFieldControl5.LocationIsFixed = false;
            this.inputFieldControl5.Name = "inputFieldControl5";
            this.inputFieldControl5.NeedsValidation = false;
            this.inputFieldControl5.ProcessIfNotFoused = false;
            this.inputFieldControl5.RecSourceVisible = false;
            this.inputFieldControl5.Size = new Size(314, 30);
            this.inputFieldControl5.TabIndex = 30;
            this.inputFieldControl5.TextBoxWidth = 214;
            // 
            // inputFieldControl6
            // 
            this.inputFieldControl6.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl6.Caption = "Owner";
            this.inputFieldControl6.FieldName = null;
            this.inputFieldControl6.Location = new Point(3, 39);
            this.inputFieldControl6.LocationIsFixed = false;
            this.inputFieldControl6.Name = "inputFieldControl6";
            this.inputFieldControl6.NeedsValidation = false;
            this.inputFieldControl6.ProcessIfNotFoused = false;
            this.inputFieldControl6.RecSourceVisible = false;
            this.inputFieldControl6.Size = new Size(314, 30);
            this.inputFieldControl6.TabIndex = 30;
            this.inputFieldControl6.TextBoxWidth = 214;
            // 
            // inputFieldControl7
            // 
            this.inputFieldControl7.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl7.Caption = "ActivityNumber";
            this.inputFieldControl7.FieldName = null;
            this.inputFieldControl7.Location = new Point(323, 39);
            this.inputFieldControl7.LocationIsFixed = false;
            this.inputFieldControl7.Name = "inputFieldControl7";
            this.inputFieldControl7.NeedsValidation = false;
            this.inputFieldControl7.ProcessIfNotFoused = false;
            this.inputFieldControl7.RecSourceVisible = false;
            this.inputFieldControl7.Size = new Size(314, 30);
            this.inputFieldControl7.TabIndex = 30;
            this.inputFieldControl7.TextBoxWidth = 214;
            // 
            // inputFieldControl8
            // 
            this.inputFieldControl8.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl8.Caption = "SenderOfGoods";
            this.inputFieldControl8.FieldName = null;
            this.inputFieldControl8.Location = new Point(643, 39);
            this.inputFieldControl8.LocationIsFixed = false;
            this.inputFieldControl8.Name = "inputFieldControl8";
            this.inputFieldControl8.NeedsValidation = false;
            this.inputFieldControl8.ProcessIfNotFoused = false;
            this.inputFieldControl8.RecSourceVisible = false;
            this.inputFieldControl8.Size = new Size(314, 30);
            this.inputFieldControl8.TabIndex = 30;
            this.inputFieldControl8.TextBoxWidth = 214;
            // 
            // inputFieldControl9
            // 
            this.inputFieldControl9.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl9.Caption = "SenderGLN";
            this.inputFieldControl9.FieldName = null;
            this.inputFieldControl9.Location = new Point(963, 39);
            this.inputFieldControl9.LocationIsFixed = false;
            this.inputFieldControl9.Name = "inputFieldControl9";
            this.inputFieldControl9.NeedsValidation = false;
            this.inputFieldControl9.ProcessIfNotFoused = false;
            this.inputFieldControl9.RecSourceVisible = false;
            this.inputFieldControl9.Size = new Size(314, 30);
            this.inputFieldControl9.TabIndex = 30;
            this.inputFieldControl9.TextBoxWidth = 214;
            // 
            // inputFieldControl10
            // 
            this.inputFieldControl10.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl10.Caption = "ReceiverOfGoods";
            this.inputFieldControl10.FieldName = null;
            this.inputFieldControl10.Location = new Point(1283, 39);
            this.inputFieldControl10.LocationIsFixed = false;
            this.inputFieldControl10.Name = "inputFieldControl10";
            this.inputFieldControl10.NeedsValidation = false;
            this.inputFieldControl10.ProcessIfNotFoused = false;
            this.inputFieldControl10.RecSourceVisible = false;
            this.inputFieldControl10.Size = new Size(314, 30);
            this.inputFieldControl10.TabIndex = 30;
            this.inputFieldControl10.TextBoxWidth = 214;
            // 
            // inputFieldControl11
            // 
            this.inputFieldControl11.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl11.Caption = "ReceiverGLN";
            this.inputFieldControl11.FieldName = null;
            this.inputFieldControl11.Location = new Point(3, 75);
            this.inputFieldControl11.LocationIsFixed = false;
            this.inputFieldControl11.Name = "inputFieldControl11";
            this.inputFieldControl11.NeedsValidation = false;
            this.inputFieldControl11.ProcessIfNotFoused = false;
            this.inputFieldControl11.RecSourceVisible = false;
            this.inputFieldControl11.Size = new Size(314, 30);
            this.inputFieldControl11.TabIndex = 30;
            this.inputFieldControl11.TextBoxWidth = 214;
            // 
            // flpAddresses
            // 
            this.flpAddresses.AutoSize = true;
            this.flpAddresses.BackColor = Color.Blue;
            this.flpAddresses.Controls.Add(this.clientContactControl);
            this.flpAddresses.Controls.Add(this.senderContactControl);
            this.flpAddresses.Controls.Add(this.receiverContactControl);
            this.flpAddresses.Dock = DockStyle.Top;
            this.flpAddresses.Location = new Point(0, 19);
            this.flpAddresses.Name = "flpAddresses";
            this.flpAddresses.Size = new Size(1608, 441);
            this.flpAddresses.TabIndex = 1008;
            // 
            // clientContactControl
            // 
            this.clientContactControl.AddressType = AddressType.Client;
            this.clientContactControl.Appearance.BackColor = Color.FromArgb(230, 230, 230);
            this.clientContactControl.Appearance.Options.UseBackColor = true;
            this.clientContactControl.AutoSize = true;
            this.clientContactControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.clientContactControl.Behavior = CompletionFieldBehavior.MandatoryField;
            this.clientContactControl.Headline = "Mandant:";
            this.clientContactControl.Initialized = false;
            this.clientContactControl.Location = new Point(3, 3);
            this.clientContactControl.Name = "clientContactControl";
            this.clientContactControl.NeedsValidation = false;
            this.clientContactControl.ProcessIfNotFoused = false;
            this.clientContactControl.Size = new Size(752, 216);
            this.clientContactControl.TabIndex = 0;
            // 
            // senderContactControl
            // 
            this.senderContactControl.AddressType = AddressType.Sender;
            this.senderContactControl.Appearance.BackColor = Color.FromArgb(230, 230, 230);
            this.senderContactControl.Appearance.Options.UseBackColor = true;
            this.senderContactControl.AutoSize = true;
            this.senderContactControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.senderContactControl.Behavior = CompletionFieldBehavior.MandatoryField;
            this.senderContactControl.Headline = "Absender1:";
            this.senderContactControl.Initialized = false;
            this.senderContactControl.Location = new Point(761, 3);
            this.senderContactControl.Name = "senderContactControl";
            this.senderContactControl.NeedsValidation = false;
            this.senderContactControl.ProcessIfNotFoused = false;
            this.senderContactControl.Size = new Size(752, 213);
            this.senderContactControl.TabIndex = 1;
            // 
            // receiverContactControl
            // 
            this.receiverContactControl.AddressType = AddressType.Receiver;
            this.receiverContactControl.Appearance.BackColor = Color.FromArgb(230, 230, 230);
            this.receiverContactControl.Appearance.Options.UseBackColor = true;
            this.receiverContactControl.AutoSize = true;
            this.receiverContactControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.receiverContactControl.Behavior = CompletionFieldBehavior.MandatoryField;
            this.receiverContactControl.Headline = "Empfänger:";
            this.receiverContactControl.Initialized = false;
            this.receiverContactControl.Location = new Point(3, 225);
            this.receiverContactControl.Name = "receiverContactControl";
            this.receiverContactControl.NeedsValidation = false;
            this.receiverContactControl.ProcessIfNotFoused = false;
            this.receiverContactControl.Size = new Size(752, 213);
            this.receiverContactControl.TabIndex = 2;
            // 
            // flpWorkflow
            // 
            this.flpWorkflow.AutoSize = true;
            this.flpWorkflow.BackColor = Color.FromArgb(255, 192, 192);
            this.flpWorkflow.Controls.Add(this.inputFieldControl12);
            this.flpWorkflow.Controls.Add(this.inputFieldControl13);
            this.flpWorkflow.Controls.Add(this.inputFieldControl14);
            this.flpWorkflow.Controls.Add(this.inputFieldControl15);
            this.flpWorkflow.Controls.Add(this.inputFieldControl16);
            this.flpWorkflow.Controls.Add(this.inputFieldControl17);
            this.flpWorkflow.Controls.Add(this.inputFieldControl18);
            this.flpWorkflow.Controls.Add(this.inputFieldControl1);
            this.flpWorkflow.Controls.Add(this.inputFieldControl20);
            this.flpWorkflow.Controls.Add(this.inputFieldControl21);
            this.flpWorkflow.Controls.Add(this.inputFieldControl22);
            this.flpWorkflow.Dock = DockStyle.Top;
            this.flpWorkflow.Location = new Point(0, 568);
            this.flpWorkflow.Name = "flpWorkflow";
            this.flpWorkflow.Size = new Size(1608, 108);
            this.flpWorkflow.TabIndex = 1009;
            // 
            // inputFieldControl12
            // 
            this.inputFieldControl12.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl12.Caption = "ContactAtReceiver";
            this.inputFieldControl12.FieldName = null;
            this.inputFieldControl12.Location = new Point(3, 3);
            this.inputFieldControl12.LocationIsFixed = false;
            this.inputFieldControl12.Name = "inputFieldControl12";
            this.inputFieldControl12.NeedsValidation = false;
            this.inputFieldControl12.ProcessIfNotFoused = false;
            this.inputFieldControl12.RecSourceVisible = false;
            this.inputFieldControl12.Size = new Size(314, 30);
            this.inputFieldControl12.TabIndex = 30;
            this.inputFieldControl12.TextBoxWidth = 214;
            // 
            // inputFieldControl13
            // 
            this.inputFieldControl13.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl13.Caption = "DepartmentAtReceiver";
            this.inputFieldControl13.FieldName = null;
            this.inputFieldControl13.Location = new Point(323, 3);
            this.inputFieldControl13.LocationIsFixed = false;
            this.inputFieldControl13.Name = "inputFieldControl13";
            this.inputFieldControl13.NeedsValidation = false;
            this.inputFieldControl13.ProcessIfNotFoused = false;
            this.inputFieldControl13.RecSourceVisible = false;
            this.inputFieldControl13.Size = new Size(314, 30);
            this.inputFieldControl13.TabIndex = 30;
            this.inputFieldControl13.TextBoxWidth = 214;
            // 
            // inputFieldControl14
            // 
            this.inputFieldControl14.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl14.Caption = "IsConfidential";
            this.inputFieldControl14.FieldName = null;
            this.inputFieldControl14.Location = new Point(643, 3);
            this.inputFieldControl14.LocationIsFixed = false;
            this.inputFieldControl14.Name = "inputFieldControl14";
            this.inputFieldControl14.NeedsValidation = false;
            this.inputFieldControl14.ProcessIfNotFoused = false;
            this.inputFieldControl14.RecSourceVisible = false;
            this.inputFieldControl14.Size = new Size(314, 30);
            this.inputFieldControl14.TabIndex = 30;
            this.inputFieldControl14.TextBoxWidth = 214;
            // 
            // inputFieldControl15
            // 
            this.inputFieldControl15.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl15.Caption = "ConfidentialityLevel";
            this.inputFieldControl15.FieldName = null;
            this.inputFieldControl15.Location = new Point(963, 3);
            this.inputFieldControl15.LocationIsFixed = false;
            this.inputFieldControl15.Name = "inputFieldControl15";
            this.inputFieldControl15.NeedsValidation = false;
            this.inputFieldControl15.ProcessIfNotFoused = false;
            this.inputFieldControl15.RecSourceVisible = false;
            this.inputFieldControl15.Size = new Size(314, 30);
            this.inputFieldControl15.TabIndex = 30;
            this.inputFieldControl15.TextBoxWidth = 214;
            // 
            // inputFieldControl16
            // 
            this.inputFieldControl16.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl16.Caption = "WorkflowAccessGroup";
            this.inputFieldControl16.FieldName = null;
            this.inputFieldControl16.Location = new Point(1283, 3);
            this.inputFieldControl16.LocationIsFixed = false;
            this.inputFieldControl16.Name = "inputFieldControl16";
            this.inputFieldControl16.NeedsValidation = false;
            this.inputFieldControl16.ProcessIfNotFoused = false;
            this.inputFieldControl16.RecSourceVisible = false;
            this.inputFieldControl16.Size = new Size(314, 30);
            this.inputFieldControl16.TabIndex = 30;
            this.inputFieldControl16.TextBoxWidth = 214;
            // 
            // inputFieldControl17
            // 
            this.inputFieldControl17.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl17.Caption = "WorkflowStep1User";
            this.inputFieldControl17.FieldName = null;
            this.inputFieldControl17.Location = new Point(3, 39);
            this.inputFieldControl17.LocationIsFixed = false;
            this.inputFieldControl17.Name = "inputFieldControl17";
            this.inputFieldControl17.NeedsValidation = false;
            this.inputFieldControl17.ProcessIfNotFoused = false;
            this.inputFieldControl17.RecSourceVisible = false;
            this.inputFieldControl17.Size = new Size(314, 30);
            this.inputFieldControl17.TabIndex = 30;
            this.inputFieldControl17.TextBoxWidth = 214;
            // 
            // inputFieldControl18
            // 
            this.inputFieldControl18.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl18.Caption = "JalretorWorkflowStep1User";
            this.inputFieldControl18.FieldName = null;
            this.inputFieldControl18.Location = new Point(323, 39);
            this.inputFieldControl18.LocationIsFixed = false;
            this.inputFieldControl18.Name = "inputFieldControl18";
            this.inputFieldControl18.NeedsValidation = false;
            this.inputFieldControl18.ProcessIfNotFoused = false;
            this.inputFieldControl18.RecSourceVisible = false;
            this.inputFieldControl18.Size = new Size(314, 30);
            this.inputFieldControl18.TabIndex = 30;
            this.inputFieldControl18.TextBoxWidth = 214;
            // 
            // inputFieldControl1
            // 
            this.inputFieldControl1.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl1.Caption = "WorkflowStep2User";
            this.inputFieldControl1.FieldName = null;
            this.inputFieldControl1.Location = new Point(643, 39);
            this.inputFieldControl1.LocationIsFixed = false;
            this.inputFieldControl1.Name = "inputFieldControl1";
            this.inputFieldControl1.NeedsValidation = false;
            this.inputFieldControl1.ProcessIfNotFoused = false;
            this.inputFieldControl1.RecSourceVisible = false;
            this.inputFieldControl1.Size = new Size(314, 30);
            this.inputFieldControl1.TabIndex = 30;
            this.inputFieldControl1.TextBoxWidth = 214;
            // 
            // inputFieldControl20
            // 
            this.inputFieldControl20.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl20.Caption = "JalretorWorkflowStep2User";
            this.inputFieldControl20.FieldName = null;
            this.inputFieldControl20.Location = new Point(963, 39);
            this.inputFieldControl20.LocationIsFixed = false;
            this.inputFieldControl20.Name = "inputFieldControl20";
            this.inputFieldControl20.NeedsValidation = false;
            this.inputFieldControl20.ProcessIfNotFoused = false;
            this.inputFieldControl20.RecSourceVisible = false;
            this.inputFieldControl20.Size = new Size(314, 30);
            this.inputFieldControl20.TabIndex = 30;
            this.inputFieldControl20.TextBoxWidth = 214;
            // 
            // inputFieldControl21
            // 
            this.inputFieldControl21.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl21.Caption = "WorkflowStep3User";
            this.inputFieldControl21.FieldName = null;
            this.inputFieldControl21.Location = new Point(1283, 39);
            this.inputFieldControl21.LocationIsFixed = false;
            this.inputFieldControl21.Name = "inputFieldControl21";
            this.inputFieldControl21.NeedsValidation = false;
            this.inputFieldControl21.ProcessIfNotFoused = false;
            this.inputFieldControl21.RecSourceVisible = false;
            this.inputFieldControl21.Size = new Size(314, 30);
            this.inputFieldControl21.TabIndex = 30;
            this.inputFieldControl21.TextBoxWidth = 214;
            // 
            // inputFieldControl22
            // 
            this.inputFieldControl22.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl22.Caption = "JalretorWorkflowStep3User";
            this.inputFieldControl22.FieldName = null;
            this.inputFieldControl22.Location = new Point(3, 75);
            this.inputFieldControl22.LocationIsFixed = false;
            this.inputFieldControl22.Name = "inputFieldControl22";
            this.inputFieldControl22.NeedsValidation = false;
            this.inputFieldControl22.ProcessIfNotFoused = false;
            this.inputFieldControl22.RecSourceVisible = false;
            this.inputFieldControl22.Size = new Size(314, 30);
            this.inputFieldControl22.TabIndex = 30;
            this.inputFieldControl22.TextBoxWidth = 214;
            // 
            // flpHeaderFields
            // 
            this.flpHeaderFields.AutoSize = true;
            this.flpHeaderFields.BackColor = Color.FromArgb(255, 192, 192);
            this.flpHeaderFields.Controls.Add(this.inputFieldControl19);
            this.flpHeaderFields.Controls.Add(this.inputFieldControl23);
            this.flpHeaderFields.Controls.Add(this.inputFieldControl24);
            this.flpHeaderFields.Controls.Add(this.inputFieldControl25);
            this.flpHeaderFields.Controls.Add(this.inputFieldControl26);
            this.flpHeaderFields.Controls.Add(this.inputFieldControl27);
            this.flpHeaderFields.Controls.Add(this.inputFieldControl28);
            this.flpHeaderFields.Controls.Add(this.inputFieldControl29);
            this.flpHeaderFields.Controls.Add(this.inputFieldControl30);
            this.flpHeaderFields.Controls.Add(this.inputFieldControl31);
            this.flpHeaderFields.Controls.Add(this.inputFieldControl32);
            this.flpHeaderFields.Controls.Add(this.inputFieldControl33);
            this.flpHeaderFields.Controls.Add(this.inputFieldControl34);
            this.flpHeaderFields.Controls.Add(this.inputFieldControl35);
            this.flpHeaderFields.Controls.Add(this.inputFieldControl36);
            this.flpHeaderFields.Controls.Add(this.inputFieldControl37);
            this.flpHeaderFields.Controls.Add(this.inputFieldControl38);
            this.flpHeaderFields.Controls.Add(this.inputFieldControl39);
            this.flpHeaderFields.Controls.Add(this.inputFieldControl40);
            this.flpHeaderFields.Controls.Add(this.inputFieldControl41);
            this.flpHeaderFields.Controls.Add(this.inputFieldControl42);
            this.flpHeaderFields.Controls.Add(this.inputFieldControl43);
            this.flpHeaderFields.Controls.Add(this.inputFieldControl44);
            this.flpHeaderFields.Controls.Add(this.inputFieldControl45);
            this.flpHeaderFields.Dock = DockStyle.Top;
            this.flpHeaderFields.Location = new Point(0, 695);
            this.flpHeaderFields.Name = "flpHeaderFields";
            this.flpHeaderFields.Size = new Size(1608, 180);
            this.flpHeaderFields.TabIndex = 1010;
            // 
            // inputFieldControl19
            // 
            this.inputFieldControl19.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl19.Caption = "InvoiceNumber";
            this.inputFieldControl19.FieldName = null;
            this.inputFieldControl19.Location = new Point(3, 3);
            this.inputFieldControl19.LocationIsFixed = false;
            this.inputFieldControl19.Name = "inputFieldControl19";
            this.inputFieldControl19.NeedsValidation = false;
            this.inputFieldControl19.ProcessIfNotFoused = false;
            this.inputFieldControl19.RecSourceVisible = false;
            this.inputFieldControl19.Size = new Size(314, 30);
            this.inputFieldControl19.TabIndex = 30;
            this.inputFieldControl19.TextBoxWidth = 214;
            // 
            // inputFieldControl23
            // 
            this.inputFieldControl23.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl23.Caption = "InvoiceDate";
            this.inputFieldControl23.FieldName = null;
            this.inputFieldControl23.Location = new Point(323, 3);
            this.inputFieldControl23.LocationIsFixed = false;
            this.inputFieldControl23.Name = "inputFieldControl23";
            this.inputFieldControl23.NeedsValidation = false;
            this.inputFieldControl23.ProcessIfNotFoused = false;
            this.inputFieldControl23.RecSourceVisible = false;
            this.inputFieldControl23.Size = new Size(314, 30);
            this.inputFieldControl23.TabIndex = 30;
            this.inputFieldControl23.TextBoxWidth = 214;
            // 
            // inputFieldControl24
            // 
            this.inputFieldControl24.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl24.Caption = "OrderNo";
            this.inputFieldControl24.FieldName = null;
            this.inputFieldControl24.Location = new Point(643, 3);
            this.inputFieldControl24.LocationIsFixed = false;
            this.inputFieldControl24.Name = "inputFieldControl24";
            this.inputFieldControl24.NeedsValidation = false;
            this.inputFieldControl24.ProcessIfNotFoused = false;
            this.inputFieldControl24.RecSourceVisible = false;
            this.inputFieldControl24.Size = new Size(314, 30);
            this.inputFieldControl24.TabIndex = 30;
            this.inputFieldControl24.TextBoxWidth = 214;
            // 
            // inputFieldControl25
            // 
            this.inputFieldControl25.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl25.Caption = "JobNumber";
            this.inputFieldControl25.FieldName = null;
            this.inputFieldControl25.Location = new Point(963, 3);
            this.inputFieldControl25.LocationIsFixed = false;
            this.inputFieldControl25.Name = "inputFieldControl25";
            this.inputFieldControl25.NeedsValidation = false;
            this.inputFieldControl25.ProcessIfNotFoused = false;
            this.inputFieldControl25.RecSourceVisible = false;
            this.inputFieldControl25.Size = new Size(314, 30);
            this.inputFieldControl25.TabIndex = 30;
            this.inputFieldControl25.TextBoxWidth = 214;
            // 
            // inputFieldControl26
            // 
            this.inputFieldControl26.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl26.Caption = "JobNumber";
            this.inputFieldControl26.FieldName = null;
            this.inputFieldControl26.Location = new Point(1283, 3);
            this.inputFieldControl26.LocationIsFixed = false;
            this.inputFieldControl26.Name = "inputFieldControl26";
            this.inputFieldControl26.NeedsValidation = false;
            this.inputFieldControl26.ProcessIfNotFoused = false;
            this.inputFieldControl26.RecSourceVisible = false;
            this.inputFieldControl26.Size = new Size(314, 30);
            this.inputFieldControl26.TabIndex = 30;
            this.inputFieldControl26.TextBoxWidth = 214;
            // 
            // inputFieldControl27
            // 
            this.inputFieldControl27.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl27.Caption = "DeliveryNoteNumber";
            this.inputFieldControl27.FieldName = null;
            this.inputFieldControl27.Location = new Point(3, 39);
            this.inputFieldControl27.LocationIsFixed = false;
            this.inputFieldControl27.Name = "inputFieldControl27";
            this.inputFieldControl27.NeedsValidation = false;
            this.inputFieldControl27.ProcessIfNotFoused = false;
            this.inputFieldControl27.RecSourceVisible = false;
            this.inputFieldControl27.Size = new Size(314, 30);
            this.inputFieldControl27.TabIndex = 30;
            this.inputFieldControl27.TextBoxWidth = 214;
            // 
            // inputFieldControl28
            // 
            this.inputFieldControl28.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl28.Caption = "ServiceDate";
            this.inputFieldControl28.FieldName = null;
            this.inputFieldControl28.Location = new Point(323, 39);
            this.inputFieldControl28.LocationIsFixed = false;
            this.inputFieldControl28.Name = "inputFieldControl28";
            this.inputFieldControl28.NeedsValidation = false;
            this.inputFieldControl28.ProcessIfNotFoused = false;
            this.inputFieldControl28.RecSourceVisible = false;
            this.inputFieldControl28.Size = new Size(314, 30);
            this.inputFieldControl28.TabIndex = 30;
            this.inputFieldControl28.TextBoxWidth = 214;
            // 
            // inputFieldControl29
            // 
            this.inputFieldControl29.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl29.Caption = "AccountingPeriod";
            this.inputFieldControl29.FieldName = null;
            this.inputFieldControl29.Location = new Point(643, 39);
            this.inputFieldControl29.LocationIsFixed = false;
            this.inputFieldControl29.Name = "inputFieldControl29";
            this.inputFieldControl29.NeedsValidation = false;
            this.inputFieldControl29.ProcessIfNotFoused = false;
            this.inputFieldControl29.RecSourceVisible = false;
            this.inputFieldControl29.Size = new Size(314, 30);
            this.inputFieldControl29.TabIndex = 30;
            this.inputFieldControl29.TextBoxWidth = 214;
            // 
            // inputFieldControl30
            // 
            this.inputFieldControl30.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl30.Caption = "DocumentContext";
            this.inputFieldControl30.FieldName = null;
            this.inputFieldControl30.Location = new Point(963, 39);
            this.inputFieldControl30.LocationIsFixed = false;
            this.inputFieldControl30.Name = "inputFieldControl30";
            this.inputFieldControl30.NeedsValidation = false;
            this.inputFieldControl30.ProcessIfNotFoused = false;
            this.inputFieldControl30.RecSourceVisible = false;
            this.inputFieldControl30.Size = new Size(314, 30);
            this.inputFieldControl30.TabIndex = 30;
            this.inputFieldControl30.TextBoxWidth = 214;
            // 
            // inputFieldControl31
            // 
            this.inputFieldControl31.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl31.Caption = "CostType";
            this.inputFieldControl31.FieldName = null;
            this.inputFieldControl31.Location = new Point(1283, 39);
            this.inputFieldControl31.LocationIsFixed = false;
            this.inputFieldControl31.Name = "inputFieldControl31";
            this.inputFieldControl31.NeedsValidation = false;
            this.inputFieldControl31.ProcessIfNotFoused = false;
            this.inputFieldControl31.RecSourceVisible = false;
            this.inputFieldControl31.Size = new Size(314, 30);
            this.inputFieldControl31.TabIndex = 30;
            this.inputFieldControl31.TextBoxWidth = 214;
            // 
            // inputFieldControl32
            // 
            this.inputFieldControl32.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl32.Caption = "PostingText";
            this.inputFieldControl32.FieldName = null;
            this.inputFieldControl32.Location = new Point(3, 75);
            this.inputFieldControl32.LocationIsFixed = false;
            this.inputFieldControl32.Name = "inputFieldControl32";
            this.inputFieldControl32.NeedsValidation = false;
            this.inputFieldControl32.ProcessIfNotFoused = false;
            this.inputFieldControl32.RecSourceVisible = false;
            this.inputFieldControl32.Size = new Size(314, 30);
            this.inputFieldControl32.TabIndex = 30;
            this.inputFieldControl32.TextBoxWidth = 214;
            // 
            // inputFieldControl33
            // 
            this.inputFieldControl33.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl33.Caption = "PostingText2";
            this.inputFieldControl33.FieldName = null;
            this.inputFieldControl33.Location = new Point(323, 75);
            this.inputFieldControl33.LocationIsFixed = false;
            this.inputFieldControl33.Name = "inputFieldControl33";
            this.inputFieldControl33.NeedsValidation = false;
            this.inputFieldControl33.ProcessIfNotFoused = false;
            this.inputFieldControl33.RecSourceVisible = false;
            this.inputFieldControl33.Size = new Size(314, 30);
            this.inputFieldControl33.TabIndex = 30;
            this.inputFieldControl33.TextBoxWidth = 214;
            // 
            // inputFieldControl34
            // 
            this.inputFieldControl34.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl34.Caption = "PostingComment1";
            this.inputFieldControl34.FieldName = null;
            this.inputFieldControl34.Location = new Point(643, 75);
            this.inputFieldControl34.LocationIsFixed = false;
            this.inputFieldControl34.Name = "inputFieldControl34";
            this.inputFieldControl34.NeedsValidation = false;
            this.inputFieldControl34.ProcessIfNotFoused = false;
            this.inputFieldControl34.RecSourceVisible = false;
            this.inputFieldControl34.Size = new Size(314, 30);
            this.inputFieldControl34.TabIndex = 30;
            this.inputFieldControl34.TextBoxWidth = 214;
            // 
            // inputFieldControl35
            // 
            this.inputFieldControl35.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl35.Caption = "PostingComment2";
            this.inputFieldControl35.FieldName = null;
            this.inputFieldControl35.Location = new Point(963, 75);
            this.inputFieldControl35.LocationIsFixed = false;
            this.inputFieldControl35.Name = "inputFieldControl35";
            this.inputFieldControl35.NeedsValidation = false;
            this.inputFieldControl35.ProcessIfNotFoused = false;
            this.inputFieldControl35.RecSourceVisible = false;
            this.inputFieldControl35.Size = new Size(314, 30);
            this.inputFieldControl35.TabIndex = 30;
            this.inputFieldControl35.TextBoxWidth = 214;
            // 
            // inputFieldControl36
            // 
            this.inputFieldControl36.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl36.Caption = "PostingComment3";
            this.inputFieldControl36.FieldName = null;
            this.inputFieldControl36.Location = new Point(1283, 75);
            this.inputFieldControl36.LocationIsFixed = false;
            this.inputFieldControl36.Name = "inputFieldControl36";
            this.inputFieldControl36.NeedsValidation = false;
            this.inputFieldControl36.ProcessIfNotFoused = false;
            this.inputFieldControl36.RecSourceVisible = false;
            this.inputFieldControl36.Size = new Size(314, 30);
            this.inputFieldControl36.TabIndex = 30;
            this.inputFieldControl36.TextBoxWidth = 214;
            // 
            // inputFieldControl37
            // 
            this.inputFieldControl37.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl37.Caption = "ImpersonalAccount";
            this.inputFieldControl37.FieldName = null;
            this.inputFieldControl37.Location = new Point(3, 111);
            this.inputFieldControl37.LocationIsFixed = false;
            this.inputFieldControl37.Name = "inputFieldControl37";
            this.inputFieldControl37.NeedsValidation = false;
            this.inputFieldControl37.ProcessIfNotFoused = false;
            this.inputFieldControl37.RecSourceVisible = false;
            this.inputFieldControl37.Size = new Size(314, 30);
            this.inputFieldControl37.TabIndex = 30;
            this.inputFieldControl37.TextBoxWidth = 214;
            // 
            // inputFieldControl38
            // 
            this.inputFieldControl38.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl38.Caption = "PostingAccount";
            this.inputFieldControl38.FieldName = null;
            this.inputFieldControl38.Location = new Point(323, 111);
            this.inputFieldControl38.LocationIsFixed = false;
            this.inputFieldControl38.Name = "inputFieldControl38";
            this.inputFieldControl38.NeedsValidation = false;
            this.inputFieldControl38.ProcessIfNotFoused = false;
            this.inputFieldControl38.RecSourceVisible = false;
            this.inputFieldControl38.Size = new Size(314, 30);
            this.inputFieldControl38.TabIndex = 30;
            this.inputFieldControl38.TextBoxWidth = 214;
            // 
            // inputFieldControl39
            // 
            this.inputFieldControl39.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl39.Caption = "CostCentre";
            this.inputFieldControl39.FieldName = null;
            this.inputFieldControl39.Location = new Point(643, 111);
            this.inputFieldControl39.LocationIsFixed = false;
            this.inputFieldControl39.Name = "inputFieldControl39";
            this.inputFieldControl39.NeedsValidation = false;
            this.inputFieldControl39.ProcessIfNotFoused = false;
            this.inputFieldControl39.RecSourceVisible = false;
            this.inputFieldControl39.Size = new Size(314, 30);
            this.inputFieldControl39.TabIndex = 30;
            this.inputFieldControl39.TextBoxWidth = 214;
            // 
            // inputFieldControl40
            // 
            this.inputFieldControl40.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl40.Caption = "CostObject";
            this.inputFieldControl40.FieldName = null;
            this.inputFieldControl40.Location = new Point(963, 111);
            this.inputFieldControl40.LocationIsFixed = false;
            this.inputFieldControl40.Name = "inputFieldControl40";
            this.inputFieldControl40.NeedsValidation = false;
            this.inputFieldControl40.ProcessIfNotFoused = false;
            this.inputFieldControl40.RecSourceVisible = false;
            this.inputFieldControl40.Size = new Size(314, 30);
            this.inputFieldControl40.TabIndex = 30;
            this.inputFieldControl40.TextBoxWidth = 214;
            // 
            // inputFieldControl41
            // 
            this.inputFieldControl41.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl41.Caption = "Project";
            this.inputFieldControl41.FieldName = null;
            this.inputFieldControl41.Location = new Point(1283, 111);
            this.inputFieldControl41.LocationIsFixed = false;
            this.inputFieldControl41.Name = "inputFieldControl41";
            this.inputFieldControl41.NeedsValidation = false;
            this.inputFieldControl41.ProcessIfNotFoused = false;
            this.inputFieldControl41.RecSourceVisible = false;
            this.inputFieldControl41.Size = new Size(314, 30);
            this.inputFieldControl41.TabIndex = 30;
            this.inputFieldControl41.TextBoxWidth = 214;
            // 
            // inputFieldControl42
            // 
            this.inputFieldControl42.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl42.Caption = "PaymentType";
            this.inputFieldControl42.FieldName = null;
            this.inputFieldControl42.Location = new Point(3, 147);
            this.inputFieldControl42.LocationIsFixed = false;
            this.inputFieldControl42.Name = "inputFieldControl42";
            this.inputFieldControl42.NeedsValidation = false;
            this.inputFieldControl42.ProcessIfNotFoused = false;
            this.inputFieldControl42.RecSourceVisible = false;
            this.inputFieldControl42.Size = new Size(314, 30);
            this.inputFieldControl42.TabIndex = 30;
            this.inputFieldControl42.TextBoxWidth = 214;
            // 
            // inputFieldControl43
            // 
            this.inputFieldControl43.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl43.Caption = "PayLock";
            this.inputFieldControl43.FieldName = null;
            this.inputFieldControl43.Location = new Point(323, 147);
            this.inputFieldControl43.LocationIsFixed = false;
            this.inputFieldControl43.Name = "inputFieldControl43";
            this.inputFieldControl43.NeedsValidation = false;
            this.inputFieldControl43.ProcessIfNotFoused = false;
            this.inputFieldControl43.RecSourceVisible = false;
            this.inputFieldControl43.Size = new Size(314, 30);
            this.inputFieldControl43.TabIndex = 30;
            this.inputFieldControl43.TextBoxWidth = 214;
            // 
            // inputFieldControl44
            // 
            this.inputFieldControl44.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl44.Caption = "CheckStatus";
            this.inputFieldControl44.FieldName = null;
            this.inputFieldControl44.Location = new Point(643, 147);
            this.inputFieldControl44.LocationIsFixed = false;
            this.inputFieldControl44.Name = "inputFieldControl44";
            this.inputFieldControl44.NeedsValidation = false;
            this.inputFieldControl44.ProcessIfNotFoused = false;
            this.inputFieldControl44.RecSourceVisible = false;
            this.inputFieldControl44.Size = new Size(314, 30);
            this.inputFieldControl44.TabIndex = 30;
            this.inputFieldControl44.TextBoxWidth = 214;
            // 
            // inputFieldControl45
            // 
            this.inputFieldControl45.Behavior = CompletionFieldBehavior.OptionalField;
            this.inputFieldControl45.Caption = "AccountingBusinessKey";
            this.inputFieldControl45.FieldName = null;
            this.inputFieldControl45.Location = new Point(963, 147);
            this.inputFieldControl45.LocationIsFixed = false;
            this.inputFieldControl45.Name = "inputFieldControl45";
            this.inputFieldControl45.NeedsValidation = false;
            this.inputFieldControl45.ProcessIfNotFoused = false;
            this.inputFieldControl45.RecSourceVisible = false;
            this.inputFieldControl45.Size = new Size(314, 30);
            this.inputFieldControl45.TabIndex = 30;
            this.inputFieldControl45.TextBoxWidth = 214;
            // 
            // lblHeader
            // 
            this.lblHeader.Dock = DockStyle.Top;
            this.lblHeader.Font = new Font("Tahoma", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblHeader.Location = new Point(0, 676);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new Size(1608, 19);
            this.lblHeader.TabIndex = 1013;
            this.lblHeader.Text = "Kopfdaten";
            // 
            // lblAmounts
            // 
            this.lblAmounts.Dock = DockStyle.Top;
            this.lblAmounts.Font = new Font("Tahoma", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblAmounts.Location = new Point(0, 875);
            this.lblAmounts.Name = "lblAmounts";
            this.lblAmounts.Size = new Size(1608, 19);
            this.lblAmounts.TabIndex = 1014;
            this.lblAmounts.Text = "Beträge";
            // 
            // lblAdressaten
            // 
            this.lblAdressaten.Dock = DockStyle.Top;
            this.lblAdressaten.Font = new Font("Tahoma", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblAdressaten.Location = new Point(0, 0);
            this.lblAdressaten.Name = "lblAdressaten";
            this.lblAdressaten.Size = new Size(1608, 19);
            this.lblAdressaten.TabIndex = 1015;
            this.lblAdressaten.Text = "Adressaten";
            // 
            // flpAmountVersionWithFields
            // 
            this.flpAmountVersionWithFields.AutoSize = true;
            this.flpAmountVersionWithFields.Controls.Add(this.amountControl1);
            this.flpAmountVersionWithFields.Dock = DockStyle.Top;
            this.flpAmountVersionWithFields.Location = new Point(0, 894);
            this.flpAmountVersionWithFields.Name = "flpAmountVersionWithFields";
            this.flpAmountVersionWithFields.Size = new Size(1608, 157);
            this.flpAmountVersionWithFields.TabIndex = 1016;
            // 
            // amountControl1
            // 
            this.amountControl1.Appearance.BackColor = SystemColors.Control;
            this.amountControl1.Appearance.Options.UseBackColor = true;
            this.amountControl1.Behavior = CompletionFieldBehavior.MandatoryField;
            this.amountControl1.Location = new Point(3, 3);
            this.amountControl1.Name = "amountControl1";
            this.amountControl1.NeedsValidation = false;
            this.amountControl1.Size = new Size(506, 151);
            this.amountControl1.TabIndex = 2;
            // 
            // pnlAccoutingTable
            // 
            this.pnlAccoutingTable.Controls.Add(this.lineItemTaxCompletionControl1);
            this.pnlAccoutingTable.Dock = DockStyle.Fill;
            this.pnlAccoutingTable.Location = new Point(0, 1051);
            this.pnlAccoutingTable.Name = "pnlAccoutingTable";
            this.pnlAccoutingTable.Size = new Size(1608, 503);
            this.pnlAccoutingTable.TabIndex = 1017;
            // 
            // lineItemTaxCompletionControl1
            // 
            this.lineItemTaxCompletionControl1.Appearance.BackColor = Color.FromArgb(230, 230, 230);
            this.lineItemTaxCompletionControl1.Appearance.Options.UseBackColor = true;
            this.lineItemTaxCompletionControl1.Behavior = CompletionFieldBehavior.OptionalField;
            this.lineItemTaxCompletionControl1.Dock = DockStyle.Fill;
            this.lineItemTaxCompletionControl1.DocumentLoaded = false;
            this.lineItemTaxCompletionControl1.LineItemTableId = -1;
            this.lineItemTaxCompletionControl1.Location = new Point(0, 0);
            this.lineItemTaxCompletionControl1.LocationIsFixed = false;
            this.lineItemTaxCompletionControl1.Name = "lineItemTaxCompletionControl1";
            this.lineItemTaxCompletionControl1.NeedsValidation = false;
            this.lineItemTaxCompletionControl1.ProcessIfNotFoused = false;
            this.lineItemTaxCompletionControl1.Size = new Size(1608, 503);
            this.lineItemTaxCompletionControl1.TabIndex = 0;
            // 
            // TestCompletionControl
            // 
            this.Appearance.BackColor = Color.FromArgb(230, 230, 230);
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.pnlAccoutingTable);
            this.Controls.Add(this.flpAmountVersionWithFields);
            this.Controls.Add(this.lblAmounts);
            this.Controls.Add(this.flpHeaderFields);
            this.Controls.Add(this.lblHeader);
            this.Controls.Add(this.flpWorkflow);
            this.Controls.Add(this.flpAdressaten);
            this.Controls.Add(this.flpAddresses);
            this.Controls.Add(this.lblAdressaten);
            this.Name = "TestCompletionControl";
            this.Size = new Size(1608, 1554);
            this.flpAdressaten.ResumeLayout(false);
            this.flpAddresses.ResumeLayout(false);
            this.flpAddresses.PerformLayout();
            this.flpWorkflow.ResumeLayout(false);
            this.flpHeaderFields.ResumeLayout(false);
            this.flpAmountVersionWithFields.ResumeLayout(false);
            this.pnlAccoutingTable.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
