/*
 * Edits an int property through a NumericUpDown: assigning PropertyInfo captures the current
 * value, Initialize copies it into the control, and every change in the control is written back to
 * PropertyObject and announced through OnChangedConfiguration.
 */
using System;
using System.Reflection;

namespace valreza.Recognition.ConfigurationForms
{
    /// <summary>
    /// Editor for an int property: reads the value when PropertyInfo is set (PropertyObject first), shows it in
    /// Initialize and writes every change back.
    /// </summary>
    public class IntegerConfiguration : ConfigurationBaseControl
    {
        private int value;
        private System.Windows.Forms.NumericUpDown numValue;
        private System.Windows.Forms.Label lblTitle;

        public IntegerConfiguration()
        {
            InitializeComponent();
        }

        public override PropertyInfo PropertyInfo
        {
            get { return base.PropertyInfo; }
            set
            {
                base.PropertyInfo = value;
                // PropertyObject must already be set when PropertyInfo is assigned; otherwise the
                // value stays 0. A null property value also becomes 0.
                if (value != null && this.PropertyObject != null)
                {
                    object current = value.GetValue(this.PropertyObject, null);
                    this.value = current == null ? 0 : Convert.ToInt32(current);
                }
            }
        }

        public override void Initialize()
        {
            // The clamp keeps the NumericUpDown setter from throwing on an out-of-range value. If
            // the value differs from the control's, ValueChanged fires and writes it back to the
            // property.
            this.numValue.Value = Math.Max(this.numValue.Minimum, Math.Min(this.numValue.Maximum, this.value));
            this.lblTitle.Text = this.Title;
            base.Initialize();
        }

        private void numValue_ValueChanged(object sender, EventArgs e)
        {
            // Changes that happen before PropertyInfo is assigned are ignored.
            if (this.PropertyInfo == null)
            {
                return;
            }
            // The control's range is int.MinValue to int.MaxValue, so this cast cannot overflow.
            int newValue = (int)this.numValue.Value;
            this.PropertyInfo.SetValue(this.PropertyObject, newValue, null);
            this.OnChangedConfiguration(this.PropertyInfo.Name, newValue);
        }

        private void InitializeComponent()
        {
            this.numValue = new System.Windows.Forms.NumericUpDown();
            this.lblTitle = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numValue)).BeginInit();
            this.SuspendLayout();
            this.numValue.Location = new System.Drawing.Point(3, 28);
            this.numValue.Minimum = int.MinValue;
            this.numValue.Maximum = int.MaxValue;
            this.numValue.Name = "numValue";
            this.numValue.Size = new System.Drawing.Size(120, 20);
            this.numValue.TabIndex = 0;
            this.numValue.ValueChanged += new System.EventHandler(this.numValue_ValueChanged);
            this.lblTitle.AutoSize = true;
            this.lblTitle.Location = new System.Drawing.Point(3, 12);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.TabIndex = 1;
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.numValue);
            this.Name = "IntegerConfiguration";
            this.Size = new System.Drawing.Size(271, 55);
            ((System.ComponentModel.ISupportInitialize)(this.numValue)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
