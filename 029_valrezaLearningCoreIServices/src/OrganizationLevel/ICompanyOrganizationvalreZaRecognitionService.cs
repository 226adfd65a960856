using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Core.IServices.OrganizationLevel
{
    /// <summary>
    /// Writes organisational-unit matches into a recognition container. Recognize replaces any
    /// earlier result rather than merging with it. RecognizeOrganizationalUnits returns the
    /// deduplicated matches, keeping the deepest level for each company. The regions argument may
    /// be null only for Recognize, where null means every region in the container. The flag on
    /// RecognizeOrganizationalUnits defaults to false, so receiver fields are not filled with every
    /// valid item unless a caller asks for it.
    /// </summary>
    public interface ICompanyOrganizationvalreZaRecognitionService
    {
        /// <summary>
        /// Tries to match the results of regions with <see cref="CompanyOrganizationalUnitValueRow"/>s and returns the MatchResults.
        /// If an already existing result exists, it is overwritten with the new one.
        /// </summary>
        /// <param name="container"></param>
        /// <param name="regions">The regions to determine the OE for. If this is null, all regions from the container are used.</param>
        void Recognize(RecognitionContainer container, List<RecognitionResult> regions = null);

        /// <summary>
        /// Tries to match the results of regions in a <paramref name="container"/> with <see cref="CompanyOrganizationalUnitValueRow"/>s and returns the MatchResults.
        /// If the same company can be identified multiple times, the values for the highest orgLevel are chosen, and the other values removed.
        /// The highest org-level is chosen, because it is always possible to determine multiple organizational unit values within a company, but not the other way around.
        /// So picking the highest org-level means that company specific subsidaries are picked over general company-only mentions.
        /// In case two entries that are equal (company with same orgLevel), one of them is picked at random and the others removed.
        /// </summary>
        /// <param name="container"></param>
        /// <returns></returns>
        MatchOeResultList RecognizeOrganizationalUnits(RecognitionContainer container, List<RecognitionResult> regions, bool writeAllValidCategorizedItemsToReceiverFields = false);
    }
}
