/*
 * Lets a user control tell whether it may be left, whether it should be selected, and what its
 * recognition source is.
 */
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Core.IServices.Completion
{
    public interface ISelectNextControlBehaviour : IUserControl
    {
        bool CanLeaveControl();

        bool ShouldBeSelected();
        
        RecognitionSource RecognitionSource { get; }
    }
}
