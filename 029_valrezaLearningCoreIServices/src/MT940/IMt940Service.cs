using valreza.AF.Core.Services;
namespace valreza.Learning.Core.IServices.MT940
{
    /// <summary>
    /// Provides functions for working with MT 940 documents.
    /// </summary>
    public interface IMt940Service : IService
    {
        /// <summary>
        /// Searches the value by means of the passed search values.
        /// </summary>
        /// <param name="intendedUse">Intended use</param>
        /// <param name="accountNumber">Account number</param>
        /// <param name="amount">Amount</param>
        /// <returns>Search result as JSON string.</returns>
        string SearchValue(string intendedUse, string accountNumber, decimal amount);

        /// <summary>
        /// Adds/updates a value in the MT 940 JSON search file.
        /// </summary>
        /// <param name="archiveId">Archive ID</param>
        /// <param name="intendedUse">Intended use</param>
        /// <param name="accountNumber">Account number</param>
        /// <param name="amount">Amount</param>
        void AddValue(string archiveId, string intendedUse, string accountNumber, string amount);
    }
}
