using System;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using valreza.AF.Common.Converter;
using valreza.AF.Presentation.Forms;

namespace valreza.AF.Presentation.Controls.Helper
{
	/// <summary>
	/// Class ControlNameLabelCreator
	/// </summary>
	public static class ControlNameLabelCreator
	{
		#region Fields

		/// <summary>
		/// Null until ShowControlName is first read; then holds the cached setting or a value set
		/// through the setter.
		/// </summary>
		private static bool? _showControlName;

		#endregion

		#region Methods

		/// <summary>
		/// Adds the info label.
		/// </summary>
		public static void AddInfoLabel(System.Windows.Forms.Control control)
		{
			// The debugger check runs on every call, so a value forced true through
			// ShowControlName still adds no label without a debugger.
			if (!Debugger.IsAttached || control == null || !ShowControlName) { return; }

			// create child label for show control information
			var controlNameLabel = new System.Windows.Forms.Label
								   {
									   TabStop = false,
									   Text = control.Name,
									   Location = Point.Empty,
									   AutoSize = true,
									   Font = new Font(FontFamily.GenericMonospace, 6f, System.Drawing.FontStyle.Italic),
									   ForeColor = Color.Red,
									   BackColor = Color.Yellow
								   };

			controlNameLabel.MouseClick += controlNameLabel_MouseClick;

			// The label becomes a child of the control, which lets the click handler find the
			// control again through Parent.
			control.Controls.Add(controlNameLabel);
			// Keeps the label above sibling controls that also sit at the top-left corner.
			controlNameLabel.BringToFront();

			// Create tool tip with full control information
			var tip = new System.Windows.Forms.ToolTip();
			string controlType = control.GetType().FullName;
			string toolTipText = string.Format("Name: {0}{1}Type: {2}", control.Name,
			                                   Environment.NewLine, controlType);

			tip.SetToolTip(controlNameLabel, toolTipText);
		}

		#endregion

		#region Event handling

		/// <summary>
		/// Handles the MouseClick event of the controlNameLabel control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs" /> instance containing the event data.</param>
		private static void controlNameLabel_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				var label = sender as System.Windows.Forms.Control;

				if (label != null)
				{
					System.Windows.Forms.Control parentControl = label.Parent;

					if (parentControl != null) { PropertyGridForm.ShowObjectDetails(parentControl); }
				}
			}
			catch (Exception ex) { HandleException(ex); }
		}

		#endregion

		#region Exception handling

		/// <summary>
		/// Handles the exception.
		/// </summary>
		/// <param name="ex">The exception.</param>
		private static void HandleException(Exception ex)
		{
			MessageBoxAdapter.Show(ex.ToString());
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets a value indicating whether [show control name].
		/// </summary>
		/// <value><c>true</c> if [show control name]; otherwise, <c>false</c>.</value>
		public static bool ShowControlName
		{
			get
			{
				if (!_showControlName.HasValue)
				{
					// Decided once per process: if no debugger is attached at first read, the
					// setting stays false even after one attaches.
					_showControlName = false;

					if (Debugger.IsAttached)
					{
						string sc = ConfigurationManager.AppSettings["Debug_ShowControlName"];
						_showControlName = BooleanConverter.ToBoolean(sc, false);
					}
				}

				return _showControlName.Value;
			}

			set { _showControlName = value; }
		}

		#endregion
	}
}
