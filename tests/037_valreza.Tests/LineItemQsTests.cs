/*
 * Tests the line-item quality check by building in-memory tables of recognized rows and running
 * them through the QS manager and through its form control. The Table helper turns string arrays
 * into tables whose cells are all marked safe. The first test compares one completion table with
 * two recognized tables, checks the per-file and per-column counters, then round-trips the manager
 * through binary serialization. The second test clicks the control's run button with a config
 * pointing at a temporary folder and a new SQL CE file, using a timer to capture and close any
 * message box the run raises.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Data.Tests;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Data;
using valreza.Learning.Domain.ValueObjects.Profiles;
using valreza.LineItemQs;
using valreza.LineItemQs.Manager;
using valreza.QualityAssurance.LineItems.Configuration;
using valreza.QualityAssurance.LineItems.Manager;
using Xunit;

namespace valreza.QualityAssurance.Tests
{
    public class LineItemQsTests
    {
        /// <summary>
        /// Columns shared by the completion and the recognized tables of the first test.
        /// </summary>
        private static readonly string[] GlasColumns = { "Artikelnummer", "Anzahl", "Gesamtpreis" };

        /// <summary>
        /// Adds one column per name and one row per array, reading values by position, so each
        /// array needs at least names.Length entries or the indexing throws.
        /// </summary>
        internal static LineItemDataTable Table(string[] names, params string[][] rows)
        {
            var table = new LineItemDataTable("Invoice Line Items");
            foreach (var name in names)
                table.Columns.Add(name);
            foreach (var values in rows)
            {
                var row = new LineItemDataRow();
                table.Rows.Add(row);
                for (int i = 0; i < names.Length; i++)
                {
                    var cell = values[i].CreateDataCell(1, RecognitionType.Database, RecognitionSource.SenderTraining);
                    // Every cell starts as Safe, so the counters below depend only on how the QS
                    // compares the values.
                    cell.Validity = new ValidityContainer(ValidityState.Safe);
                    row.AddDataCell(names[i], cell);
                }
            }
            return table;
        }

        [Fact]
        public void RunQsForArchiveId_links_rows_and_counts_correct_and_wrong_files()
        {
            var manager = new LineItemQsManager { TableQs = new InvoiceTableQs() };
            manager.CreateGlasConfig();
            // ReInitialize follows CreateGlasConfig, so the runs below start from the config just
            // created.
            manager.ReInitialize();

            var completion = Table(GlasColumns, new[] { "A-1", "2", "10,00" }, new[] { "B-2", "1", "5,00" });
            // DOC1 lists the rows in reverse order and writes "a-1" in lower case, yet the run
            // returns true: here rows are linked regardless of order and the article number match
            // ignores case.
            Assert.True(manager.RunQsForArchiveId("DOC1", completion, Table(GlasColumns, new[] { "B-2", "1", "5,00" }, new[] { "a-1", "2", "10,00" })));
            // The second row is linked by its article number, but its total price was misread.
            Assert.False(manager.RunQsForArchiveId("DOC2", completion, Table(GlasColumns, new[] { "A-1", "2", "10,00" }, new[] { "B-2", "1", "8,00" })));

            var result = manager.QsResult;
            Assert.Equal(new[] { "DOC1" }, result.CorrectFiles);
            Assert.Equal(new[] { "DOC2" }, result.WrongFiles);
            // Two completion rows per run over two runs give 4; DOC1 contributes 2 correct rows
            // and DOC2 only its A-1 row, giving 3.
            Assert.Equal(4, result.CompletionRowsCount);
            Assert.Equal(3, result.CorrectRowsCount);
            var price = result.ColumnResults["Gesamtpreis"];
            // The price column follows the same count: 4 linked cells, 3 correct, and only DOC2
            // has a wrong one.
            Assert.Equal(4, price.RelatedCells);
            Assert.Equal(3, price.CorrectRelatedCells);
            Assert.Equal(new[] { "DOC2" }, price.WrongFiles);
            // The article numbers of both files match, so this column counts 2 fully correct
            // files.
            Assert.Equal(2, result.ColumnResults["Artikelnummer"].CompleteFileCorrect);

            // The QS is saved with its manager by binary serialization ("Aktuelle Qs ... speichern").
            var saved = AF.Common.Serialization.BinarySerializer.Deserialize<LineItemQsManager>(AF.Common.Serialization.BinarySerializer.Serialize(manager));
            // Both the counters and the concrete TableQs type survive the round trip.
            Assert.Equal(3, saved.QsResult.CorrectRowsCount);
            Assert.IsType<InvoiceTableQs>(saved.TableQs);
        }

        [Fact]
        public void RunQs_runs_with_the_config_of_the_settings_tab()
        {
            // The folder serves as input directory, and its sibling .sdf file holds the database;
            // the finally block removes both.
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            var config = new LineItemConfig { InputDir = folder, Connection = (IDBConnection)new SqlCeDBConnection().Setup("Data Source=" + folder + ".sdf") };
            string message = null;
            // A failed run reports itself in a message box: note its text and close it.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                // Only a visible box counts, and its text is read from the label named
                // "messageLabel"; Single throws unless exactly one such label exists.
                var box = Application.OpenForms.OfType<frmMessageBox>().FirstOrDefault(f => f.Visible);
                if (box == null) return;
                message = box.Controls.Find("messageLabel", true).Single().Text;
                box.Close();
            };
            try
            {
                using (var form = new Form())
                using (var control = new LineItemQsControl())
                {
                    form.Controls.Add(control);
                    // A Windows Forms timer ticks only while a message loop runs, so a box shown
                    // modally during the click lets the timer tick and close it instead of
                    // blocking the test.
                    form.Show();
                    ((LineItemQsConfiguration)control.Controls.Find("lineItemQsConfiguration1", true).Single()).LineItemConfig = config;
                    timer.Start();
                    ((Button)control.Controls.Find("btnRunQs", true).Single()).PerformClick();

                    // A null message means the run showed no box at all.
                    Assert.Null(message);
                    // The manager keeps the very instance that was set on the configuration
                    // control, not a copy.
                    Assert.Same(config, control.CurrentManager.LineItemConfig);
                }
            }
            finally
            {
                timer.Dispose();
                // The connection is disposed before its file is deleted, so the file is no longer
                // held open.
                config.Connection.Dispose();
                Directory.Delete(folder, true);
                File.Delete(folder + ".sdf");
            }
        }
    }
}
