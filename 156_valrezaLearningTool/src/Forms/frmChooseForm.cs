/*
 * Lets the user pick one domain Form entity from a combo box and hands the choice back through the
 * Form property and DialogResult.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Form = valreza.Learning.Domain.Entities.Forms.Form;

namespace valreza.LearningTool.Forms
{
	/// <summary>
	/// Formular auswählen
	/// </summary>
	public partial class frmChooseForm : System.Windows.Forms.Form
	{
		#region Public Constructors

		/// <summary>
		/// Konstruktor
		/// </summary>
		public frmChooseForm()
		{
			InitializeComponent();
			
		}

		#endregion Public Constructors

		#region Public Methods

		public void Initialize(List<Form> forms)
		{
			foreach (Form form in forms)
			{
				// No display member is set, so the combo box shows each entity through its
				// ToString.
				comboBox1.Items.Add(form);
			}
		}

		#endregion Public Methods

		#region Public Properties

		public Form Form { get; set; }
		#endregion Public Properties

		#region Private Methods

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
			// If nothing is selected, the result is still OK but Form becomes null. Cancel leaves
			// Form as it was.
			Form = comboBox1.SelectedItem as Form;
			Close();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		#endregion Private Methods
	}
}
