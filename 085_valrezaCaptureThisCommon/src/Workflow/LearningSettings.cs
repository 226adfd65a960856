/*
 * Holds runtime settings for the learning workflow: licensed feature flags, the license type,
 * debug and thumbnail switches read from the app config, and several fixed or plain settable
 * toggles. The constructor starts with no features and a trial license and then reads the config.
 * If a step throws, the error is logged and the steps after it are skipped. In that case
 * UseWorkflow stays false and UseThumbnails stays true. Properties that depend on features, such
 * as EnableLookups, ask AvailableFeatures on every read, so they follow any later assignment to
 * it.
 */
using DevExpress.Utils;
using DevExpress.XtraPivotGrid;
using System;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Tools;
using valreza.Licensing;
using DevExpress.XtraGrid.Columns;

namespace valreza.CaptureThis.Common.Workflow
{
    public class LearningSettings
    {
        /// <summary>
        /// One logger shared by all instances; the constructor uses it to record config-read
        /// failures.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof (LearningSettings));
        private bool _useWorkflow;
        private bool _useThumbnails = true;
        private Features _availableFeatures;
        private readonly bool _isDebug;

        public LearningSettings()
        {
            // Starts as NotAvailable, so AreFeaturesLoaded is false until AvailableFeatures is
            // assigned a different value.
            _availableFeatures = Features.NotAvailable;
            LicenseType = LicenseType.Trial;

            try
            {
                // Debug is on when a debugger is attached, the machine counts as a developer PC,
                // or the IsDebug setting is true. The first true value skips the remaining checks,
                // so the config read happens only when both earlier checks are false.
                _isDebug = System.Diagnostics.Debugger.IsAttached || DebugTools.IsDeveloperPC()
                           || GetFlagFromAppConfig("IsDebug", false);
                // The setting is inverted. With the default false passed here, thumbnails stay on
                // unless DisableThumbnails is true.
                _useThumbnails = !GetFlagFromAppConfig("DisableThumbnails", false);
                // Set only after both config reads succeed.
                _useWorkflow = true;
            }
            catch (Exception exception)
            {
                _log.Error(exception);
            }
        }

        public bool UseWorkflow
        {
            get { return _useWorkflow; }
            set { _useWorkflow = value; }
        }

        /// <summary>
        /// True as soon as any feature flag is set, because Features.NotAvailable is the only value counted
        /// as not loaded.
        /// </summary>
        public bool AreFeaturesLoaded
        {
            get { return _availableFeatures != Features.NotAvailable; }
        }

        public Features AvailableFeatures
        {
            get { return _availableFeatures; }
            set { _availableFeatures = value; }
        }

        /// <summary>
        /// This is TimeSpan.Zero until a caller sets it.
        /// </summary>
        public TimeSpan FingerprintLockTimeOut { get; set; }

        public LicenseType LicenseType { get; set; }

        public bool EnableClientFunctions
        {
            // Returns true whatever features are loaded, as do EnableDMS and AreLineItemsEnabled.
            get { return true; }
        }

        public bool EnableLookups
        {
            get { return AvailableFeatures.FeatureAvailable(Features.Lookups); }
        }

        [Obsolete("Sollte gelöscht werden")]
        public bool EnableDMS
        {
            get { return true; }
        }

        public bool EnableCompletion
        {
            get { return AvailableFeatures.FeatureAvailable(Features.Completion); }
        }

        public bool FileBasedAccounting
        {
            get { return AvailableFeatures.FeatureAvailable(Features.FileBasedAccounting); }
        }

        public bool AreLineItemsEnabled
        {
            get { return true; }
        }

        public bool EnableFormFunctions { get; set; }

        public bool UseThumbnails
        {
            get { return _useThumbnails; }
            set { _useThumbnails = value; }
        }

        private bool GetFlagFromAppConfig(string key, bool defaultValue)
        {
            return ConfigurationManagerHelper.GetSettingFromAppConfig(key, defaultValue);
        }

        public bool EnableReports { get; set; }

        public bool IsDebug
        {
            get { return _isDebug; }
        }

        public bool IsNornetixDemo
        {
            // Unlike the other feature checks, this passes true as a second argument to
            // FeatureAvailable.
            get { return AvailableFeatures.FeatureAvailable(Features.DebugFeatures, true); }
        }

        /// <summary>
        /// Stays null until set, which gives a third state beside true and false.
        /// </summary>
        public bool? IpWrong { get; set; }
    }
}
