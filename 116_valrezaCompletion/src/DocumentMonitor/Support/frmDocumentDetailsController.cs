/*
 * Creates a frmDocumentDetails form, initializes it with a barcode or document id and a station
 * filter when given, runs its search and shows it centered.
 */
using System.Windows.Forms;

namespace valreza.Completion.DocumentMonitor.Support
{
	public static class frmDocumentDetailsController
	{
		private static frmDocumentDetails Create(string barcodeOrDocumentId = null, string stationFilter = null)
		{
			frmDocumentDetails dlg = new frmDocumentDetails();
			// Initialize runs only for a non-blank id, while Search(true) is called in both cases.
			if (!string.IsNullOrWhiteSpace(barcodeOrDocumentId))
			{
				dlg.Initialize(barcodeOrDocumentId, stationFilter);
			}
			dlg.Search(true);

			dlg.StartPosition = FormStartPosition.CenterParent;
			return dlg;
		}

		public static DialogResult ShowDialog(string barcodeOrDocumentId = null, string stationFilter = null)
		{
			frmDocumentDetails dlg = Create(barcodeOrDocumentId, stationFilter);
			dlg.Show();
			return DialogResult.OK;
		}
	}
}
