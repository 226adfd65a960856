/*
 * Keeps the last error of an object and notifies subscribers whenever LastError is assigned,
 * including assignments of null.
 */
using System;
using System.Collections.Generic;
using valreza.Workflow.Core.Logging;

namespace valreza.Workflow.Core.Exceptions
{
    /// <summary>
    /// Base for stations and storages: keeps the last error and raises LastErrorChanged when it is set.
    /// </summary>
    public abstract class ObjectWithErrorHandling
    {
        protected ILogging _logger;
        private Exception _lastError;

        public event LastErrorChangedEventHandler LastErrorChanged;

        [Obsolete("Use Log4Net")]
        public ILogging Logger
        {
            get { return _logger; }
            set { _logger = value; }
        }

        public Exception LastError
        {
            get { return _lastError; }
            set
            {
                // The field is stored before the event fires, so handlers that read LastError or
                // HasError see the new value.
                _lastError = value;
                LastErrorChanged?.Invoke(new LastErrorChangedEventArgs(value));
            }
        }

        public bool HasError
        {
            get { return _lastError != null; }
        }

        public void ClearError()
        {
            // Writes the field directly, so unlike setting LastError to null, this raises no
            // LastErrorChanged event.
            _lastError = null;
        }

        public virtual void InitializeErrorHandling(Dictionary<string, string> settingsIn)
        {
            ClearError();
        }
    }
}
