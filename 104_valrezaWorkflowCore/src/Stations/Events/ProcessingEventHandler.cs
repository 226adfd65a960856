/*
 * Handler signature for DocumentProcessingBegin and DocumentProcessingEnd events, whose arguments
 * carry no data.
 */
namespace valreza.Workflow.Core.Stations.Events
{
    public delegate void ProcessingEventHandler(object sender, ProcessingEventArgs e);
}
