/*
 * Reads the registry to report whether a .NET Framework 4 language pack is present and exposes the
 * result through static properties. The static constructor and each Initialize call start from
 * Reset, so every run discards earlier results. Initialize checks the Full and Client 1031 subkeys
 * under HKLM and sets the two flags. It then derives Message and AutoCorrectionPossible from the
 * Client flag alone. Until Initialize runs, IsInitialized is false and Message holds the
 * not-initialized text.
 */
using valreza.AF.Common.Logging;
using System;
using Microsoft.Win32;
using Ninject;

using valreza.Translation.Service;
using valreza.Translation;

namespace valreza.Completion
{
    /// <summary>
    /// Siehe: https://msdn.microsoft.com/de-de/library/9yb4317s.aspx
    /// Ermittelt ob sich das Sprachpaket auf den Systemen befindet.
    /// </summary>
    public static class LanguagePackCheck
    {
        #region Fields 

        private static readonly ILog _log = LogManager.GetLogger(typeof(LanguagePackCheck));

        #endregion

        #region Properties

        /// <summary>
        /// Stays false when the Full subkey is missing, when it has no Install value, or when that
        /// value is anything but 1.
        /// </summary>
        public static bool FullLanguagePackGermanInstalled
        {
            get;
            private set;
        }

        public static bool ClientLanguagePackGermanInstalled
        {
            get;
            private set;
        }

        /// <summary>
        /// True only when the Client check passed; the Full flag has no effect on it.
        /// </summary>
        public static bool AutoCorrectionPossible
        {
            get;
            private set;
        }

        /// <summary>
        /// Reset does not touch this property, so it stays null until the first Initialize call.
        /// </summary>
        public static string DownloadAdress
        {
            get;
            private set;
        }

        public static string Message
        {
            get;
            private set;
        }

        public static bool IsInitialized
        {
            get;
            private set;
        }

        #endregion

        #region c'tor

        static LanguagePackCheck()
        {
            Reset();
        }

        #endregion

        #region Public static Methods

        /// <summary>
        /// IsInitialized becomes true at the end even after a caught exception, so callers must
        /// read Message to tell a failed check from a completed one.
        /// </summary>
        public static void Initialize()
        {
            Reset();

            try
            {
                DownloadAdress = @"http://www.microsoft.com/de-de/download/confirmation.aspx?id=3324";

                string NDP4 = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4";
                // Both keys are opened read-only. OpenSubKey returns null for a key that does not
                // exist, which leaves the matching flag false from Reset.
                RegistryKey install_Full_Subkey = Registry.LocalMachine.OpenSubKey(string.Format(@"{0}\Full\1031\", NDP4), false);
                RegistryKey install_Client_Subkey = Registry.LocalMachine.OpenSubKey(string.Format(@"{0}\Client\1031\", NDP4), false);

                if (install_Full_Subkey != null)
                {
                    // GetValue returns the default -1 when no Install value exists, and -1 is not
                    // 1, so the flag is false. A value that is not an integer makes the cast throw
                    // and ends in the catch.
                    object install_Full_Value = install_Full_Subkey.GetValue("Install", -1);

                    if ((int)install_Full_Value == 1)
                        FullLanguagePackGermanInstalled = true;
                    else
                        FullLanguagePackGermanInstalled = false;
                }

                if (install_Client_Subkey != null)
                {
                    object install_Client_Value = install_Client_Subkey.GetValue("Install", -1);

                    if ((int)install_Client_Value == 1)
                        ClientLanguagePackGermanInstalled = true;
                    else
                        ClientLanguagePackGermanInstalled = false;
                }

                if (!ClientLanguagePackGermanInstalled)
                {
                    var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

                    // The translated text is formatted with two Environment.NewLine arguments as
                    // its parameters.
                    Message = string.Format(translationService.Translate(TranslationKeys.Kein_Sprachpacket), Environment.NewLine, Environment.NewLine);
                    AutoCorrectionPossible = false;
                }
                else
                {
                    Message = string.Empty;
                    AutoCorrectionPossible = true;
                }
            }
            catch (Exception ex)
            {
                // AutoCorrectionPossible stays false here, because the try sets it to true only as
                // its last statement.
                _log.Error(ex);
                FullLanguagePackGermanInstalled = false;
                ClientLanguagePackGermanInstalled = false;
                Message = ex.Message;
            }

            IsInitialized = true;
        }

        #endregion

        #region Private Static Methods

        /// <summary>
        /// The static constructor uses this too, so the properties hold these defaults before any
        /// Initialize call.
        /// </summary>
        private static void Reset()
        {
            IsInitialized = false;
            Message = "Nicht initialisiert!";
            AutoCorrectionPossible = false;
            FullLanguagePackGermanInstalled = false;
            ClientLanguagePackGermanInstalled = false;
        }

        #endregion

    }
}
