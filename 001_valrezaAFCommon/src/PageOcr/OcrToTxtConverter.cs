/*
 * Turns each .ocr result file into a text file beside it. Each file is loaded into a
 * MultiPageResultReader and printed by OcrLinePrinter, with optional line numbers. The text is
 * written under the name GetNewFileName returns for the txt extension, replacing any existing file
 * of that name.
 */
using System.IO;

using valreza.AF.Common.Extensions;

namespace valreza.AF.Common.PageOcr
{
    public class OcrToTxtConverter
    {
        public void ConvertOcrFilesToTxt(string sourceDirectory, bool writeLineNumbers = false)
        {
            // Only the top directory is searched, and a three-letter extension pattern also
            // matches longer extensions that begin with it.
            string[] ocrFiles = Directory.GetFiles(sourceDirectory, "*.ocr");
            this.ConvertOcrFilesToTxt(ocrFiles, writeLineNumbers: writeLineNumbers);
        }

        public void ConvertOcrFilesToTxt(string[] ocrFiles, bool writeLineNumbers = false)
        {
            foreach (string ocrFile in ocrFiles)
            {
                MultiPageResultReader ocrReader = new MultiPageResultReader();
                ocrReader.AddPages(ocrFile);
                string text = new OcrLinePrinter().SetWriteLineNumbers(writeLineNumbers).Print(ocrReader);
                string textFile = ocrFile.GetNewFileName("txt");
                if (File.Exists(textFile))
                {
                    File.Delete(textFile);
                }
                File.WriteAllText(textFile, text);
            }
        }
    }
}
