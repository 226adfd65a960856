/*
 * Handler signature for events that carry a document manager call's result.
 */
namespace valreza.Workflow.Core.Stations.Events
{
    public delegate void DocumentManagerReturnEventHandler(object sender, DocumentManagerReturnEventArgs e);
}
