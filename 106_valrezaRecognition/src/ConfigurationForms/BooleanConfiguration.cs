/*
 * A WinForms user control that edits one boolean property of an object through a Yes/No pair of
 * radio buttons. Assigning PropertyInfo reads the property's current value from PropertyObject
 * into a cached flag. Initialize then checks the matching button, copies Title into the label and
 * calls the base. Any change to the Yes button writes its state straight back through reflection,
 * so there is no separate save step.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace valreza.Recognition.ConfigurationForms
{
    public class BooleanConfiguration : ConfigurationBaseControl
    {
        /// <summary>
        /// Holds the value read in the PropertyInfo setter. It stays false until a property is
        /// assigned while PropertyObject is set.
        /// </summary>
        private bool isChecked;
        

        public BooleanConfiguration()
        {
            InitializeComponent();
        }

        
        public override PropertyInfo PropertyInfo
        {
            get
            {
                return base.PropertyInfo;
            }
            set
            {
                base.PropertyInfo = value;
                // The read is skipped when PropertyObject is still null, so PropertyObject must be
                // assigned before PropertyInfo, or the flag keeps its old value.
                if ((PropertyInfo)null != value && this.PropertyObject != null)
                {
                    if (value.GetValue(this.PropertyObject, null) != null)
                    {
                        isChecked = (bool)value.GetValue(this.PropertyObject, null);
                    }
                    else
                    {
                        // A null property value is shown as No.
                        isChecked = false;
                    }
                }
            }
        }

        public override void Initialize()
        {
            // Depends on isChecked, so PropertyInfo must already be assigned for the buttons to
            // show the stored value.
            if (isChecked)
            {
                this.radioButtonTrue.Checked = true;
            }
            else
            {
                this.radioButtonFalse.Checked = true;
            }

            this.lblTitle.Text = this.Title;

            base.Initialize();
        }

        private void radioButtonTrue_CheckedChanged(object sender, EventArgs e)
        {
            if (this.PropertyInfo != null)
            {
                // Only Yes is wired to this handler, but checking No unchecks Yes and raises it as
                // well, so both choices land here. Setting Yes in Initialize also fires it and
                // writes back the value that was just read.
                this.PropertyInfo.SetValue(this.PropertyObject, radioButtonTrue.Checked, null);
            }
        }

        #region Code für Komponenten-Designer 

        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.radioButtonTrue = new System.Windows.Forms.RadioButton();
            this.radioButtonFalse = new System.Windows.Forms.RadioButton();
            this.lblTitle = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // radioButtonTrue
            // 
            this.radioButtonTrue.AutoSize = true;
            this.radioButtonTrue.Location = new System.Drawing.Point(3, 29);
            this.radioButtonTrue.Name = "radioButtonTrue";
            this.radioButtonTrue.Size = new System.Drawing.Size(43, 17);
            this.radioButtonTrue.TabIndex = 0;
            this.radioButtonTrue.Text = "Yes";
            this.radioButtonTrue.UseVisualStyleBackColor = true;
            this.radioButtonTrue.CheckedChanged += new System.EventHandler(this.radioButtonTrue_CheckedChanged);
            // 
            // radioButtonFalse
            // 
            this.radioButtonFalse.AutoSize = true;
            this.radioButtonFalse.Checked = true;
            this.radioButtonFalse.Location = new System.Drawing.Point(61, 29);
            this.radioButtonFalse.Name = "radioButtonFalse";
            this.radioButtonFalse.Size = new System.Drawing.Size(39, 17);
            this.radioButtonFalse.TabIndex = 1;
            this.radioButtonFalse.TabStop = true;
            this.radioButtonFalse.Text = "No";
            this.radioButtonFalse.UseVisualStyleBackColor = true;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Location = new System.Drawing.Point(3, 13);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(35, 13);
            this.lblTitle.TabIndex = 2;
            this.lblTitle.Text = "label1";
            // 
            // BooleanConfiguration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.radioButtonFalse);
            this.Controls.Add(this.radioButtonTrue);
            this.Name = "BooleanConfiguration";
            this.Size = new System.Drawing.Size(111, 55);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.RadioButton radioButtonTrue;
        private System.Windows.Forms.RadioButton radioButtonFalse;
        private System.Windows.Forms.Label lblTitle;

        #endregion

        #endregion
    }
}
