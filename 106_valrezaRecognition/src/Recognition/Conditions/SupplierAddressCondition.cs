/*
 * Lets the supplier step run unless a usable supplier match already exists. It passes at once when
 * the configuration stops the supplier search after the first match. Otherwise it fails as soon as
 * any page holds a SupplierRefId result whose Validity.IsSafe() returns true. With no results at
 * all it passes.
 */
using valreza.Recognition.Conditions;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition.Recognition.Conditions
{
    public class SupplierAddressCondition : ConditionBase
    {
        public override string ToString()
        {
            return "Supplier ausführen";
        }
        public override bool CheckCondition()
        {
            if (Configuration != null && Configuration.StopSupplierAfterFirstMatch)
            {
                return true;
            }
            if (_results != null)
            {
                foreach (var page in _results.PageResults)
                {
                    if (page.Value.ContainsKey("SupplierRefId"))
                    {
                        if (page.Value["SupplierRefId"].Validity.IsSafe())
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
    }
}
