using System;
using System.Reflection;

namespace valreza.Recognition.ConfigurationForms
{
    /// <summary>
    /// Base of the editors that let the user pick the property's value from a list (enum values, types,
    /// cultures): subclasses fill the list in Initialize and turn the chosen item into the property's value.
    /// </summary>
    public abstract class ChoiceConfigurationBase : ConfigurationBaseControl
    {
        protected System.Windows.Forms.ComboBox cmbChoice;
        private System.Windows.Forms.Label lblTitle;
        private bool filling;

        protected ChoiceConfigurationBase()
        {
            InitializeComponent();
        }

        /// <summary>The value of the property for the object being edited, or null.</summary>
        protected object CurrentValue
        {
            get { return this.PropertyInfo == null || this.PropertyObject == null ? null : this.PropertyInfo.GetValue(this.PropertyObject, null); }
        }

        /// <summary>Fills cmbChoice and selects the item of the current value.</summary>
        protected abstract void FillChoices();

        /// <summary>The property value for the chosen item.</summary>
        protected abstract object ToValue(object item);

        public override void Initialize()
        {
            this.filling = true;
            this.cmbChoice.Items.Clear();
            FillChoices();
            this.filling = false;
            this.lblTitle.Text = this.Title;
            base.Initialize();
        }

        private void cmbChoice_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.filling || this.PropertyInfo == null || this.cmbChoice.SelectedItem == null)
            {
                return;
            }
            object newValue = ToValue(this.cmbChoice.SelectedItem);
            this.PropertyInfo.SetValue(this.PropertyObject, newValue, null);
            this.OnChangedConfiguration(this.PropertyInfo.Name, newValue);
        }

        private void InitializeComponent()
        {
            this.cmbChoice = new System.Windows.Forms.ComboBox();
            this.lblTitle = new System.Windows.Forms.Label();
            this.SuspendLayout();
            this.cmbChoice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbChoice.Location = new System.Drawing.Point(3, 28);
            this.cmbChoice.Name = "cmbChoice";
            this.cmbChoice.Size = new System.Drawing.Size(265, 21);
            this.cmbChoice.TabIndex = 0;
            this.cmbChoice.SelectedIndexChanged += new System.EventHandler(this.cmbChoice_SelectedIndexChanged);
            this.lblTitle.AutoSize = true;
            this.lblTitle.Location = new System.Drawing.Point(3, 12);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.TabIndex = 1;
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.cmbChoice);
            this.Size = new System.Drawing.Size(271, 55);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
