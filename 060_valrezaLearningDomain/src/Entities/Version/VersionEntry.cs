/*
 * Records one applied database update: a version string, two descriptions and the module, with
 * Version parsed from the string each time it is read.
 */
using System;

namespace valreza.Learning.Domain.Entities.Version
{
    /// <summary>
    /// A database update that was applied, with its version and module.
    /// </summary>
    [Serializable]
    public class VersionEntry : EntityBase
    {
        public VersionEntry(string version, string updateDescription, string description, string module)
        {
            VersionString = version;
            UpdateDescription = updateDescription;
            Description = description;
            Module = module;
        }

        public virtual string VersionString { get; set; }
        /// <summary>
        /// Parses the string on every access and returns null when TryParse fails. For example,
        /// "2.1.0" gives 2.1.0, while "2" or "abc" give null, because TryParse needs at least a
        /// major and a minor part.
        /// </summary>
        public virtual System.Version Version => System.Version.TryParse(VersionString, out var version) ? version : null;
        public virtual string UpdateDescription { get; set; }
        public virtual string Description { get; set; }
        public virtual string Module { get; set; }
    }
}
