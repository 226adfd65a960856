using valreza.Workflow.Core.Stations.Events;
using valreza.Workflow.Core.Domain;

namespace valreza.Workflow.Core
{
	/// <summary>
	/// Interface for automatic workstations.
	/// </summary>
	public interface IAutomaticWorkstation : IWorkStation
	{
		/// <summary>
		/// Initialize events from automatic workstation.
		/// </summary>
		void InitializeEvents();

        /// <summary>
        /// Setup user identity.
        /// </summary>
        void SetupIdentity();
	}
}
