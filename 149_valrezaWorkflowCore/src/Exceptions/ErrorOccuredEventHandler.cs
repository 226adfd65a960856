/*
 * Callback signature that receives an ErrorProcessingEventArgs when invoked.
 */
namespace valreza.Workflow.Core.Exceptions
{
    public delegate void ErrorOccuredEventHandler(ErrorProcessingEventArgs e);
}
