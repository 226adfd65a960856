/*
 * Contract for filter items: an active flag and a list of filter texts.
 */
using valreza.AF.Common.Recognition;
using System.Collections.Generic;

namespace valreza.LearningTool.UI.FingerprintControls
{
    public interface IFilterItem
    {
        bool Active { get; set; }
        List<FilterTextItem> Texts { get; set; }
    }
}
