using System.Collections.Generic;
using System.Linq;
using valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.ConcreteClasses;

namespace valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.Interfaces
{
    /// <summary>
    /// Column list with lookup by exact key. Each lookup is a linear scan that returns the first
    /// match.
    /// </summary>
    public class ExtractionResultRowColumnList : List<ExtractionResultRowColumn>
    {
        public ExtractionResultRowColumn GetByKey(string key)
        {
            // Returns null when no column has the key.
            var col = this.FirstOrDefault(x => x.Key.Equals(key));
            return col;
        }

        public bool ContainsKey(string key)
        {
            var cont = this.Any(x => x.Key.Equals(key));
            return cont;
        }
    }
}
