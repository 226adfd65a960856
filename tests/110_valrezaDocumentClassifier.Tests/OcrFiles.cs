using System.IO;
using System.Linq;
using valreza.AF.Common.PageOcr;

namespace valreza.DocumentClassifier.Tests
{
    /// <summary>
    /// Writes small OCR result files in the internal format, one word a line.
    /// </summary>
    internal static class OcrFiles
    {
        public static string Write(string folder, string name, params string[] words)
        {
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, name + ".xml");
            string wds = string.Concat(words.Select((w, i) =>
                $"<wd l=\"200\" t=\"{300 + i * 200}\" r=\"{200 + w.Length * 40}\" b=\"{340 + i * 200}\">{w}</wd>\n"));
            File.WriteAllText(file,
                "<!--XML document generated using CaptureThis! Internal OCR FORMAT-->\n" +
                "<document><version>1.0</version><source file=\"" + name + ".tif\" /><pages>\n" +
                "<page page=\"1\" dpix=\"300\" dpiy=\"300\" width=\"2480\" height=\"3508\">\n" + wds + "</page></pages></document>");
            return file;
        }

        public static MultiPageResultReader Read(string file)
        {
            return new MultiPageResultReaderFactory().Create(file);
        }

        public static string NewFolder()
        {
            return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        }
    }
}
