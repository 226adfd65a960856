/*
 * Amounts are read from OCR items on the configured first and last pages and merged by value. Each
 * amount is then tried as a net amount at each tax rate, and a match needs an amount near the
 * expected VAT plus the exact net-plus-VAT gross. Single-rate matches are candidates, and so is
 * any 19 %/7 % pair whose gross sum also appears. The candidates are sorted by gross descending,
 * only the top one is written to the recognition document, and the full container is returned for
 * inspection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Recognition.Recognition.FreeFormService.FindAmounts.FindNet19And7;
using Ninject;

namespace valreza.Recognition.Recognition.FreeFormService.FindAmounts;

/// <summary>
/// Free-form amount search: finds net, VAT and gross amounts on the first and last pages that fit together at
/// 19 % and 7 % (net * rate = VAT, net + VAT = gross), alone or both rates together when their gross sum is on
/// the document too, and fills the empty amount fields (Gross, Net, VAT, TaxRate1, Net2, VAT2, TaxRate2) from the
/// combination with the largest gross amount.
/// </summary>
public class FindNet19And7Service
{
    private static readonly ILog _log = LogManager.GetLogger(typeof(FindNet19And7Service));
    /// <summary>
    /// The order sets which rate is tried first for each net amount.
    /// </summary>
    private static readonly decimal[] TaxRates = { 19m, 7m };
    /// <summary>
    /// Culture for amounts with a comma as the decimal separator and dots as thousands separators.
    /// </summary>
    private static readonly CultureInfo German = new CultureInfo(1031);

    public FindAmountConfig Config { get; set; } = new FindAmountConfig();

    public Valid19and7CombinationsContainer Recognize(RecognitionContainer container)
    {
        var reader = container?.MultiPageResultReader;
        // A missing container, reader or page list gives null, and no fields are touched.
        if (reader?.OcrPages == null)
        {
            return null;
        }

        var amounts = GetAmounts(reader);
        var possible = GetCombinations(amounts);
        // Every single-rate combination is a candidate on its own.
        var valid = possible.Select(c => new Valid19and7AmountCombination(c)).ToList();
        foreach (var combination19 in possible.Where(c => c.TaxRate == 19m))
        {
            foreach (var combination7 in possible.Where(c => c.TaxRate == 7m))
            {
                // Example: 100,00/19,00/119,00 at 19 % and 50,00/3,50/53,50 at 7 % form a pair
                // only if 172,50 was also read.
                if (amounts.Any(a => a.Amount == combination19.BrutAmount + combination7.BrutAmount))
                {
                    valid.Add(new Valid19and7AmountCombination(new List<BrutNetVatCombination> { combination19, combination7 }));
                }
            }
        }

        var result = new Valid19and7CombinationsContainer
        {
            AmountResults = valid.OrderByDescending(c => c.BrutAmount).ToList(),
            AllAmountsOnImage = amounts.Select(a => a.Amount).Distinct().ToList(),
            PossibleAmountCombinations = possible
        };

        var best = result.AmountResults.FirstOrDefault();
        if (best != null)
        {
            _log.Debug("FindNet19And7: " + best);
            SetResults(container, best);
        }

        return result;
    }

    /// <summary>
    /// The amounts (e.g. "1.234,56" or "1234.56") on the first and last pages within the configured range.
    /// </summary>
    private List<AmountAndOcrItemsCombination> GetAmounts(MultiPageResultReader reader)
    {
        // With 2 pages, FirstPages 1 and LastPages 2, this yields page 1, page 1, page 2; Distinct
        // removes the repeated page object, so no page is scanned twice.
        var pages = reader.OcrPages.Take(Config.FirstPages).Concat(reader.OcrPages.Skip(Math.Max(0, reader.OcrPages.Count - Config.LastPages))).Distinct();
        var amounts = new List<AmountAndOcrItemsCombination>();
        foreach (var page in pages)
        {
            // Short groups and single words are both scanned, so one amount can be found several
            // times. Every hit adds its OCR item to the same entry.
            foreach (var item in (page.ShortGroups ?? new OcrItem[0]).Concat(page.Words ?? new OcrItem[0]))
            {
                decimal? amount = ParseAmount(item.Text);
                // Unparsable amounts and amounts outside MinAmount..MaxAmount are dropped.
                if (amount == null || amount < Config.MinAmount || amount > Config.MaxAmount)
                {
                    continue;
                }

                var existing = amounts.FirstOrDefault(a => a.Amount == amount.Value);
                if (existing == null)
                {
                    existing = new AmountAndOcrItemsCombination { Amount = amount.Value };
                    amounts.Add(existing);
                }
                existing.OcrItems.Add(item);
            }
        }
        return amounts;
    }

    private static decimal? ParseAmount(string text)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return null;
        }

        // A trailing euro sign is removed, so "1.234,56 €" parses as 1234.56.
        string t = text.Trim().TrimEnd('€').Trim();
        // Exactly two decimals are required. "1.234,56" and "1234,56" use the German culture,
        // "1,234.56" and "1234.56" use the invariant one, and "1.234" or a negative sign gives
        // null.
        if (Regex.IsMatch(t, @"^\d{1,3}(\.\d{3})*,\d{2}$") || Regex.IsMatch(t, @"^\d+,\d{2}$"))
        {
            return decimal.Parse(t, NumberStyles.Number, German);
        }
        if (Regex.IsMatch(t, @"^\d{1,3}(,\d{3})*\.\d{2}$") || Regex.IsMatch(t, @"^\d+\.\d{2}$"))
        {
            return decimal.Parse(t, NumberStyles.Number, CultureInfo.InvariantCulture);
        }
        return null;
    }

    /// <summary>
    /// Every net amount whose VAT at 19 % or 7 % (rounded to cents, one cent tolerance) and whose gross are on the pages.
    /// </summary>
    private static List<BrutNetVatCombination> GetCombinations(List<AmountAndOcrItemsCombination> amounts)
    {
        var combinations = new List<BrutNetVatCombination>();
        foreach (var net in amounts)
        {
            foreach (decimal rate in TaxRates)
            {
                // Examples: net 100,00 at 19 % gives 19,00; net 12,35 at 7 % gives 0,8645, rounded
                // to 0,86.
                decimal expectedVat = Math.Round(net.Amount * rate / 100m, 2, MidpointRounding.AwayFromZero);
                // Only the first amount within one cent is tried, so another close amount that
                // would lead to a gross is never checked. The a != net test keeps the net entry
                // from counting as its own VAT.
                var vat = amounts.FirstOrDefault(a => a != net && Math.Abs(a.Amount - expectedVat) <= 0.01m);
                if (vat == null)
                {
                    continue;
                }

                // Gross must equal net plus the VAT that was actually read, not the computed VAT.
                // With 0,87 read for 0,86 expected, gross must be net + 0,87.
                var gross = amounts.FirstOrDefault(a => a.Amount == net.Amount + vat.Amount);
                if (gross == null)
                {
                    continue;
                }

                combinations.Add(new BrutNetVatCombination
                {
                    NetAmount = net.Amount,
                    VatAmount = vat.Amount,
                    BrutAmount = gross.Amount,
                    TaxRate = rate,
                    NetAmountOcrItem = net.OcrItems.First(),
                    VatAmountOcrItem = vat.OcrItems.First(),
                    BrutAmountOcrItem = gross.OcrItems.First()
                });
            }
        }
        return combinations;
    }

    /// <summary>
    /// Fills only fields that have no value yet; the combination with more rates fills Net2/VAT2/TaxRate2 too.
    /// </summary>
    private static void SetResults(RecognitionContainer container, Valid19and7AmountCombination best)
    {
        // Without fields for the profile, nothing is set.
        var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
        var fields = profileService.GetRelevantFieldsForProfile(container.Profile);
        if (fields == null)
        {
            return;
        }

        // Sorting by rate descending puts 19 % into Net/VAT/TaxRate1 and 7 % into
        // Net2/VAT2/TaxRate2.
        var parts = best.AmountCombinations.AmountCombinations.OrderByDescending(c => c.TaxRate).ToList();
        // A two-rate combination holds no OCR item for its summed gross, so Gross then gets no
        // location.
        SetResult(container, fields, "Gross", best.BrutAmount, parts.Count == 1 ? parts[0].BrutAmountOcrItem : null);
        for (int i = 0; i < parts.Count && i < 2; i++)
        {
            string suffix = i == 0 ? "" : "2";
            SetResult(container, fields, "Net" + suffix, parts[i].NetAmount, parts[i].NetAmountOcrItem);
            SetResult(container, fields, "VAT" + suffix, parts[i].VatAmount, parts[i].VatAmountOcrItem);
            // Tax rate fields are numbered 1 and 2, while net and VAT fields use no suffix and
            // then "2".
            SetResult(container, fields, "TaxRate" + (i + 1), parts[i].TaxRate, null);
        }
    }

    private static void SetResult(RecognitionContainer container, IEnumerable<valreza.Learning.Domain.Entities.Recognition.Field> fields, string internalName, decimal value, OcrItem ocrItem)
    {
        var field = fields.FirstOrDefault(c => c.InternalName == internalName);
        if (field == null)
        {
            return;
        }

        var result = container.RecognitionDocument.GetOrCreateFinalResult(field);
        // A field that already has a value, from another step or an earlier call, is never
        // overwritten.
        if (result.HasValue)
        {
            return;
        }

        result.Set(value);
        result.RecognitionSource = RecognitionSource.FreeForm;
        if (ocrItem != null)
        {
            result.SetOcrItemWithoutText(ocrItem);
        }
    }
}
