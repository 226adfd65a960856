/*
 * Tests ManufacturerPortalSplit. The cases cover picking input files in subfolders, splitting text
 * PDFs by the template rules in a SplitConfig.xml kept in the input folder, handling a name clash
 * in the manual-work folder, and sending PDFs of unknown senders to manual work. TextPdf writes
 * small valid PDFs by hand, one text line per page, so the splitter has real page text to read.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using Xunit;

namespace valreza.Syrinia.Tests
{
    public class ManufacturerPortalSplitTests
    {
        /// <summary>
        /// One template, Alpha, is recognised by the sender keyword "Alpha Portal". It reads the
        /// document number after "Rechnungsnummer" and allows up to 10 pages per document. The
        /// split word "Neuer Beleg" starts a new document before the page that holds it.
        /// </summary>
        private const string Config = @"<SplitConfiguration>
  <Templates>
    <Template name=""Alpha"">
      <SenderClassification><Keyword name=""Alpha Portal"" /></SenderClassification>
      <RecognitionFields><RecognitionField name=""DocumentNumber""><Keyword>Rechnungsnummer</Keyword></RecognitionField></RecognitionFields>
      <MaxPagesPerDocument>10</MaxPagesPerDocument>
    </Template>
  </Templates>
  <SplitWords><SplitBeforeKeyword>Neuer Beleg</SplitBeforeKeyword></SplitWords>
</SplitConfiguration>";

        /// <summary>A text PDF with one line of text a page, old enough for the split to take it.</summary>
        private static void TextPdf(string path, params string[] pageTexts)
        {
            // Objects are numbered from 1: 1 is the catalog, 2 the page tree and 3 the font. Page
            // i then gets its page object at 4+2i and its content stream at 5+2i, so two pages use
            // 4, 6 and 5, 7.
            var objects = new System.Collections.Generic.List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pageTexts.Select((t, i) => (4 + 2 * i) + " 0 R")) + "] /Count " + pageTexts.Length + " >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
            };
            for (int i = 0; i < pageTexts.Length; i++)
            {
                // Draws the page text in 12 pt Helvetica at 72,720 from the lower-left corner.
                var content = "BT /F1 12 Tf 72 720 Td (" + pageTexts[i] + ") Tj ET";
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Contents " + (5 + 2 * i) + " 0 R /Resources << /Font << /F1 3 0 R >> >> >>");
                // The length counts characters, which equals bytes because the file is written as
                // ASCII.
                objects.Add("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream");
            }
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new int[objects.Count];
            // StringBuilder length equals the byte offset under ASCII, so each entry records where
            // its object starts. The first object sits at 9, right after "%PDF-1.4\n".
            for (int i = 0; i < objects.Count; i++) { offsets[i] = pdf.Length; pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n"); }
            int xref = pdf.Length;
            // The xref table starts with the free entry for object 0, followed by one 10-digit
            // offset line per object.
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (var o in offsets) pdf.Append(o.ToString("D10")).Append(" 00000 n \n");
            // Size counts the objects plus the free entry. Startxref points at the byte where the
            // xref table begins.
            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            File.WriteAllText(path, pdf.ToString(), Encoding.ASCII);
            // Write and access times are set five minutes back so the split treats the file as old
            // enough to take.
            File.SetLastWriteTime(path, DateTime.Now.AddMinutes(-5));
            File.SetLastAccessTime(path, DateTime.Now.AddMinutes(-5));
        }

        [Fact]
        public void SubfolderOnlySearchTakesSubfolderFilesAlthoughTheRootHoldsHundredOlderOnes()
        {
            var root = Path.Combine(Path.GetTempPath(), "027_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "sub"));
            // A hundred PDFs sit in the root, while the only PDF in the subfolder gets an access
            // time one minute in the future.
            for (int i = 0; i < 100; i++)
                File.WriteAllText(Path.Combine(root, i + ".pdf"), "%PDF");
            File.WriteAllText(Path.Combine(root, "sub", "new.pdf"), "%PDF");
            File.SetLastAccessTime(Path.Combine(root, "sub", "new.pdf"), DateTime.Now.AddMinutes(1));

            // With these arguments only the subfolder is searched, so the single result is new.pdf
            // and none of the root files.
            var files = ManufacturerPortalSplit.GetFiles(root, 0, 1, true, SearchOption.AllDirectories, ".pdf");

            Assert.Equal("new.pdf", Assert.Single(files).Name);
            Directory.Delete(root, true);
        }

        [Fact]
        public void APdfWhoseNameIsTakenInTheManualFolderStaysAndTheOthersAreStillSplit()
        {
            var root = Path.Combine(Path.GetTempPath(), "027_" + Guid.NewGuid().ToString("N"));
            string input = Path.Combine(root, "in"), target = Path.Combine(root, "import"), manual = Path.Combine(root, "manual");
            Directory.CreateDirectory(input);
            Directory.CreateDirectory(manual);
            File.WriteAllText(Path.Combine(input, "SplitConfig.xml"), Config);
            TextPdf(Path.Combine(input, "a.pdf"), "Alpha Portal Rechnungsnummer 4711", "Alpha Portal Rechnungsnummer 4712");
            TextPdf(Path.Combine(input, "b.pdf"), "Beta Rechnungsnummer 1", "Beta Rechnungsnummer 2");
            // Gives b.pdf an older access time than a.pdf.
            File.SetLastAccessTime(Path.Combine(input, "b.pdf"), DateTime.Now.AddMinutes(-10));
            // A file named b.pdf already exists in the manual folder, so b.pdf cannot be moved
            // there.
            File.WriteAllText(Path.Combine(manual, "b.pdf"), "earlier");

            new ManufacturerPortalSplit().SplitPdfs(input, target, manual, Path.Combine(root, "processed"));

            // a.pdf still yields two documents, one per document number (4711 and 4712), although
            // b.pdf could not be handled.
            Assert.Equal(2, Directory.GetFiles(target).Length);
            Assert.True(File.Exists(Path.Combine(input, "b.pdf")));
            // The earlier file in the manual folder keeps its content and is not overwritten.
            Assert.Equal("earlier", File.ReadAllText(Path.Combine(manual, "b.pdf")));
            Directory.Delete(root, true);
        }

        [Fact]
        public void SplitsPortalPdfsByDocumentNumberAndSplitWordAndSendsUnknownSendersToManualWork()
        {
            var root = Path.Combine(Path.GetTempPath(), "027_" + Guid.NewGuid().ToString("N"));
            string input = Path.Combine(root, "in"), target = Path.Combine(root, "import"), manual = Path.Combine(root, "manual"), processed = Path.Combine(root, "processed");
            Directory.CreateDirectory(input);
            File.WriteAllText(Path.Combine(input, "SplitConfig.xml"), Config);
            // Pages 1 and 2 share number 4711, page 3 has 4712, and page 4 starts with the split
            // word. This gives three documents of 2, 1 and 1 pages.
            TextPdf(Path.Combine(input, "a.pdf"), "Alpha Portal Rechnungsnummer 4711", "Alpha Portal Rechnungsnummer 4711", "Alpha Portal Rechnungsnummer 4712", "Neuer Beleg Alpha Portal");
            TextPdf(Path.Combine(input, "b.pdf"), "Beta Rechnungsnummer 1", "Beta Rechnungsnummer 2");
            var profile = new Profile();
            // The profile settings supply the input, manual and processed folders, while the
            // import target is passed to Process directly.
            profile.CustomSettings["SPLIT_BY_PAGE_INFO_INPUT_DIRECTORY"] = input;
            profile.CustomSettings["SPLIT_BY_PAGE_INFO_MANUELL_OUTPUT_DIRECTORY"] = manual;
            profile.CustomSettings["SPLIT_BY_PAGE_INFO_PROCESSED_DIRECTORY"] = processed;

            // The class is loaded by type and assembly name through AssemblyService as
            // IPreInputBatchProcessing, the same way the program reaches it.
            new AssemblyService().GetInterfaceObject<IPreInputBatchProcessing>("valreza.Syrinia.ManufacturerPortalSplit, valreza.Syrinia.Config")
                .Process(target, profile);

            // The names carry the part number, the page range out of the total, and the page
            // count. For example, a_1_1-2of4_2_Pages is part 1, covering pages 1 to 2 of 4, with 2
            // pages.
            Assert.Equal(new[] { "a_1_1-2of4_2_Pages.pdf", "a_2_3of4_1_Pages.pdf", "a_3_4of4_1_Pages.pdf" },
                Directory.GetFiles(target).Select(Path.GetFileName).OrderBy(n => n).ToArray());
            Assert.True(File.Exists(Path.Combine(processed, "a.pdf")));
            Assert.StartsWith("Portal/Template für", File.ReadAllText(Path.Combine(manual, "b.todo")));
            Assert.True(File.Exists(Path.Combine(manual, "b.pdf")));
            // Only the config file stays in the input folder: a.pdf went to processed and b.pdf to
            // manual.
            Assert.Equal(new[] { "SplitConfig.xml" }, Directory.GetFiles(input).Select(Path.GetFileName).ToArray());
            Directory.Delete(root, true);
        }
    }
}
