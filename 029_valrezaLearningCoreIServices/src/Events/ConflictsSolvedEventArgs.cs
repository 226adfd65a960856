/*
 * Event data with one flag, ReloadControls, which the constructor sets and handlers can change
 * afterwards.
 */
using System;

namespace valreza.Learning.Core.IServices.Events
{
    public class ConflictsSolvedEventArgs : EventArgs
    {
        public bool ReloadControls { get; set; }

        public ConflictsSolvedEventArgs(bool reloadControls)
        {
            ReloadControls = reloadControls;
        }

    }
}
