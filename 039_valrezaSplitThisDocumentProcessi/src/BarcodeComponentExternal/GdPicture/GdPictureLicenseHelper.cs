/*
 * Registers a GdPicture license key once per process, picking the key from the machine name. The
 * outcome is cached in static fields, and later calls return it without registering again.
 * GdBarcodeReader calls this before every read.
 */
using System;
using log4net;

namespace valreza.SplitThis.DocumentProcessing.BarcodeComponentExternal.GdPicture
{
    public static class GdPictureLicenseHelper
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(GdPictureLicenseHelper));
        private static bool _isLicensed;
        /// <summary>
        /// Set only after a registration attempt completes; while it is false, the next call tries
        /// again.
        /// </summary>
        private static bool _isInitialized = false;

        public static bool IsLicensed { get { return _isLicensed; } }

        public static bool InitializeGdPictureLicenseSuccess()
        {
            // This overload throws when registration fails.
            return InitializeGdPictureLicenseSuccess(true);
        }

        public static bool InitializeGdPictureLicenseSuccess(bool throwExOnError)
        {
            // If RegisterV14 throws, both flags stay unset and the next call retries; if it
            // returns false, false is cached and never retried.
            if (_isInitialized == false)
            {
                // Starts true, so the && chain reduces to the result of the single RegisterV14
                // call.
                bool succes = true;
                var licManager = new GdPicture14.LicenseManager();

                // Only this comparison lowercases the machine name; the other branches compare it
                // as it is.
                if (Environment.MachineName.ToLower() == "dev-workstation-a.example")
                {
                    succes = succes && RegisterV14(licManager, "YOUR_GDPICTURE_LICENSE_KEY_1", throwExOnError);
                    Console.WriteLine();
                }
                else if (Environment.MachineName == "DEV-WORKSTATION-B.example")
                {
                    succes = succes && RegisterV14(licManager, "YOUR_GDPICTURE_LICENSE_KEY_2", throwExOnError);
                }
                else if (Environment.MachineName == "DEV-WORKSTATION-C.example")
                {
                    succes = succes && RegisterV14(licManager, "YOUR_GDPICTURE_LICENSE_KEY_3", throwExOnError);
                }
                else
                {
                    succes = succes && RegisterV14(licManager, "YOUR_GDPICTURE_LICENSE_KEY", throwExOnError);
                }
                
                _isLicensed = succes;
                _isInitialized = true;
            }


            if (_isInitialized == false)
            {
                Log.Error("GdPicture Lizenz konnte nicht initialisiert werden");
            }


            return _isLicensed;
        }

        /// <summary>
        /// The debugger steps over this method instead of into it.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private static bool RegisterV14(GdPicture14.LicenseManager licenseManager, string key, bool throwOnError)
        {
            bool result = licenseManager.RegisterKEY(key);
            if (result == false)
            {
                Log.Fatal("Register GdPicture V14 fails");
                // With throwOnError false the failure is only logged, and false is returned.
                if (throwOnError) throw new OperationCanceledException("GdPicture V14 konnte nicht registiert werden");
            }
            else
            {
                Log.DebugFormat("Register GdPicture V14 successful");
            }
            return result;
        }
    }
}
