/*
 * Edits the column-to-field mappings (ColumnFieldRelation) in the QS header config of a profile.
 * Initialize takes the header config from the profile. LoadConfig then points the column selector
 * at the config's completion table and connection, opening the connection if needed, and calls
 * Reload to fill the list box. Selecting an entry shows its column and field in the two selectors.
 * Changes in either selector are written straight into the selected relation, which is the same
 * instance held in headerConfig.ColumnFieldRelations, so nothing needs to be saved separately. The
 * initializingIndex flag blocks Reload while a selection is being shown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using System.Data;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.Learning.Domain.ValueObjects.Profiles;
using valreza.LearningTool.UI;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.LearningTool;
using System.ComponentModel;
using valreza.Learning.Domain.Entities;
using valreza.CaptureThis.Common.Presentation;
using valreza.Data.Controls;
using valreza.LearningTool.UI.Admin.Controls.ProfileControls;
using valreza.Translation;

namespace valreza.QualityAssurance.Header
{
    public class ColumnFieldReactionControl : ControlBase
    {
        private ListBox lstFields;
        /// <summary>
        /// Set only inside lstFields_SelectedIndexChanged. While it is set, Reload does nothing, so
        /// the list is not rebuilt while the selectors are being filled.
        /// </summary>
        private bool initializingIndex = false;
        private SimpleButton btnAdd;
        private SimpleButton btnRemove;
        private Label label4;
        private ColumnSelectControl cscColumn;
        private HeaderConfig headerConfig;
        private Profile profile;
        private WorkingObject workingObject;
        private FieldSelectControl fieldSelectControl1;


        /// <summary>
        /// The column selector's table and connection are reset to null before being set from the
        /// config. Without a config or connection, no values from an earlier profile remain.
        /// </summary>
        public void LoadConfig()
        {
            fieldSelectControl1.Initialize(workingObject, profile);
            if (headerConfig == null)
            {
                lstFields.Items.Clear();
                cscColumn.Text = "";
                fieldSelectControl1.SetField(null);
            }

            cscColumn.TableName = null;
            cscColumn.Connection = null;

            if (headerConfig != null)
            {
                if (headerConfig.ColumnFieldRelations == null)
                {
                    // A missing list is created so that adding, removing and reloading can use it
                    // directly.
                    headerConfig.ColumnFieldRelations = new List<ColumnFieldRelation>();
                }
                cscColumn.TableName = headerConfig.CompletionTable;
                try
                {
                    if (headerConfig.Connection != null)
                    {
                        // The connection is opened only when it has no Connection object yet;
                        // otherwise the existing one is reused. A DataConnectionException reaches
                        // the caller, and Reload is skipped.
                        if (headerConfig.Connection.Connection == null)
                        {
                            headerConfig.Connection.OpenConnection();
                        }
                        cscColumn.Connection = headerConfig.Connection.Connection;
                    }
                }
                catch (DataConnectionException e)
                {
                    throw e;
                }
                Reload();
            }

        }

        /// <summary>
        /// Must run before the buttons are used, because the remove handler uses headerConfig
        /// without a null check.
        /// </summary>
        public void Initialize(WorkingObject workingObject, Profile profile)
        {

            // Reset first so that a null profile leaves no config from an earlier call; btnAdd
            // then does nothing.
            this.headerConfig = null;
            this.workingObject = workingObject;
            this.profile = profile;
            if (profile != null)
            {
                headerConfig = profile.QsConfig.HeaderConfig;
            }
            LoadConfig();

            Translate();
        }

        private void Translate()
        {
            TranslationService.Translate(label4);

            TranslationService.Translate(cscColumn);

            TranslationService.Translate(fieldSelectControl1);
        }


        /// <summary>
        /// Overrides the values set by LoadConfig; the next LoadConfig call resets them again.
        /// </summary>
        public void SetDBConnection(IDbConnection connection, string tableName)
        {
            cscColumn.Connection = connection;
            cscColumn.TableName = tableName;
        }


        public ColumnFieldReactionControl()
        {


            InitializeComponent();

        }

        /// <summary>
        /// Copies the selected relation's column name and field name into the two selectors.
        /// </summary>
        private void lstFields_SelectedIndexChanged(object sender, EventArgs e)
        {
            initializingIndex = true;
            var relation = lstFields.SelectedItem as ColumnFieldRelation;

            if (relation != null)
            {
                cscColumn.Text = relation.ColumnName;
                fieldSelectControl1.SetField(relation.Fieldname);
            }

            initializingIndex = false;
        }

        /// <summary>
        /// The new relation is added to both the config list and the list box, then selected, which
        /// fires SelectedIndexChanged and loads its empty values into the selectors.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (headerConfig == null)
            {
                return;
            }
            ColumnFieldRelation relation = new ColumnFieldRelation();
            headerConfig.ColumnFieldRelations.Add(relation);
            lstFields.Items.Add(relation);
            lstFields.SelectedItem = relation;
        }

        /// <summary>
        /// Removes the relation from the config and the list box; the selectors keep showing its
        /// last values.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            var relation = lstFields.SelectedItem as ColumnFieldRelation;
            if (relation != null)
            {   
                headerConfig.ColumnFieldRelations.Remove(relation);
                lstFields.Items.Remove(relation);
            }
        }

        /// <summary>
        /// Rebuilds the list box from the config so edited entries are shown with their current
        /// values. The previous selection is restored by reference, which works because the same
        /// relation objects are added back.
        /// </summary>
        private void Reload()
        {
            if (!initializingIndex)
            {
                if (headerConfig != null)
                {
                    var selectedItem = lstFields.SelectedItem;
                    lstFields.Items.Clear();
                    foreach(var item in headerConfig.ColumnFieldRelations)
                    {
                        lstFields.Items.Add(item);
                    }

                    if (selectedItem != null)
                    {
                        lstFields.SelectedItem = selectedItem;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the chosen column into the selected relation; nothing happens when no relation is
        /// selected.
        /// </summary>
        private void cscColumn_ColumnSelected(object sender, EventArgs e)
        {
            var relation = lstFields.SelectedItem as ColumnFieldRelation;
            if (relation != null)
            {
                relation.ColumnName = cscColumn.Text;
                Reload();
            }
        }

        private void fieldSelectControl1_FieldSelected(object sender, FieldSelctedEventArgs e)
        {
            var relation = lstFields.SelectedItem as ColumnFieldRelation;
            if (relation != null)
            {
                // Clearing the field sets the name to null and FieldId to -1; otherwise both the
                // name and the Id are copied from the chosen field.
                if (e.Field == null)
                {
                    relation.Fieldname = null;
                    relation.FieldId = -1;
                }
                else
                {
                    relation.Fieldname = e.Field.Name;
                    relation.FieldId = e.Field.Id;
                }
                Reload();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lstFields = new System.Windows.Forms.ListBox();
            this.btnAdd = new DevExpress.XtraEditors.SimpleButton();
            this.btnRemove = new DevExpress.XtraEditors.SimpleButton();
            this.label4 = new System.Windows.Forms.Label();
            this.cscColumn = new valreza.Data.Controls.ColumnSelectControl();
            this.fieldSelectControl1 = new valreza.LearningTool.UI.Admin.Controls.ProfileControls.FieldSelectControl();
            this.SuspendLayout();
            // 
            // lstFields
            // 
            this.lstFields.FormattingEnabled = true;
            this.lstFields.Location = new System.Drawing.Point(0, 21);
            this.lstFields.Name = "lstFields";
            this.lstFields.Size = new System.Drawing.Size(224, 420);
            this.lstFields.TabIndex = 0;
            this.lstFields.SelectedIndexChanged += new System.EventHandler(this.lstFields_SelectedIndexChanged);
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(149, 447);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(75, 23);
            this.btnAdd.TabIndex = 1;
            this.btnAdd.Text = "+";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Location = new System.Drawing.Point(3, 447);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(75, 23);
            this.btnRemove.TabIndex = 2;
            this.btnRemove.Text = "-";
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 5);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(160, 13);
            this.label4.TabIndex = 9;
            this.label4.Text = "Folgende Felder werden geprüft:";
            // 
            // cscColumn
            // 
            this.cscColumn.Connection = null;
            this.cscColumn.LabelText = "Datenbankspalte:";
            this.cscColumn.Location = new System.Drawing.Point(230, 21);
            this.cscColumn.MaximumSize = new System.Drawing.Size(1000, 42);
            this.cscColumn.MinimumSize = new System.Drawing.Size(50, 42);
            this.cscColumn.Name = "cscColumn";
            this.cscColumn.Size = new System.Drawing.Size(199, 42);
            this.cscColumn.TabIndex = 15;
            this.cscColumn.TableName = null;
            this.cscColumn.ColumnSelected += new System.EventHandler(this.cscColumn_ColumnSelected);
            // 
            // fieldSelectControl1
            // 
            this.fieldSelectControl1.LabelText = "Feld";
            this.fieldSelectControl1.Location = new System.Drawing.Point(230, 69);
            this.fieldSelectControl1.MaximumSize = new System.Drawing.Size(1000, 42);
            this.fieldSelectControl1.MinimumSize = new System.Drawing.Size(50, 42);
            this.fieldSelectControl1.Name = "fieldSelectControl1";
            this.fieldSelectControl1.Size = new System.Drawing.Size(199, 42);
            this.fieldSelectControl1.TabIndex = 16;
            this.fieldSelectControl1.FieldSelected += new valreza.LearningTool.UI.Admin.Controls.ProfileControls.FieldSelectedEventHandler(this.fieldSelectControl1_FieldSelected);
            // 
            // ColumnFieldReationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.fieldSelectControl1);
            this.Controls.Add(this.lstFields);
            this.Controls.Add(this.cscColumn);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnAdd);
            this.Name = "ColumnFieldReationControl";
            this.Size = new System.Drawing.Size(454, 473);
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        private System.ComponentModel.IContainer components = null;
    }
}
