/*
 * Internal contract, having no access modifier, that returns a RecognitionResult for an int client
 * id.
 */
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Core.Services.LearningFieldManagement
{
    interface ILearningValueSearch
    {
        RecognitionResult GetFieldValue(int clientId);
    }
}
