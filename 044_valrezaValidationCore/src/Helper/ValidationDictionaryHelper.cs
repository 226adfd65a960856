/*
 * Builds a lookup from configured tax rate factors to the document's net amounts. Each rate slot
 * is paired with the net amount of the same number: slot 1 with Net1, slot 2 with Net2, slot 3
 * with Net3. Null rates are skipped, and the first slot to claim a rate keeps it. If two slots
 * share a rate, only the lower-numbered net amount survives. Callers choose whether slot 3 is
 * included and whether alternative rates are used.
 */
using valreza.Learning.Domain.Validation;
using System.Collections.Generic;

namespace valreza.Validation.Core.Helper
{
    public static class ValidationDictionaryHelper
    {
        public static Dictionary<decimal?, decimal?> CreateTaxNetDictionary(ValidationConfigContainer config, ValidationInputContainer container, bool ignoreNet3, bool useAlternatives = false)
        {
            Dictionary<decimal?, decimal?> taxDict = new Dictionary<decimal?, decimal?>();
            // With alternatives, slots 1 and 2 use their alternative rate when one is configured
            // and fall back to the base rate otherwise. Slot 3 adds both its base rate and its
            // alternative rate, and both map to Net3.
            if (useAlternatives)
            {
                if (config.BaseTaxRate1AlternativeAsFactor != null)
                {
                    if (!taxDict.ContainsKey(config.BaseTaxRate1AlternativeAsFactor))
                    {
                        taxDict.Add(config.BaseTaxRate1AlternativeAsFactor, container.Net1.Value);
                    }
                }
                else
                {
                    if (config.BaseTaxRate1AsFactor != null && !taxDict.ContainsKey(config.BaseTaxRate1AsFactor))
                    {
                        taxDict.Add(config.BaseTaxRate1AsFactor, container.Net1.Value);
                    }
                }
                if (config.BaseTaxRate2AlternativeAsFactor != null)
                {
                    if (!taxDict.ContainsKey(config.BaseTaxRate2AlternativeAsFactor))
                    {
                        taxDict.Add(config.BaseTaxRate2AlternativeAsFactor, container.Net2.Value);
                    }
                }
                else
                {
                    if (config.BaseTaxRate2AsFactor != null && !taxDict.ContainsKey(config.BaseTaxRate2AsFactor))
                    {
                        taxDict.Add(config.BaseTaxRate2AsFactor, container.Net2.Value);
                    }
                }
                // Setting ignoreNet3 leaves slot 3 out entirely, so the result has at most two
                // entries.
                if (!ignoreNet3)
                {
                    if (config.BaseTaxRate3AsFactor != null && !taxDict.ContainsKey(config.BaseTaxRate3AsFactor))
                    {
                        taxDict.Add(config.BaseTaxRate3AsFactor, container.Net3.Value);
                    }
                    if (config.BaseTaxRate3AlternativeAsFactor != null && !taxDict.ContainsKey(config.BaseTaxRate3AlternativeAsFactor))
                    {
                        taxDict.Add(config.BaseTaxRate3AlternativeAsFactor, container.Net3.Value);
                    }
                }
            }
            else
            {
                // Example: rates 0.19 and 0.07 with Net1 = 100 and Net2 = 50 give {0.19: 100,
                // 0.07: 50}. If both rates were 0.19, the result is {0.19: 100}.
                if (config.BaseTaxRate1AsFactor != null && !taxDict.ContainsKey(config.BaseTaxRate1AsFactor))
                {
                    taxDict.Add(config.BaseTaxRate1AsFactor, container.Net1.Value);
                }
                if (config.BaseTaxRate2AsFactor != null && !taxDict.ContainsKey(config.BaseTaxRate2AsFactor))
                {
                    taxDict.Add(config.BaseTaxRate2AsFactor, container.Net2.Value);
                }
                if (!ignoreNet3)
                {
                    if (config.BaseTaxRate3AsFactor != null && !taxDict.ContainsKey(config.BaseTaxRate3AsFactor))
                    {
                        taxDict.Add(config.BaseTaxRate3AsFactor, container.Net3.Value);
                    }
                }
            }

            // A value is null when its net amount is null. The dictionary is empty when no rate is
            // configured.
            return taxDict;
        }
    }
}
