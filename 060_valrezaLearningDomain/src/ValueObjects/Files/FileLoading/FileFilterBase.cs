/*
 * Abstract base for file filters that holds the active and load-always switches and a list of
 * filter modifications. The constructor creates that list empty, so subclasses start with a
 * non-null list.
 */
using System.Collections.Generic;

namespace valreza.Learning.Domain.ValueObjects.Files.FileLoading
{
    public abstract class FileFilterBase : IFileFilter
    {
        bool active;
        List<IFileFilterMod> filterModifications;
        bool loadAlways;

        public bool LoadAlways
        {
            get { return loadAlways; }
            set { loadAlways = value; }
        }

        public bool Active
        {
            get
            {
                return active;
            }
            set
            {
                active = value;
            }
        }

        /// <summary>
        /// Returns null unless a subclass overrides it.
        /// </summary>
        public virtual string Name
        {
            get
            {
                return null;
            }
        }

        public List<IFileFilterMod> FilterModifications
        {
            get
            {
                return filterModifications;
            }
            // Only subclasses can replace the list; other callers change its contents through the
            // getter.
            protected set
            {
                filterModifications = value;
            }
        }

        protected FileFilterBase()
        {
            filterModifications = new List<IFileFilterMod>();
        }
    }
}
