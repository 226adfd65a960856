/*
 * Builds a supplier training panel with a caption strip on top, a strip holding an add button and
 * a variant combo box below it, and a SupplierFieldElementControl filling the rest. The
 * constructor builds the child controls first. Only at run time outside the designer does it then
 * take the add button's background image from the current layout container, falling back to a
 * bundled resource.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors.ViewInfo;
using System.Collections.Generic;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Files;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace valreza.LearningTool.UI.ToolControls.HeaderControls.SupplierControls
{
    /// <summary>
    /// Control to show and train supplier fingerprints.
    /// </summary>


    public sealed class SupplierTrainingControl : ControlBase
    {
        private System.Windows.Forms.Panel pMultipleSupplierFps;
        private DevExpress.XtraEditors.ComboBoxEdit cbVariants;
        private DevExpress.XtraEditors.SimpleButton btnAddVariantFp;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem menuItemAddToVariant;
        private SupplierFieldElementControl supplierFieldElementControl1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label2;
        private SupplierFingerprint _selectedVariantFp = null;
        private LearningFile _selectedFile = null;
        private System.ComponentModel.IContainer components = null;

        public SupplierTrainingControl()
        {
            InitializeComponent();
            DoubleBuffered = true;

            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                var layoutContainer = LayoutContainer.CurrentLayoutContainer;

                if (layoutContainer.AddIcon_Small != null)
                    btnAddVariantFp.BackgroundImage = layoutContainer.AddIcon_Small;
                else
                    btnAddVariantFp.BackgroundImage = Properties.Resources._1289225112_add_small;
            }
        }

        /// <summary>
        /// components is the container the context menu strip was created with, so disposing it
        /// releases the menu as well.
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
        /// Docking starts from the last control added, so panel1 takes y 0 to 27,
        /// pMultipleSupplierFps takes 27 to 54, and the fill control gets the space below 54.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pMultipleSupplierFps = new System.Windows.Forms.Panel();
            this.btnAddVariantFp = new DevExpress.XtraEditors.SimpleButton();
            this.cbVariants = new DevExpress.XtraEditors.ComboBoxEdit();
            this.supplierFieldElementControl1 = new SupplierFieldElementControl();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuItemAddToVariant = new System.Windows.Forms.ToolStripMenuItem();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.pMultipleSupplierFps.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbVariants.Properties)).BeginInit();
            this.contextMenuStrip.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pMultipleSupplierFps
            // 
            this.pMultipleSupplierFps.Controls.Add(this.btnAddVariantFp);
            this.pMultipleSupplierFps.Controls.Add(this.cbVariants);
            this.pMultipleSupplierFps.Dock = System.Windows.Forms.DockStyle.Top;
            this.pMultipleSupplierFps.Location = new System.Drawing.Point(0, 27);
            this.pMultipleSupplierFps.Margin = new System.Windows.Forms.Padding(0);
            this.pMultipleSupplierFps.Name = "pMultipleSupplierFps";
            this.pMultipleSupplierFps.Size = new System.Drawing.Size(1604, 27);
            this.pMultipleSupplierFps.TabIndex = 0;
            // 
            // btnAddVariantFp
            // 
            this.btnAddVariantFp.Appearance.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAddVariantFp.Appearance.Options.UseFont = true;
            this.btnAddVariantFp.ImageOptions.Image = Properties.Resources._1289225112_add_small;
            this.btnAddVariantFp.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.btnAddVariantFp.Location = new System.Drawing.Point(39, 3);
            this.btnAddVariantFp.Name = "btnAddVariantFp";
            this.btnAddVariantFp.Size = new System.Drawing.Size(25, 21);
            this.btnAddVariantFp.TabIndex = 25;
            // 
            // cbVariants
            // 
            this.cbVariants.Location = new System.Drawing.Point(70, 11);
            this.cbVariants.Name = "cbVariants";
            this.cbVariants.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbVariants.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbVariants.Size = new System.Drawing.Size(209, 18);
            this.cbVariants.TabIndex = 21;
            // 
            // supplierFieldElementControl1
            // 
            this.supplierFieldElementControl1.AutoSize = true;
            this.supplierFieldElementControl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.supplierFieldElementControl1.Changed = false;
            this.supplierFieldElementControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.supplierFieldElementControl1.Initialized = false;
            this.supplierFieldElementControl1.Location = new System.Drawing.Point(0, 54);
            this.supplierFieldElementControl1.MaximumSize = new System.Drawing.Size(2000, 280);
            this.supplierFieldElementControl1.MinimumSize = new System.Drawing.Size(700, 160);
            this.supplierFieldElementControl1.Name = "supplierFieldElementControl1";
            this.supplierFieldElementControl1.Prefix = null;
            this.supplierFieldElementControl1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.supplierFieldElementControl1.SetFixedValue = false;
            this.supplierFieldElementControl1.Size = new System.Drawing.Size(1604, 160);
            this.supplierFieldElementControl1.TabIndex = 23;
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemAddToVariant});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(224, 26);
            // 
            // menuItemAddToVariant
            // 
            this.menuItemAddToVariant.Name = "menuItemAddToVariant";
            this.menuItemAddToVariant.Size = new System.Drawing.Size(223, 22);
            this.menuItemAddToVariant.Text = "Zum Fingerprint hinzufügen";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1604, 27);
            this.panel1.TabIndex = 23;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 7);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(86, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Absendertraining";
            // 
            // SupplierTrainingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.supplierFieldElementControl1);
            this.Controls.Add(this.pMultipleSupplierFps);
            this.Controls.Add(this.panel1);
            this.MaximumSize = new System.Drawing.Size(2000, 280);
            this.MinimumSize = new System.Drawing.Size(900, 140);
            this.Name = "SupplierTrainingControl";
            this.Size = new System.Drawing.Size(1604, 214);
            this.pMultipleSupplierFps.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cbVariants.Properties)).EndInit();
            this.contextMenuStrip.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
