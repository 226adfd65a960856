/*
 * Event data for a starting progress: a message and two flags, CanStop and NoProgress, all set by
 * the constructor and all writable afterwards; the first two use backing fields, and NoProgress is
 * an auto-property.
 */
using System;

namespace valreza.Learning.Core.IServices.Events
{
    public class ProgressStartsEventArgs : EventArgs
    {
        private string message;
        private bool canStop;

        public bool NoProgress { get; set; }

        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        public bool CanStop
        {
            get { return canStop; }
            set { canStop = value; }
        }

        public ProgressStartsEventArgs(string message, bool canStop, bool noProgress)
        {
            this.message = message;
            this.canStop = canStop;
            NoProgress = noProgress;
        }
    }
}
