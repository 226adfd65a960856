using valreza.AF.Core.Services;

namespace valreza.Learning.Core.IServices
{
    /// <summary>
    /// No member takes a client, profile or document filter, so each one acts on all data of its
    /// kind. The reset methods return nothing, so the caller cannot tell from the call how much was
    /// changed.
    /// </summary>
    public interface IDeveloperUtilsService : IService
    {
        /// <summary>
        /// Moves all documents in the archives and depots configured for recognition.
        /// </summary>
        void MoveAllDocsToRecognition();

        /// <summary>
        /// Resets all lookups to their initial state.
        /// </summary>
        void ResetLookups();

        /// <summary>
        /// Resets all data concerning training.
        /// </summary>
        void ResetTraining();

        /// <summary>
        /// Resets all custom settings to their initial state.
        /// </summary>
        void ResetCustomSettings();

        /// <summary>
        /// Resets all data concerning recognition. <paramref name="resetClient"/> indicates whether to also reset client data concerning recognition, e.g. ClientIdentification since it may contain customer data. 
        /// </summary>
        /// <param name="resetClient">Indicates whether to also reset client data.</param>
        void ResetRecognition(bool resetClient);

        /// <summary>
        /// Checks the time to write and read 10 MB.
        /// </summary>
        /// <returns>Returns a message with the results of the benchmark.</returns>
        string CheckDiskPerformance();
    }
}
