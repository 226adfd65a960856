/*
 * Event signature raised when starting the services has completed.
 */
namespace valreza.CaptureThis.Common.Workflow
{
    public delegate void ServicesStartedCompletedEventHandler(object sender, ServicesStartedCompletedEventArgs e);
}
