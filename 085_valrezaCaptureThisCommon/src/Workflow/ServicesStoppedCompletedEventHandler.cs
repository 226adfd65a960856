/*
 * Event signature raised when stopping the services has completed.
 */
namespace valreza.CaptureThis.Common.Workflow
{
    public delegate void ServicesStoppedCompletedEventHandler(object sender, ServicesStoppedCompletedEventArgs e);
}
