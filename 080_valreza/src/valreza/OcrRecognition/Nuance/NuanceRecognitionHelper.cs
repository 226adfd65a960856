/*
 * Configures a Nuance OmniPage CSDK recognition session, identified by sid, from profile custom
 * settings resolved for a client or globally. Most lookups default to DefaultFileValue or false,
 * so an absent setting means the step is skipped. Each RECERR from the engine goes through
 * CheckForErrorAndHandle. That method ends the process on license or corrupt-file codes, logs
 * warning codes, and logs other errors, throwing them when asked. Most public methods log any
 * exception and rethrow it, so a configuration failure reaches the caller.
 */
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Profiles;
using Nuance.OmniPage.CSDK.ArgTypes;
using Nuance.OmniPage.CSDK.CAPI;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;

namespace valreza.OcrRecognition.Nuance
{
    public static class NuanceRecognitionHelper
    {
        /// <summary>
        /// Sentinel default for file settings. Comparing against it tells "not configured" apart
        /// from "configured but the file is missing".
        /// </summary>
        public const string DefaultFileValue = @"C:\DoesNotExists.File";

        /// <summary>
        /// The logger is keyed to the NuanceRecognition19_20 type, so entries from this helper
        /// appear under that class name.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(NuanceRecognition19_20));


        #region Recognition 19/20 - Exclusive Methods
        /// <summary>
        /// A null profile or an unconfigured setting returns silently, and a configured file that
        /// does not exist only produces a warning. If setting the training file fails,
        /// CheckForErrorAndHandle throws, and the catch logs and rethrows.
        /// </summary>
        public static void LoadTrainingFileIfExists(int sid, Profile profile, string companyOrganizationvalreZa3)
        {
            try
            {
                if (profile == null) return;

                var trainingFilename = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.OCR_Nuance_CharacterTrainingFile, DefaultFileValue, companyOrganizationvalreZa3);
                if (trainingFilename.Equals(DefaultFileValue))
                {
                    return; // no training used
                }

                if (!File.Exists(trainingFilename))
                {
                    Log.WarnFormat("OCR training file not found {0}", trainingFilename);
                    return;
                }

                Log.DebugFormat("Load OCR training: {0}", trainingFilename);
                RECERR recErr = RecAPI.kRecSetTrainingFileName(sid, trainingFilename);
                CheckForErrorAndHandle(recErr, true);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Returns true only when a configured, existing settings file was loaded. If
        /// kRecLoadSettings fails, the method throws rather than returning false.
        /// </summary>
        public static bool LoadSettingsFileIfExists(int sid, Profile profile, string companyOrganizationvalreZa3)
        {
            try
            {
                var settingsFilename = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.OCR_Nuance_SettingFile, DefaultFileValue, companyOrganizationvalreZa3);
                if (settingsFilename.Equals(DefaultFileValue))
                {
                    return false; // no specific settings file
                }

                if (!File.Exists(settingsFilename))
                {
                    Log.WarnFormat("OCR settings file not found {0}", settingsFilename);
                    return false;
                }

                Log.DebugFormat("Load OCR settings: {0}", settingsFilename);
                RECERR recErr = RecAPI.kRecLoadSettings(sid, settingsFilename);
                CheckForErrorAndHandle(recErr, true);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                throw;
            }

            return true;
        }

        /// <summary>
        /// Writes on disc the current active container and used settingsfile
        /// </summary>
        public static void WriteOcrSettingsToDisc(int sid, Profile profile, OcrRecognitionConfig config, string ocrFileName, string companyOrganizationvalreZa3)
        {
            try
            {
                // Off by default. When on, the current session settings are saved to a name
                // derived from ocrFileName. A save error is logged but not thrown, because it is
                // passed with false.
                var writeSettingsFile = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.OCR_Nuance_DebugWriteSettingsToFile, false, companyOrganizationvalreZa3);
                if (!writeSettingsFile)
                {
                    return; // Debug OCR write settings file not active
                }

                var settingsFile = GetOcrSettingsFilename(config, ocrFileName);
                RECERR recErr = RecAPI.kRecSaveSettings(sid, settingsFile);
                CheckForErrorAndHandle(recErr, false);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                throw;
            }
        }

        public static void SetOcrSettingsToDefault(int sid, string companyOrganizationvalreZa3, Profile profile)
        {
            Log.Info("Reset OCR settings to default: {0}");

            // Resets every setting of the session to its default. A failure is only logged.
            RECERR recErr = RecAPI.kRecSettingSetToDefault(sid, IntPtr.Zero, true);
            CheckForErrorAndHandle(recErr, false);
        }

        /// <summary>
        /// Settings for the spelling dictionaries for all languages in the container.
        /// </summary>
        public static bool SetSpellcheckSettingIfExists(int sid, string companyOrganizationvalreZa3, Profile profile)
        {
            // Spell checking defaults to on. When on, it is enabled with automatic language
            // selection; when off, it is disabled with LANG_NO. Both branches return true, and
            // engine errors throw.
            var spellChecking = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.OCR_Nuance_SpellChecking, true, companyOrganizationvalreZa3);

