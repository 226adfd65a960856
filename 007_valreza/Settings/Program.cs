/*
 * Sets up logging and the program arguments, then builds one window with two tabs, the profile
 * editor and the folder and service settings, and runs it as the message loop; the profile reaches
 * the editor only when the window loads.
 */
using System;
using System.Windows.Forms;
using valreza.BarcodeRecognizer;
using valreza.SplitThis.DocumentProcessing.Profile;
using valreza.SplitThis.DocumentProcessing.Utilities;
using valreza.SplitThis.Ui;
using SplitThisStatics = valreza.BarcodeRecognition.SplitThisStatics;

namespace valreza.SplitThis.Settings
{
    /// <summary>
    /// Shows the settings of SplitThis! in one window: the standard profile that the service runs, and
    /// the folders, barcode types and service settings. "/p:&lt;folder&gt;" sets the SplitThis folder.
    /// </summary>
    static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            LogController.InitLogger();
            SplitThisStatics.ParseArguments(args);
            Application.EnableVisualStyles();

            var profileSettings = new UiProfileSettings { Dock = DockStyle.Fill };
            // Without a stored profile the editor starts from a new one under the standard
            // profile's name, so Init never gets null.
            var profile = new SettingsController().LoadProfile() ?? new ProfileSettings { Name = SplitThisStatics.StandardProfileName };
            var tabs = new TabControl { Dock = DockStyle.Fill };
            tabs.TabPages.Add(new TabPage("Profil"));
            tabs.TabPages[0].Controls.Add(profileSettings);
            tabs.TabPages.Add(new TabPage("Verzeichnisse und Dienst"));
            tabs.TabPages[1].Controls.Add(new BarcodeRecognizerControl { Dock = DockStyle.Fill });
            using (var window = new Form { Text = "SplitThis! Einstellungen", Width = 1280, Height = 800 })
            {
                window.Controls.Add(tabs);
                // Init runs on Load, once the window and its controls have handles, rather than
                // while they are being built.
                window.Load += (sender, e) => profileSettings.Init(profile);
                Application.Run(window);
            }
        }
    }
}
