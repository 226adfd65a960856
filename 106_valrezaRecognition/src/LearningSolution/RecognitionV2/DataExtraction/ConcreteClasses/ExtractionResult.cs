using System.Collections.Generic;
using System.Linq;
using valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.Interfaces;

namespace valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.ConcreteClasses
{
    /// <summary>
    /// List-backed result. Rows are looked up by text hash and region type with linear scans.
    /// </summary>
    public class ExtractionResult : IExtractionResult
    {
        public List<ExtractionResultRow> Rows { get; set; } = new List<ExtractionResultRow>();

        public bool ContainsRegionWithType(int regionHash, int regionType)
        {
            var cont = Rows.Any(x => x.Hash == regionHash && x.RegionType == regionType);
            return cont;
        }

        public bool ContainsRegionHash(int regionHash)
        {
            var cont = Rows.Any(x => x.Hash == regionHash);
            return cont;
        }

        /// <summary>
        /// Returns null when no row matches both values.
        /// </summary>
        public ExtractionResultRow GetExtractionResultRow(int regionHash, int regionType)
        {
            var row = Rows.FirstOrDefault(x => x.Hash == regionHash && x.RegionType == regionType);
            return row;
        }
    }
}
