/*
 * Declares a post-recognition hook that processes a RecognitionContainer.
 */
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices.Programmability
{
    public interface IPostRecognition
    {
        void Process(RecognitionContainer container);
    }
}
