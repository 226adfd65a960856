/*
 * Holds a step's outcome as a settable Success flag and Message; Success starts false, so a step
 * that never sets it counts as failed and makes Update throw.
 */
using valreza.VersionUpdater.Interfaces;

namespace valreza.VersionUpdater
{
    public class StandardVersionUpdateResult : IVersionUpdateResult
    {
        private bool _success = false;
        private string _message;

        public bool Success
        {
            get
            {
                return _success;
            }

            set
            {
                _success = value;
            }
        }

        public string Message
        {
            get
            {
                return _message;
            }

            set
            {
                _message = value;
            }
        }
    }
}
