/*
 * Base for loggers that fan each message out to subscribed handlers through a protected event,
 * with an on/off switch. Subclasses subscribe their own handlers in their constructors, and
 * callers can add or remove more through AttachEventHandler and DetachEventHandler.
 * LoggingEventArgs is the payload carrying message, type, action, module and details.
 */
using System;
using System.Collections.Generic;

namespace valreza.Workflow.Core.Logging
{
    public abstract class LoggingBase : ILogging
    {
        protected LoggingBase()
        {
            _active = true;
        }

        public virtual bool Initialize(Dictionary<string, string> settings)
        {
            return true;
        }

        public virtual void OnLoggingEvent(LoggingEventArgs e)
        {
            // While inactive, or with no subscribers, the message is dropped silently.
            if (_active && LoggingEvent != null)
            {
                LoggingEvent(e);
            }
        }

        /// <summary>
        /// A convenience overload that packs the loose values into LoggingEventArgs and raises them
        /// through the same path.
        /// </summary>
        public virtual void OnLoggingEvent(
            string newMessageIn,
            LogMessageType msgTypeIn = LogMessageType.Info,
            string curActionIn = "",
            string curModuleIn = "",
            string detailsIn = "")
        {
            LoggingEventArgs e = new LoggingEventArgs(newMessageIn, msgTypeIn, curActionIn, curModuleIn, detailsIn);
            OnLoggingEvent(e);
        }

        /// <summary>
        /// Returns the new state, so Activate(false) returns false.
        /// </summary>
        public bool Activate(bool activateIn)
        {
            _active = activateIn;
            return _active;
        }

        public virtual void AttachEventHandler(LogingEventHandler eventHandlerIn)
        {
            LoggingEvent += eventHandlerIn;
        }


        public virtual void DetachEventHandler(LogingEventHandler eventHandlerIn)
        {
            LoggingEvent -= eventHandlerIn;
        }

        protected event LogingEventHandler LoggingEvent;
        protected bool _active;
    }

    /// <summary>
    /// The values are fixed at construction and exposed read-only, though subclasses can still
    /// change the protected fields.
    /// </summary>
    public class LoggingEventArgs : EventArgs
    {
        public LoggingEventArgs(
            string newMessageIn,
            LogMessageType msgTypeIn = LogMessageType.Info,
            string curActionIn = "",
            string curModuleIn = "",
            string detailsIn = "")
        {
            _message = newMessageIn;
            _message_type = msgTypeIn;
            _action = curActionIn;
            _module = curModuleIn;
            _details = detailsIn;
        }

        public string CurrentMessage
        {
            get
            {
                return _message;
            }
        }

        public LogMessageType MessageType
        {
            get
            {
                return _message_type;
            }
        }

        public string CurrentAction
        {
            get
            {
                return _action;
            }
        }

        public string CurrentModule
        {
            get
            {
                return _module;
            }
        }

        public string EventDetails
        {
            get
            {
                return _details;
            }
        }


        protected string _message;
        protected LogMessageType _message_type;
        protected string _action;
        protected string _module;
        protected string _details;
    }
}
