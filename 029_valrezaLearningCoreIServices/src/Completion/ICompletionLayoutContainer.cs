/*
 * Controls the document in a completion layout: it loads, sends, discards, deletes or sinks it,
 * with IfLoaded and IfNotLoaded variants. It also gives access to the current container and to
 * controls found by internal name.
 */
using valreza.Workflow.Core;

namespace valreza.Learning.Core.IServices.Completion
{
    public interface ICompletionLayoutContainer
    {
        bool DocumentLoaded { get; }

        bool SendDocumentIfLoaded();

        bool SendDocument();

        bool DeleteDocument(bool deletePermanent);

        bool SinkDocument();

        bool LoadDocumentIfNotLoaded();

        bool LoadDocument();

        bool DiscardDocumentIfLoaded();

        bool DiscardDocument();

        void Reset();

        DocumentContainer GetCurrentContainer();

        T GetControlByInternalName<T>(string internalName)where T : class;

        bool GoToTable(bool next);
    }
}
