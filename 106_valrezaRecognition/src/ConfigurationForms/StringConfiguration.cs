/*
 * Edits one string property of a bound object through a text box. Setting PropertyInfo after
 * PropertyObject reads the current value into objectText and keeps it as originalString;
 * Initialize then copies it into the box and Title into the label. Each text change is written
 * straight back through reflection and announced, and Return with Action "RenameFields" can queue
 * a Fieldname rename result.
 */
namespace valreza.Recognition.ConfigurationForms
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Data;
	using System.Reflection;
	using System.Windows.Forms;
	using valreza.AF.Presentation.Forms;
	using valreza.Recognition.Attributes;

	/// <summary>
	/// Klasse für den Konfigurationsdialog von Datentyp String
	/// </summary>
	public class StringConfiguration : ConfigurationBaseControl
	{
		private string objectText = null;
		private System.Windows.Forms.TextBox txtText;
		private System.Windows.Forms.Label lblDescription;

		public override PropertyInfo PropertyInfo
		{
			get
			{
				return base.PropertyInfo;
			}
			set
			{
				base.PropertyInfo = value;

				// PropertyObject must already be set, or objectText keeps its earlier value; a
				// null property value becomes an empty string.
				if (null != value && PropertyObject != null)
				{
					if (value.GetValue(PropertyObject, null) != null)
					{
						this.objectText = value.GetValue(PropertyObject, null).ToString();
					}
					else
					{
						this.objectText = string.Empty;
					}
				}

				// Taken before any typing, this is the old name a later rename result reports.
				originalString = this.objectText;

			}
		}

		public override void Initialize()
		{
			// Assigning a different Text raises TextChanged, which writes the value back and
			// reports a change.
			this.txtText.Text = this.objectText;
			this.lblDescription.Text = Title;
			base.Initialize();
		}

		string originalString = string.Empty;

		public StringConfiguration()
		{
			InitializeComponent();
		}

		private void txtText_TextChanged(object sender, EventArgs e)
		{
			// With no bound property the edit stays only in the box.
			if (this.PropertyInfo == null)
				return;
			this.PropertyInfo.SetValue(this.PropertyObject, this.txtText.Text, null);

			this.OnChangedConfiguration(this.PropertyInfo.Name, this.txtText.Text);
		}

		private void txtText_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			// Only Return while Action is "RenameFields" asks; a No answer or any other key
			// records nothing.
			if (e.KeyCode == Keys.Return && this.Action == "RenameFields")
			{
				if (MessageBoxAdapter.Show("Rename all existing field references?", string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes)
				{
					ConfigurationResult res = new ConfigurationResult();
					res.ConfigurationType = ConfigurationType.Fieldname;
					res.OldObject = this.originalString;
					res.NewObject = this.txtText.Text;
					// InitializationContainer and its ConfigResult must be non-null here; each
					// confirmed Return adds another result, so repeats add duplicates.
					this.InitializationContainer.ConfigResult.ConfigurationResults.Add(res);
				}
			}
		}

		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Vom Komponenten-Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. Der Inhalt der Methode InitializeComponent 
		/// muß mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtText = new System.Windows.Forms.TextBox();
			this.lblDescription = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// txtText
			// 
			this.txtText.Location = new System.Drawing.Point(3, 28);
			this.txtText.Name = "txtText";
			this.txtText.Size = new System.Drawing.Size(265, 20);
			this.txtText.TabIndex = 0;
			this.txtText.TextChanged += new System.EventHandler(this.txtText_TextChanged);
			this.txtText.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.txtText_PreviewKeyDown);
			// 
			// lblDescription
			// 
			this.lblDescription.AutoSize = true;
			this.lblDescription.Location = new System.Drawing.Point(3, 12);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(35, 13);
			this.lblDescription.TabIndex = 1;
			this.lblDescription.Text = "label1";
			// 
			// StringConfiguration
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.txtText);
			this.Name = "StringConfiguration";
			this.Size = new System.Drawing.Size(271, 55);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
