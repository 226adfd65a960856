/*
 * Handler signature for document manager events that carry the affected container.
 */
namespace valreza.Workflow.Core.Stations.Events
{
    public delegate void DocumentManagerEventHandler(object sender, DocumentManagerEventArgs e);
}
