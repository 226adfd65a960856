/*
 * Adds error lines to errorLog.txt under a given folder, creating the folder and the file first
 * when they are missing.
 */
using System;
using System.Globalization;
using System.IO;

namespace valreza.BarcodeRecognition
{
  public class ErrorLogHelper
  {
      public static void WriteErrorLog(
          string errorPath,
          string fileOnErrorOccured,
          string errorMessage)
      {
          if (!Directory.Exists(errorPath))
          {
              Directory.CreateDirectory(errorPath);
          }
          string errorLogfile = Path.Combine(errorPath, "errorLog.txt");
          if (!File.Exists(errorLogfile))
          {
              using (FileStream fs = File.Create(errorLogfile))
              {
                  fs.Flush();
              }
          }
          string errorLog = DateTime.Now.ToString(CultureInfo.InvariantCulture) + "---" + fileOnErrorOccured + "---" + errorMessage + "\r\n";
          // The new line is written before the old content, so the file reads newest first, and
          // each call rewrites the whole file. The timestamp uses the invariant culture.
          File.WriteAllText(errorLogfile, errorLog + File.ReadAllText(errorLogfile));
      }
  }
}
