/*
 * Holds the settings passed through IdentificationInput to VehicleRanking: a minimum character
 * count for type matching, plus the connection string and table of a voting map. Both factories
 * set the count to 2 and the table to GarsatixRankingLookup; they differ only in the connection
 * string.
 */
using System.Linq;

namespace Garsatix
{
    public class VotingConfig
    {
        int typeMatchingMinCharacterCount;
        string votingMapConnectionString;
        string votingMapTable;

        public string VotingMapConnectionString
        {
            get { return votingMapConnectionString; }
            set { votingMapConnectionString = value; }
        }
        public string VotingMapTable
        {
            get { return votingMapTable; }
            set { votingMapTable = value; }
        }
        public int TypeMatchingMinCharacterCount
        {
            get { return typeMatchingMinCharacterCount; }
            set { typeMatchingMinCharacterCount = value; }
        }

        /// <summary>
        /// The given connection string is stored as is, null included.
        /// </summary>
        public static VotingConfig GetDefaultConfig(string connectionString)
        {
            var config = new VotingConfig
            {
                typeMatchingMinCharacterCount = 2,
                votingMapTable = "GarsatixRankingLookup",
                votingMapConnectionString = connectionString
            };
            return config;
        }

        public static VotingConfig GetDefaultConfig()
        {
            // Without an argument, a built-in local connection string is used.
            var config = new VotingConfig
            {
                typeMatchingMinCharacterCount = 2,
                votingMapTable = "GarsatixRankingLookup",
                votingMapConnectionString = "Data Source=(local);Initial Catalog=Lookup;Integrated Security=True;Persist Security Info=True;MultipleActiveResultSets=True"
            };
            return config;
        }
    }
}
