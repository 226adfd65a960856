using System.Collections.Generic;
using System.Drawing;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.LineItems;

namespace valreza.Learning.Core.Services.LineItems.Recognition
{
    public interface IRegionForUnknownItemsChecker
    {
        /// <summary>
        /// Checks a region for unknown items, skipping anything inside the regions to ignore.
        /// </summary>
        RegionCheckResult Check(SinglePageResultReader reader, Rectangle regionToCheck,
            List<Rectangle> regionsToIgnore);

        /// <summary>
        /// Checks the specified reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="regionToCheck">The region to check.</param>
        /// <param name="regionsToIgnore">The regions to ignore.</param>
        /// <param name="min">Minimum quantity.</param>
        /// <param name="max">Maximum quantity.</param>
        RegionCheckResult Check(SinglePageResultReader reader, Rectangle regionToCheck,
            List<Rectangle> regionsToIgnore, int min, int max);
    }
}
