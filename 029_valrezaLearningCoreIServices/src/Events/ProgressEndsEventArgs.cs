/*
 * Event data carrying one message string, stored as given by the constructor and writable through
 * Message.
 */
using System;

namespace valreza.Learning.Core.IServices.Events
{
    public class ProgressEndsEventArgs : EventArgs
    {
        private string message;

        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        public ProgressEndsEventArgs(string message)
        {
            this.message = message;
        }
    }
}
