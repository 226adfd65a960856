/*
 * Training label group with a name and a headline; its caption, field caption, recognized label
 * and recorded label are each shown and hidden by a pair of methods, and the caption text can be
 * set.
 */
namespace valreza.CaptureThis.Common.Training
{
    public interface ITrainingCaptionLabelGroupControl
    {
        string GroupName { get; }
        string GetHeadline();
        void ShowCaption();
        void HideCaption();
        void ShowFieldCaption();
        void HideFieldCaption();
        void ShowRecognizedLabel();
        void HideRecognizedLabel();
        void ShowRecordedLabel();
        void HideRecordedLabel();
        void SetCaptionLabel(string labelText);
    }
}
