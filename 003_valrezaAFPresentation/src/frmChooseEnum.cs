/*
 * Dialog that shows one check box per name of an enum type and turns the checked boxes back into
 * an enum value. Initialize must run before the dialog is shown: it records the type and current
 * value, builds the boxes and ticks those matching the value. Each check change calls SetObject,
 * which joins the checked names and parses them into EnumObject. Types without FlagsAttribute
 * allow only one checked box at a time.
 */
using System;
using System.Windows.Forms;

namespace valreza.AF.Presentation
{
	public partial class frmChooseEnum : DevExpress.XtraEditors.XtraForm, IForm {
        /// <summary>
        /// True only for enum types marked with FlagsAttribute.
        /// </summary>
        bool multiSelect = false;
        private Enum enumObject;
        private Type enumType;

		public frmChooseEnum()
		{
			InitializeComponent();

            this.btnOk.Text = Resource.Ok;
		}

        private CheckBox CreateCheckBox(string Name)
        {
		this.SuspendLayout();
		
		CheckBox cb = new CheckBox();
		cb.AutoSize = true;
		cb.Name = "checkBox" + Name;
		cb.Size = new System.Drawing.Size(80, 17);
		cb.TabIndex = 0;
		cb.Text = Name;
		cb.UseVisualStyleBackColor = true;

            cb.Checked = false;
            
            return cb;
	}

        public Enum EnumObject
        {
            get { return enumObject; }
            set { enumObject = value; }
        }

        public void Initialize(object enumObject)
        {
            this.enumType = enumObject.GetType();
            // Round-trips through the name so the field holds a value of the enum type; a non-enum
            // argument makes Enum.Parse throw.
            this.enumObject = (Enum)System.Enum.Parse(this.enumType, enumObject.ToString());

            string[] names = Enum.GetNames(enumObject.GetType());
            // Flags values format as comma-separated names; example: Read | Write gives "Read,
            // Write", which splits into "Read" and " Write", hence the Trim when matching.
            string[] currentValues = enumObject.ToString().Split(',');

            if (enumObject.GetType().GetCustomAttributes(typeof(FlagsAttribute), true).Length > 0)
            {
                multiSelect = true;
            }

            foreach (string name in names)
            {
                CheckBox cb = CreateCheckBox(name);
                foreach (string cv in currentValues)
                {
                    if (cv.Trim() == name.Trim())
                    {
                        cb.Checked = true;
                    }
                }

                // Subscribed after the initial Checked assignment, so building the boxes does not
                // call SetObject.
                cb.CheckStateChanged += checkBox1_CheckStateChanged;

                flowLayoutPanel1.Controls.Add(cb);
            }
        }
        
        private void checkBox1_CheckStateChanged(object sender, EventArgs e)
        {
            // Unchecking the other boxes raises their own CheckStateChanged, and each of those
            // calls SetObject again; they skip this loop because their sender is unchecked.
            if (!multiSelect)
            {
                if ((sender as CheckBox).Checked)
                {
                    foreach (Control c in flowLayoutPanel1.Controls)
                    {
                        if (c.GetType() == typeof(CheckBox) && (c as CheckBox).Text != (sender as CheckBox).Text)
                        {
                            (c as CheckBox).Checked = false;
                        }
                    }
                }
            }

            SetObject();
        }

        private void SetObject()
        {
            // This instance only supplies the type for Enum.Parse.
            object valueObject = Activator.CreateInstance(this.enumType);
            
            string value = "";
            foreach (Control c in flowLayoutPanel1.Controls)
            {
                if (c.GetType() == typeof(CheckBox) && (c as CheckBox).Checked)
                {
                    if (value != "")
                        value += ", ";

                    value += (c as CheckBox).Text;
                }
            }
            // With no box checked, EnumObject keeps its previous value, so unchecking the only
            // checked box does not clear it.
            if (value != "")
            {
                // Joined names parse as a bitwise combination; example: "Read, Write" gives Read |
                // Write.
                valueObject = Enum.Parse(valueObject.GetType(), value);
                this.enumObject = (Enum)valueObject;
            }
        }
        private void btnOk_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
			this.Close();
        }
	}
}
