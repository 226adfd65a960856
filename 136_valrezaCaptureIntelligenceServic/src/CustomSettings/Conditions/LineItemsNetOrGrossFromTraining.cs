/*
 * Runs the inherited line item completeness check first with the TotalPrice column against the
 * NetTotal header sum, and only if that fails a second time with the gross pair, passing when
 * either comparison holds.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Workflow.Core;
using Ninject;


using valreza.Translation;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    [CustomSettingCondition("Einzelpositionen Brutto/Netto vollständig", "", CustomSettingControlType.None, "Einzelpositionen vollständig und trainiert (Brutto oder Netto Gesamtbetrag stimmen überein)")]
    public class LineItemsNetOrGrossFromTraining : LineItemsCompleteByReferenceAndFromTraining
    {
        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {
            var fieldService = Kernel.Instance.Get<IFieldService>();
            TableColumnField = fieldService.GetFieldByInternalName("TotalPrice");
            HeaderSumField = fieldService.GetFieldByInternalName("NetTotal");

            var result = base.CheckCondition(container, settings, internalResult);
            // After a failed first pass the fields switch to TotalPriceGross and Gross; messages
            // logged by the first pass stay in the log, and the fields keep whichever pair was
            // tried last.
            if(!result)
            {
                TableColumnField = fieldService.GetFieldByInternalName("TotalPriceGross");
                HeaderSumField = fieldService.GetFieldByInternalName("Gross");

                result = base.CheckCondition(container, settings, internalResult);
            }

            return result;
        }
    }
}
