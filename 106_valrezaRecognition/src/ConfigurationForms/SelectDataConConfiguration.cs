/*
 * Edits a property as free text: assigning PropertyInfo captures the current value's ToString,
 * Initialize shows it, and every text change that the property type's TypeConverter accepts is
 * converted invariantly, written to PropertyObject and reported through OnChangedConfiguration.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace valreza.Recognition.ConfigurationForms
{
    /// <summary>
    /// Editor for the property that selects a data connection of the script by its identifier (Guid) or index
    /// (int): the text is converted to the property's type and written back whenever it is valid.
    /// </summary>
    public class SelectDataConConfiguration : ConfigurationBaseControl
    {
        private string connectionText = string.Empty;
        private System.Windows.Forms.TextBox txtConnection;
        private System.Windows.Forms.Label lblTitle;

        public SelectDataConConfiguration()
        {
            InitializeComponent();
        }

        public override PropertyInfo PropertyInfo
        {
            get { return base.PropertyInfo; }
            set
            {
                base.PropertyInfo = value;
                // PropertyObject must already be set when PropertyInfo is assigned, or the text
                // stays empty. A null value is also shown as empty text.
                if (value != null && this.PropertyObject != null)
                {
                    object current = value.GetValue(this.PropertyObject, null);
                    this.connectionText = current == null ? string.Empty : current.ToString();
                }
            }
        }

        public override void Initialize()
        {
            this.txtConnection.Text = this.connectionText;
            this.lblTitle.Text = this.Title;
            base.Initialize();
        }

        private void txtConnection_TextChanged(object sender, EventArgs e)
        {
            if (this.PropertyInfo == null)
            {
                return;
            }
            TypeConverter converter = TypeDescriptor.GetConverter(this.PropertyInfo.PropertyType);
            // Text the converter rejects, such as a half-typed Guid or "12a" for an int property,
            // is skipped silently. The property keeps the last valid value, so typing "12" writes
            // 1 and then 12.
            if (!converter.IsValid(this.txtConnection.Text))
            {
                return;
            }
            // The invariant conversion reads the text the same way whatever the UI culture is.
            object newValue = converter.ConvertFromInvariantString(this.txtConnection.Text);
            this.PropertyInfo.SetValue(this.PropertyObject, newValue, null);
            this.OnChangedConfiguration(this.PropertyInfo.Name, newValue);
        }

        private void InitializeComponent()
        {
            this.txtConnection = new System.Windows.Forms.TextBox();
            this.lblTitle = new System.Windows.Forms.Label();
            this.SuspendLayout();
            this.txtConnection.Location = new System.Drawing.Point(3, 28);
            this.txtConnection.Name = "txtConnection";
            this.txtConnection.Size = new System.Drawing.Size(265, 20);
            this.txtConnection.TabIndex = 0;
            this.txtConnection.TextChanged += new System.EventHandler(this.txtConnection_TextChanged);
            this.lblTitle.AutoSize = true;
            this.lblTitle.Location = new System.Drawing.Point(3, 12);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.TabIndex = 1;
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.txtConnection);
            this.Name = "SelectDataConConfiguration";
            this.Size = new System.Drawing.Size(271, 55);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
