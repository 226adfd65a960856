/*
 * Holds the folder paths and recognition options as shared static state and checks them before
 * use. Ready validates the source and destination folders, settles the backup folder by asking the
 * user or creating it, and requires the barcode type flags, parts and separator to be set, so the
 * properties must be assigned first.
 */
using System.Windows.Forms;
using System.IO;

namespace valreza.BarcodeRecognizer {
    public static class ServiceSettings {
        /// <summary>
        /// Checks run in order and stop with false at the first failure, so later checks run only
        /// after the earlier ones pass.
        /// </summary>
        public static bool Ready() {
            if (!Directory.Exists(SourcePath)) {
                MessageBox.Show("Das Quellverzeichnis " + SourcePath + " ist ungültig oder existiert nicht.\nBitte geben Sie ein gültiges Verzeichnis an.");
                return false;
            }
            else if (!Directory.Exists(DestinationPath)) {
                MessageBox.Show("Das Zielverzeichnis " + DestinationPath + " ist ungültig oder existiert nicht.\nBitte geben Sie ein gültiges Verzeichnis an.");
                return false;
            }
            else {
                if (string.IsNullOrEmpty(BackupPath)) {
                    // Yes derives a backup folder, e.g. source C:\In gives C:\In\Backup; No leaves
                    // BackupPath null so no backup folder is used; Cancel ends validation.
                    switch (MessageBox.Show("Es wurde kein Pfad oder ein ungültiger Pfad für den Backup-Ordner ausgewählt.\nWollen Sie den Standard Backup-Ordner benutzen?\nAndernfalls gehen Ihre Dateien verloren.", "Backup-Ordner ungültig", MessageBoxButtons.YesNoCancel)) {
                        case DialogResult.Yes:
                            BackupPath = SourcePath + "\\Backup";
                            break;
                        case DialogResult.No:
                            BackupPath = null;
                            break;
                        case DialogResult.Cancel:
                            return false;
                    }
                }
                else if (!Directory.Exists(BackupPath)) {
                    Directory.CreateDirectory(BackupPath);
                }
                // Creates the folder derived via Yes, which the earlier branch did not create.
                if (!string.IsNullOrEmpty(BackupPath)) {
                    if (!Directory.Exists(BackupPath))
                        Directory.CreateDirectory(BackupPath);
                }
                // Only null is rejected; empty strings and arrays pass.
                if (BarcodeTypes == null) {
                    return false;
                }
                if (Parts == null) {
                    return false;
                }
                if (Seperator == null) {
                    return false;
                }
                return true;
            }
        }
        public static string SourcePath { get; set; }
        public static string DestinationPath { get; set; }
        public static string BackupPath { get; set; }
        public static bool[] BarcodeTypes { get; set; }
        public static string Parts { get; set; }
        public static string Seperator { get; set; }
    }
}
