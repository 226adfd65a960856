using valreza.Workflow.Core.Domain;

namespace valreza.Workflow.Core
{
    /// <summary>
    /// Interface for a station.
    /// </summary>
    public interface IWorkStation
    {
        /// <summary>
        /// Gets the station identity.
        /// </summary>
        /// <value>The identity.</value>
        WorkstationConfigData Identity { get; }

        /// <summary>
        /// Actual state of station. If true than the station is stopped.
        /// </summary>
        /// <value><c>true</c> if paused; otherwise, <c>false</c>.</value>
        bool Paused { get; set; }

        /// <summary>
        /// Actual state of station. If true than the station is started.
        /// </summary>
        /// <value><c>true</c> if running; otherwise, <c>false</c>.</value>
        bool Running { get; set; }

        /// <summary>
        /// Information if the station can be closed or not.
        /// </summary>
        bool CanExit { get; }

        /// <summary>
        /// Close the workstation and all subsystems.
        /// </summary>
        void Exit(int exitCode = 0);

        /// <summary>
        /// Gets or sets the document manager.
        /// </summary>
        /// <value>Our own document manager.</value>
        IDocumentManager DocumentManager { get; set; }
    }
}
