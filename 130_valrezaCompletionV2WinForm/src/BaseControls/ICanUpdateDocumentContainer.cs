using valreza.Workflow.Core;

namespace valreza.CompletionV2.WinForm.BaseControls;

/// <summary>
/// Restriktives Interface fuer direkten Zugriff auf Document-Container
/// </summary>
public interface ICanUpdateDocumentContainer
{
    /// <summary>
    /// speichert die Daten in den Document-Container
    /// </summary>
    /// <param name="container"></param>
    void SaveTo(DocumentContainer container);
}
