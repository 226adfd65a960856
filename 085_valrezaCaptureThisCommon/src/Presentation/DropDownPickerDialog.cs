/*
 * A modal dialog for picking one entry from a list of objects shown in a combo box. A caller calls
 * Initialize to set the title, the items and the combo box style in one chained call, shows the
 * dialog, and reads SelectedItem afterwards. The OK and Cancel handlers set DialogResult and close
 * the form, so the result of ShowDialog tells whether the selection should be used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.Tools;
using DevExpress.XtraEditors;

namespace valreza.CaptureThis.Common.Presentation
{
	public partial class DropDownPickerDialog : FormBaseWithServices
	{
		////
		//// FORM BASICS ///////////////////////////////////////////////////////////////////
		////

		#region Dispose
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		} 
		#endregion

		#region Ctor
		public DropDownPickerDialog()
		{
			this.InitializeComponent();

			if (this.DesignMode || DebugTools.IsVisualStudio)
			{
				// nichts
			}
			else
			{
			}
		}

		#endregion Ctor

		#region DropDownPickerDialog_Load
		private void DropDownPickerDialog_Load(object sender, EventArgs e)
		{
		} 
		#endregion

		/// <summary>
		/// Returns this same instance, so setup can go straight into ShowDialog, for example new
		/// DropDownPickerDialog().Initialize("Wahl", list).ShowDialog().
		/// </summary>
		public DropDownPickerDialog Initialize(string text, IEnumerable<object> items, ComboBoxStyle dropDownStyle = ComboBoxStyle.DropDown)
		{
			this.Text = text;
			this.Items = items;
			this.DropDownStyle = dropDownStyle;
			return this;
		}

		public ComboBoxStyle DropDownStyle
		{
			get
			{
				return this.primaryComboBox.DropDownStyle;
			}
			set
			{
				this.primaryComboBox.DropDownStyle = value;
			}
		}

		public IEnumerable<object> Items
		{
			get
			{
				// Builds a new list from the combo box entries, so changes the caller makes to the
				// returned sequence do not touch the combo box.
				var items = new List<object>( this.primaryComboBox.Items.Cast<object>() );
				return items;
			}
			set
			{
				// BeginUpdate and EndUpdate stop the combo box from redrawing once per added entry
				// while it is refilled.
				this.primaryComboBox.BeginUpdate();
				this.primaryComboBox.Items.Clear();
				// A null value leaves the combo box empty instead of failing on ToArray.
				if (value != null)
				{
					this.primaryComboBox.Items.AddRange(value.ToArray());
				}
				this.primaryComboBox.EndUpdate();
				// The first entry is preselected only when there is at least one entry; an empty
				// list leaves no selection, so SelectedItem stays null.
				if (this.primaryComboBox.Items.Count > 0)
				{
					this.primaryComboBox.SelectedIndex = 0;
				}
			}
		}

		public object SelectedItem
		{
			get
			{
				return this.primaryComboBox.SelectedItem;
			}
		}

		private void primaryComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}
	}
}
