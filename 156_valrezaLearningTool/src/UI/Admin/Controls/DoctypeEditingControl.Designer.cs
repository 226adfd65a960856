using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.LearningTool.UI.Admin.Controls.Interfaces;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTab;
using DevExpress.XtraTab.Buttons;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;

namespace valreza.LearningTool.UI.Admin.Controls
{
    public partial class DoctypeEditingControl
    {
        /// <summary>

        /// Required designer variable.

        /// </summary>
        private IContainer components;

        /// <summary>

        /// Clean up any resources being used.

        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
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
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions1 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject4 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions2 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject5 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject6 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject7 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject8 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject9 = new DevExpress.Utils.SerializableAppearanceObject();
            this.lstSelectedDoctypes = new DevExpress.XtraEditors.ListBoxControl();
            this.detailPanel = new System.Windows.Forms.Panel();
            this.lblExportValue = new DevExpress.XtraEditors.LabelControl();
            this.lblDisplayName = new DevExpress.XtraEditors.LabelControl();
            this.displayNameTranslationTextBox = new valreza.Translation.UI.TranslationTextBox();
            this.lblDoctypeName = new DevExpress.XtraEditors.LabelControl();
            this.txtExportValue = new System.Windows.Forms.TextBox();
            this.txtInternalName = new System.Windows.Forms.TextBox();
            this.txtName = new System.Windows.Forms.TextBox();
            this.contentManagementControl1 = new valreza.AF.Presentation.ContentManagementControl();
            this.tabsClassification = new DevExpress.XtraTab.XtraTabControl();
            this.tabClassificationDocumentFields = new DevExpress.XtraTab.XtraTabPage();
            this.classificationDocumentFieldsControl = new DoctypeFieldConfigControl();
            this.tabClassificationRuleFields = new DevExpress.XtraTab.XtraTabPage();
            this.classificationRuleFieldsControl = new DoctypeFieldConfigControl();
            this.tabsFields = new DevExpress.XtraTab.XtraTabControl();
            this.tabDocumentFields = new DevExpress.XtraTab.XtraTabPage();
            this.documentFieldsControl = new DoctypeFieldConfigControl();
            this.tabRuleFields = new DevExpress.XtraTab.XtraTabPage();
            this.ruleFieldsControl = new DoctypeFieldConfigControl();
            this.tabHelperFields = new DevExpress.XtraTab.XtraTabPage();
            this.helperFieldsControl = new DoctypeFieldConfigControl();
            this.tabDocumentProperties = new DevExpress.XtraTab.XtraTabPage();
            this.documentPropertiesControl = new DoctypeFieldConfigControl();
            this.tabJalretorSpezific = new DevExpress.XtraTab.XtraTabPage();
            this.jalretorSpezificControl = new DoctypeFieldConfigControl();
            this.tabsTable = new DevExpress.XtraTab.XtraTabControl();
            this.tabTableFieldConfig = new DevExpress.XtraTab.XtraTabPage();
            this.tableFieldConfigControl = new valreza.Learning.WinForms.TableFieldConfigControl();
            this.tabTables = new DevExpress.XtraTab.XtraTabPage();
            this.tablesPanel = new System.Windows.Forms.Panel();
            this.assignedTablesLabelControl = new DevExpress.XtraEditors.LabelControl();
            this.definedTablesLabelControl = new DevExpress.XtraEditors.LabelControl();
            this.lstTables = new DevExpress.XtraEditors.ListBoxControl();
            this.btnAddTable = new valreza.CaptureThis.Common.Presentation.CaptureThisIconButton();
            this.lstAddedTables = new DevExpress.XtraEditors.CheckedListBoxControl();
            this.btnDeleteTable = new valreza.CaptureThis.Common.Presentation.CaptureThisIconButton();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tabsDoctypeConfiguration = new DevExpress.XtraTab.XtraTabControl();
            this.tabClassification = new DevExpress.XtraTab.XtraTabPage();
            this.tabFields = new DevExpress.XtraTab.XtraTabPage();
            this.tabTable = new DevExpress.XtraTab.XtraTabPage();
            this.toolTip1 = new System.Windows.Forms.ToolTip();
            this.defaultOrderButton = new DevExpress.XtraEditors.SimpleButton();
            this.syncDoctypesButton = new DevExpress.XtraEditors.SimpleButton();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.cbShowOnlyUsedDoctypes = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.lstSelectedDoctypes)).BeginInit();
            this.detailPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabsClassification)).BeginInit();
            this.tabsClassification.SuspendLayout();
            this.tabClassificationDocumentFields.SuspendLayout();
            this.tabClassificationRuleFields.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabsFields)).BeginInit();
            this.tabsFields.SuspendLayout();
            this.tabDocumentFields.SuspendLayout();
            this.tabRuleFields.SuspendLayout();
            this.tabHelperFields.SuspendLayout();
            this.tabDocumentProperties.SuspendLayout();
            this.tabJalretorSpezific.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabsTable)).BeginInit();
            this.tabsTable.SuspendLayout();
            this.tabTableFieldConfig.SuspendLayout();
            this.tabTables.SuspendLayout();
            this.tablesPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lstTables)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstAddedTables)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabsDoctypeConfiguration)).BeginInit();
            this.tabsDoctypeConfiguration.SuspendLayout();
            this.tabClassification.SuspendLayout();
            this.tabFields.SuspendLayout();
            this.tabTable.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbShowOnlyUsedDoctypes.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // lstSelectedDoctypes
            // 
            this.lstSelectedDoctypes.Cursor = System.Windows.Forms.Cursors.Default;
            this.lstSelectedDoctypes.Dock = System.Windows.Forms.DockStyle.Left;
            this.lstSelectedDoctypes.Location = new System.Drawing.Point(0, 30);
            this.lstSelectedDoctypes.Name = "lstSelectedDoctypes";
            this.lstSelectedDoctypes.Size = new System.Drawing.Size(162, 821);
            this.lstSelectedDoctypes.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            this.lstSelectedDoctypes.TabIndex = 0;
            this.lstSelectedDoctypes.SelectedIndexChanged += new System.EventHandler(this.lstSelectedDoctypes_SelectedIndexChanged);
            // 
            // detailPanel
            // 
            this.detailPanel.Controls.Add(this.lblExportValue);
            this.detailPanel.Controls.Add(this.lblDisplayName);
            this.detailPanel.Controls.Add(this.displayNameTranslationTextBox);
            this.detailPanel.Controls.Add(this.lblDoctypeName);
            this.detailPanel.Controls.Add(this.txtExportValue);
            this.detailPanel.Controls.Add(this.txtInternalName);
            this.detailPanel.Controls.Add(this.txtName);
            this.detailPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.detailPanel.Location = new System.Drawing.Point(3, 3);
            this.detailPanel.Name = "detailPanel";
            this.detailPanel.Size = new System.Drawing.Size(746, 76);
            this.detailPanel.TabIndex = 7;
            // 
            // lblExportValue
            // 
            this.lblExportValue.Location = new System.Drawing.Point(3, 56);
            this.lblExportValue.Name = "lblExportValue";
            this.lblExportValue.Size = new System.Drawing.Size(58, 13);
            this.lblExportValue.TabIndex = 25;
            this.lblExportValue.Text = "Exportwert:";
            // 
            // lblDisplayName
            // 
            this.lblDisplayName.Location = new System.Drawing.Point(3, 31);
            this.lblDisplayName.Name = "lblDisplayName";
            this.lblDisplayName.Size = new System.Drawing.Size(68, 13);
            this.lblDisplayName.TabIndex = 25;
            this.lblDisplayName.Text = "Anzeigename:";
            // 
            // displayNameTranslationTextBox
            // 
            this.displayNameTranslationTextBox.HideTwoLetterLanguageLabel = true;
            this.displayNameTranslationTextBox.Location = new System.Drawing.Point(77, 28);
            this.displayNameTranslationTextBox.Margin = new System.Windows.Forms.Padding(0);
            this.displayNameTranslationTextBox.MaximumSize = new System.Drawing.Size(800, 21);
            this.displayNameTranslationTextBox.MinimumSize = new System.Drawing.Size(90, 21);
            this.displayNameTranslationTextBox.Name = "displayNameTranslationTextBox";
            this.displayNameTranslationTextBox.Size = new System.Drawing.Size(320, 21);
            this.displayNameTranslationTextBox.TabIndex = 24;
            // 
            // lblDoctypeName
            // 
            this.lblDoctypeName.Location = new System.Drawing.Point(3, 6);
            this.lblDoctypeName.Name = "lblDoctypeName";
            this.lblDoctypeName.Size = new System.Drawing.Size(31, 13);
            this.lblDoctypeName.TabIndex = 8;
            this.lblDoctypeName.Text = "Name:";
            // 
            // txtExportValue
            // 
            this.txtExportValue.Location = new System.Drawing.Point(77, 53);
            this.txtExportValue.MaxLength = 100;
            this.txtExportValue.Name = "txtExportValue";
            this.txtExportValue.Size = new System.Drawing.Size(320, 20);
            this.txtExportValue.TabIndex = 7;
            this.txtExportValue.TextChanged += new System.EventHandler(this.txtExportValue_TextChanged);
            // 
            // txtInternalName
            // 
            this.txtInternalName.Location = new System.Drawing.Point(403, 3);
            this.txtInternalName.MaxLength = 100;
            this.txtInternalName.Name = "txtInternalName";
            this.txtInternalName.Size = new System.Drawing.Size(146, 20);
            this.txtInternalName.TabIndex = 7;
            this.txtInternalName.Visible = false;
            this.txtInternalName.TextChanged += new System.EventHandler(this.txtInternalName_TextChanged);
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(77, 3);
            this.txtName.MaxLength = 100;
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(320, 20);
            this.txtName.TabIndex = 7;
            this.txtName.TextChanged += new System.EventHandler(this.txtName_TextChanged);
            // 
            // contentManagementControl1
            // 
            this.contentManagementControl1.AutoSize = true;
            this.contentManagementControl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.contentManagementControl1.CancelEnabled = true;
            this.contentManagementControl1.CopyEnabled = true;
            this.contentManagementControl1.DeleteEnabled = true;
            this.contentManagementControl1.Location = new System.Drawing.Point(0, 0);
            this.contentManagementControl1.Margin = new System.Windows.Forms.Padding(0);
            this.contentManagementControl1.MaximumSize = new System.Drawing.Size(99999, 0);
            this.contentManagementControl1.MinimumSize = new System.Drawing.Size(54, 27);
            this.contentManagementControl1.Name = "contentManagementControl1";
            this.contentManagementControl1.NewEnabled = true;
            this.contentManagementControl1.ObjectName = "";
            this.contentManagementControl1.SaveEnabled = true;
            this.contentManagementControl1.Size = new System.Drawing.Size(161, 37);
            this.contentManagementControl1.TabIndex = 20;
            // 
            // tabsClassification
            // 
            this.tabsClassification.CustomHeaderButtons.AddRange(new DevExpress.XtraTab.Buttons.CustomHeaderButton[] {
            new DevExpress.XtraTab.Buttons.CustomHeaderButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "Edit", -1, true, true, editorButtonImageOptions1, serializableAppearanceObject4, "", ((object)("Edit")), null),
            new DevExpress.XtraTab.Buttons.CustomHeaderButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, true, true, editorButtonImageOptions2, serializableAppearanceObject5, "", ((object)("Sort")), null)});
            this.tabsClassification.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabsClassification.Location = new System.Drawing.Point(0, 0);
            this.tabsClassification.Name = "tabsClassification";
            this.tabsClassification.SelectedTabPage = this.tabClassificationDocumentFields;
            this.tabsClassification.Size = new System.Drawing.Size(740, 689);
            this.tabsClassification.TabIndex = 26;
            this.tabsClassification.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.tabClassificationDocumentFields,
            this.tabClassificationRuleFields});
            this.tabsClassification.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.selectedPageChanged);
            this.tabsClassification.CustomHeaderButtonClick += new DevExpress.XtraTab.ViewInfo.CustomHeaderButtonEventHandler(this.customHeaderButtonClick);
            // 
            // tabClassificationDocumentFields
            // 
            this.tabClassificationDocumentFields.Controls.Add(this.classificationDocumentFieldsControl);
            this.tabClassificationDocumentFields.Name = "tabClassificationDocumentFields";
            this.tabClassificationDocumentFields.Padding = new System.Windows.Forms.Padding(3);
            this.tabClassificationDocumentFields.ShowCloseButton = DevExpress.Utils.DefaultBoolean.True;
            this.tabClassificationDocumentFields.Size = new System.Drawing.Size(734, 661);
            this.tabClassificationDocumentFields.Text = "Dokumentenfelder";
            // 
            // classificationDocumentFieldsControl
            // 
            this.classificationDocumentFieldsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.classificationDocumentFieldsControl.Location = new System.Drawing.Point(3, 3);
            this.classificationDocumentFieldsControl.Name = "classificationDocumentFieldsControl";
            this.classificationDocumentFieldsControl.Prefix = null;
            this.classificationDocumentFieldsControl.ShowTrainableColumn = false;
            this.classificationDocumentFieldsControl.Size = new System.Drawing.Size(728, 655);
            this.classificationDocumentFieldsControl.TabIndex = 1;
            // 
            // tabClassificationRuleFields
            // 
            this.tabClassificationRuleFields.Controls.Add(this.classificationRuleFieldsControl);
            this.tabClassificationRuleFields.Name = "tabClassificationRuleFields";
            this.tabClassificationRuleFields.Padding = new System.Windows.Forms.Padding(3);
            this.tabClassificationRuleFields.Size = new System.Drawing.Size(734, 661);
            this.tabClassificationRuleFields.Text = "Regelfelder";
            // 
            // classificationRuleFieldsControl
            // 
            this.classificationRuleFieldsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.classificationRuleFieldsControl.Location = new System.Drawing.Point(3, 3);
            this.classificationRuleFieldsControl.Name = "classificationRuleFieldsControl";
            this.classificationRuleFieldsControl.Prefix = null;
            this.classificationRuleFieldsControl.ShowTrainableColumn = true;
            this.classificationRuleFieldsControl.Size = new System.Drawing.Size(728, 655);
            this.classificationRuleFieldsControl.TabIndex = 1;
            // 
            // tabsFields
            // 
            this.tabsFields.CustomHeaderButtons.AddRange(new DevExpress.XtraTab.Buttons.CustomHeaderButton[] {
            new DevExpress.XtraTab.Buttons.CustomHeaderButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "Edit", -1, true, true, editorButtonImageOptions1, serializableAppearanceObject6, "", ((object)("Edit")), null),
            new DevExpress.XtraTab.Buttons.CustomHeaderButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, true, true, editorButtonImageOptions2, serializableAppearanceObject7, "", ((object)("Sort")), null)});
            this.tabsFields.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabsFields.Location = new System.Drawing.Point(0, 0);
            this.tabsFields.Name = "tabsFields";
            this.tabsFields.SelectedTabPage = this.tabDocumentFields;
            this.tabsFields.Size = new System.Drawing.Size(740, 689);
            this.tabsFields.TabIndex = 26;
            this.tabsFields.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.tabDocumentFields,
            this.tabRuleFields,
            this.tabHelperFields,
            this.tabDocumentProperties,
            this.tabJalretorSpezific});
            this.tabsFields.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.selectedPageChanged);
            this.tabsFields.CustomHeaderButtonClick += new DevExpress.XtraTab.ViewInfo.CustomHeaderButtonEventHandler(this.customHeaderButtonClick);
            // 
            // tabDocumentFields
            // 
            this.tabDocumentFields.Controls.Add(this.documentFieldsControl);
            this.tabDocumentFields.Name = "tabDocumentFields";
            this.tabDocumentFields.Padding = new System.Windows.Forms.Padding(3);
            this.tabDocumentFields.ShowCloseButton = DevExpress.Utils.DefaultBoolean.True;
            this.tabDocumentFields.Size = new System.Drawing.Size(734, 661);
            this.tabDocumentFields.Text = "Dokumentenfelder";
            // 
            // documentFieldsControl
            // 
            this.documentFieldsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.documentFieldsControl.Location = new System.Drawing.Point(3, 3);
            this.documentFieldsControl.Name = "documentFieldsControl";
            this.documentFieldsControl.Prefix = null;
            this.documentFieldsControl.ShowTrainableColumn = false;
            this.documentFieldsControl.Size = new System.Drawing.Size(728, 655);
            this.documentFieldsControl.TabIndex = 0;
            // 
            // tabRuleFields
            // 
            this.tabRuleFields.Controls.Add(this.ruleFieldsControl);
            this.tabRuleFields.Name = "tabRuleFields";
            this.tabRuleFields.Padding = new System.Windows.Forms.Padding(3);
            this.tabRuleFields.Size = new System.Drawing.Size(734, 661);
            this.tabRuleFields.Text = "Regelfelder";
            // 
            // ruleFieldsControl
            // 
            this.ruleFieldsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ruleFieldsControl.Location = new System.Drawing.Point(3, 3);
            this.ruleFieldsControl.Name = "ruleFieldsControl";
            this.ruleFieldsControl.Prefix = null;
            this.ruleFieldsControl.ShowTrainableColumn = true;
            this.ruleFieldsControl.Size = new System.Drawing.Size(728, 655);
            this.ruleFieldsControl.TabIndex = 1;
            // 
            // tabHelperFields
            // 
            this.tabHelperFields.Controls.Add(this.helperFieldsControl);
            this.tabHelperFields.Name = "tabHelperFields";
            this.tabHelperFields.Padding = new System.Windows.Forms.Padding(3);
            this.tabHelperFields.Size = new System.Drawing.Size(734, 661);
            this.tabHelperFields.Text = "Hilfsfelder";
            // 
            // helperFieldsControl
            // 
            this.helperFieldsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.helperFieldsControl.Location = new System.Drawing.Point(3, 3);
            this.helperFieldsControl.Name = "helperFieldsControl";
            this.helperFieldsControl.Prefix = null;
            this.helperFieldsControl.ShowTrainableColumn = true;
            this.helperFieldsControl.Size = new System.Drawing.Size(728, 655);
            this.helperFieldsControl.TabIndex = 1;
            // 
            // tabDocumentProperties
            // 
            this.tabDocumentProperties.Controls.Add(this.documentPropertiesControl);
            this.tabDocumentProperties.Name = "tabDocumentProperties";
            this.tabDocumentProperties.Padding = new System.Windows.Forms.Padding(3);
            this.tabDocumentProperties.Size = new System.Drawing.Size(734, 661);
            this.tabDocumentProperties.Text = "Dokumenteneigenschaften";
            // 
            // documentPropertiesControl
            // 
            this.documentPropertiesControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.documentPropertiesControl.Location = new System.Drawing.Point(3, 3);
            this.documentPropertiesControl.Name = "documentPropertiesControl";
            this.documentPropertiesControl.Prefix = null;
            this.documentPropertiesControl.ShowTrainableColumn = true;
            this.documentPropertiesControl.Size = new System.Drawing.Size(728, 655);
            this.documentPropertiesControl.TabIndex = 2;
            // 
            // tabJalretorSpezific
            // 
            this.tabJalretorSpezific.Controls.Add(this.jalretorSpezificControl);
            this.tabJalretorSpezific.Name = "tabJalretorSpezific";
            this.tabJalretorSpezific.Padding = new System.Windows.Forms.Padding(3);
            this.tabJalretorSpezific.Size = new System.Drawing.Size(734, 661);
            this.tabJalretorSpezific.Text = "Jalretorspezifisch";
            // 
            // jalretorSpezificControl
            // 
            this.jalretorSpezificControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.jalretorSpezificControl.Location = new System.Drawing.Point(3, 3);
            this.jalretorSpezificControl.Name = "jalretorSpezificControl";
            this.jalretorSpezificControl.Prefix = null;
            this.jalretorSpezificControl.ShowTrainableColumn = true;
            this.jalretorSpezificControl.Size = new System.Drawing.Size(728, 655);
            this.jalretorSpezificControl.TabIndex = 3;
            // 
            // tabsTable
            // 
            this.tabsTable.CustomHeaderButtons.AddRange(new DevExpress.XtraTab.Buttons.CustomHeaderButton[] {
            new DevExpress.XtraTab.Buttons.CustomHeaderButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "Edit", -1, true, true, editorButtonImageOptions1, serializableAppearanceObject8, "", ((object)("Edit")), null),
            new DevExpress.XtraTab.Buttons.CustomHeaderButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, true, true, editorButtonImageOptions2, serializableAppearanceObject9, "", ((object)("Sort")), null)});
            this.tabsTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabsTable.Location = new System.Drawing.Point(0, 0);
            this.tabsTable.Name = "tabsTable";
            this.tabsTable.SelectedTabPage = this.tabTableFieldConfig;
            this.tabsTable.Size = new System.Drawing.Size(740, 689);
            this.tabsTable.TabIndex = 26;
            this.tabsTable.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.tabTableFieldConfig});
            this.tabsTable.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.selectedPageChanged);
            this.tabsTable.CustomHeaderButtonClick += new DevExpress.XtraTab.ViewInfo.CustomHeaderButtonEventHandler(this.customHeaderButtonClick);
            // 
            // tabTableFieldConfig
            // 
            this.tabTableFieldConfig.Controls.Add(this.tableFieldConfigControl);
            this.tabTableFieldConfig.Name = "tabTableFieldConfig";
            this.tabTableFieldConfig.Padding = new System.Windows.Forms.Padding(3);
            this.tabTableFieldConfig.Size = new System.Drawing.Size(734, 661);
            this.tabTableFieldConfig.Text = "Dokumenten- und Regelfelder";
            // 
            // tableFieldConfigControl
            // 
            this.tableFieldConfigControl.AutoSave = false;
            this.tableFieldConfigControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableFieldConfigControl.Location = new System.Drawing.Point(3, 3);
            this.tableFieldConfigControl.Name = "tableFieldConfigControl";
            this.tableFieldConfigControl.Size = new System.Drawing.Size(728, 655);
            this.tableFieldConfigControl.TabIndex = 1;
            // 
            // tabTables
            // 
            this.tabTables.Controls.Add(this.tablesPanel);
            this.tabTables.Name = "tabTables";
            this.tabTables.Padding = new System.Windows.Forms.Padding(3);
            this.tabTables.Size = new System.Drawing.Size(740, 689);
            this.tabTables.Text = "Tabellen";
            // 
            // tablesPanel
            // 
            this.tablesPanel.Controls.Add(this.assignedTablesLabelControl);
            this.tablesPanel.Controls.Add(this.definedTablesLabelControl);
            this.tablesPanel.Controls.Add(this.lstTables);
            this.tablesPanel.Controls.Add(this.btnAddTable);
            this.tablesPanel.Controls.Add(this.lstAddedTables);
            this.tablesPanel.Controls.Add(this.btnDeleteTable);
            this.tablesPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tablesPanel.Location = new System.Drawing.Point(3, 3);
            this.tablesPanel.Name = "tablesPanel";
            this.tablesPanel.Size = new System.Drawing.Size(734, 683);
            this.tablesPanel.TabIndex = 28;
            // 
            // assignedTablesLabelControl
            // 
            this.assignedTablesLabelControl.Location = new System.Drawing.Point(3, 3);
            this.assignedTablesLabelControl.Name = "assignedTablesLabelControl";
            this.assignedTablesLabelControl.Size = new System.Drawing.Size(109, 13);
            this.assignedTablesLabelControl.TabIndex = 24;
            this.assignedTablesLabelControl.Text = "Zugeordnete Tabellen:";
            // 
            // definedTablesLabelControl
            // 
            this.definedTablesLabelControl.Location = new System.Drawing.Point(244, 3);
            this.definedTablesLabelControl.Name = "definedTablesLabelControl";
            this.definedTablesLabelControl.Size = new System.Drawing.Size(94, 13);
            this.definedTablesLabelControl.TabIndex = 27;
            this.definedTablesLabelControl.Text = "Definierte Tabellen:";
            // 
            // lstTables
            // 
            this.lstTables.Cursor = System.Windows.Forms.Cursors.Default;
            this.lstTables.Location = new System.Drawing.Point(244, 22);
            this.lstTables.Name = "lstTables";
            this.lstTables.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstTables.Size = new System.Drawing.Size(230, 70);
            this.lstTables.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            this.lstTables.TabIndex = 22;
            // 
            // btnAddTable
            // 
            this.btnAddTable.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.btnAddTable.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnAddTable.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddTable.ForeColor = System.Drawing.Color.Black;
            this.btnAddTable.Image = null;
            this.btnAddTable.Location = new System.Drawing.Point(214, 49);
            this.btnAddTable.MaximumSize = new System.Drawing.Size(32, 25);
            this.btnAddTable.MinimumSize = new System.Drawing.Size(20, 20);
            this.btnAddTable.Name = "btnAddTable";
            this.btnAddTable.Size = new System.Drawing.Size(25, 21);
            this.btnAddTable.TabIndex = 26;
            this.btnAddTable.UseVisualStyleBackColor = false;
            this.btnAddTable.Click += new System.EventHandler(this.btnAddTable_Click);
            // 
            // lstAddedTables
            // 
            this.lstAddedTables.Cursor = System.Windows.Forms.Cursors.Default;
            this.lstAddedTables.Location = new System.Drawing.Point(3, 22);
            this.lstAddedTables.Name = "lstAddedTables";
            this.lstAddedTables.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstAddedTables.Size = new System.Drawing.Size(205, 70);
            this.lstAddedTables.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            this.lstAddedTables.TabIndex = 25;
            this.lstAddedTables.ItemCheck += new DevExpress.XtraEditors.Controls.ItemCheckEventHandler(this.lstAddedTables_ItemCheck);
            // 
            // btnDeleteTable
            // 
            this.btnDeleteTable.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.btnDeleteTable.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnDeleteTable.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDeleteTable.ForeColor = System.Drawing.Color.Black;
            this.btnDeleteTable.Image = null;
            this.btnDeleteTable.Location = new System.Drawing.Point(214, 22);
            this.btnDeleteTable.MaximumSize = new System.Drawing.Size(32, 25);
            this.btnDeleteTable.MinimumSize = new System.Drawing.Size(20, 20);
            this.btnDeleteTable.Name = "btnDeleteTable";
            this.btnDeleteTable.Size = new System.Drawing.Size(25, 21);
            this.btnDeleteTable.TabIndex = 23;
            this.btnDeleteTable.UseVisualStyleBackColor = false;
            this.btnDeleteTable.Click += new System.EventHandler(this.btnDeleteTable_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.detailPanel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tabsDoctypeConfiguration, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(162, 30);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(752, 821);
            this.tableLayoutPanel1.TabIndex = 28;
            // 
            // tabsDoctypeConfiguration
            // 
            this.tabsDoctypeConfiguration.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabsDoctypeConfiguration.Location = new System.Drawing.Point(3, 85);
            this.tabsDoctypeConfiguration.Name = "tabsDoctypeConfiguration";
            this.tabsDoctypeConfiguration.SelectedTabPage = this.tabClassification;
            this.tabsDoctypeConfiguration.Size = new System.Drawing.Size(746, 717);
            this.tabsDoctypeConfiguration.TabIndex = 29;
            this.tabsDoctypeConfiguration.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.tabClassification,
            this.tabFields,
            this.tabTable,
            this.tabTables});
            this.tabsDoctypeConfiguration.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.selectedPageChanged);
            // 
            // tabClassification
            // 
            this.tabClassification.Controls.Add(this.tabsClassification);
            this.tabClassification.Name = "tabClassification";
            this.tabClassification.Size = new System.Drawing.Size(740, 689);
            this.tabClassification.Text = "Klassifizierung";
            // 
            // tabFields
            // 
            this.tabFields.Controls.Add(this.tabsFields);
            this.tabFields.Name = "tabFields";
            this.tabFields.Size = new System.Drawing.Size(740, 689);
            this.tabFields.Text = "Felder";
            // 
            // tabTable
            // 
            this.tabTable.Controls.Add(this.tabsTable);
            this.tabTable.Name = "tabTable";
            this.tabTable.Size = new System.Drawing.Size(740, 689);
            this.tabTable.Text = "Tabelle";
            // 
            // toolTip1
            // 
            this.toolTip1.AutomaticDelay = 30;
            this.toolTip1.AutoPopDelay = 10000;
            this.toolTip1.InitialDelay = 30;
            this.toolTip1.ReshowDelay = 200;
            this.toolTip1.ShowAlways = true;
            // 
            // defaultOrderButton
            // 
            this.defaultOrderButton.Location = new System.Drawing.Point(311, 3);
            this.defaultOrderButton.Name = "defaultOrderButton";
            this.defaultOrderButton.Size = new System.Drawing.Size(96, 23);
            this.defaultOrderButton.TabIndex = 27;
            this.defaultOrderButton.Text = "Std. Reihenfolge";
            this.defaultOrderButton.ToolTip = "Standard Reihenfolge der Felder setzen";
            this.defaultOrderButton.Click += new System.EventHandler(this.defaultOrderButton_Click);
            // 
            // syncDoctypesButton
            // 
            this.syncDoctypesButton.Location = new System.Drawing.Point(164, 3);
            this.syncDoctypesButton.Name = "syncDoctypesButton";
            this.syncDoctypesButton.Size = new System.Drawing.Size(141, 23);
            this.syncDoctypesButton.TabIndex = 27;
            this.syncDoctypesButton.Text = "Dokumenttypen angleichen";
            this.syncDoctypesButton.ToolTip = "Gleicht bei zwei Dokumenttypen die Felder ab";
            this.syncDoctypesButton.Click += new System.EventHandler(this.syncDoctypes_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.contentManagementControl1);
            this.flowLayoutPanel1.Controls.Add(this.syncDoctypesButton);
            this.flowLayoutPanel1.Controls.Add(this.defaultOrderButton);
            this.flowLayoutPanel1.Controls.Add(this.cbShowOnlyUsedDoctypes);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(914, 30);
            this.flowLayoutPanel1.TabIndex = 26;
            // 
            // cbShowOnlyUsedDoctypes
            // 
            this.cbShowOnlyUsedDoctypes.AutoSizeInLayoutControl = true;
            this.cbShowOnlyUsedDoctypes.Location = new System.Drawing.Point(413, 3);
            this.cbShowOnlyUsedDoctypes.Name = "cbShowOnlyUsedDoctypes";
            this.cbShowOnlyUsedDoctypes.Properties.Caption = "Nur verwendete Dokumenttypen anzeigen";
            this.cbShowOnlyUsedDoctypes.Size = new System.Drawing.Size(232, 19);
            this.cbShowOnlyUsedDoctypes.TabIndex = 76;
            this.cbShowOnlyUsedDoctypes.Visible = false;
            this.cbShowOnlyUsedDoctypes.CheckedChanged += new System.EventHandler(this.cbShowOnlyUsedDoctypes_CheckedChanged);
            // 
            // DoctypeEditingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.lstSelectedDoctypes);
            this.Controls.Add(this.flowLayoutPanel1);
            this.MinimumSize = new System.Drawing.Size(717, 501);
            this.Name = "DoctypeEditingControl";
            this.Size = new System.Drawing.Size(914, 851);
            this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.DoctypeEditingControl_PreviewKeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.lstSelectedDoctypes)).EndInit();
            this.detailPanel.ResumeLayout(false);
            this.detailPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabsClassification)).EndInit();
            this.tabsClassification.ResumeLayout(false);
            this.tabClassificationDocumentFields.ResumeLayout(false);
            this.tabClassificationRuleFields.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tabsFields)).EndInit();
            this.tabsFields.ResumeLayout(false);
            this.tabDocumentFields.ResumeLayout(false);
            this.tabRuleFields.ResumeLayout(false);
            this.tabHelperFields.ResumeLayout(false);
            this.tabDocumentProperties.ResumeLayout(false);
            this.tabJalretorSpezific.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tabsTable)).EndInit();
            this.tabsTable.ResumeLayout(false);
            this.tabTableFieldConfig.ResumeLayout(false);
            this.tabTables.ResumeLayout(false);
            this.tablesPanel.ResumeLayout(false);
            this.tablesPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lstTables)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstAddedTables)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tabsDoctypeConfiguration)).EndInit();
            this.tabsDoctypeConfiguration.ResumeLayout(false);
            this.tabClassification.ResumeLayout(false);
            this.tabFields.ResumeLayout(false);
            this.tabTable.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbShowOnlyUsedDoctypes.Properties)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private ListBoxControl lstSelectedDoctypes;

        private Panel detailPanel;

        private LabelControl lblDoctypeName;

        private System.Windows.Forms.TextBox txtName;

        private AF.Presentation.ContentManagementControl contentManagementControl1;

        private XtraTabControl tabsClassification;

        private XtraTabControl tabsFields;

        private LabelControl definedTablesLabelControl;

        private CaptureThisIconButton btnAddTable;

        private CaptureThisIconButton btnDeleteTable;

        private CheckedListBoxControl lstAddedTables;

        private LabelControl assignedTablesLabelControl;

        private ListBoxControl lstTables;

        private XtraTabControl tabsTable;

        public List<LineItemTable> Tables
        { get; set; }

        private Translation.UI.TranslationTextBox displayNameTranslationTextBox;

        private LabelControl lblDisplayName;

        private System.Windows.Forms.TextBox txtExportValue;

        private LabelControl lblExportValue;

        private TableLayoutPanel tableLayoutPanel1;

        private ToolTip toolTip1;

        private SimpleButton defaultOrderButton;

        private System.Windows.Forms.TextBox txtInternalName;

        private SimpleButton syncDoctypesButton;

        private FlowLayoutPanel flowLayoutPanel1;

        private CheckEdit cbShowOnlyUsedDoctypes;

        private XtraTabPage tabDocumentFields;
        private XtraTabPage tabClassificationDocumentFields;
        private XtraTabPage tabTables;

        private DoctypeFieldConfigControl classificationDocumentFieldsControl;

        private DoctypeFieldConfigControl documentFieldsControl;
        private XtraTabPage tabRuleFields;
        private XtraTabPage tabClassificationRuleFields;

        private DoctypeFieldConfigControl ruleFieldsControl;

        private DoctypeFieldConfigControl classificationRuleFieldsControl;
        private XtraTabPage tabTableFieldConfig;

        private Learning.WinForms.TableFieldConfigControl tableFieldConfigControl;
        private XtraTabPage tabHelperFields;
        private DoctypeFieldConfigControl helperFieldsControl;
        private XtraTabPage tabDocumentProperties;
        private DoctypeFieldConfigControl documentPropertiesControl;
        private XtraTabPage tabJalretorSpezific;
        private DoctypeFieldConfigControl jalretorSpezificControl;
        private XtraTabControl tabsDoctypeConfiguration;
        private XtraTabPage tabClassification;
        private XtraTabPage tabFields;
        private XtraTabPage tabTable;
        private Panel tablesPanel;
    }
}
