/*
 * Event signature raised when a single service has stopped.
 */
namespace valreza.CaptureThis.Common.Workflow
{
    public delegate void ServiceStoppedEventHandler(object sender, ServiceStoppedEventArgs e);
}
