/*
 * Serializable entity that ties a normalization provider to a table type and a validity container.
 * TableType starts as General, and the provider and container start null, so callers must set them
 * before use.
 */
using System;
using valreza.Learning.Domain.ValueObjects.CI;

namespace valreza.Learning.Domain.Entities.CI
{
    [Serializable]
    public class OcrNormalization : EntityBase
    {
        private OcrNormalizationBase formatProvider;
        public OcrNormalizationBase NormalizationProvider
        {
            get { return formatProvider; }
            set { formatProvider = value; }
        }

        private OcrNormalizationTable tableType = OcrNormalizationTable.General;

        private ValueObjects.CI.CiDbContentContainer validityContainer;
        public ValueObjects.CI.CiDbContentContainer ValidityContainer
        {
            get { return validityContainer; }
            set { validityContainer = value; }
        }

        public OcrNormalizationTable TableType
        {
            get { return tableType; }
            set { tableType = value; }
        }
    }
}
