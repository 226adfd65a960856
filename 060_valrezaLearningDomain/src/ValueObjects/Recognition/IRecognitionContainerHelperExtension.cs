/*
 * Declares a static extension class that has no members.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.Domain.ValueObjects.Recognition
{
    public static class IRecognitionContainerHelperExtension
    {
    }
}
