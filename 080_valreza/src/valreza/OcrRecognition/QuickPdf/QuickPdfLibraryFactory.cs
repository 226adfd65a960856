/*
 * Locates, loads and unlocks a QuickPdf library DLL and hands it out as IQuickPdf. CreateAndUnlock
 * first picks a DLL file name by process bitness and by which versioned files exist, preferring
 * newer versions. It then maps the name's version suffix to the matching wrapper class and reads
 * the loaded library's Version string to choose a license key. Finally it requires both a
 * successful unlock and a loaded library, so failures surface as exceptions rather than a
 * half-ready instance.
 */
using System;
using System.IO;
using System.Reflection;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Tools;
using valreza.OcrRecognition.QuickPdf.DebenuPDFLibraryDLL1811;

namespace valreza.OcrRecognition.QuickPdf
{
    public class QuickPdfLibraryFactory
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(QuickPdfLibraryFactory));

        public QuickPdfLibraryFactory()
        {
        }

        /// <summary>
        /// Returns only an instance that is unlocked and loaded; otherwise it throws
        /// OperationCanceledException, or NotSupportedException for an unrecognised DLL name.
        /// </summary>
        public IQuickPdf CreateAndUnlock()
        {
            var quickPdfDllFileName = GetQuickPdfDllFileName();
            // The chosen name is relative, so it is looked up first from the current directory and
            // then beside this assembly. Missing from both only logs a warning, and loading is
            // still attempted with the bare name.
            if (!File.Exists(quickPdfDllFileName))
            {
                var currentExecutingAssembly = Assembly.GetExecutingAssembly();
                var currentDirectory = Path.GetDirectoryName(currentExecutingAssembly.Location);
                var dllPathAndFilename = Path.Combine(currentDirectory, quickPdfDllFileName);
                if (!File.Exists(dllPathAndFilename))
                {
                    _log.WarnFormat("File not found! {0}", quickPdfDllFileName);
                }
            }

            IQuickPdf quickPdfLibrary = CreatePdfLibrary(quickPdfDllFileName);
            // The version logged here is reported by the loaded library, not derived from the file
            // name, and it drives the key choice below.
            _log.InfoFormat("Created QuickPdf in Version: {0}", quickPdfLibrary.Version);

            var quickPdfLicense = GetLicenseKeyForVersion(quickPdfLibrary);

            var unlocked = quickPdfLibrary.UnlockKey(quickPdfLicense);
            // UnlockKey signals success with 1; any other value aborts creation.
            if (unlocked != 1)
            {
                throw new OperationCanceledException("Can not unlock PDF Library for " + quickPdfLibrary.Version +"!");
            }

            // Checked after unlocking, so a library that unlocked but reports not loaded is still
            // rejected.
            var loaded = quickPdfLibrary.LibraryLoaded();
            if (!loaded)
            {
                throw new OperationCanceledException("PDF Library not loaded for " + quickPdfLibrary.Version + "!");
            }
            return quickPdfLibrary;
        }

        private static string GetLicenseKeyForVersion(IQuickPdf pdfLibrary)
        {
            if (pdfLibrary == null)
            {
                throw new ArgumentNullException("pdfLibrary");
            }

            string quickPdfLicense;
            // Both zero-padded and unpadded spellings are matched for the 9.x versions, and an
            // unknown version falls back to the 15.11 key after a warning.
            switch (pdfLibrary.Version)
            {
                case "18.11":
                    quickPdfLicense = "QUICKPDF_LICENSE_KEY_1811";
                    break;
                case "17.11":
                    quickPdfLicense = "QUICKPDF_LICENSE_KEY_1711";
                    break;
                case "15.11":
                    quickPdfLicense = "QUICKPDF_LICENSE_KEY_1511";
                    break;
                case "14.11":
                    quickPdfLicense = "QUICKPDF_LICENSE_KEY_1411";
                    break;
                case "09.12":
                case "9.12":
                case "09.16":
                case "9.16":
                    quickPdfLicense = "QUICKPDF_LICENSE_KEY_09";
                    break;
                default:
                    _log.WarnFormat("Key for Version {0} not set", pdfLibrary.Version);
                    quickPdfLicense = "QUICKPDF_LICENSE_KEY_1511";
                    break;
            }

            return quickPdfLicense;
        }

        private static IQuickPdf CreatePdfLibrary(string quickPdfDllFileName)
        {
            IQuickPdf quickPdfLibraryInternal;
            // Matching only the suffix lets 32-bit and 64-bit names share one wrapper class per
            // version: "DebenuPDFLibrary64DLL1511.dll" and "DebenuPDFLibraryDLL1511.dll" both end
            // in "1511.dll". A name with no known suffix throws NotSupportedException.
            if (quickPdfDllFileName.EndsWith("1811.dll"))
            {
                quickPdfLibraryInternal = new DebenuPDFLibraryDLL1811.PDFLibrary(quickPdfDllFileName);
            }
            else if (quickPdfDllFileName.EndsWith("1711.dll"))
            {
                quickPdfLibraryInternal = new DebenuPDFLibraryDLL1711.PDFLibrary(quickPdfDllFileName);
            }
            else if (quickPdfDllFileName.EndsWith("1511.dll"))
            {
                quickPdfLibraryInternal = new DebenuPDFLibraryDLL1511.PDFLibrary(quickPdfDllFileName);
            }
            else if (quickPdfDllFileName.EndsWith("1411.dll"))
            {
                quickPdfLibraryInternal = new DebenuPDFLibraryDLL1411.PDFLibrary(quickPdfDllFileName);
            }
            else if (quickPdfDllFileName.EndsWith("0916.dll"))
            {
                quickPdfLibraryInternal = new DebenuPDFLibraryDLL0916.PDFLibrary(quickPdfDllFileName);
            }
            else if (quickPdfDllFileName.EndsWith("0912.dll"))
            {
                quickPdfLibraryInternal = new DebenuPDFLibraryDLL0912.PDFLibrary(quickPdfDllFileName);
            }
            else
            {
                throw new NotSupportedException(quickPdfDllFileName);
            }
            return quickPdfLibraryInternal;
        }

        /// <summary>
        /// Example File name: DebenuPDFLibraryDLL0916.dll
        /// </summary>
        private static string GetQuickPdfDllFileName()
        {
            string quickPdfDllFileName;

            // Both 1811 branches require this flag to be true in addition to the file existing.
            bool version1811On64BitAvailable = false;

            // Each bitness branch tries versions from newest to oldest and takes the first file
            // present in the current directory. If none is present, the 0912 name is returned
            // anyway after a warning.
            if (Environment.Is64BitProcess)
            {
                if (version1811On64BitAvailable && File.Exists(@"DebenuPDFLibrary64DLL1811.dll") && !DebugCTTools.IsAutomatedTestServer())
                {
                    quickPdfDllFileName = @"DebenuPDFLibrary64DLL1811.dll";
                }
                else if (File.Exists(@"DebenuPDFLibrary64DLL1711.dll") && !DebugCTTools.IsAutomatedTestServer())
                {
                    quickPdfDllFileName = @"DebenuPDFLibrary64DLL1711.dll";
                }
                else if (File.Exists(@"DebenuPDFLibrary64DLL1511.dll"))
                {
                    quickPdfDllFileName = @"DebenuPDFLibrary64DLL1511.dll";
                }
                else if (File.Exists(@"DebenuPDFLibrary64DLL1411.dll"))
                {
                    quickPdfDllFileName = @"DebenuPDFLibrary64DLL1411.dll";
                }
                else if (File.Exists(@"DebenuPDFLibrary64DLL0916.dll"))
                {
                    quickPdfDllFileName = @"DebenuPDFLibrary64DLL0916.dll";
                }
                else if (File.Exists(@"DebenuPDFLibrary64DLL0912.dll"))
                {
                    quickPdfDllFileName = @"DebenuPDFLibrary64DLL0912.dll";
                }
                else
                {
                    _log.WarnFormat("Use default DLL for 64Bit");
                    quickPdfDllFileName = @"DebenuPDFLibrary64DLL0912.dll";
                }
            }
            else
            {
                if (version1811On64BitAvailable && File.Exists(@"DebenuPDFLibraryDLL1811.dll") && !DebugCTTools.IsAutomatedTestServer())
                {
                    quickPdfDllFileName = @"DebenuPDFLibraryDLL1811.dll";
                }
                else if (File.Exists(@"DebenuPDFLibraryDLL1711.dll"))
                {
                    quickPdfDllFileName = @"DebenuPDFLibraryDLL1711.dll";
                }
                else if (File.Exists(@"DebenuPDFLibraryDLL1511.dll"))
                {
                    quickPdfDllFileName = @"DebenuPDFLibraryDLL1511.dll";
                }
                else if (File.Exists(@"DebenuPDFLibraryDLL1411.dll"))
                {
                    quickPdfDllFileName = @"DebenuPDFLibraryDLL1411.dll";
                }
                else if (File.Exists(@"DebenuPDFLibraryDLL0916.dll"))
                {
                    quickPdfDllFileName = @"DebenuPDFLibraryDLL0916.dll";
                }
                else if (File.Exists(@"DebenuPDFLibraryDLL0912.dll"))
                {
                    quickPdfDllFileName = @"DebenuPDFLibraryDLL0912.dll";
                }
                else
                {
                    _log.WarnFormat("Use default DLL for 32Bit");
                    quickPdfDllFileName = @"DebenuPDFLibraryDLL0912.dll";
                }
            }

            _log.DebugFormat("use {0}", quickPdfDllFileName);
            return quickPdfDllFileName;
        }
    }
}
