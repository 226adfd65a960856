/*
 * Narrows a set of recognition results to those whose address analysis best supports a match,
 * ranking them by which name, zip, city and country flags were set.
 * GetBestResultsByAddressContainer drops results without an AddressAnalyzeResult and passes the
 * rest to FilterResultsV4, which requires a name match and then tries stricter to looser location
 * tiers in turn, returning the first tier that is non-empty. FilterResultsV1 and FilterResultsV2
 * are alternative cascades over the same flags with different tier orders and name gates. The
 * class keeps no state between calls.
 */
using valreza.Learning.Domain.ValueObjects.Recognition.ValueLists;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Core.Services.Recognition
{
    public class AddressResultContainerAnalyzer
    {
        /// <summary>
        /// Results are returned in their input order. When at least one result carries an address
        /// analysis, only the V4 cascade's output is returned, which can be an empty list even
        /// though the input was not empty.
        /// </summary>
        internal List<FullTextRecognitionResultForKey> GetBestResultsByAddressContainer(IEnumerable<FullTextRecognitionResultForKey> results)
        {
            // The filters read AddressAnalyzeResult flags without null checks, so this step is
            // what keeps them from dereferencing null.
            var resultsWithAdressContainer = results.Where(c => c.AddressAnalyzeResult != null).ToList();
            if (resultsWithAdressContainer.Any())
            {
                var filteredResults = FilterResultsV4(resultsWithAdressContainer);
                return filteredResults.ToList();
            }

            // Fallback when no result has an address analysis at all: every input result is
            // returned unfiltered, including an empty list for empty input.
            return results.ToList();
        }

        /// <summary>
        /// Example: A has a name and zip, B has a name and city, and C has no name flag; the name
        /// gate keeps A and B, no one has both city and zip, so the zip tier returns [A].
        /// </summary>
        private IList<FullTextRecognitionResultForKey> FilterResultsV4(List<FullTextRecognitionResultForKey> allResultsWithAddressContainer)
        {
            if (allResultsWithAddressContainer.Any())
            {
                var allResultsWithNameMatch = allResultsWithAddressContainer
                    .Where(c => c.AddressAnalyzeResult.FullNameFound || c.AddressAnalyzeResult.NameStartFound)
                    .ToList();

                // Without a full name or name start, a result is never kept, whatever its location
                // flags are.
                if (!allResultsWithNameMatch.Any())
                    return new List<FullTextRecognitionResultForKey>();

                var matchedCityZip = allResultsWithNameMatch.Where
                    (c => c.AddressAnalyzeResult.CityFound && c.AddressAnalyzeResult.ZipFound).ToList();

                // Each tier is checked only when every earlier tier came back empty, so the order
                // of these checks sets the ranking.
                if (matchedCityZip.Any())
                    return matchedCityZip.ToList();

                var matchedZip = allResultsWithNameMatch.Where
                    (c => c.AddressAnalyzeResult.ZipFound).ToList();

                if (matchedZip.Any())
                    return matchedZip.ToList();

                var matchedCity = allResultsWithNameMatch.Where
                    (c => c.AddressAnalyzeResult.CityFound).ToList();

                if (matchedCity.Any())
                    return matchedCity.ToList();

                var matchedCountry = allResultsWithNameMatch.Where
                    (c => c.AddressAnalyzeResult.CountryFound).ToList();

                if (matchedCountry.Any())
                    return matchedCountry.ToList();

                // Reached only when no name-matched result has a city, zip or country flag, so the
                // whole name-matched set is returned.
                if (allResultsWithNameMatch.Any())
                    return allResultsWithNameMatch.ToList();
            }

            return new List<FullTextRecognitionResultForKey>();
        }

        /// <summary>
        /// Unlike V4, there is no separate name gate; each tier combines a name flag with zip and
        /// city flags, and the first tier with any hits is returned. Results matching no tier yield
        /// an empty list.
        /// </summary>
        private IList<FullTextRecognitionResultForKey> FilterResultsV1(List<FullTextRecognitionResultForKey> allResultsWithAddressContainer)
        {
            if (allResultsWithAddressContainer.Any())
            {
                // Strictest tier, which needs a full name, full zip and full city together.
                var fullNameFound = allResultsWithAddressContainer.Where(c =>
                                c.AddressAnalyzeResult.FullNameFound
                                && c.AddressAnalyzeResult.FullZipFound
                                && c.AddressAnalyzeResult.FullCityFound).ToList();

                if (fullNameFound.Any())
                    return fullNameFound;

                fullNameFound = allResultsWithAddressContainer.Where(c =>
                                       c.AddressAnalyzeResult.FullNameFound
                                       && c.AddressAnalyzeResult.FullZipFound
                                       && c.AddressAnalyzeResult.CityStartFound).ToList();

                if (fullNameFound.Any())
                    return fullNameFound;

                fullNameFound = allResultsWithAddressContainer.Where(c =>
                                      c.AddressAnalyzeResult.FullNameFound
                                      && c.AddressAnalyzeResult.ZipStartFound
                                      && c.AddressAnalyzeResult.CityStartFound).ToList();

                if (fullNameFound.Any())
                    return fullNameFound;
                fullNameFound = allResultsWithAddressContainer.Where(c =>
                                    c.AddressAnalyzeResult.FullNameFound
                                    && c.AddressAnalyzeResult.ZipStartFound
                                    && c.AddressAnalyzeResult.CityPartFound).ToList();

                if (fullNameFound.Any())
                    return fullNameFound;
                // Tiers from here on accept a name start instead of a full name, so a full-name
                // result at a weaker zip or city level still outranks them.
                fullNameFound = allResultsWithAddressContainer.Where(c =>
                                   c.AddressAnalyzeResult.NameStartFound
                                   && c.AddressAnalyzeResult.ZipStartFound
                                   && c.AddressAnalyzeResult.CityStartFound).ToList();

                if (fullNameFound.Any())
                    return fullNameFound;
                fullNameFound = allResultsWithAddressContainer.Where(c =>
                                     c.AddressAnalyzeResult.NameStartFound
                                     && c.AddressAnalyzeResult.ZipPartFound
                                     && c.AddressAnalyzeResult.CityPartFound).ToList();

                if (fullNameFound.Any())
                    return fullNameFound;
                fullNameFound = allResultsWithAddressContainer.Where(c =>
                                     c.AddressAnalyzeResult.NameStartFound
                                     && c.AddressAnalyzeResult.FullZipFound
                                     && c.AddressAnalyzeResult.FullCityFound).ToList();

                if (fullNameFound.Any())
                    return fullNameFound;

                fullNameFound = allResultsWithAddressContainer.Where(c =>
                                    c.AddressAnalyzeResult.NameStartFound
                                    && c.AddressAnalyzeResult.FullZipFound
                                    && c.AddressAnalyzeResult.FullCityFound).ToList();

                if (fullNameFound.Any())
                    return fullNameFound;
            }

            return new List<FullTextRecognitionResultForKey>();
        }

        /// <summary>
        /// Like V4, but the name gate is wider and the tiers before the plain city-and-zip tier
        /// also weigh how strongly the name matched.
        /// </summary>
        private IList<FullTextRecognitionResultForKey> FilterResultsV2(List<FullTextRecognitionResultForKey> allResultsWithAddressContainer)
        {
            if (allResultsWithAddressContainer.Any())
            {
                // A partial name counts only when backed by location evidence: either a city start
                // alone, or a full city or city start combined with a full zip or zip start.
                var allResultsWithNameMatch = allResultsWithAddressContainer
                    .Where(c => c.AddressAnalyzeResult.FullNameFound || c.AddressAnalyzeResult.NameStartFound
                               || (c.AddressAnalyzeResult.NamePartFound && c.AddressAnalyzeResult.CityStartFound)
                               || (c.AddressAnalyzeResult.NamePartFound && c.AddressAnalyzeResult.FullCityFound && c.AddressAnalyzeResult.FullZipFound)
                               || (c.AddressAnalyzeResult.NamePartFound && c.AddressAnalyzeResult.FullCityFound && c.AddressAnalyzeResult.ZipStartFound)
                               || (c.AddressAnalyzeResult.NamePartFound && c.AddressAnalyzeResult.CityStartFound && c.AddressAnalyzeResult.FullZipFound)
                               || (c.AddressAnalyzeResult.NamePartFound && c.AddressAnalyzeResult.CityStartFound && c.AddressAnalyzeResult.ZipStartFound))
                    .ToList();

                // Highest tier: a full city, full zip and full name all at once.
                var matchedCityZip = allResultsWithNameMatch.Where
                    (c => c.AddressAnalyzeResult.FullCityFound && c.AddressAnalyzeResult.FullZipFound
                                                               && c.AddressAnalyzeResult.FullNameFound).ToList();

                if (matchedCityZip.Any())
                    return matchedCityZip.ToList();

                var matchedCity = allResultsWithNameMatch.Where
                    (c => c.AddressAnalyzeResult.CityFound && c.AddressAnalyzeResult.ZipFound
                                                           && c.AddressAnalyzeResult.FullNameFound).ToList();

                if (matchedCity.Any())
                    return matchedCity.ToList();

                // A result with a name start but not a full name can only reach the tiers from
                // here on.
                matchedCity = allResultsWithNameMatch.Where
                    (c => c.AddressAnalyzeResult.CityFound && c.AddressAnalyzeResult.ZipFound
                                                           && c.AddressAnalyzeResult.NameStartFound).ToList();

                if (matchedCity.Any())
                    return matchedCity.ToList();

                // Here a result that passed the gate only through a partial name becomes eligible,
                // provided it has both city and zip.
                var matchedCityZipOnly = allResultsWithNameMatch.Where
                    (c => c.AddressAnalyzeResult.CityFound && c.AddressAnalyzeResult.ZipFound).ToList();

                if (matchedCityZipOnly.Any())
                    return matchedCityZipOnly.ToList();

                var matchedZip = allResultsWithNameMatch.Where
                    (c => c.AddressAnalyzeResult.ZipFound).ToList();

                if (matchedZip.Any())
                    return matchedZip.ToList();

                var matchedCityOnly = allResultsWithNameMatch.Where
                    (c => c.AddressAnalyzeResult.CityFound).ToList();

                if (matchedCityOnly.Any())
                    return matchedCityOnly.ToList();

                var matchedCountry = allResultsWithNameMatch.Where
                    (c => c.AddressAnalyzeResult.CountryFound).ToList();

                if (matchedCountry.Any())
                    return matchedCountry.ToList();

                // There is no early return after the name gate, so an empty gate falls through
                // every tier and reaches the empty list below.
                if (allResultsWithNameMatch.Any())
                    return allResultsWithNameMatch.ToList();
            }

            return new List<FullTextRecognitionResultForKey>();
        }
    }
}
