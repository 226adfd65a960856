/*
 * Abstract base for free-form recognition steps, each of which overrides Recognize to act on a
 * RecognitionContainer.
 */
using valreza.AF.Common.Logging;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Recognition.Recognition.FreeFormService
{
    public abstract class FreeFormRecognitionService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FreeFormRecognitionService));

        public abstract void Recognize(RecognitionContainer container);
    }
}
