namespace valreza.CaptureThis.Common.Workflow
{
    // Delegates, Event"Handler"s
    public delegate void ServiceStartedEventHandler(object sender, ServiceStartedEventArgs e);
}
