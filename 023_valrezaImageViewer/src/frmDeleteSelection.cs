using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Presentation.Forms;

namespace valreza.ImageViewer
{
    /// <summary>
    /// Asks which of several regions under the mouse are to be removed; Index holds the positions of the checked ones.
    /// </summary>
    public class frmDeleteSelection : FormBase
    {
        private readonly CheckedListBox _regionList = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };

        public frmDeleteSelection(List<HighlightRegion> regions)
        {
            Text = "Bild entfernen";
            ClientSize = new Size(300, 200);
            StartPosition = FormStartPosition.CenterParent;
            foreach (var region in regions) _regionList.Items.Add(region.Name);
            var okButton = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(_regionList);
            Controls.Add(okButton);
            AcceptButton = okButton;
        }

        public List<int> Index => _regionList.CheckedIndices.Cast<int>().ToList();
    }
}
