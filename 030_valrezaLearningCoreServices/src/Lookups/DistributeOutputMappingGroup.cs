/*
 * Rescales the SplitDistribution shares of output mapping groups so they add up to a target total
 * (1 by default), changing the groups in place. GetRest reports how much of a whole is still
 * undistributed, accepting shares written either as fractions or as percentages.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;

namespace valreza.Learning.Core.Services.Lookups
{
    using valreza.Learning.Domain.Entities.Lookup;

    public class DistributeOutputMappingGroup
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DistributeOutputMappingGroup));
        public bool DistributeToTotalSum(ICollection<OutputMappingGroup> outputMappingGroups)
        {
            // Defaults the target total to 1, so the shares are treated as fractions of a whole.
            return this.DistributeToTotalSum(outputMappingGroups, 1);
        }

        /// <summary>
        /// Returns true when any share was rescaled. Example: shares 0.3 and 0.5 sum to 0.8, so the
        /// factor is 1.25; the shares become 0.375 and 0.625, a warning is logged and the method
        /// returns true. A lone group is first forced to 1.0 and then scaled to totalSum.
        /// </summary>
        public bool DistributeToTotalSum(ICollection<OutputMappingGroup> outputMappingGroups, decimal totalSum)
        {
            if (!outputMappingGroups.Any())
                return false;

            bool changed = false;
            if (outputMappingGroups.Count == 1)
            {
                OutputMappingGroup outputMappingGroup = outputMappingGroups.First();
                changed = outputMappingGroup.SplitDistribution != 1.0m;
                outputMappingGroup.SplitDistribution = 1.0m;
            }

            decimal sum = outputMappingGroups.Sum(x => x.SplitDistribution);
            // A zero sum would divide by zero, so the shares are left unchanged and false is
            // returned.
            if (sum == 0)
                return false;
            decimal factor = totalSum / sum;
            // The factor is rounded to 7 places only to decide whether scaling is needed; the
            // unrounded factor is used for the actual multiplication.
            decimal firstFactor = factor.Round(7, RoundingMode.Normal);
            if (firstFactor != 1.0m)
            {
                // A factor above 1 means the shares sum to less than the target; below 1 means
                // they exceed it.
                if (firstFactor > 1)
                {
                    _log.WarnFormat("Es wurde nicht alles verteilt! Werte werden um den Faktor {0} erhöht!", firstFactor);
                }
                else if (firstFactor < 1)
                {
                    _log.WarnFormat("Es wurde zu viel verteilt! Werte werden um den Faktor {0} verringert!", firstFactor);
                }
                foreach (OutputMappingGroup outputMappingGroup in outputMappingGroups)
                {
                    decimal splitSum = outputMappingGroup.SplitDistribution * factor;
                    // Each scaled share is rounded to 6 places, so the new shares can miss the
                    // target by a small rounding amount.
                    splitSum = splitSum.Round(6, RoundingMode.Normal);
                    if (outputMappingGroup.SplitDistribution != splitSum)
                    {
                        outputMappingGroup.SplitDistribution = splitSum;
                    }
                }

                return true;
            }
            return changed;
        }

        /// <summary>
        /// Returns 1 minus the sum of the shares, and the shares themselves through parts. If any
        /// share exceeds 1, all shares are treated as percentages and divided by 100. Example: 30
        /// and 50 give parts 0.3 and 0.5 and a rest of 0.2, the same result as for 0.3 and 0.5. An
        /// empty collection gives 1 and an empty list. The rest is negative when the shares exceed
        /// the whole.
        /// </summary>
        public decimal GetRest(ICollection<OutputMappingGroup> outputMappingGroups, out List<decimal> parts)
        {
            parts = new List<decimal>();
            if (!outputMappingGroups.Any())
                return 1.0m;

            bool isBigValue = outputMappingGroups.Max(x => x.SplitDistribution) > 1.0m;
            decimal sum = outputMappingGroups.Sum(x => x.SplitDistribution);
            if (isBigValue)
            {
                sum /= 100.0m;
                parts = outputMappingGroups.Select(x => x.SplitDistribution / 100.0m).ToList();
            }
            else
            {
                parts = outputMappingGroups.Select(x => x.SplitDistribution).ToList();
            }
            return 1.0m - sum;
        }
    }
}
