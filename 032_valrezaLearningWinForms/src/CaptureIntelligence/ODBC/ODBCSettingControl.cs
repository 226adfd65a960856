/*
 * A user control that edits one ODBCSetting through two text boxes. Assigning the property fills
 * the boxes from the setting, or clears them for null. Reading it writes the current box text back
 * into the same object before returning it.
 */
using System.Windows.Forms;
using valreza.Learning.Domain.Entities.CI.ODBC;


namespace valreza.Learning.WinForms.CaptureIntelligence.ODBC
{
    public partial class ODBCSettingControl : valreza.CaptureThis.Common.Presentation.ControlBase
    {
        public ODBCSettingControl()
        {
            InitializeComponent();
        }

        #region Properties

        private ODBCSetting _odbcSetting;

        public ODBCSetting ODBCSetting
        {
            get
            {
                // Each read copies ConnectionString and Description from the boxes into the held
                // object, so callers see unsaved edits; with no setting held, null is returned and
                // the boxes are ignored.
                if (_odbcSetting != null)
                {
                    _odbcSetting.ConnectionString = connectionStringTextBox.Text;
                    _odbcSetting.Description = descriptionTextBox.Text;
                }
                return _odbcSetting;
            }
            set
            {
                _odbcSetting = value;
                if (_odbcSetting != null)
                {
                    connectionStringTextBox.Text = _odbcSetting.ConnectionString;
                    descriptionTextBox.Text = _odbcSetting.Description;
                }
                else
                {
                    connectionStringTextBox.Text = "";
                    descriptionTextBox.Text = "";
                }
            }
        }

        #endregion
    }
}
