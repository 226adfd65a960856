/*
 * Event data exposing a single RunUpdate flag, which handlers can read and change.
 */
using System;

namespace valreza.Learning.Core.IServices.Events
{
    public class DifferentVersionsFoundEventArgs : EventArgs
    {
        private bool runUpdate;

        /// <summary>
        /// Settable, so a handler can change the value the constructor received.
        /// </summary>
        public bool RunUpdate
        {
            get { return runUpdate; }
            set { runUpdate = value; }
        }

        public DifferentVersionsFoundEventArgs(System.Version dbVersion, System.Version assemblyVersion, bool runUpdate)
        {
            this.runUpdate = runUpdate;
        }
    }
}
