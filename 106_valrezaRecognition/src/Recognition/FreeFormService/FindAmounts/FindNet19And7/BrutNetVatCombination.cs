/*
 * Holds one gross, net and VAT amount with its tax rate and the OCR item behind each amount;
 * ToString labels them in German.
 */
using valreza.AF.Common.PageOcr;

namespace valreza.Recognition.Recognition.FreeFormService.FindAmounts.FindNet19And7;

public class BrutNetVatCombination
{
    public decimal NetAmount { get; set; }

    public decimal VatAmount { get; set; }

    public decimal BrutAmount { get; set; }

    public OcrItem NetAmountOcrItem { get; set; }

    public OcrItem VatAmountOcrItem { get; set; }

    public OcrItem BrutAmountOcrItem { get; set; }

    public decimal TaxRate { get; set; }

    public override string ToString()
    {
        return $"Brutto: {BrutAmount} Netto: {NetAmount} Steuerbetrag: {VatAmount} Steuer: {TaxRate}";
    }
}
