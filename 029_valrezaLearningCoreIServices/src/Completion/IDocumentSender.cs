/*
 * Sends the current document and reports the outcome as a bool.
 */
namespace valreza.Learning.Core.IServices.Completion
{
    public interface IDocumentSender
    {
        bool SendDocument();
    }
}
