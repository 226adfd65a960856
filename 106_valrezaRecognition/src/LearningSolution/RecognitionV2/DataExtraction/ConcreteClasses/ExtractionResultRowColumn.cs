/*
 * One named result column holding the candidate texts that extractors found for it. Values starts
 * empty.
 */
using System.Collections.Generic;

namespace valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.ConcreteClasses
{
    public class ExtractionResultRowColumn
    {
        public ExtractionResultRowColumn(string key)
        {
            Key = key;

            Values = new List<string>();
        }

        public string Key { get; }
        public List<string> Values { get; }

    }
}
