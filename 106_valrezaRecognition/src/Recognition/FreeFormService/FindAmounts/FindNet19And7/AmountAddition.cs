/*
 * Totals the net, gross and VAT amounts of a set of BrutNetVatCombination items. Each total is
 * summed on its first read and cached in a nullable field, so a later change to the held
 * collection does not alter a total that has already been read. HasTaxRateUsedMoreThanOneTime
 * regroups the combinations on every call instead. The nested comparer treats two instances as
 * equal when their three totals match, whatever combinations produced them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Recognition.Recognition.FreeFormService.FindAmounts.FindNet19And7;

public class AmountAddition
{
    /// <summary>
    /// Holds the same reference the caller passed; the constructor rejects null with
    /// ArgumentNullException.
    /// </summary>
    private readonly ICollection<BrutNetVatCombination> _amountCombinations;
    /// <summary>
    /// Null means not computed yet; after the first read of the matching property, each of these
    /// caches keeps its total from then on.
    /// </summary>
    private decimal? _netAmount;
    private decimal? _brutAmount;
    private decimal? _vatAmount;

    public AmountAddition(ICollection<BrutNetVatCombination> combinations)
    {
        _amountCombinations = combinations ?? throw new ArgumentNullException(nameof(combinations));
    }

    public ICollection<BrutNetVatCombination> AmountCombinations => _amountCombinations;

    /// <summary>
    /// Sums NetAmount over the combinations, e.g. 100.00 and 42.50 give 142.50, and an empty
    /// collection gives 0; BrutAmount and VatAmount follow the same pattern.
    /// </summary>
    public decimal NetAmount
    {
        get
        {
            if (_netAmount == null)
            {
                if (AmountCombinations == null || AmountCombinations.Count == 0)
                {
                    _netAmount = 0m;
                }
                else
                    _netAmount = AmountCombinations.Sum(c => c.NetAmount);
            }

            return _netAmount.Value;
        }
    }

    public decimal BrutAmount
    {
        get
        {
            if (_brutAmount == null)
            {
                if (AmountCombinations == null || AmountCombinations.Count == 0)
                {
                    _brutAmount = 0m;
                }
                else
                    _brutAmount = AmountCombinations.Sum(c => c.BrutAmount);
            }

            return _brutAmount.Value;
        }
    }

    public decimal VatAmount
    {
        get
        {
            if (_vatAmount == null)
            {
                if (AmountCombinations == null || AmountCombinations.Count == 0)
                {
                    _vatAmount = 0m;
                }
                else
                    _vatAmount = AmountCombinations.Sum(c => c.VatAmount);
            }

            return _vatAmount.Value;
        }
    }

    public bool HasTaxRateUsedMoreThanOneTime
    {
        get
        {
            // True when at least two combinations share one TaxRate, e.g. rates 19, 7, 19 form a
            // group of two for 19; an empty or all-distinct set gives false.
            var result = AmountCombinations.GroupBy(x => x.TaxRate).Any(x => x.Count() > 1);
            return result;
        }
    }

    public override string ToString()
    {
        return $"GrossTotal: {BrutAmount} NetTotal: {NetAmount} VatTotal: {VatAmount} Combinations: {AmountCombinations.Count}";
    }

    /// <summary>
    /// Compares the sums, computing any total that has not been read yet.
    /// </summary>
    public static IEqualityComparer<AmountAddition> AmountAdditionComparer { get; } = new AmountAdditionEqualityComparer();

    private sealed class AmountAdditionEqualityComparer : IEqualityComparer<AmountAddition>
    {
        public bool Equals(AmountAddition x, AmountAddition y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (ReferenceEquals(x, null)) return false;
            if (ReferenceEquals(y, null)) return false;
            // Instances of different runtime types are unequal even when their totals match.
            if (x.GetType() != y.GetType()) return false;
            return x.NetAmount == y.NetAmount && x.BrutAmount == y.BrutAmount &&
                   x.VatAmount == y.VatAmount;
        }

        /// <summary>
        /// Hashes the same three totals that Equals compares, so equal instances hash alike;
        /// unchecked keeps the multiply by 397 wrapping on overflow even in a checked build.
        /// </summary>
        public int GetHashCode(AmountAddition obj)
        {
            unchecked
            {
                var hashCode = obj.NetAmount.GetHashCode();
                hashCode = (hashCode * 397) ^ obj.BrutAmount.GetHashCode();
                hashCode = (hashCode * 397) ^ obj.VatAmount.GetHashCode();
                return hashCode;
            }
        }
    }
}
