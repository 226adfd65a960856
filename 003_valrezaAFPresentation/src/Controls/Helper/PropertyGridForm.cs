using System;
using System.Windows.Forms;
using valreza.AF.Presentation.ControlHelper;
using valreza.AF.Presentation.Forms;

namespace valreza.AF.Presentation.Controls.Helper
{
	/// <summary>
	/// Form with a single full screen property grid
	/// </summary>
	public partial class PropertyGridForm : FormBase
	{
		#region Fields and Properties

		private Control _controlToAnalyze;

		/// <summary>
		/// Setter and getter for control to analyze.
		/// </summary>
		public Control ControlToAnalyze
		{
			get { return _controlToAnalyze; }
			set
			{
				_controlToAnalyze = value;
				// Keeps the focus button in step with whether a control is set.
				CheckVisibilityOfFocusButton();
			}
		}

		#endregion

		#region Construction and Destruction

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyGridForm"/> class.
		/// </summary>
		public PropertyGridForm()
		{
			InitializeComponent();

			// Hidden until ControlToAnalyze is set, so objects that are not controls never get the
			// blink button.
			focusButton.Visible = false;
		}

		#endregion

		#region Settings

		/// <summary>
		/// Sets the object to show in the property grid.
		/// </summary>
		/// <param name="obj">Object.</param>
		public void SetObject(object obj)
		{
			// A null object skips caption and path but still clears the grid below, leaving the
			// previous caption and path in place.
			if (obj != null)
			{
				string caption;

				var control = obj as Control;

				if (control != null)
				{
					ControlToAnalyze = control;

					caption = string.Format(
						"Name: '{0}', Text: '{1}', Type: {2}, TAB: {3}",
						control.Name,
						control.Text,
						control.GetType(),
						control.TabIndex);
				}
				else { caption = obj.ToString(); }

				// Location of the assembly defining the object's runtime type, not of this form.
				string codePath = obj.GetType().Assembly.Location;
				codePathTextBox.Text = codePath;

				classNameTextBox.Text = caption;
				Text = caption;
			}

			controlPropertyGrid.SelectedObject = obj;
		}

		/// <summary>
		/// Checks visibility of focus button.
		/// </summary>
		private void CheckVisibilityOfFocusButton()
		{
			focusButton.Visible = _controlToAnalyze != null;
		}

		#endregion

		#region Show object

		/// <summary>
		/// Show form for details of given object.
		/// </summary>
		/// <param name="obj">Object.</param>
		public static void ShowObjectDetails(Object obj)
		{
			var form = new PropertyGridForm();
			form.SetObject(obj);

			form.StartPosition = FormStartPosition.CenterScreen;
			// Non-modal and without an owner, so every call opens one more independent window.
			form.Show();
		}

		#endregion

		#region Refresh

		/// <summary>
		/// Handles the Click event of the refreshButton control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
		private void refreshButton_Click(object sender, EventArgs e)
		{
			// Re-reads values from the selected object, since the grid does not notice changes
			// made to it elsewhere.
			controlPropertyGrid.Refresh();
		}

		#endregion

		#region Loads the form

		/// <summary>
		/// Handle load event for form.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void PropertyGridForm_Load(object sender, EventArgs e) {}

		#endregion

		#region Focus

		/// <summary>
		/// Sets focus to the given control.
		/// If it is not possible, for example if control is not visible
		/// or deactivated, a blink effect will be shown.
		/// </summary>
		/// <param name="sender">Sender object.</param>
		/// <param name="e">Event arguments.</param>
		private void focusButton_Click(object sender, EventArgs e)
		{
			try
			{
				ControlBlinker.BlinkControl(ControlToAnalyze);
			}
			catch (Exception ex) { HandleException(ex); }
		}

		#endregion

		#region Open ControlTree

		/// <summary>
		/// Handles the Click event of the openControlTreeButton control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void openControlTreeButton_Click(object sender, EventArgs e)
		{
			try
			{
				// This button stays visible for objects that are not controls, so ControlToAnalyze
				// may be null here; failures go to HandleException instead of escaping the click.
				ControlTreeForm
					.ShowControlsDetails(ControlToAnalyze, false)
					.SetFocusTo(ControlToAnalyze);
			}
			catch (Exception ex) { HandleException(ex); }
		}

		#endregion
	}
}
