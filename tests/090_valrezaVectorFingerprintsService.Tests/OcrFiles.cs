using System.IO;
using System.Linq;
using System.Text;
using valreza.AF.Common.PageOcr;

namespace valreza.VectorFingerprints.Services.Tests
{
    /// <summary>
    /// Writes OCR result files in the internal format: each page a list of words with their left
    /// and top position.
    /// </summary>
    internal static class OcrFiles
    {
        public static string Write(string folder, string name, params (string Text, int Left, int Top)[][] pages)
        {
            Directory.CreateDirectory(folder);
            var xml = new StringBuilder("<!--XML document generated using CaptureThis! Internal OCR FORMAT-->\n" +
                "<document><version>1.0</version><source file=\"" + name + ".tif\" /><pages>\n");
            for (int p = 0; p < pages.Length; p++)
            {
                xml.Append("<page page=\"" + (p + 1) + "\" dpix=\"300\" dpiy=\"300\" width=\"2480\" height=\"3508\">\n");
                foreach (var w in pages[p])
                    xml.Append($"<wd l=\"{w.Left}\" t=\"{w.Top}\" r=\"{w.Left + w.Text.Length * 30}\" b=\"{w.Top + 40}\">{w.Text}</wd>\n");
                xml.Append("</page>\n");
            }
            xml.Append("</pages></document>");
            string file = Path.Combine(folder, name + ".xml");
            File.WriteAllText(file, xml.ToString());
            return file;
        }

        public static MultiPageResultReader Read(string file)
        {
            return new MultiPageResultReaderFactory().Create(file);
        }

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// A letter layout: sender, headings and footer words at fixed places, shifted by dx/dy.
        /// </summary>
        public static (string, int, int)[] Letter(int dx = 0, int dy = 0)
        {
            return new (string, int, int)[]
            {
                ("Musterfirma", 200 + dx, 150 + dy), ("GmbH", 600 + dx, 150 + dy), ("Hauptstrasse", 200 + dx, 220 + dy),
                ("Rechnung", 200 + dx, 800 + dy), ("Kundennummer", 1400 + dx, 800 + dy), ("Datum", 1400 + dx, 870 + dy),
                ("Position", 200 + dx, 1100 + dy), ("Menge", 900 + dx, 1100 + dy), ("Einzelpreis", 1300 + dx, 1100 + dy),
                ("Gesamtpreis", 1800 + dx, 1100 + dy), ("Zwischensumme", 1300 + dx, 2600 + dy), ("Mehrwertsteuer", 1300 + dx, 2680 + dy),
                ("Bankverbindung", 200 + dx, 3200 + dy), ("Sparkasse", 700 + dx, 3200 + dy), ("Geschaeftsfuehrer", 1400 + dx, 3200 + dy),
            };
        }

        public static (string, int, int)[] OtherLetter()
        {
            return new (string, int, int)[]
            {
                ("Lieferschein", 1500, 300), ("Spedition", 200, 500), ("Versandart", 900, 1400),
                ("Gewicht", 200, 1800), ("Paletten", 1200, 2300), ("Unterschrift", 300, 3000),
                ("Empfaenger", 1700, 700), ("Ladung", 600, 2000),
            };
        }
    }
}
