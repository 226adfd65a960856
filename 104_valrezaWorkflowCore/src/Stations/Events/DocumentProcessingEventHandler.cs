/*
 * Handler signature for single-document processing begin and end events.
 */
namespace valreza.Workflow.Core.Stations.Events
{
    public delegate void DocumentProcessingEventHandler(object sender, DocumentProcessingEventArgs e);
}
