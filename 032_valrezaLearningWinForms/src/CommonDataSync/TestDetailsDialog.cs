/*
 * Builds a modal result dialog entirely in code from an ExternalDataImportTestResult. It has a
 * summary label at the top, a two-column list of the test details that fills the rest, and an OK
 * button at the bottom that closes it.
 */
using System.Linq;
using System.Windows.Forms;
using valreza.ImportExport.ExternalDataImport;

namespace valreza.Learning.WinForms.CommonDataSync
{
    /// <summary>
    /// Shows the result of a test import of one data-source row: the rows read, the
    /// organisational units, and per column the count of filled cells.
    /// </summary>
    public class TestDetailsDialog : Form
    {
        public TestDetailsDialog(ExternalDataImportTestResult testResult)
        {
            Text = "Test-Ergebnis";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(420, 360);

            var summary = new Label { Dock = DockStyle.Top, Height = 48, Padding = new Padding(6) };
            var details = new ListView { Name = "lvTestDetails", Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
            details.Columns.Add("Spalte", 250);
            details.Columns.Add("Gefüllt", 120);
            var close = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };

            // With a null result, the dialog opens with an empty label and an empty list.
            if (testResult != null)
            {
                // The result's own ToString text heads the summary, followed by the counts of
                // organisational units on levels 2 and 3, each on its own line.
                summary.Text = testResult
                    + "\nOrganisationsebene 2: " + testResult.CompanyOrganizationalUnits2
                    + "\nOrganisationsebene 3: " + testResult.CompanyOrganizationalUnits3;
                // Each TestDetails entry becomes one row: the key goes under Spalte, and the
                // value's ToString under Gefüllt.
                details.Items.AddRange(testResult.TestDetails
                    .Select(detail => new ListViewItem(new[] { detail.Key, detail.Value.ToString() }))
                    .ToArray());
            }

            // The Fill list is added first. WinForms docks the last-added controls first, so the
            // list gets only the space that the top label and the bottom button leave.
            Controls.Add(details);
            Controls.Add(summary);
            Controls.Add(close);
            // Enter presses OK, and the button's DialogResult closes the dialog with OK.
            AcceptButton = close;
        }
    }
}
