using System;
using System.Linq;
using System.Windows.Forms;
using valreza.SplitThis.DocumentProcessing.Profile;
using valreza.SplitThis.DocumentProcessing.ValrezaBarcodeComponentns.Struct;

namespace valreza.SplitThis.Ui
{
    /// <summary>
    /// Shows the barcodes found in a sample document; "Übernehmen" activates their types in the profile
    /// with the found value as demo barcode.
    /// </summary>
    public class scanResultsPopupForm : Form
    {
        private readonly DocumentInfoContainer container;
        private readonly ProfileSettings profile;

        public scanResultsPopupForm(DocumentInfoContainer container, ProfileSettings profile)
        {
            this.container = container;
            this.profile = profile;
            Text = "Gefundene Barcodes: " + container.FilePath;
            Width = 500;
            Height = 350;
            ListView lvBarcodes = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
            lvBarcodes.Columns.Add("Seite", 60);
            lvBarcodes.Columns.Add("Typ", 100);
            lvBarcodes.Columns.Add("Barcode", 300);
            foreach (var barcode in container.Barcodes)
                lvBarcodes.Items.Add(new ListViewItem(new[] { barcode.PageNumber.ToString(), barcode.Type.ToString(), barcode.Value }));
            Button btnApply = new Button { Text = "Übernehmen", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            btnApply.Click += (s, e) => ApplyBarcodeTypes();
            Controls.Add(lvBarcodes);
            Controls.Add(btnApply);
        }

        private void ApplyBarcodeTypes()
        {
            foreach (var barcode in container.Barcodes)
            {
                var setting = profile.ProfileBarcodesAll.SplitThisBarcodes.FirstOrDefault(b => b.BarcodeType == barcode.Type);
                if (setting != null)
                {
                    setting.Active = true;
                    setting.DemoBarcode = barcode.Value;
                }
            }
        }
    }
}
