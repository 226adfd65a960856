/*
 * Decides by vertical position which of a set of controls heads a group. The topmost
 * ITrainingCaptionLabelGroupControl shows its caption and its recognized and recorded labels, and
 * every later one shows only its field caption. Both public methods order controls by Location.Y
 * through the same comparison, which puts nulls last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Training;

namespace valreza.LearningTool.UI.Training {
    public static class TrainingCaptionLabelGroupControlHelper {
        #region methods
        public static void ManageLabelVisibility(List<Control> controls) {
            if (!(controls.Count > 0)) return;

            // This sorts the caller's list in place. List.Sort is unstable, so controls at equal Y
            // may end up in either order.
            controls.Sort(LocationYComparison);

            var first = true; 
            ITrainingCaptionLabelGroupControl trainingCaptionLabelGroupControl;
            foreach (var control in controls) {
                // Nulls and controls that do not implement the interface are skipped and never
                // count as first.
                if (control == null || (trainingCaptionLabelGroupControl = control as ITrainingCaptionLabelGroupControl) == null) {
                    continue;
                }

                var headline = trainingCaptionLabelGroupControl.GetHeadline();
                var groupName = trainingCaptionLabelGroupControl.GroupName;
                var callerText = $"{nameof(TrainingCaptionLabelGroupControlHelper)}";
                DebugCTTools.WriteLine4Debug($"{callerText}.Check '{headline}' '{groupName}' with Type: {trainingCaptionLabelGroupControl.GetType()}", true);

                if (first) {
                    trainingCaptionLabelGroupControl.HideFieldCaption();
                    trainingCaptionLabelGroupControl.ShowCaption();
                    trainingCaptionLabelGroupControl.ShowRecognizedLabel();
                    trainingCaptionLabelGroupControl.ShowRecordedLabel();
                    DebugCTTools.WriteLine4Debug($"{callerText}.Set '{headline}' '{groupName}' as first ITrainingCaptionLabelGroupControl", true);
                    first = false;
                    continue;
                }

                trainingCaptionLabelGroupControl.ShowFieldCaption();
                trainingCaptionLabelGroupControl.HideCaption();
                trainingCaptionLabelGroupControl.HideRecognizedLabel();
                trainingCaptionLabelGroupControl.HideRecordedLabel();
            }
        }

        public static Control GetTopMostVisibleControl(List<Control> controls) {
            if (!controls.Any()) return null;
            // The copy means the caller's list keeps its order, unlike in ManageLabelVisibility.
            controls = controls.Where(x=>x != null).ToList();
            controls.Sort(LocationYComparison);
            // Returns null when no control is visible. In WinForms, Visible is false while a
            // parent is hidden.
            return controls.FirstOrDefault(control => control.Visible);
        }

        private static int LocationYComparison(System.Windows.Forms.Control x, System.Windows.Forms.Control y) {
            if (x == null && y == null) {
                return 0;
            }
            if (x == null) {
                return 1;
            }
            if (y == null) {
                return -1;
            }
            // Location is relative to each control's own parent, so controls in different
            // containers are compared in separate coordinates.
            return x.Location.Y.CompareTo(y.Location.Y);
        }
        #endregion
    }
}