            if (spellChecking)
            {
                RECERR recErr = RecAPI.kRecSetSpell(sid, true);
                CheckForErrorAndHandle(recErr, true);
                recErr = RecAPI.kRecSetSpellLanguage(sid, LANGUAGES.LANG_AUTO);
                CheckForErrorAndHandle(recErr, true);
                return true;
            }
            else
            {
                RECERR recErr = RecAPI.kRecSetSpell(sid, false);
                CheckForErrorAndHandle(recErr, true);
                recErr = RecAPI.kRecSetSpellLanguage(sid, LANGUAGES.LANG_NO);
                CheckForErrorAndHandle(recErr, true);
                return true;
            }

        }



        /// <summary>
        /// pLang is indexed by the LANGUAGES enum value, so it must be longer than the largest
        /// value parsed. Entries are only switched on here, never off. The method returns false for
        /// a null array, a blank company or no configured values. Otherwise it returns true, even
        /// if every entry was skipped.
        /// </summary>
        public static bool GetLanguagesByCompanyCustomSettingIfExists(LANG_ENA[] pLang, string companyOrganizationvalreZa3, Profile profile)
        {
            if (pLang == null || string.IsNullOrWhiteSpace(companyOrganizationvalreZa3))
            {
                return false; // no specific settings file
            }

            var listOfLanguages = profile.GetCustomSettingValuesForClient(ProfileCustomSettingConstants.OCR_Nuance_CompanyRecognitionLanguages, companyOrganizationvalreZa3);
            if (listOfLanguages.Length == 0)
            {
                return false;
            }

            foreach (var lang in listOfLanguages)
            {
                if (string.IsNullOrWhiteSpace(lang))
                {
                    continue;
                }
                // Only three-character codes are tried. Each becomes "LANG_" plus the code, for
                // example "abc" becomes "LANG_abc". The generic TryParse used here is
                // case-sensitive.
                if (lang.Length != 3)
                {
                    Log.WarnFormat("LANG: '{0}' hat nicht 3 Stellen!", lang);
                    continue;
                }
                if (Enum.TryParse<LANGUAGES>("LANG_" + lang, out LANGUAGES SpecifyLanguage))
                {
                    pLang[(int)SpecifyLanguage] = LANG_ENA.LANG_ON;
                }
                else
                {
                    Log.WarnFormat("{0} konnte nicht umgewandelt werden!", lang);
                }
            }

            return true;
        }

        /// <summary>
        /// Modul- und Engine-Auswahl über SessionId und Profil-Einstellung
        /// </summary>
        public static void SetReconitionModuleTo_Rm_OmniFont_Plus3W(int sid, Profile profile, string companyOrganizationvalreZa3)
        {
            //https://help.nuance.com/omnipage/sdk/reference/file_help20/default.html#rm-omnifont-plus3w

            try
            {
                // Off by default. After setting the module, the default is read back so the log
                // shows the module actually in effect.
                var useRm_OmniFontPlus3W = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.OCR_Nuance_Use_Rm_OmniFont_Plus3W, false, companyOrganizationvalreZa3);
                if (!useRm_OmniFontPlus3W)
                {
                    return; // not active
                }

                RECERR recErr = RecAPI.kRecSetDefaultRecognitionModule(sid, RECOGNITIONMODULE.RM_OMNIFONT_PLUS3W);
                NuanceRecognitionHelper.CheckForErrorAndHandle(recErr, true);

                recErr = RecAPI.kRecGetDefaultRecognitionModule(sid, out RECOGNITIONMODULE recModule);
                NuanceRecognitionHelper.CheckForErrorAndHandle(recErr, true);


                Log.DebugFormat("DefaultRecognitionModule: {0}", recModule.ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                throw;
            }
        }
        #endregion
        /// <summary>
        /// Preprocessing
        /// </summary>
        public static void PreprocessImage(int sid, IntPtr hPage, Profile profile, string companyOrganizationvalreZa3)
        {
            try
            {
                // Preprocesses the loaded page only when the setting is on. An engine error
                // throws.
                var preprocessImage = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.OCR_Nuance_PreprocessImage, false, companyOrganizationvalreZa3);
                if (!preprocessImage)
                {
                    return; // not active
                }

                RECERR recErr = RecAPI.kRecPreprocessImg(sid, hPage);
                NuanceRecognitionHelper.CheckForErrorAndHandle(recErr, true);

                Log.DebugFormat("Bild-Vorverarbeitung durchgeführt für Sid: {0}", sid);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Preprocessing log info
        /// </summary>
        public static void LogPreprocessInfo(int sid, IntPtr hPage, Profile profile, string companyOrganizationvalreZa3)
        {
            try
            {
                // Checks the same flag as PreprocessImage, so info is logged only when
                // preprocessing is enabled and the separate log flag is also on.
                var preprocessImage = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.OCR_Nuance_PreprocessImage, false, companyOrganizationvalreZa3);
                if (!preprocessImage)
                {
                    Log.Debug("Bild-Vorverarbeitung ist nicht aktiv");
                    return;
                }
                var logPreprocessInfo = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.OCR_Nuance_LogPreprocessImageInfo, false, companyOrganizationvalreZa3);
                if (!logPreprocessInfo)
                {
                    return;
                }

                RECERR recErr = RecAPI.kRecGetPreprocessInfo(hPage, out PREPROC_INFO kLevelInfo);
                NuanceRecognitionHelper.CheckForErrorAndHandle(recErr, true);

                Log.Debug("---------------------------");
                Log.DebugFormat("Bild-Vorverarbeitung Informationen Sid {0}:", sid);
                Log.DebugFormat("Rotation: {0}", kLevelInfo.Rotation);

                Log.DebugFormat("Flags: {0}", kLevelInfo.Flags.ToString());
                Log.DebugFormat("Slope: {0}", kLevelInfo.Slope);
                Log.DebugFormat("Matrix: {0}", kLevelInfo.Matrix.ToString());
                Log.Debug("---------------------------");
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                throw;
            }
        }

        #region Helper Methods
        /// <summary>
        /// Requires config.CustomSettings to be non-null. For example, "a.pdf.nuance" with mode "X"
        /// gives "a_OCR-Settings-X.txt". Without a mode, a new GUID is used, so each write gets its
        /// own file. If the suffix is absent, Replace changes nothing and ocrFileName itself is
        /// returned.
        /// </summary>
        private static string GetOcrSettingsFilename(OcrRecognitionConfig config, string ocrFileName)
        {
            string processingModeString = "";
            if (config.CustomSettings.TryGetValue("PDFProcessingMode", out string pdfProcessingMode))
            {
                processingModeString = pdfProcessingMode;
            }
            else
            {
                processingModeString = "Unknown" + Guid.NewGuid().ToString();
            }

            return ocrFileName.Replace(".pdf.nuance", "_OCR-Settings-" + processingModeString + ".txt");
        }

        /// <summary>
        /// Returns false for OCR_OK or a warning, and true for an error that was logged but not
        /// thrown. The three terminating codes log a fatal entry, wait five seconds and exit the
        /// process with the error code as exit code. Because Environment.Exit does not return, the
        /// throw after it is not reached.
        /// </summary>
        internal static bool CheckForErrorAndHandle(RECERR recErr, bool throwExOnError = false)
        {
            if (recErr != RECERR.OCR_OK)
            {
                bool terminateCondition = false;

                switch (recErr)
                {
                    // Fehlermeldung und Programmabbruch bei Nuance-Lizenzfehlern
                    case RECERR.OCR_LICENSE_EXPIRED:
                    case RECERR.OCR_CORRUPTED_FILE:
                    case RECERR.OCR_CAPI_INVALID_LICENSE:
                        terminateCondition = true;
                        break;
                }

                if (terminateCondition)
                {
                    Log.FatalFormat("Shutdown OCR-Service by ERROR: {0}", recErr);

                    Thread.Sleep(5000);
                    Environment.Exit((int)recErr);
                    throw new OperationCanceledException("Error occured: " + recErr.ToString());
                }

                // Warnings are decided before the message is built. They return false, even when
                // throwExOnError is set.
                bool isWarning = IsWarning(recErr);

                // Frame 1 is the method that called this one. The message names its source file
                // and line only when debug information supplies a file name.
                StackFrame frame = new StackTrace().GetFrame(1);
                string fileName = frame.GetFileName();

                string message;
                if (!string.IsNullOrWhiteSpace(fileName))
                {
                    message = string.Format("Error on OCR Rec: {0} in '{1}' on line {2}", recErr, fileName, frame.GetFileLineNumber());
                }
                else
                {
                    message = string.Format("Error on OCR Rec: {0}", recErr);
                }

                // output exception error
                if (isWarning)
                {
                    Log.Warn(message);
                    return false;
                }
                else
                {
                    Log.Error(message);

                    if (throwExOnError)
                    {
                        throw new OperationCanceledException("Error occured: " + recErr.ToString());
                    }
                    return true;
                }
            }


            return false; // no error
        }

        /// <summary>
        /// A code counts as a warning when its enum name contains "WARN". WARN_NO_IMAGE is also
        /// listed explicitly.
        /// </summary>
        private static bool IsWarning(RECERR recErr)
        {
            string ocerr = recErr.ToString();
            if (ocerr.Contains("WARN")) return true;
            if (recErr == RECERR.WARN_NO_IMAGE) return true;

            return false;
        }
        #endregion
    }
}
