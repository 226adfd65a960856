/*
 * Logging contract: Initialize from settings, Activate switches output on or off, and subscribers
 * attach through LogingEventHandler.
 */
using System.Collections.Generic;

namespace valreza.Workflow.Core.Logging
{
    public interface ILogging
    {
        bool Initialize(Dictionary<string, string> settingsIn);

        void OnLoggingEvent(LoggingEventArgs e);

        /// <summary>
        /// Convenience overload; only the message is required, and the rest default to Info and
        /// empty strings.
        /// </summary>
        void OnLoggingEvent(string newMessageIn, LogMessageType msgTypeIn = LogMessageType.Info,
            string curActionIn = "", string curModuleIn = "", string detailsIn = "");

        void AttachEventHandler(LogingEventHandler eventHandlerIn);

        void DetachEventHandler(LogingEventHandler eventHandlerIn);

        bool Activate(bool on);
    }
}
