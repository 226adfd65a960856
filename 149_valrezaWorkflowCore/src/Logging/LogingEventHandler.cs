/*
 * Callback signature for LoggingEventArgs subscribers registered through
 * ILogging.AttachEventHandler.
 */
namespace valreza.Workflow.Core.Logging
{
    public delegate void LogingEventHandler(LoggingEventArgs e);
}
