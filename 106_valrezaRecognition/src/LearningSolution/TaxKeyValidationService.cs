using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Recognition.LearningSolution
{
    /// <summary>
    /// Checks the tax keys of the line items against their tax rates: a row whose tax key is not
    /// the profile's default key for the row's tax rate gets its tax key marked unsafe (by
    /// calculation), so that it is checked in the completion. Rows without key, rate or default key
    /// are left alone.
    /// </summary>
    public class TaxKeyValidationService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TaxKeyValidationService));

        public void Validate(RecognitionContainer recognitionContainer)
        {
            var fieldService = Kernel.Instance.Get<IFieldService>();
            var taxKeyField = fieldService.GetFieldByInternalName("TaxRateKey");
            if (taxKeyField == null || recognitionContainer.Profile == null)
                return;

            var valueListService = Kernel.Instance.Get<IValueListService>();
            foreach (LineItemDataTable table in recognitionContainer.RecognitionDocument.DataTables)
            {
                foreach (LineItemDataRow row in table.Rows)
                {
                    var taxKeyCell = row.GetCellByInternalName("TaxRateKey");
                    var taxRateCell = row.GetCellByInternalName("TaxRate");
                    var taxKey = taxKeyCell?.InternalValue as IValueRow;
                    if (taxKey == null || !(taxRateCell?.InternalValue is decimal taxRate))
                        continue;

                    // Rates are kept as percent (19) or as factor (0.19); the default key is looked up by factor.
                    var taxRateAsFactor = taxRate > 1 ? taxRate / 100m : taxRate;
                    var defaultTaxKey = valueListService.GetDefaultTaxRateKey(recognitionContainer.Profile, taxRateAsFactor, taxKeyField, recognitionContainer.ClientId);
                    if (defaultTaxKey != null && defaultTaxKey.Key != taxKey.Key && taxKeyCell.Validity.IsSafe())
                    {
                        _log.InfoFormat("Tax key {0} does not fit tax rate {1} (default key {2})", taxKey.Key, taxRate, defaultTaxKey.Key);
                        taxKeyCell.Validity = ValidityContainer.UnsafeByCalculation;
                    }
                }
            }
        }
    }
}
