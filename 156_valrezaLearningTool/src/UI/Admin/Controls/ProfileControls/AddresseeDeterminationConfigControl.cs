/*
 * A WinForms user control that edits one profile's settings for document sender, receiver and
 * addressee recognition. It does so by passing work to the controls that
 * GetListOfControls<ICustomSettingControl>() returns. Initialize must run first with a non-null
 * profile: it hands the profile to each of those controls, then has each load its value. Save has
 * each of them write its value back into the same profile, then persists the profile through
 * IProfileService. While Initialize is running, the shared initialization state turns Save into a
 * no-op. Label texts come from the translation service once the designer layout is built.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using valreza.AF.Common.Tools;
using valreza.AF.Common;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.WinForms.ProfileCustomSettings;
using valreza.Translation;
using Ninject;

namespace valreza.LearningTool.UI.Admin.Controls.ProfileControls
{
    public class AddresseeDeterminationConfigControl : ControlBase
    {
        /// <summary>
        /// Set to Initializing for the whole of Initialize, so a Save that runs during that time
        /// returns early; set to Initialized afterwards.
        /// </summary>
        InitializationState _initializationState;
        /// <summary>
        /// The one profile instance given to every setting control and later passed to
        /// IProfileService.Update; null until Initialize runs.
        /// </summary>
        Profile _profile;

        public AddresseeDeterminationConfigControl()
        {
            // This must run before Translate, because Translate writes to labels that
            // InitializeComponent creates.
            InitializeComponent();

            // In the designer or under Visual Studio the constructor stops here, so the German
            // texts set in InitializeComponent stay on the labels.
            if (DesignMode || DebugTools.IsVisualStudio)
            {
                return;
            }

            Translate();
        }

        public void Translate()
        {
            lblConfigureDocumentSender.Text = TranslationService.Translate(TranslationKeys.ConfigureDocumentSender);
            gbDocumentSenderFreeformAndTraining.Text = TranslationService.Translate(TranslationKeys.FreeformAndTrainingRecognition);
            gbDocumentSenderFreeform.Text = TranslationService.Translate(TranslationKeys.FreeformRecognition);
            gbDocumentSenderTraining.Text = TranslationService.Translate(TranslationKeys.TrainingRecognition);
            lblConfigureDocumentReceiver.Text = TranslationService.Translate(TranslationKeys.ConfigureDocumentReceiver);
            // The translated text is used as a format string with Environment.NewLine as its
            // argument, so a {0} placeholder in it becomes a line break. A stray brace in the
            // translation makes string.Format throw.
            lblConfigureOrganizationvalreZaRecognition.Text = string.Format(TranslationService.Translate(TranslationKeys.ConfigureOrganizationvalreZaRecognition), Environment.NewLine);
        }

        public void Initialize(Profile profile)
        {
            // A null profile throws before any state changes or any child control is touched.
            _profile = profile ?? throw new ArgumentNullException(nameof(profile));

            _initializationState = InitializationState.Initializing;
            // Every child receives the profile before any child loads, so no Load runs against a
            // child without a profile.
            foreach (var control in (this as Control).GetListOfControls<ICustomSettingControl>())
            {
                control.Initialize(_profile);
            }
            // Loading happens while the state is still Initializing, so values set while loading
            // cannot trigger a save.
            Load();
            _initializationState = InitializationState.Initialized;
        }

        void Load()
        {
            foreach (var control in (this as Control).GetListOfControls<ICustomSettingControl>())
            {
                control.Load();
            }
        }

        void Save()
        {
            // Guards against writing a half-loaded profile back while Initialize is still running.
            if (_initializationState == InitializationState.Initializing)
            {
                return;
            }

            // Each child first copies its value into _profile, and only then is the whole profile
            // persisted with a single Update call.
            foreach (var control in (this as Control).GetListOfControls<ICustomSettingControl>())
            {
                control.Save();
            }

            // The service is resolved from the Ninject kernel on every save instead of being held
            // in a field.
            var profileservice = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            profileservice.Update(_profile);
        }


        protected override void Dispose(bool disposing)
        {
            // components is disposed only when disposing is true, that is, when Dispose is called
            // explicitly rather than from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddresseeDeterminationConfigControl));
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
            this.gbDocumentSenderFreeformAndTraining = new System.Windows.Forms.GroupBox();
            this.csSenderRecognitionPageNo = new CustomSettingTextControl();
            this.gbDocumentSenderTraining = new System.Windows.Forms.GroupBox();
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingThreshold = new CustomSettingTextControl();
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingCount = new CustomSettingTextControl();
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingEnabled = new CustomSettingCheckBoxControl();
            this.csMaxSenderFingerprintRecognitionPageNo = new CustomSettingTextControl();
            this.csSkipOnFirstSenderFingerprintMatch = new CustomSettingCheckBoxControl();
            this.gbDocumentSenderFreeform = new System.Windows.Forms.GroupBox();
            this.csUseSenderDatabaseResearch = new CustomSettingCheckBoxControl();
            this.lblConfigureDocumentReceiver = new System.Windows.Forms.Label();
            this.lblConfigureDocumentSender = new System.Windows.Forms.Label();
            this.lblConfigureOrganizationvalreZaRecognition = new System.Windows.Forms.Label();
            this.csAddressRecognition_FuzzyMatchingPercent = new CustomSettingTextControl();
            this.csRecognition_AddressRecognition_FuzzyMatchingEnabled = new CustomSettingCheckBoxControl();
            this.csReceiverRecognition_Level7Units_ToIgnoreIfNotUnique = new CustomSettingMultiLineTextControl();
            this.csEnableTopDownFilterOnOeResults = new CustomSettingCheckBoxControl();
            this.csReceiverRecognition_Level6Units_ToIgnoreIfNotUnique = new CustomSettingMultiLineTextControl();
            this.csReceiverRecognition_Level5Units_ToIgnoreIfNotUnique = new CustomSettingMultiLineTextControl();
            this.csReceiverRecognition_Level4Units_ToIgnoreIfNotUnique = new CustomSettingMultiLineTextControl();
            this.csEnableReceiverRecognition = new CustomSettingCheckBoxControl();
            this.csReceiverRecognition_Level2Units_ToIgnore = new CustomSettingMultiLineTextControl();
            this.csReceiverRecognition_Level3Units_ToIgnore = new CustomSettingMultiLineTextControl();
            this.csReceiverRecognition_Level3Units_ToIgnoreIfNotUnique = new CustomSettingMultiLineTextControl();
            this.csReceiverRecognition_Level4Units_ToIgnore = new CustomSettingMultiLineTextControl();
            this.csReceiverRecognition_Level2Units_ToIgnoreIfNotUnique = new CustomSettingMultiLineTextControl();
            this.csReceiverRecognition_Level5Units_ToIgnore = new CustomSettingMultiLineTextControl();
            this.csReceiverRecognition_Level7Units_ToIgnore = new CustomSettingMultiLineTextControl();
            this.csReceiverRecognition_Level6Units_ToIgnore = new CustomSettingMultiLineTextControl();
            this.csRecognition_AddressRecognition_FreeFormFallbackEnabled = new CustomSettingCheckBoxControl();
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
            this.gbDocumentSenderFreeformAndTraining.SuspendLayout();
            this.gbDocumentSenderTraining.SuspendLayout();
            this.gbDocumentSenderFreeform.SuspendLayout();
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
            // gbDocumentSenderFreeformAndTraining
            // 
            this.gbDocumentSenderFreeformAndTraining.Controls.Add(this.csSenderRecognitionPageNo);
            this.gbDocumentSenderFreeformAndTraining.Location = new System.Drawing.Point(15, 19);
            this.gbDocumentSenderFreeformAndTraining.Name = "gbDocumentSenderFreeformAndTraining";
            this.gbDocumentSenderFreeformAndTraining.Size = new System.Drawing.Size(538, 55);
            this.gbDocumentSenderFreeformAndTraining.TabIndex = 52;
            this.gbDocumentSenderFreeformAndTraining.TabStop = false;
            this.gbDocumentSenderFreeformAndTraining.Text = "Freiform- und Trainingserkennung";
            // 
            // csSenderRecognitionPageNo
            // 
            this.csSenderRecognitionPageNo.AutoSize = true;
            this.csSenderRecognitionPageNo.DefaultValue = null;
            this.csSenderRecognitionPageNo.Description = "Seitenzahl der hintersten Seite, auf der die Adressatenermittlung mittels \nFreifo" +
    "rm- und Trainingserkennung durchgeführt werden soll.";
            this.csSenderRecognitionPageNo.DescriptionWidth = 390;
            this.csSenderRecognitionPageNo.KeyName = "Recognition_SenderRecognitionPageNo";
            this.csSenderRecognitionPageNo.Location = new System.Drawing.Point(9, 20);
            this.csSenderRecognitionPageNo.MaximumSize = new System.Drawing.Size(99999, 27);
            this.csSenderRecognitionPageNo.MinimumSize = new System.Drawing.Size(100, 27);
            this.csSenderRecognitionPageNo.Name = "csSenderRecognitionPageNo";
            this.csSenderRecognitionPageNo.Prefix = null;
            this.csSenderRecognitionPageNo.Size = new System.Drawing.Size(523, 27);
            this.csSenderRecognitionPageNo.TabIndex = 71;
            this.csSenderRecognitionPageNo.ToolTip = "Beschränkt die Ermittlung der Adressaten auf die ersten X Seiten. Diese Einstellu" +
    "ng bezieht sich  auf die Freiform- und Trainingserkennung. ";
            this.csSenderRecognitionPageNo.UseSystemPasswordChar = false;
            this.csSenderRecognitionPageNo.Value = "";
            this.csSenderRecognitionPageNo.ValueTextBoxAnchorLeftAndRight = false;
            this.csSenderRecognitionPageNo.ValueTextboxWidth = 100;
            // 
            // gbDocumentSenderTraining
            // 
            this.gbDocumentSenderTraining.Controls.Add(this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingThreshold);
            this.gbDocumentSenderTraining.Controls.Add(this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingCount);
            this.gbDocumentSenderTraining.Controls.Add(this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingEnabled);
            this.gbDocumentSenderTraining.Controls.Add(this.csMaxSenderFingerprintRecognitionPageNo);
            this.gbDocumentSenderTraining.Controls.Add(this.csSkipOnFirstSenderFingerprintMatch);
            this.gbDocumentSenderTraining.Location = new System.Drawing.Point(15, 131);
            this.gbDocumentSenderTraining.Name = "gbDocumentSenderTraining";
            this.gbDocumentSenderTraining.Size = new System.Drawing.Size(538, 195);
            this.gbDocumentSenderTraining.TabIndex = 51;
            this.gbDocumentSenderTraining.TabStop = false;
            this.gbDocumentSenderTraining.Text = "Trainingserkennung";
            // 
            // csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingThreshold
            // 
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingThreshold.AutoSize = true;
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingThreshold.DefaultValue = null;
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingThreshold.Description = "Schwellwert für Unschärfe in %";
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingThreshold.DescriptionWidth = 366;
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingThreshold.KeyName = "SupplierFingerprintAnalyzer_FuzzyKeywordMatchingThreshold";
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingThreshold.Location = new System.Drawing.Point(33, 152);
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingThreshold.MaximumSize = new System.Drawing.Size(99999, 27);
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingThreshold.MinimumSize = new System.Drawing.Size(100, 27);
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingThreshold.Name = "csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingThreshold";
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingThreshold.Prefix = null;
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingThreshold.Size = new System.Drawing.Size(499, 27);
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingThreshold.TabIndex = 75;
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingThreshold.ToolTip = "Legt den maximalen Anteil in Prozent der akzeptierten Unscharfen Zeichen an der Z" +
    "eichenlänge eines Schlüsselwortes fest, bis zu der ein unscharfer Vergleich durc" +
    "hgeführt werden soll.";
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingThreshold.UseSystemPasswordChar = false;
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingThreshold.Value = "";
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingThreshold.ValueTextBoxAnchorLeftAndRight = false;
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingThreshold.ValueTextboxWidth = 100;
            // 
            // csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingCount
            // 
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingCount.AutoSize = true;
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingCount.DefaultValue = null;
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingCount.Description = "Maximale Anzahl unterschiedlicher Zeichen";
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingCount.DescriptionWidth = 366;
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingCount.KeyName = "SupplierFingerprintAnalyzer_FuzzyKeywordMatchingCount";
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingCount.Location = new System.Drawing.Point(33, 119);
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingCount.MaximumSize = new System.Drawing.Size(99999, 27);
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingCount.MinimumSize = new System.Drawing.Size(100, 27);
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingCount.Name = "csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingCount";
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingCount.Prefix = null;
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingCount.Size = new System.Drawing.Size(499, 27);
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingCount.TabIndex = 74;
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingCount.ToolTip = "Legt die maximale Anzahl an unterschiedlichen Zeichen fest mit der der Levensteinv" +
    "ergleich bei der Fingerprinterkennung durchgeführt werden soll Standardwert ist " +
    "0 (decimal)";
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingCount.UseSystemPasswordChar = false;
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingCount.Value = "";
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingCount.ValueTextBoxAnchorLeftAndRight = false;
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingCount.ValueTextboxWidth = 100;
            // 
            // csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingEnabled
            // 
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingEnabled.DefaultValue = true;
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingEnabled.Description = "Wert(e) vom Dokument aus der Absender-Trainingsregel unscharf \nmit Dokument abgl" +
    "eichen.";
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingEnabled.DescriptionWidth = 100;
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingEnabled.KeyName = "SupplierFingerprintAnalyzer_FuzzyKeywordMatchingEnabled";
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingEnabled.Location = new System.Drawing.Point(9, 86);
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingEnabled.MaximumSize = new System.Drawing.Size(600, 27);
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingEnabled.MinimumSize = new System.Drawing.Size(100, 27);
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingEnabled.Name = "csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingEnabled";
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingEnabled.Prefix = null;
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingEnabled.ReadOnly = true;
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingEnabled.Size = new System.Drawing.Size(523, 27);
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingEnabled.TabIndex = 73;
            this.csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingEnabled.ToolTip = resources.GetString("csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingEnabled.ToolTip");
            // 
            // csMaxSenderFingerprintRecognitionPageNo
            // 
            this.csMaxSenderFingerprintRecognitionPageNo.AutoSize = true;
            this.csMaxSenderFingerprintRecognitionPageNo.DefaultValue = null;
            this.csMaxSenderFingerprintRecognitionPageNo.Description = "Seitenzahl der hintersten Seite, auf der die Adressatenermittlung mittels \nTraini" +
    "ngserkennung durchgeführt werden soll.";
            this.csMaxSenderFingerprintRecognitionPageNo.DescriptionWidth = 390;
            this.csMaxSenderFingerprintRecognitionPageNo.KeyName = "Recognition_MaxSenderFingerprintRecognitionPageNo";
            this.csMaxSenderFingerprintRecognitionPageNo.Location = new System.Drawing.Point(9, 53);
            this.csMaxSenderFingerprintRecognitionPageNo.MaximumSize = new System.Drawing.Size(99999, 27);
            this.csMaxSenderFingerprintRecognitionPageNo.MinimumSize = new System.Drawing.Size(100, 27);
            this.csMaxSenderFingerprintRecognitionPageNo.Name = "csMaxSenderFingerprintRecognitionPageNo";
            this.csMaxSenderFingerprintRecognitionPageNo.Prefix = null;
            this.csMaxSenderFingerprintRecognitionPageNo.Size = new System.Drawing.Size(523, 27);
            this.csMaxSenderFingerprintRecognitionPageNo.TabIndex = 72;
            this.csMaxSenderFingerprintRecognitionPageNo.ToolTip = resources.GetString("csMaxSenderFingerprintRecognitionPageNo.ToolTip");
            this.csMaxSenderFingerprintRecognitionPageNo.UseSystemPasswordChar = false;
            this.csMaxSenderFingerprintRecognitionPageNo.Value = "";
            this.csMaxSenderFingerprintRecognitionPageNo.ValueTextBoxAnchorLeftAndRight = false;
            this.csMaxSenderFingerprintRecognitionPageNo.ValueTextboxWidth = 100;
            // 
            // csSkipOnFirstSenderFingerprintMatch
            // 
            this.csSkipOnFirstSenderFingerprintMatch.DefaultValue = false;
            this.csSkipOnFirstSenderFingerprintMatch.Description = "Adressatenermittlung bis zur ersten \"Trefferseite\" durchführen";
            this.csSkipOnFirstSenderFingerprintMatch.DescriptionWidth = 100;
            this.csSkipOnFirstSenderFingerprintMatch.KeyName = "Recognition_SkipOnFirstSenderFingerprintMatch";
            this.csSkipOnFirstSenderFingerprintMatch.Location = new System.Drawing.Point(9, 20);
            this.csSkipOnFirstSenderFingerprintMatch.MaximumSize = new System.Drawing.Size(600, 27);
            this.csSkipOnFirstSenderFingerprintMatch.MinimumSize = new System.Drawing.Size(100, 27);
            this.csSkipOnFirstSenderFingerprintMatch.Name = "csSkipOnFirstSenderFingerprintMatch";
            this.csSkipOnFirstSenderFingerprintMatch.Prefix = null;
            this.csSkipOnFirstSenderFingerprintMatch.ReadOnly = true;
            this.csSkipOnFirstSenderFingerprintMatch.Size = new System.Drawing.Size(523, 27);
            this.csSkipOnFirstSenderFingerprintMatch.TabIndex = 71;
            this.csSkipOnFirstSenderFingerprintMatch.ToolTip = "Hat Adressatenermittlung auf einer Seite zu mindestens einem Treffer geführt, wir" +
    "d keine Adressatenermittlung mehr auf einer Folgeseite ausgeführt.";
            // 
            // gbDocumentSenderFreeform
            // 
            this.gbDocumentSenderFreeform.Controls.Add(this.csUseSenderDatabaseResearch);
            this.gbDocumentSenderFreeform.Location = new System.Drawing.Point(15, 80);
            this.gbDocumentSenderFreeform.Name = "gbDocumentSenderFreeform";
            this.gbDocumentSenderFreeform.Size = new System.Drawing.Size(538, 45);
            this.gbDocumentSenderFreeform.TabIndex = 50;
            this.gbDocumentSenderFreeform.TabStop = false;
            this.gbDocumentSenderFreeform.Text = "Freiformerkennung";
            // 
            // csUseSenderDatabaseResearch
            // 
            this.csUseSenderDatabaseResearch.DefaultValue = true;
            this.csUseSenderDatabaseResearch.Description = "Adressatenabgleich weniger stark restriktiv?";
            this.csUseSenderDatabaseResearch.DescriptionWidth = 100;
            this.csUseSenderDatabaseResearch.KeyName = "Recognition_UseSenderDatabaseResearch";
            this.csUseSenderDatabaseResearch.Location = new System.Drawing.Point(9, 14);
            this.csUseSenderDatabaseResearch.MaximumSize = new System.Drawing.Size(600, 27);
            this.csUseSenderDatabaseResearch.MinimumSize = new System.Drawing.Size(100, 27);
            this.csUseSenderDatabaseResearch.Name = "csUseSenderDatabaseResearch";
            this.csUseSenderDatabaseResearch.Prefix = null;
            this.csUseSenderDatabaseResearch.ReadOnly = true;
            this.csUseSenderDatabaseResearch.Size = new System.Drawing.Size(523, 27);
            this.csUseSenderDatabaseResearch.TabIndex = 53;
            this.csUseSenderDatabaseResearch.ToolTip = "Schaltet die Freiformerkennung Erkennung des Absenders über IBAN, VatId, TaxId, M" +
    "ail, Zip, Name, Street ein/aus";
            // 
            // lblConfigureDocumentReceiver
            // 
            this.lblConfigureDocumentReceiver.AutoSize = true;
            this.lblConfigureDocumentReceiver.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblConfigureDocumentReceiver.Location = new System.Drawing.Point(12, 339);
            this.lblConfigureDocumentReceiver.Name = "lblConfigureDocumentReceiver";
            this.lblConfigureDocumentReceiver.Size = new System.Drawing.Size(334, 16);
            this.lblConfigureDocumentReceiver.TabIndex = 49;
            this.lblConfigureDocumentReceiver.Text = "Dokumentenempfängererkennung konfigurieren";
            // 
            // lblConfigureDocumentSender
            // 
            this.lblConfigureDocumentSender.AutoSize = true;
            this.lblConfigureDocumentSender.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblConfigureDocumentSender.Location = new System.Drawing.Point(12, 0);
            this.lblConfigureDocumentSender.Name = "lblConfigureDocumentSender";
            this.lblConfigureDocumentSender.Size = new System.Drawing.Size(326, 16);
            this.lblConfigureDocumentSender.TabIndex = 48;
            this.lblConfigureDocumentSender.Text = "Dokumentenabsendererkennung konfigurieren";
            // 
            // lblConfigureOrganizationvalreZaRecognition
            // 
            this.lblConfigureOrganizationvalreZaRecognition.AutoSize = true;
            this.lblConfigureOrganizationvalreZaRecognition.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblConfigureOrganizationvalreZaRecognition.Location = new System.Drawing.Point(12, 1045);
            this.lblConfigureOrganizationvalreZaRecognition.Name = "lblConfigureOrganizationvalreZaRecognition";
            this.lblConfigureOrganizationvalreZaRecognition.Size = new System.Drawing.Size(471, 32);
            this.lblConfigureOrganizationvalreZaRecognition.TabIndex = 88;
            this.lblConfigureOrganizationvalreZaRecognition.Text = "Adressatenermittlung bei Dokumentenempfänger, Warenabsender, \nWarenempfänger und " +
    "Rechnungsempfänger konfigurieren";
            // 
            // csAddressRecognition_FuzzyMatchingPercent
            // 
            this.csAddressRecognition_FuzzyMatchingPercent.AutoSize = true;
            this.csAddressRecognition_FuzzyMatchingPercent.DefaultValue = "80";
            this.csAddressRecognition_FuzzyMatchingPercent.Description = "Mindest-Prozentsatz für Adressatenermittlung";
            this.csAddressRecognition_FuzzyMatchingPercent.DescriptionWidth = 366;
            this.csAddressRecognition_FuzzyMatchingPercent.KeyName = "Recognition_AddressRecognition_FuzzyMatchingPercent";
            this.csAddressRecognition_FuzzyMatchingPercent.Location = new System.Drawing.Point(39, 1113);
            this.csAddressRecognition_FuzzyMatchingPercent.MaximumSize = new System.Drawing.Size(99999, 27);
            this.csAddressRecognition_FuzzyMatchingPercent.MinimumSize = new System.Drawing.Size(100, 27);
            this.csAddressRecognition_FuzzyMatchingPercent.Name = "csAddressRecognition_FuzzyMatchingPercent";
            this.csAddressRecognition_FuzzyMatchingPercent.Prefix = null;
            this.csAddressRecognition_FuzzyMatchingPercent.Size = new System.Drawing.Size(499, 27);
            this.csAddressRecognition_FuzzyMatchingPercent.TabIndex = 90;
            this.csAddressRecognition_FuzzyMatchingPercent.ToolTip = "Mindest-Prozentsatz für Adressatenerkennung. Standard: 80";
            this.csAddressRecognition_FuzzyMatchingPercent.UseSystemPasswordChar = false;
            this.csAddressRecognition_FuzzyMatchingPercent.Value = "";
            this.csAddressRecognition_FuzzyMatchingPercent.ValueTextBoxAnchorLeftAndRight = false;
            this.csAddressRecognition_FuzzyMatchingPercent.ValueTextboxWidth = 100;
            // 
            // csRecognition_AddressRecognition_FuzzyMatchingEnabled
            // 
            this.csRecognition_AddressRecognition_FuzzyMatchingEnabled.DefaultValue = true;
            this.csRecognition_AddressRecognition_FuzzyMatchingEnabled.Description = "Inhalte aus entsprechender Dokumentenregion unscharf \nmit hinterlegten Adressat" +
    "en abgleichen.";
            this.csRecognition_AddressRecognition_FuzzyMatchingEnabled.DescriptionWidth = 300;
            this.csRecognition_AddressRecognition_FuzzyMatchingEnabled.KeyName = "Recognition_AddressRecognition_FuzzyMatchingEnabled";
            this.csRecognition_AddressRecognition_FuzzyMatchingEnabled.Location = new System.Drawing.Point(15, 1080);
            this.csRecognition_AddressRecognition_FuzzyMatchingEnabled.MaximumSize = new System.Drawing.Size(600, 27);
            this.csRecognition_AddressRecognition_FuzzyMatchingEnabled.MinimumSize = new System.Drawing.Size(100, 27);
            this.csRecognition_AddressRecognition_FuzzyMatchingEnabled.Name = "csRecognition_AddressRecognition_FuzzyMatchingEnabled";
            this.csRecognition_AddressRecognition_FuzzyMatchingEnabled.Prefix = null;
            this.csRecognition_AddressRecognition_FuzzyMatchingEnabled.ReadOnly = true;
            this.csRecognition_AddressRecognition_FuzzyMatchingEnabled.Size = new System.Drawing.Size(523, 27);
            this.csRecognition_AddressRecognition_FuzzyMatchingEnabled.TabIndex = 89;
            this.csRecognition_AddressRecognition_FuzzyMatchingEnabled.ToolTip = "";
            // 
            // csReceiverRecognition_Level7Units_ToIgnoreIfNotUnique
            // 
            this.csReceiverRecognition_Level7Units_ToIgnoreIfNotUnique.AutoSize = true;
            this.csReceiverRecognition_Level7Units_ToIgnoreIfNotUnique.DefaultValue = null;
            this.csReceiverRecognition_Level7Units_ToIgnoreIfNotUnique.Description = "Adressateneinträge bei Firmenermittlung niedriger priorisieren (OE7)";
            this.csReceiverRecognition_Level7Units_ToIgnoreIfNotUnique.KeyName = "Recognition_ReceiverRecognition_Level7Units_ToIgnoreIfNotUnique";
            this.csReceiverRecognition_Level7Units_ToIgnoreIfNotUnique.Location = new System.Drawing.Point(24, 985);
            this.csReceiverRecognition_Level7Units_ToIgnoreIfNotUnique.Name = "csReceiverRecognition_Level7Units_ToIgnoreIfNotUnique";
            this.csReceiverRecognition_Level7Units_ToIgnoreIfNotUnique.Prefix = null;
            this.csReceiverRecognition_Level7Units_ToIgnoreIfNotUnique.Size = new System.Drawing.Size(523, 42);
            this.csReceiverRecognition_Level7Units_ToIgnoreIfNotUnique.TabIndex = 86;
            this.csReceiverRecognition_Level7Units_ToIgnoreIfNotUnique.ToolTip = resources.GetString("csReceiverRecognition_Level7Units_ToIgnoreIfNotUnique.ToolTip");
            this.csReceiverRecognition_Level7Units_ToIgnoreIfNotUnique.Value = "";
            // 
            // csEnableTopDownFilterOnOeResults
            // 
            this.csEnableTopDownFilterOnOeResults.DefaultValue = true;
            this.csEnableTopDownFilterOnOeResults.Description = "Filterung der Organisatonsebenen hierarchisch von oben nach unten ";
            this.csEnableTopDownFilterOnOeResults.DescriptionWidth = 300;
            this.csEnableTopDownFilterOnOeResults.KeyName = "Recognition_EnableTopDownFilterOnOeResults";
            this.csEnableTopDownFilterOnOeResults.Location = new System.Drawing.Point(24, 391);
            this.csEnableTopDownFilterOnOeResults.MaximumSize = new System.Drawing.Size(600, 27);
            this.csEnableTopDownFilterOnOeResults.MinimumSize = new System.Drawing.Size(100, 27);
            this.csEnableTopDownFilterOnOeResults.Name = "csEnableTopDownFilterOnOeResults";
            this.csEnableTopDownFilterOnOeResults.Prefix = null;
            this.csEnableTopDownFilterOnOeResults.ReadOnly = true;
            this.csEnableTopDownFilterOnOeResults.Size = new System.Drawing.Size(523, 27);
            this.csEnableTopDownFilterOnOeResults.TabIndex = 87;
            this.csEnableTopDownFilterOnOeResults.ToolTip = resources.GetString("csEnableTopDownFilterOnOeResults.ToolTip");
            // 
            // csReceiverRecognition_Level6Units_ToIgnoreIfNotUnique
            // 
            this.csReceiverRecognition_Level6Units_ToIgnoreIfNotUnique.AutoSize = true;
            this.csReceiverRecognition_Level6Units_ToIgnoreIfNotUnique.DefaultValue = null;
            this.csReceiverRecognition_Level6Units_ToIgnoreIfNotUnique.Description = "Adressateneinträge bei Firmenermittlung niedriger priorisieren (OE6)";
            this.csReceiverRecognition_Level6Units_ToIgnoreIfNotUnique.KeyName = "Recognition_ReceiverRecognition_Level6Units_ToIgnoreIfNotUnique";
            this.csReceiverRecognition_Level6Units_ToIgnoreIfNotUnique.Location = new System.Drawing.Point(24, 937);
            this.csReceiverRecognition_Level6Units_ToIgnoreIfNotUnique.Name = "csReceiverRecognition_Level6Units_ToIgnoreIfNotUnique";
            this.csReceiverRecognition_Level6Units_ToIgnoreIfNotUnique.Prefix = null;
            this.csReceiverRecognition_Level6Units_ToIgnoreIfNotUnique.Size = new System.Drawing.Size(523, 42);
            this.csReceiverRecognition_Level6Units_ToIgnoreIfNotUnique.TabIndex = 85;
            this.csReceiverRecognition_Level6Units_ToIgnoreIfNotUnique.ToolTip = resources.GetString("csReceiverRecognition_Level6Units_ToIgnoreIfNotUnique.ToolTip");
            this.csReceiverRecognition_Level6Units_ToIgnoreIfNotUnique.Value = "";
            // 
            // csReceiverRecognition_Level5Units_ToIgnoreIfNotUnique
            // 
            this.csReceiverRecognition_Level5Units_ToIgnoreIfNotUnique.AutoSize = true;
            this.csReceiverRecognition_Level5Units_ToIgnoreIfNotUnique.DefaultValue = null;
            this.csReceiverRecognition_Level5Units_ToIgnoreIfNotUnique.Description = "Adressateneinträge bei Firmenermittlung niedriger priorisieren (OE5)";
            this.csReceiverRecognition_Level5Units_ToIgnoreIfNotUnique.KeyName = "Recognition_ReceiverRecognition_Level5Units_ToIgnoreIfNotUnique";
            this.csReceiverRecognition_Level5Units_ToIgnoreIfNotUnique.Location = new System.Drawing.Point(24, 889);
            this.csReceiverRecognition_Level5Units_ToIgnoreIfNotUnique.Name = "csReceiverRecognition_Level5Units_ToIgnoreIfNotUnique";
            this.csReceiverRecognition_Level5Units_ToIgnoreIfNotUnique.Prefix = null;
            this.csReceiverRecognition_Level5Units_ToIgnoreIfNotUnique.Size = new System.Drawing.Size(523, 42);
            this.csReceiverRecognition_Level5Units_ToIgnoreIfNotUnique.TabIndex = 84;
            this.csReceiverRecognition_Level5Units_ToIgnoreIfNotUnique.ToolTip = resources.GetString("csReceiverRecognition_Level5Units_ToIgnoreIfNotUnique.ToolTip");
            this.csReceiverRecognition_Level5Units_ToIgnoreIfNotUnique.Value = "";
            // 
            // csReceiverRecognition_Level4Units_ToIgnoreIfNotUnique
            // 
            this.csReceiverRecognition_Level4Units_ToIgnoreIfNotUnique.AutoSize = true;
            this.csReceiverRecognition_Level4Units_ToIgnoreIfNotUnique.DefaultValue = null;
            this.csReceiverRecognition_Level4Units_ToIgnoreIfNotUnique.Description = "Adressateneinträge bei Firmenermittlung niedriger priorisieren (OE4)";
            this.csReceiverRecognition_Level4Units_ToIgnoreIfNotUnique.KeyName = "Recognition_ReceiverRecognition_Level4Units_ToIgnoreIfNotUnique";
            this.csReceiverRecognition_Level4Units_ToIgnoreIfNotUnique.Location = new System.Drawing.Point(24, 841);
            this.csReceiverRecognition_Level4Units_ToIgnoreIfNotUnique.Name = "csReceiverRecognition_Level4Units_ToIgnoreIfNotUnique";
            this.csReceiverRecognition_Level4Units_ToIgnoreIfNotUnique.Prefix = null;
            this.csReceiverRecognition_Level4Units_ToIgnoreIfNotUnique.Size = new System.Drawing.Size(523, 42);
            this.csReceiverRecognition_Level4Units_ToIgnoreIfNotUnique.TabIndex = 83;
            this.csReceiverRecognition_Level4Units_ToIgnoreIfNotUnique.ToolTip = resources.GetString("csReceiverRecognition_Level4Units_ToIgnoreIfNotUnique.ToolTip");
            this.csReceiverRecognition_Level4Units_ToIgnoreIfNotUnique.Value = "";
            // 
            // csEnableReceiverRecognition
            // 
            this.csEnableReceiverRecognition.DefaultValue = true;
            this.csEnableReceiverRecognition.Description = "Adressatenermittlung aktivieren";
            this.csEnableReceiverRecognition.DescriptionWidth = 300;
            this.csEnableReceiverRecognition.KeyName = "EnableReceiverRecognition";
            this.csEnableReceiverRecognition.Location = new System.Drawing.Point(24, 358);
            this.csEnableReceiverRecognition.MaximumSize = new System.Drawing.Size(600, 27);
            this.csEnableReceiverRecognition.MinimumSize = new System.Drawing.Size(100, 27);
            this.csEnableReceiverRecognition.Name = "csEnableReceiverRecognition";
            this.csEnableReceiverRecognition.Prefix = null;
            this.csEnableReceiverRecognition.ReadOnly = true;
            this.csEnableReceiverRecognition.Size = new System.Drawing.Size(523, 27);
            this.csEnableReceiverRecognition.TabIndex = 74;
            this.csEnableReceiverRecognition.ToolTip = resources.GetString("csEnableReceiverRecognition.ToolTip");
            // 
            // csReceiverRecognition_Level2Units_ToIgnore
            // 
            this.csReceiverRecognition_Level2Units_ToIgnore.AutoSize = true;
            this.csReceiverRecognition_Level2Units_ToIgnore.DefaultValue = null;
            this.csReceiverRecognition_Level2Units_ToIgnore.Description = "Adressateneinträge bei Firmenermittlung ignorieren (OE2)";
            this.csReceiverRecognition_Level2Units_ToIgnore.KeyName = "Recognition_ReceiverRecognition_Level2Units_ToIgnore";
            this.csReceiverRecognition_Level2Units_ToIgnore.Location = new System.Drawing.Point(24, 457);
            this.csReceiverRecognition_Level2Units_ToIgnore.Name = "csReceiverRecognition_Level2Units_ToIgnore";
            this.csReceiverRecognition_Level2Units_ToIgnore.Prefix = null;
            this.csReceiverRecognition_Level2Units_ToIgnore.Size = new System.Drawing.Size(523, 42);
            this.csReceiverRecognition_Level2Units_ToIgnore.TabIndex = 75;
            this.csReceiverRecognition_Level2Units_ToIgnore.ToolTip = "Schließt die hier genannten Adressateneinträge bei der Adressatenermittlung aus." +
    " \nHier sind die Nummern aus den Firmenstammdaten, getrennt mit Semikolon einzutr" +
    "agen.";
            this.csReceiverRecognition_Level2Units_ToIgnore.Value = "";
            // 
            // csReceiverRecognition_Level3Units_ToIgnore
            // 
            this.csReceiverRecognition_Level3Units_ToIgnore.AutoSize = true;
            this.csReceiverRecognition_Level3Units_ToIgnore.DefaultValue = null;
            this.csReceiverRecognition_Level3Units_ToIgnore.Description = "Adressateneinträge bei Firmenermittlung ignorieren (OE3)";
            this.csReceiverRecognition_Level3Units_ToIgnore.KeyName = "Recognition_ReceiverRecognition_Level3Units_ToIgnore";
            this.csReceiverRecognition_Level3Units_ToIgnore.Location = new System.Drawing.Point(24, 505);
            this.csReceiverRecognition_Level3Units_ToIgnore.Name = "csReceiverRecognition_Level3Units_ToIgnore";
            this.csReceiverRecognition_Level3Units_ToIgnore.Prefix = null;
            this.csReceiverRecognition_Level3Units_ToIgnore.Size = new System.Drawing.Size(523, 42);
            this.csReceiverRecognition_Level3Units_ToIgnore.TabIndex = 76;
            this.csReceiverRecognition_Level3Units_ToIgnore.ToolTip = "Schließt die hier genannten Adressateneinträge bei der Adressatenermittlung aus." +
    " \nHier sind die Nummern aus den Firmenstammdaten, getrennt mit Semikolon einzutr" +
    "agen.";
            this.csReceiverRecognition_Level3Units_ToIgnore.Value = "";
            // 
            // csReceiverRecognition_Level3Units_ToIgnoreIfNotUnique
            // 
            this.csReceiverRecognition_Level3Units_ToIgnoreIfNotUnique.AutoSize = true;
            this.csReceiverRecognition_Level3Units_ToIgnoreIfNotUnique.DefaultValue = null;
            this.csReceiverRecognition_Level3Units_ToIgnoreIfNotUnique.Description = "Adressateneinträge bei Firmenermittlung niedriger priorisieren (OE3)";
            this.csReceiverRecognition_Level3Units_ToIgnoreIfNotUnique.KeyName = "Recognition_ReceiverRecognition_Level3Units_ToIgnoreIfNotUnique";
            this.csReceiverRecognition_Level3Units_ToIgnoreIfNotUnique.Location = new System.Drawing.Point(24, 793);
            this.csReceiverRecognition_Level3Units_ToIgnoreIfNotUnique.Name = "csReceiverRecognition_Level3Units_ToIgnoreIfNotUnique";
            this.csReceiverRecognition_Level3Units_ToIgnoreIfNotUnique.Prefix = null;
            this.csReceiverRecognition_Level3Units_ToIgnoreIfNotUnique.Size = new System.Drawing.Size(523, 42);
            this.csReceiverRecognition_Level3Units_ToIgnoreIfNotUnique.TabIndex = 82;
            this.csReceiverRecognition_Level3Units_ToIgnoreIfNotUnique.ToolTip = resources.GetString("csReceiverRecognition_Level3Units_ToIgnoreIfNotUnique.ToolTip");
            this.csReceiverRecognition_Level3Units_ToIgnoreIfNotUnique.Value = "";
            // 
            // csReceiverRecognition_Level4Units_ToIgnore
            // 
            this.csReceiverRecognition_Level4Units_ToIgnore.AutoSize = true;
            this.csReceiverRecognition_Level4Units_ToIgnore.DefaultValue = null;
            this.csReceiverRecognition_Level4Units_ToIgnore.Description = "Adressateneinträge bei Firmenermittlung ignorieren (OE4)";
            this.csReceiverRecognition_Level4Units_ToIgnore.KeyName = "Recognition_ReceiverRecognition_Level4Units_ToIgnore";
            this.csReceiverRecognition_Level4Units_ToIgnore.Location = new System.Drawing.Point(24, 553);
            this.csReceiverRecognition_Level4Units_ToIgnore.Name = "csReceiverRecognition_Level4Units_ToIgnore";
            this.csReceiverRecognition_Level4Units_ToIgnore.Prefix = null;
            this.csReceiverRecognition_Level4Units_ToIgnore.Size = new System.Drawing.Size(523, 42);
            this.csReceiverRecognition_Level4Units_ToIgnore.TabIndex = 77;
            this.csReceiverRecognition_Level4Units_ToIgnore.ToolTip = "Schließt die hier genannten Adressateneinträge bei der Adressatenermittlung aus." +
    " \nHier sind die Nummern aus den Firmenstammdaten, getrennt mit Semikolon einzutr" +
    "agen.";
            this.csReceiverRecognition_Level4Units_ToIgnore.Value = "";
            // 
            // csReceiverRecognition_Level2Units_ToIgnoreIfNotUnique
            // 
            this.csReceiverRecognition_Level2Units_ToIgnoreIfNotUnique.AutoSize = true;
            this.csReceiverRecognition_Level2Units_ToIgnoreIfNotUnique.DefaultValue = null;
            this.csReceiverRecognition_Level2Units_ToIgnoreIfNotUnique.Description = "Adressateneinträge bei Firmenermittlung niedriger priorisieren (OE2)";
            this.csReceiverRecognition_Level2Units_ToIgnoreIfNotUnique.KeyName = "Recognition_ReceiverRecognition_Level2Units_ToIgnoreIfNotUnique";
            this.csReceiverRecognition_Level2Units_ToIgnoreIfNotUnique.Location = new System.Drawing.Point(24, 745);
            this.csReceiverRecognition_Level2Units_ToIgnoreIfNotUnique.Name = "csReceiverRecognition_Level2Units_ToIgnoreIfNotUnique";
            this.csReceiverRecognition_Level2Units_ToIgnoreIfNotUnique.Prefix = null;
            this.csReceiverRecognition_Level2Units_ToIgnoreIfNotUnique.Size = new System.Drawing.Size(523, 42);
            this.csReceiverRecognition_Level2Units_ToIgnoreIfNotUnique.TabIndex = 81;
            this.csReceiverRecognition_Level2Units_ToIgnoreIfNotUnique.ToolTip = resources.GetString("csReceiverRecognition_Level2Units_ToIgnoreIfNotUnique.ToolTip");
            this.csReceiverRecognition_Level2Units_ToIgnoreIfNotUnique.Value = "";
            // 
            // csReceiverRecognition_Level5Units_ToIgnore
            // 
            this.csReceiverRecognition_Level5Units_ToIgnore.AutoSize = true;
            this.csReceiverRecognition_Level5Units_ToIgnore.DefaultValue = null;
            this.csReceiverRecognition_Level5Units_ToIgnore.Description = "Adressateneinträge bei Firmenermittlung ignorieren (OE5)";
            this.csReceiverRecognition_Level5Units_ToIgnore.KeyName = "Recognition_ReceiverRecognition_Level5Units_ToIgnore";
            this.csReceiverRecognition_Level5Units_ToIgnore.Location = new System.Drawing.Point(24, 601);
            this.csReceiverRecognition_Level5Units_ToIgnore.Name = "csReceiverRecognition_Level5Units_ToIgnore";
            this.csReceiverRecognition_Level5Units_ToIgnore.Prefix = null;
            this.csReceiverRecognition_Level5Units_ToIgnore.Size = new System.Drawing.Size(523, 42);
            this.csReceiverRecognition_Level5Units_ToIgnore.TabIndex = 78;
            this.csReceiverRecognition_Level5Units_ToIgnore.ToolTip = "Schließt die hier genannten Adressateneinträge bei der Adressatenermittlung aus." +
    " \nHier sind die Nummern aus den Firmenstammdaten, getrennt mit Semikolon einzutr" +
    "agen.";
            this.csReceiverRecognition_Level5Units_ToIgnore.Value = "";
            // 
            // csReceiverRecognition_Level7Units_ToIgnore
            // 
            this.csReceiverRecognition_Level7Units_ToIgnore.AutoSize = true;
            this.csReceiverRecognition_Level7Units_ToIgnore.DefaultValue = null;
            this.csReceiverRecognition_Level7Units_ToIgnore.Description = "Adressateneinträge bei Firmenermittlung ignorieren (OE7)";
            this.csReceiverRecognition_Level7Units_ToIgnore.KeyName = "Recognition_ReceiverRecognition_Level7Units_ToIgnore";
            this.csReceiverRecognition_Level7Units_ToIgnore.Location = new System.Drawing.Point(24, 697);
            this.csReceiverRecognition_Level7Units_ToIgnore.Name = "csReceiverRecognition_Level7Units_ToIgnore";
            this.csReceiverRecognition_Level7Units_ToIgnore.Prefix = null;
            this.csReceiverRecognition_Level7Units_ToIgnore.Size = new System.Drawing.Size(523, 42);
            this.csReceiverRecognition_Level7Units_ToIgnore.TabIndex = 80;
            this.csReceiverRecognition_Level7Units_ToIgnore.ToolTip = "Schließt die hier genannten Adressateneinträge bei der Adressatenermittlung aus." +
    " \nHier sind die Nummern aus den Firmenstammdaten, getrennt mit Semikolon einzutr" +
    "agen.";
            this.csReceiverRecognition_Level7Units_ToIgnore.Value = "";
            // 
            // csReceiverRecognition_Level6Units_ToIgnore
            // 
            this.csReceiverRecognition_Level6Units_ToIgnore.AutoSize = true;
            this.csReceiverRecognition_Level6Units_ToIgnore.DefaultValue = null;
            this.csReceiverRecognition_Level6Units_ToIgnore.Description = "Adressateneinträge bei Firmenermittlung ignorieren (OE6)";
            this.csReceiverRecognition_Level6Units_ToIgnore.KeyName = "Recognition_ReceiverRecognition_Level6Units_ToIgnore";
            this.csReceiverRecognition_Level6Units_ToIgnore.Location = new System.Drawing.Point(24, 649);
            this.csReceiverRecognition_Level6Units_ToIgnore.Name = "csReceiverRecognition_Level6Units_ToIgnore";
            this.csReceiverRecognition_Level6Units_ToIgnore.Prefix = null;
            this.csReceiverRecognition_Level6Units_ToIgnore.Size = new System.Drawing.Size(523, 42);
            this.csReceiverRecognition_Level6Units_ToIgnore.TabIndex = 79;
            this.csReceiverRecognition_Level6Units_ToIgnore.ToolTip = "Schließt die hier genannten Adressateneinträge bei der Adressatenermittlung aus." +
    " \nHier sind die Nummern aus den Firmenstammdaten, getrennt mit Semikolon einzutr" +
    "agen.";
            this.csReceiverRecognition_Level6Units_ToIgnore.Value = "";
            // 
            // csRecognition_AddressRecognition_FreeFormFallbackEnabled
            // 
            this.csRecognition_AddressRecognition_FreeFormFallbackEnabled.DefaultValue = false;
            this.csRecognition_AddressRecognition_FreeFormFallbackEnabled.Description = "Bei trainieren Absendern die Firmenermittlung über Dokumentenempfänger aus der" +
    " Freiform aktivieren";
            this.csRecognition_AddressRecognition_FreeFormFallbackEnabled.DescriptionWidth = 300;
            this.csRecognition_AddressRecognition_FreeFormFallbackEnabled.KeyName = "Recognition_AddressRecognition_FreeFormFallbackEnabled";
            this.csRecognition_AddressRecognition_FreeFormFallbackEnabled.Location = new System.Drawing.Point(24, 424);
            this.csRecognition_AddressRecognition_FreeFormFallbackEnabled.MaximumSize = new System.Drawing.Size(600, 27);
            this.csRecognition_AddressRecognition_FreeFormFallbackEnabled.MinimumSize = new System.Drawing.Size(100, 27);
            this.csRecognition_AddressRecognition_FreeFormFallbackEnabled.Name = "csRecognition_AddressRecognition_FreeFormFallbackEnabled";
            this.csRecognition_AddressRecognition_FreeFormFallbackEnabled.Prefix = null;
            this.csRecognition_AddressRecognition_FreeFormFallbackEnabled.ReadOnly = false;
            this.csRecognition_AddressRecognition_FreeFormFallbackEnabled.Size = new System.Drawing.Size(523, 27);
            this.csRecognition_AddressRecognition_FreeFormFallbackEnabled.TabIndex = 91;
            this.csRecognition_AddressRecognition_FreeFormFallbackEnabled.ToolTip = resources.GetString("csRecognition_AddressRecognition_FreeFormFallbackEnabled.ToolTip");
            // 
            // AddresseeDeterminationConfigControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.csRecognition_AddressRecognition_FreeFormFallbackEnabled);
            this.Controls.Add(this.csAddressRecognition_FuzzyMatchingPercent);
            this.Controls.Add(this.lblConfigureDocumentSender);
            this.Controls.Add(this.csRecognition_AddressRecognition_FuzzyMatchingEnabled);
            this.Controls.Add(this.gbDocumentSenderFreeform);
            this.Controls.Add(this.lblConfigureOrganizationvalreZaRecognition);
            this.Controls.Add(this.gbDocumentSenderTraining);
            this.Controls.Add(this.csReceiverRecognition_Level7Units_ToIgnoreIfNotUnique);
            this.Controls.Add(this.csEnableTopDownFilterOnOeResults);
            this.Controls.Add(this.csReceiverRecognition_Level6Units_ToIgnoreIfNotUnique);
            this.Controls.Add(this.gbDocumentSenderFreeformAndTraining);
            this.Controls.Add(this.csReceiverRecognition_Level5Units_ToIgnoreIfNotUnique);
            this.Controls.Add(this.lblConfigureDocumentReceiver);
            this.Controls.Add(this.csReceiverRecognition_Level4Units_ToIgnoreIfNotUnique);
            this.Controls.Add(this.csEnableReceiverRecognition);
            this.Controls.Add(this.csReceiverRecognition_Level2Units_ToIgnore);
            this.Controls.Add(this.csReceiverRecognition_Level3Units_ToIgnore);
            this.Controls.Add(this.csReceiverRecognition_Level3Units_ToIgnoreIfNotUnique);
            this.Controls.Add(this.csReceiverRecognition_Level4Units_ToIgnore);
            this.Controls.Add(this.csReceiverRecognition_Level2Units_ToIgnoreIfNotUnique);
            this.Controls.Add(this.csReceiverRecognition_Level5Units_ToIgnore);
            this.Controls.Add(this.csReceiverRecognition_Level7Units_ToIgnore);
            this.Controls.Add(this.csReceiverRecognition_Level6Units_ToIgnore);
            this.Location = new System.Drawing.Point(15, 15);
            this.Name = "AddresseeDeterminationConfigControl";
            this.Size = new System.Drawing.Size(629, 1206);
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
            this.gbDocumentSenderFreeformAndTraining.ResumeLayout(false);
            this.gbDocumentSenderFreeformAndTraining.PerformLayout();
            this.gbDocumentSenderTraining.ResumeLayout(false);
            this.gbDocumentSenderTraining.PerformLayout();
            this.gbDocumentSenderFreeform.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox6;
        private DevExpress.XtraEditors.CheckEdit checkBox7;
        private DevExpress.XtraEditors.CheckEdit checkBox8;
        private DevExpress.XtraEditors.CheckEdit checkBox9;
        private System.Windows.Forms.GroupBox groupBox8;
        private DevExpress.XtraEditors.CheckEdit checkBox10;
        private DevExpress.XtraEditors.CheckEdit checkBox11;
        private DevExpress.XtraEditors.CheckEdit checkBox12;
        private System.Windows.Forms.GroupBox groupBox4;
        private DevExpress.XtraEditors.CheckEdit chkSenderOfGoodsDebitors;
        private DevExpress.XtraEditors.CheckEdit chkSenderOfGoodsCreditors;
        private DevExpress.XtraEditors.CheckEdit chkSenderOfGoodsCompany;
        private System.Windows.Forms.GroupBox gbDocumentSenderFreeformAndTraining;
        private System.Windows.Forms.GroupBox gbDocumentSenderTraining;
        private System.Windows.Forms.GroupBox gbDocumentSenderFreeform;
        private System.Windows.Forms.Label lblConfigureDocumentReceiver;
        private System.Windows.Forms.Label lblConfigureDocumentSender;
        /// <summary>
        /// Each cs field is given a KeyName, DefaultValue, description and tooltip in
        /// InitializeComponent; the KeyName strings name the profile settings they show.
        /// </summary>
        private CustomSettingTextControl csSenderRecognitionPageNo;
        private CustomSettingCheckBoxControl csUseSenderDatabaseResearch;
        private CustomSettingCheckBoxControl csSkipOnFirstSenderFingerprintMatch;
        private CustomSettingTextControl csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingThreshold;
        private CustomSettingTextControl csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingCount;
        private CustomSettingCheckBoxControl csSupplierFingerprintAnalyzer_FuzzyKeywordMatchingEnabled;
        private CustomSettingTextControl csMaxSenderFingerprintRecognitionPageNo;
        private CustomSettingCheckBoxControl csEnableReceiverRecognition;
        private CustomSettingMultiLineTextControl csReceiverRecognition_Level2Units_ToIgnore;
        private CustomSettingCheckBoxControl csEnableTopDownFilterOnOeResults;
        private CustomSettingMultiLineTextControl csReceiverRecognition_Level7Units_ToIgnore;
        private CustomSettingMultiLineTextControl csReceiverRecognition_Level6Units_ToIgnore;
        private CustomSettingMultiLineTextControl csReceiverRecognition_Level5Units_ToIgnore;
        private CustomSettingMultiLineTextControl csReceiverRecognition_Level4Units_ToIgnore;
        private CustomSettingMultiLineTextControl csReceiverRecognition_Level3Units_ToIgnore;
        private CustomSettingMultiLineTextControl csReceiverRecognition_Level2Units_ToIgnoreIfNotUnique;
        private CustomSettingMultiLineTextControl csReceiverRecognition_Level3Units_ToIgnoreIfNotUnique;
        private CustomSettingMultiLineTextControl csReceiverRecognition_Level4Units_ToIgnoreIfNotUnique;
        private CustomSettingMultiLineTextControl csReceiverRecognition_Level5Units_ToIgnoreIfNotUnique;
        private CustomSettingMultiLineTextControl csReceiverRecognition_Level6Units_ToIgnoreIfNotUnique;
        private CustomSettingMultiLineTextControl csReceiverRecognition_Level7Units_ToIgnoreIfNotUnique;
        private System.Windows.Forms.Label lblConfigureOrganizationvalreZaRecognition;
        private CustomSettingCheckBoxControl csRecognition_AddressRecognition_FuzzyMatchingEnabled;
        private CustomSettingTextControl csAddressRecognition_FuzzyMatchingPercent;
        private CustomSettingCheckBoxControl csRecognition_AddressRecognition_FreeFormFallbackEnabled;
        /// <summary>
        /// InitializeComponent never assigns this, so it stays null and the check in Dispose skips
        /// it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
    }
}
