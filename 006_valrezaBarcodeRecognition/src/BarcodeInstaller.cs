/*
 * Installer component that installation tools discover through RunInstaller(true). Its constructor
 * hooks AfterInstall to a handler that does nothing, and Dispose releases the designer container,
 * which stays null here.
 */
using System.ComponentModel;
using System.Configuration.Install;

namespace valreza.BarcodeRecognition
{
    [RunInstaller(true)]
    public class BarcodeInstaller : Installer
    {
        private IContainer components = null;

        public BarcodeInstaller()
        {
            InitializeComponent();
        }

        private void BarcodeInstaller_AfterInstall(object sender, InstallEventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.AfterInstall += new InstallEventHandler(this.BarcodeInstaller_AfterInstall);
        }
    }
}
