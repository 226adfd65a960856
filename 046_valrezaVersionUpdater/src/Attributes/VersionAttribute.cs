using System;
using valreza.VersionUpdater.Interfaces;

namespace valreza.VersionUpdater.Attributes
{
    /// <summary>
    /// Attribut zur Kennzeichnung von Klassen, die <see cref="IVersionUpdateStep"/> implementieren.
    /// Definiert Version, Index und ob die Version noch in der Entwicklung ist.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class VersionAttribute : Attribute
    {
        private Version _version;
        private int _index;
        private bool _inDevelopment;
        private bool _isHidden;

        /// <summary>
        /// Gibt die Versionsnummer des Updates an.
        /// </summary>
        public Version Version
        {
            get => _version;
            set => _version = value;
        }

        /// <summary>
        /// Gibt die Reihenfolge an, in der die Updates ausgeführt werden.
        /// </summary>
        public int Index
        {
            get => _index;
            set => _index = value;
        }

        /// <summary>
        /// Gibt an, ob diese Version noch im Status 'in Entwicklung' ist.
        /// </summary>
        public bool InDevelopment
        {
            get => _inDevelopment;
            set => _inDevelopment = value;
        }

        /// <summary>
        /// Stored only here. ToString does not include it.
        /// </summary>
        public bool IsHidden
        {
            get => _isHidden;
            set => _isHidden = value;
        }

        /// <summary>
        /// Initialisiert eine neue Instanz von <see cref="VersionAttribute"/> mit Versionselementen.
        /// </summary>
        /// <param name="major">Haupt-Version.</param>
        /// <param name="minor">Neben-Version.</param>
        /// <param name="build">Build-Nummer.</param>
        /// <param name="revision">Revision.</param>
        /// <param name="index">Index für Sortierung.</param>
        /// <param name="inDevelopment">Gibt an, ob die Version in Entwicklung ist.</param>
        /// <param name="abortIfFails">Not kept: a failing step stops the whole run anyway. breakUpdate and warnUpdate are not kept either; nothing reads them.</param>
        public VersionAttribute(int major, int minor, int build, int revision, int index, bool inDevelopment = false, bool isHidden = false,
            bool breakUpdate = false, bool warnUpdate = false, bool abortIfFails = false)
        {
            // The revision argument is always overwritten with 0. For example, (1, 2, 3, 9, ...)
            // yields version 1.2.3.0.
            revision = 0;
            _version = new Version(major: major, minor: minor, build: build, revision: revision);
            _index = index;
            _inDevelopment = inDevelopment;
            _isHidden = isHidden;
        }

        /// <summary>
        /// The form of the older steps: index 0, not in development, not hidden. The two flags of
        /// that form are not kept.
        /// </summary>
        public VersionAttribute(int major, int minor, int build, int revision = 0, bool defaultProfileOnly = false, bool needsToBeInstalled = false)
            : this(major, minor, build, revision, 0)
        {
        }

        /// <summary>
        /// Initialisiert eine neue Instanz von <see cref="VersionAttribute"/> mit einem Versions-String.
        /// </summary>
        /// <param name="version">Versionsnummer als String (z.?B. "1.2.3").</param>
        /// <param name="index">Index für Sortierung.</param>
        public VersionAttribute(string version, int index)
        {
            _version = new Version(version: version);
            _index = index;
        }

        /// <summary>
        /// Index stays 0 and both flags stay false.
        /// </summary>
        public VersionAttribute(string version)
        {
            _version = new Version(version: version);
        }

        public override string ToString()
        {
            // IsHidden is not part of this text.
            return $"Version: {_version}, Index: {_index}, InDevelopment: {_inDevelopment}";
        }
    }
}
