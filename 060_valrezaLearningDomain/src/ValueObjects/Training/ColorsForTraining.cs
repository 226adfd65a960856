using System.Drawing;
using valreza.CaptureThis.Common.Presentation;

namespace valreza.Learning.Domain.ValueObjects.Training
{
    /// <summary>
    /// The colours that mark the training state of a value in the training controls: those of the
    /// current layout.
    /// </summary>
    public static class ColorsForTraining
    {
        /// <summary>
        /// Recognized by the trained rules.
        /// </summary>
        public static Color RecognizedByTraining => LayoutContainer.CurrentLayoutContainer.ColorsForTraining_RecognizedByTraining;

        /// <summary>
        /// Wrongly assigned.
        /// </summary>
        public static Color Wrong => LayoutContainer.CurrentLayoutContainer.ColorsForTraining_Wrong;

        /// <summary>
        /// Trained on the document shown.
        /// </summary>
        public static Color TrainedOnThisDocument => LayoutContainer.CurrentLayoutContainer.ColorsForTraining_TrainedOnThisDocument;

        /// <summary>
        /// No training state.
        /// </summary>
        public static Color None => LayoutContainer.CurrentLayoutContainer.ColorsForTraining_None;
    }
}
