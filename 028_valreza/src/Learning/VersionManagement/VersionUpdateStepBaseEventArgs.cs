/*
 * Progress arguments for version-update steps. Each one carries the target Version, a text
 * Description and a Percent value. The abstract base holds all of this state, and the Started and
 * Processing subclasses add only a constructor, so handlers tell the two apart by their type.
 */
using System;

namespace valreza.Learning.VersionManagement
{
    public abstract class VersionUpdateStepBaseEventArgs : EventArgs
    {
        private Version version;
        public Version Version { get { return version; } set { version = value; } }
        private string description;
        public string Description { get { return description; } set { description = value; } }

        private int percent;
        public int Percent { get { return percent; } set { percent = value; } }

        /// <summary>
        /// Because this constructor is protected, only derived classes can create instances. The
        /// public setters still let a handler change every value after construction.
        /// </summary>
        protected VersionUpdateStepBaseEventArgs(Version version, string description, int percent)
        {
            this.version = version;
            this.description = description;
            this.percent = percent;
        }

    }

    public class VersionUpdateStepStartedEventArgs : VersionUpdateStepBaseEventArgs
    {
        public VersionUpdateStepStartedEventArgs(Version version, string description, int percent) : base(version, description, percent) { }
    }

    public class VersionUpdateStepProcessingEventArgs : VersionUpdateStepBaseEventArgs
    {
        public VersionUpdateStepProcessingEventArgs(Version version, string description, int percent) : base(version, description, percent) { }
    }
}
