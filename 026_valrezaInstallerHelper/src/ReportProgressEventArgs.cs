/*
 * Immutable event data that carries a status message and a progress value, both checked once in
 * the constructor and exposed read-only.
 */
using System;

namespace valreza.Installer.Helper
{
    public class ReportProgressEventArgs : EventArgs
    {
        private readonly string _message;
        private readonly int _progress;

        public string Message
        { get { return _message; } }
        public int Progress
        { get { return _progress; } }

        public ReportProgressEventArgs(string message, int progress)
        {
            if (message == null)
                throw new ArgumentNullException("message");

            // Both bounds are inclusive, so 0 and 100 are accepted, while -1 or 101 throw with the
            // rejected value attached.
            if (progress < 0)
                throw new ArgumentOutOfRangeException("progress", progress, "Value must between 0 and 100");

            if (progress > 100)
                throw new ArgumentOutOfRangeException("progress", progress, "Value must between 0 and 100");

            _message = message;
            _progress = progress;
        }
    }
}
