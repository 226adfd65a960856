using System;
using System.Diagnostics;
using valreza.AF.Common.Logging;
using GdPicture14;

namespace valreza.Imaging.Tools
{
    /// <summary>
    /// Helper zum setzen der GdPicture Licenz.
    /// </summary>
    public static class GdPictureLicenseHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(GdPictureLicenseHelper));
        /// <summary>
        /// These flags are static and are not synchronized, so concurrent first calls may each
        /// register the key.
        /// </summary>
        private static bool _isInitialized = false;
        private static bool _isLicensed;

        /// <summary>
        /// Always true; it does not depend on the result of registration.
        /// </summary>
        public static bool IsDeveloperWithLicense => true;

        /// <summary>
        /// initialize lizens für GdPicture.
        /// </summary>
        public static bool InitializeGdPictureLicense()
        {
            return InitializeGdPictureLicense(true);
        }

        /// <summary>
        /// Setzt die GdPicture V14 Lizenz.
        /// </summary>
        /// <param name="throwExOnError">if set to <c>true</c> [throw execption on error] oder return false.</param>
        /// <returns>False falls throwExOnError false. Bei true ist der Wert true.</returns>
        /// <exception cref="System.OperationCanceledException">GdPicture V14 konnte nicht registiert werden</exception>
        public static bool InitializeGdPictureLicense(bool throwExOnError)
        {
            // nur einmalig
            if (_isInitialized)
            {
                // Later calls return the cached result even if registration failed, so a failure
                // is not retried and the throwExOnError argument of later calls has no effect.
                return _isLicensed;
            }
            
            var licence = new LicenseManager();
            var result = RegisterV14(licence, "YOUR-GDPICTURE-LICENSE-KEY", throwExOnError);
             // When registration throws, these assignments are skipped, so the next call tries to
             // register again.
             _isLicensed = result;
             _isInitialized = true;
             return _isLicensed;
        }

        /// <summary>
        /// The debugger steps over this method, which keeps the key out of step-through sessions.
        /// </summary>
        [DebuggerStepThrough]
        private static bool RegisterV14(LicenseManager licenseManager, string key, bool throwOnError)
        {
            var result = licenseManager.RegisterKEY(key);
            if (!result)
            {
                _log.Fatal("Register GdPicture V14 fails");
                if (throwOnError)
                {
                    // This is thrown only after the failure has been logged as Fatal.
                    throw new OperationCanceledException("GdPicture V14 konnte nicht registiert werden");
                }
            }
            else
            {
                _log.DebugFormat("Register GdPicture V14 successful");
            }
                
            return result;
        }
    }
}
