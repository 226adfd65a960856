/*
 * Event arguments carrying an integer level, set by the constructor and still writable afterwards.
 */
using System;
using valreza.SplitThis.Configuration;

namespace valreza.Learning.WinForms.SplitThis
{
    public class LevelChangedEventArgs : EventArgs
    {
        public int Level { get; set; }

        public LevelChangedEventArgs(int level)
        {
            Level = level;
        }
    }
}
