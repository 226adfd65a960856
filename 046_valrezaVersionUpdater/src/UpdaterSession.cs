using System;
using valreza.Learning.Domain.Entities.Login;

namespace valreza.VersionUpdater
{
    /// <summary>
    /// What one update run knows about itself: the versions it runs between, the user it runs as and
    /// the kind of database. DatabaseVersionUpdater fills it before the steps run; the steps read it.
    /// </summary>
    public class UpdaterSession
    {
        public static UpdaterSession Instance { get; } = new UpdaterSession();

        public Version AssemblyVersion { get; set; }
        public Version AssemblyVersionWithRevision { get; set; }
        public Version DatabaseVersion { get; set; }
        public Login Login { get; set; }
        public bool IsDatabaseEmpty { get; set; }
        public bool IsDevelopmentDatabase { get; set; }
        public bool IsPreDefinedDatabase { get; set; }

        /// <summary>
        /// Set by a caller that runs the update without anyone at the screen: no dialogs.
        /// </summary>
        public bool NonInteractive { get; set; }
    }
}
