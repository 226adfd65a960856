using System;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Core.IServices.Login;

namespace Drasanor.Erfassung
{
    /// <summary>
    /// Asks for an administrator's login before a document with a duplicate invoice number is
    /// saved: OK only for a user with admin permissions whose password the login service accepts.
    /// </summary>
    public partial class frmLogin : Form
    {
        public frmLogin()
        {
            InitializeComponent();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            var user = Kernel.Instance.Get<IUserLoginService>().GetUser(txtUser.Text, txtPassword.Text, true);
            if (user != null && user.HasAdminPermissions)
            {
                DialogResult = DialogResult.OK;
                Close();
                return;
            }

            MessageBox.Show("Anmeldung fehlgeschlagen: Benutzer oder Passwort falsch oder keine Administratorrechte.", Text);
            txtPassword.Clear();
        }
    }
}
