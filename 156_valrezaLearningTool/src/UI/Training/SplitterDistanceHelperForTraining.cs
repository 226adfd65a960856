/*
 * Persists and restores the splitter position of horizontally oriented SplitContainers in the
 * training user settings, keyed by the container's full name. Save stores the distance from the
 * bottom edge (Height minus SplitterDistance), and Load converts it back against the current
 * height, so the lower pane keeps its pixel height when the container grows or shrinks. Both
 * methods load the whole settings object from ITrainingUserSettingsService, which they resolve
 * through the kernel. Both also catch every exception and log it, so a failure leaves the splitter
 * or the stored value unchanged.
 */
using System;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.DocumentMonitor;
using valreza.CaptureThis.Common.Presentation.Layout;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices.Training;
using Ninject;
using Ninject.Syntax;

namespace valreza.LearningTool.UI.Training {
    public class SplitterDistanceHelperForTraining {
        #region Members
        private static readonly ILog _log = LogManager.GetLogger(typeof(SplitterDistanceHelperForTraining));
        #endregion

        #region Public Methods
        /// <summary> Must be called in FormClosing </summary>
        public void Save(SplitContainer splitContainer) {
            try {
                // This is thrown inside the try, so a null container is only logged and never
                // reaches the caller.
                if (splitContainer == null) throw new ArgumentNullException(nameof(splitContainer));

                if (splitContainer.Orientation != Orientation.Horizontal) return; // only handle that orientation

                var spDist = splitContainer.SplitterDistance;
                // A collapsed or unset splitter is not stored, so an earlier value stays in place.
                if (spDist <= 0) return;

                // Saving is skipped while the form is still loading or the container is hidden.
                if (!splitContainer.IsParentFormLoaded()) return;
                if (!splitContainer.Visible) return;

                ITrainingUserSettingsService trainingUserSettingsService = Kernel.Instance.Get<ITrainingUserSettingsService>();

                TrainingUserSettings settings = trainingUserSettingsService.Load();

                var settingsKey = splitContainer.GetFullName();
                // With no entry for this key, lastSpDist keeps its default value, and the check
                // below treats the distance as changed.
                settings.SplitterDistances.TryGetValue(settingsKey, out var lastSpDist);
                // take reverse splitter distance to have proper splitter distance if container height changes (e. g. setting changed, screen resolution changed)
                if (spDist != lastSpDist) {
                    DebugCTTools.WriteLine4Debug($"Save SplitterDistance {spDist}/{splitContainer.Height} for {settingsKey}", true);
                    // Example: Height 600 and SplitterDistance 400 store 200. A later Load at
                    // Height 900 sets the distance to 700, so the bottom pane stays 200 pixels
                    // high.
                    settings.SplitterDistances[settingsKey] = splitContainer.Height - spDist;
                    trainingUserSettingsService.Save(settings);
                }

            } catch(Exception ex) {
                _log.Error(ex);
            }
        }


        /// <summary> Must be called in Load (AFTER recursiveVisibilityOverrider!)</summary>
        public void Load(SplitContainer splitContainer) {
            try {
                if (splitContainer == null) throw new ArgumentNullException(nameof(splitContainer));
                if (splitContainer.Orientation != Orientation.Horizontal) return; // only handle that orientation
                ITrainingUserSettingsService trainingUserSettingsService = Kernel.Instance.Get<ITrainingUserSettingsService>();

                TrainingUserSettings settings = trainingUserSettingsService.Load();

                var settingsKey = splitContainer.GetFullName();
                // A stored value of zero or less sets nothing and applies no default. Only a
                // missing key falls back to SplitContainerDistanceCalculator.
                if (settings.SplitterDistances.TryGetValue(settingsKey, out var spDist)) {
                    if (spDist > 0) {
                        DebugCTTools.WriteLine4Debug($"Load & Set SplitterDistance {spDist}/{splitContainer.Height} for {settingsKey}", true);
                        splitContainer.SplitterDistance = splitContainer.Height - spDist;
                        return;
                    }
                } else {
                    // no settings found - splitter position corresponding to prior standard (2/3)
                    SplitContainerDistanceCalculator.ArrangeSplitterPosition(splitContainer);
                }

            } catch(Exception ex) {
                _log.Error(ex);
            }
        }
        #endregion
    }
}
