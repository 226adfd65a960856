/*
 * Exposes a translation from a DocumentContainer to a RecognitionDocument that yields null for
 * every input.
 */
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Workflow.Core;
using System.ComponentModel;

namespace valreza.DocumentTranslation
{
    [Localizable(true)]
    public class DocumentContainerToRecognitionDocument
    {
        public RecognitionDocument Translate(DocumentContainer container)
        {
            // The container is never read, so a null argument does not throw.
            return null;
        }
    }
}
