/*
 * Classifies the running process by the upper-cased path of its executable and exposes one static
 * flag for each known program kind. Each flag is worked out on its first read and cached in a
 * nullable field, so later reads never scan the path again. If the check throws, false is cached.
 * Composite flags such as IsConsole, IsUserInteractive, IsStation, IsHost and
 * IsPossibleMultiInstanceApplication combine the simple checks and are cached as well. Changing a
 * simple flag after a composite has been read therefore leaves the composite unchanged. Some flags
 * have setters, and these store true whatever value is assigned.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace valreza.CaptureThis.Common.Tools
{
    public static class ApplicationExecutableHelper
    {
        /// <summary>
        /// Cached upper-case path. Upper-casing it lets every check below compare against
        /// upper-case literals.
        /// </summary>
        private static string _executable;

        public static string Executable
        {
            get
            {
                // Filled on the first read from the Windows Forms executable path. A blank cached
                // value is read again on the next call.
                if (string.IsNullOrWhiteSpace(_executable))
                {
                    _executable = Application.ExecutablePath.ToUpper();
                }
                return _executable;
            }
        }

        public static string ExecutableFileName
        {
            // Returns only the file name, so C:\APP\CLEANER.EXE gives CLEANER.EXE.
            get { return Path.GetFileName(Executable); }
        }

        private static bool? _isUnitTest;

        public static bool IsUnitTest
        {
            get
            {
                if (_isUnitTest == null)
                {
                    try
                    {
                        _isUnitTest = Executable.EndsWith("RESHARPERTESTRUNNER64.EXE")
                                      || Executable.EndsWith("NUNIT-AGENT.EXE");
                        // The path is logged only on the first evaluation, because later reads
                        // return the cached value. If this write throws, the catch replaces a
                        // result that was already true with false.
                        DebugCTTools.WriteLine4Debug("Executable:" + Executable, true);
                    }
                    catch (Exception)
                    {
                        _isUnitTest = false;
                    }
                }
                return _isUnitTest.Value;
            }
            // The assigned value is ignored and true is stored, so this setter can only switch the
            // flag on.
            set { _isUnitTest = true; }
        }

        private static bool? _isSupportDataViewer;

        public static bool IsSupportDataViewer
        {
            get
            {
                if (_isSupportDataViewer == null)
                {
                    try
                    {
                        _isSupportDataViewer = Executable.EndsWith("SUPPORTDATAVIEWER.EXE");
                    }
                    catch (Exception)
                    {
                        _isSupportDataViewer = false;
                    }
                }
                return _isSupportDataViewer.Value;
            }
            // Like the other setters here, this stores true whatever value is assigned.
            set { _isSupportDataViewer = true; }
        }

        private static bool? _isUserInteractive;

        public static bool IsUserInteractive
        {
            get
            {
                if (_isUserInteractive == null)
                {
                    try
                    {
                        // The result is cached from three other flags at the moment of the first
                        // read.
                        _isUserInteractive = IsCompletionOrTraining || IsSupportDataViewer || IsUpdater;
                    }
                    catch (Exception)
                    {
                        _isUserInteractive = false;
                    }
                }
                return _isUserInteractive.Value;
            }
        }

        private static bool? _isConsole;

        public static bool IsConsole
        {
            get
            {
                if (_isConsole == null)
                {
                    try
                    {
                        // IsStation is itself true for recognition and statistic executables, so
                        // those count as console programs too.
                        _isConsole = IsMasterdataSync || IsCleanup || IsStation || IsUnitTest;
                    }
                    catch (Exception)
                    {
                        _isConsole = false;
                    }
                }
                return _isConsole.Value;
            }
        }

        private static bool? _isMasterdataSync;

        public static bool IsMasterdataSync
        {
            get
            {
                if (_isMasterdataSync == null)
                {
                    try
                    {
                        _isMasterdataSync = Executable.EndsWith("MASTERDATASYNCCONSOLE.EXE");
                    }
                    catch (Exception)
                    {
                        _isMasterdataSync = false;
                    }
                }
                return _isMasterdataSync.Value;
            }
            set { _isMasterdataSync = true; }
        }

        private static bool? _isCleanup;

        public static bool IsCleanup
        {
            get
            {
                if (_isCleanup == null)
                {
                    try
                    {
                        _isCleanup = Executable.EndsWith("CLEANER.EXE");
                    }
                    catch (Exception)
                    {
                        _isCleanup = false;
                    }
                }
                return _isCleanup.Value;
            }
            set { _isCleanup = true; }
        }

        /// <summary>
        /// Backs IsImport only. IsImportOrExport below is not cached and combines IsImport with
        /// IsExport on each read.
        /// </summary>
        private static bool? _isImport;
        public static bool IsImportOrExport
        {
            get
            {
                return (IsImport || IsExport);
            }
        }

        public static bool IsImport
        {
            get
            {
                if (_isImport == null)
                {
                    try
                    {
                        // This is a suffix match, so any name ending in IMPORT.EXE or INPUT.EXE
                        // counts, for example DATAIMPORT.EXE.
                        _isImport = Executable.EndsWith("IMPORT.EXE")
                                    ||
                                    (Executable.EndsWith("INPUT.EXE"));
                    }
                    catch (Exception)
                    {
                        _isImport = false;
                    }
                }
                return _isImport.Value;
            }
        }

        private static bool? _isOCR;

        public static bool IsOCR
        {
            get
            {
                if (_isOCR == null)
                {
                    try
                    {
                        _isOCR = Executable.EndsWith("OCR.EXE")
                                 ||
                                 (Executable.EndsWith("OCR.EXE"));
                    }
                    catch (Exception)
                    {
                        _isOCR = false;
                    }
                }
                return _isOCR.Value;
            }
        }

        private static bool? _isCompletionOrTraining;

        public static bool IsCompletionOrTraining
        {
            get
            {
                if (_isCompletionOrTraining == null)
                {
                    try
                    {
                        // Either executable makes this true. IsLearningTool returns this same
                        // value, so it is also true for the completion viewer.
                        _isCompletionOrTraining = Executable.EndsWith("LEARNINGTOOL.EXE")
                           ||
                           (Executable.EndsWith("COMPLETIONVIEWER.EXE"));
                    }
                    catch (Exception)
                    {
                        _isCompletionOrTraining = false;
                    }
                }
                return _isCompletionOrTraining.Value;
            }
        }
        public static bool IsLearningTool
        {
            get
            {
                return IsCompletionOrTraining;
            }
        }

        private static bool? _isLicensingTool;

        public static bool IsLicensingTool
        {
            get
            {
                if (_isLicensingTool == null)
                {
                    try
                    {
                        // Uses Contains rather than EndsWith, so LICENSING anywhere in the full
                        // path counts, including in a folder name.
                        _isLicensingTool = Executable.Contains("LICENSING");
                    }
                    catch (Exception)
                    {
                        _isLicensingTool = false;
                    }
                }
                return _isLicensingTool.Value;
            }
        }

        public static bool IsRecognitionOrStatistic
        {
            get
            {
                // Not cached itself, but both flags it reads are cached.
                return (IsRecognition || IsStatistic);
            }
        }

        private static bool? _isStatistic;

        public static bool IsStatistic
        {
            get
            {
                if (_isStatistic == null)
                {
                    try
                    {
                        // This is a suffix match, so any name ending in STATISTIC.EXE counts.
                        _isStatistic = Executable.EndsWith("STATISTIC.EXE");
                    }
                    catch (Exception)
                    {
                        _isStatistic = false;
                    }
                }
                return _isStatistic.Value;
            }
        }

        private static bool? _isRecognition;

        public static bool IsRecognition
        {
            get
            {
                if (_isRecognition == null)
                {
                    try
                    {
                        // Any name ending in RECOGNITION.EXE counts. That also makes IsStation,
                        // IsHost, IsConsole and IsPossibleMultiInstanceApplication true.
                        _isRecognition = Executable.EndsWith("RECOGNITION.EXE");
                    }
                    catch (Exception)
                    {
                        _isRecognition = false;
                    }
                }
                return _isRecognition.Value;
            }
        }

        private static bool? _isExport;

        public static bool IsExport
        {
            get
            {
                if (_isExport == null)
                {
                    try
                    {
                        _isExport = ApplicationExecutableHelper.Executable.EndsWith("EXPORT.EXE");
                    }
                    catch (Exception)
                    {
                        _isExport = false;
                    }
                }
                return _isExport.Value;
            }
        }

        private static bool? _isUpdater;
        public static bool IsUpdater
        {
            get
            {
                if (_isUpdater == null)
                {
                    try
                    {
                        _isUpdater = ApplicationExecutableHelper.Executable.EndsWith("UPDATER.EXE");
                    }
                    catch (Exception)
                    {
                        _isUpdater = false;
                    }
                }
                return _isUpdater.Value;
            }
            set { _isUpdater = true; }
        }

        private static bool? _isStation;

        public static bool IsStation
        {
            get
            {
                if (_isStation == null)
                {
                    try
                    {
                        // True for recognition or statistic executables, or when
                        // .SERVICES.STATION. appears anywhere in the path. For example,
                        // APP.SERVICES.STATION.EXE matches.
                        _isStation = IsRecognitionOrStatistic
                                     ||
                                     (Executable.Contains(@".SERVICES.STATION."));
                    }
                    catch (Exception)
                    {
                        _isStation = false;
                    }
                }
                return _isStation.Value;
            }
        }

        private static bool? _isHost;

        public static bool IsHost
        {
            get
            {
                if (_isHost == null)
                {
                    try
                    {
                        // HOST. is matched anywhere in the full path. A folder name such as
                        // MYHOST.FILES matches just as SERVICEHOST.EXE does.
                        _isHost = IsRecognitionOrStatistic
                                     ||
                                     (Executable.Contains(@"HOST."));
                    }
                    catch (Exception)
                    {
                        _isHost = false;
                    }
                }
                return _isHost.Value;
            }
        }

        private static bool? _isPossibleMultiInstanceApplication;
        public static bool IsPossibleMultiInstanceApplication
        {
            get
            {
                if (_isPossibleMultiInstanceApplication == null)
                {
                    try
                    {
                        // True for recognition, statistic, OCR, learning-tool and
                        // completion-viewer executables.
                        _isPossibleMultiInstanceApplication = IsRecognitionOrStatistic
                                     || IsOCR || IsLearningTool;
                    }
                    catch (Exception)
                    {
                        _isPossibleMultiInstanceApplication = false;
                    }
                }
                return _isPossibleMultiInstanceApplication.Value;
            }
        }
    }
}
