/*
 * Empty argument type: an instance carries no data, so receiving one only signals that the event
 * happened.
 */
namespace valreza.CompletionV2.WinForm.BaseControls
{
    public class DoctypeSelectedEventHandlerArgs
    {
        public DoctypeSelectedEventHandlerArgs()
        {

        }
    }
}
