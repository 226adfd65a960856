/*
 * Runs the 4.5.26 SQL resource and excludes the tax rate and second and third net/VAT fields from
 * statistics. It then creates a LineCategory grouping field and six currency fields. Each new
 * field gets its category text through direct UPDATE statements. The grouping flags on
 * LineCategory are set twice: once on the in-memory field before StandardBookingSettings
 * initializes it, and once directly in the Fields table at the end.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 5, 26)]
    [VersionDescription("Barcodeconfiguration erweitert, Zeilenkategorie")]
    public class UpdateV_4_5_26 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_5_26));

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_26);
            // Each call sends its own statement through the runner, one field internal name per
            // call.
            CreateFieldHelper.SetIgnoreInStatistic(SqlScriptRunner, true, "TaxRate");
            CreateFieldHelper.SetIgnoreInStatistic(SqlScriptRunner, true, "Net2");
            CreateFieldHelper.SetIgnoreInStatistic(SqlScriptRunner, true, "VAT2");
            CreateFieldHelper.SetIgnoreInStatistic(SqlScriptRunner, true, "Net3");
            CreateFieldHelper.SetIgnoreInStatistic(SqlScriptRunner, true, "VAT3");

            var fieldService = serviceFactory.Get<IFieldService>();
            var fieldTypeService = serviceFactory.Get<IFieldTypeService>();

            var textFieldType = fieldTypeService.GetFieldTypeByInternalName("Text");
            var currencyFieldType = fieldTypeService.GetFieldTypeByInternalName("Currency");
            // LineCategory is a Text field with FieldValueType Posting, and both flags are true,
            // unlike the currency fields below.
            var groupingField =  CreateFieldHelper.GetOrCreateFieldByInternalName(textFieldType, fieldService, "LineCategory", "Zeilenkategorie", true, true, FieldValueType.Value.Posting);
            groupingField.GroupingAction = GroupingAction.None;
            groupingField.IsGroupingField = true;
            // An empty LineCategory marks the grouping field itself as having no category before
            // InitLineCategoryField receives it.
            groupingField.LineCategory = "";
            StandardBookingSettings.InitLineCategoryField(serviceFactory, fieldService, fieldTypeService, groupingField);

            // Each currency field is passed first as an internal name and second as a German
            // display text.
            CreateFieldHelper.GetOrCreateFieldByInternalName(currencyFieldType, fieldService, "DiscountTotal", "Gesamtrabatt", false, true, FieldValueType.Value.None);
            CreateFieldHelper.GetOrCreateFieldByInternalName(currencyFieldType, fieldService, "AdditionalChargeTotal", "Gesamtzuschlag", false, true, FieldValueType.Value.None);
            CreateFieldHelper.GetOrCreateFieldByInternalName(currencyFieldType, fieldService, "Shipping", "Versand", false, true, FieldValueType.Value.None);
            CreateFieldHelper.GetOrCreateFieldByInternalName(currencyFieldType, fieldService, "Packaging", "Verpackung", false, true, FieldValueType.Value.None);
            CreateFieldHelper.GetOrCreateFieldByInternalName(currencyFieldType, fieldService, "PackagingAndShipping", "Bezugskosten", false, true, FieldValueType.Value.None);
            CreateFieldHelper.GetOrCreateFieldByInternalName(currencyFieldType, fieldService, "InvoiceValueOfGoods", "Warenwert", false, true, FieldValueType.Value.None);

            // The first argument is the category text and the second the field receiving it. For
            // example, InvoiceValueOfGoods gets the category AmountOfGoods.
            SetCategoryOfField("AmountOfGoods", "InvoiceValueOfGoods");
            SetCategoryOfField("PackagingAndShipping", "PackagingAndShipping");
            SetCategoryOfField("Shipping", "Shipping");
            SetCategoryOfField("Packaging", "Packaging");
            SetCategoryOfField("Discount", "DiscountTotal");
            SetCategoryOfField("AdditionalCharge", "AdditionalChargeTotal");

            // Writes the grouping settings straight into the table and updates LastChangeOn,
            // independent of what InitLineCategoryField stored.
            const string query = "UPDATE [dbo].[Fields] SET [IsGroupingField] = 1, [GroupingAction] = 'None', LastChangeOn = GETDATE() WHERE InternalName = 'LineCategory'";
            SqlScriptRunner.RunScriptFile(query);

            return new StandardVersionUpdateResult { Success = true };
        }

        /// <summary>
        /// Places both values inside SQL string literals and runs the result as a one-statement
        /// script. The WHERE clause means a missing field updates no row.
        /// </summary>
        private void SetCategoryOfField(string lineCategory, string internalNameOfFieldToSetCategory)
        {
            string query = $"UPDATE [dbo].[Fields] SET LineCategory = '{lineCategory}' WHERE InternalName = '{internalNameOfFieldToSetCategory}'";
            SqlScriptRunner.RunScriptFile(query);
        }

        public override string Module => "CaptureThis.Core";
    }
}
