/*
 * Returns a corrected form of the string it is given.
 */
namespace valreza.CaptureThis.Common.Validation
{
    public interface IPreCorrectionProvider
    {
        string Correct(string stringToCorrect);
    }
}
