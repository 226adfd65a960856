/*
 * Marks a failed input file by renaming it to its full name plus ".err" and writes a companion
 * ".detailErr" text file with the error text. The rename runs first and then hands the same
 * FileInfo to CreateDetailErrorFile, so the detail name is derived from the renamed file. Each
 * method catches and logs any exception raised inside it instead of passing it on, so a failed
 * rename also skips the detail file.
 */
using System;
using System.IO;
using valreza.AF.Common.Logging;

namespace valreza.CaptureThis.Common.Tools
{
    public static class ErrorFileHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ErrorFileHelper));
       
        public static void CreateErrorFiles(Exception state, FileInfo fi) {
            try
            {
                // Create a new .err file (ErrorFile)
                string errFileName = fi.FullName + ".err";
                // An older .err file with the same name is removed first because MoveTo throws
                // when the target already exists.
                if (File.Exists(errFileName))
                {
                    File.Delete(errFileName);
                }
                if (!File.Exists(errFileName))
                {
                    fi.MoveTo(errFileName);
                }

                // After MoveTo, fi refers to the .err path, so for scan.tif the detail file
                // becomes scan.tif.detailErr.
                CreateDetailErrorFile(state, fi);
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }
        public static void CreateDetailErrorFile(Exception error, FileInfo fi) {
            try
            {
                // ChangeExtension replaces only the last extension: scan.tif.err becomes
                // scan.tif.detailErr, and scan.tif becomes scan.detailErr.
                string detailErrorFile = Path.ChangeExtension(fi.FullName, ".detailErr");
                if (File.Exists(detailErrorFile))
                {
                    File.Delete(detailErrorFile);
                }
                using (StreamWriter sw = new StreamWriter(detailErrorFile))
                {
                    // If writing the message fails, a FATAL line with that failure is written to
                    // the same file so it is not left empty.
                    try
                    {
                        if (error != null)
                        {
                            sw.WriteLine("TOP   EX: " + error.Message);
                            // Only the top exception and one level of inner exception are written;
                            // deeper causes and stack traces are not.
                            if (error.InnerException != null)
                                sw.WriteLine("INNER EX:" + error.InnerException.Message);
                        }
                        else
                        {
                            sw.WriteLine("Unknown Error!");
                        }
                    }
                    catch (Exception e)
                    {
                        sw.WriteLine("FATAL: " + e.Message);
                    }

                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }
        
        public static void CreateDetailErrorFile(string error, FileInfo fi) {
            try
            {
                string detailErrorFile = Path.ChangeExtension(fi.FullName, ".detailErr");
                if (File.Exists(detailErrorFile))
                {
                    File.Delete(detailErrorFile);
                }
                using (var sw = new StreamWriter(detailErrorFile))
                {
                    try
                    {
                        // Null, empty or whitespace-only text writes Unknown Error! instead.
                        if (!string.IsNullOrWhiteSpace(error))
                        {
                            sw.WriteLine(error);                           
                        }
                        else
                        {
                            sw.WriteLine("Unknown Error!");
                        }
                    }
                    catch (Exception e)
                    {
                        sw.WriteLine("FATAL: " + e.Message);
                    }

                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }
        
    }
}
