/*
 * Puts factual-check internal names into a fixed display order: by check category, then by check
 * step, then Status before Text. Each of these is matched by substring. Names that match none of
 * the patterns keep their input order and come at the end.
 */
using System.Collections.Generic;
using System.Linq;

namespace valreza.CaptureThis.Common.Recognition
{
    public class FactualCheckInternalNameSort
    {
        public IList<string> Sort(IEnumerable<string> internalNames)
        {
            var result = new List<string>();
            string[] checkCategories = new[] { "ArticleRowCheck", "OrderCheck", "OrderRowCheck", "DeliveryCheck", "DeliveryRowCheck", "JobNumberCheck", "JobNumberRowCheck" };
            for (int checkCategoryIndex = 0; checkCategoryIndex < checkCategories.Length; checkCategoryIndex++)
            {
                string checkCategory = checkCategories[checkCategoryIndex];
                // The input must be enumerable many times, and a null entry throws here. Example:
                // ["Foo", "OrderCheck_Amount_Text", "ArticleRowCheck_Quantity_Status",
                // "OrderCheck_Amount_Status"] gives ArticleRowCheck_Quantity_Status,
                // OrderCheck_Amount_Status, OrderCheck_Amount_Text, Foo.
                var fieldResultsByCheckCategory = internalNames.Where(x => x.Contains(checkCategory)).ToList();
                string[] checkSteps = new[] { "NumberOnDocument", "NumberInReferenceSystemUnique", "Rowmatch", "Sender", "ServicePeriod", "Quantity", "Amount", "Locked" };
                for (int checkStepIndex = 0; checkStepIndex < checkSteps.Length; checkStepIndex++)
                {
                    string checkStep = checkSteps[checkStepIndex];
                    var fieldResultByCheckStep = fieldResultsByCheckCategory.Where(x => x.Contains(checkStep)).ToList();
                    string[] resultTypes = new[] { "Status", "Text" };
                    for (int resultTypeIndex = 0; resultTypeIndex < resultTypes.Length; resultTypeIndex++)
                    {
                        string resultType = resultTypes[resultTypeIndex];
                        foreach (var item in fieldResultByCheckStep.Where(x => x.Contains(resultType)))
                        {
                            result.Add(item);
                        }
                    }
                }
            }
            foreach (var internalName in internalNames)
            {
                // The Contains test stops names already placed by the loops above from being added
                // again. It also keeps only the first copy of a repeated leftover name.
                if (!result.Contains(internalName))
                {
                    result.Add(internalName);
                }
            }
            return result;
        }
    }
}
