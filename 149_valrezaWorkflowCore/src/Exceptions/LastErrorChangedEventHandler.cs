/*
 * Signature of the LastErrorChanged event that IInternalStorage exposes.
 */
namespace valreza.Workflow.Core.Exceptions
{
    public delegate void LastErrorChangedEventHandler( LastErrorChangedEventArgs e );
}
