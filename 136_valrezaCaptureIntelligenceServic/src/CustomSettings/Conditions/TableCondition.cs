/*
 * Implements a custom-setting condition on line-item tables that passes when the document holds
 * line-item data from the table chosen in the setting's CheckValue. Table metadata comes from
 * ILineItemService, resolved through Kernel.Instance on each call, and the dropdown offers table
 * display names. Once a table is selected, UpdatePossibleConditions prunes field conditions whose
 * field is not a column of that table. A successful check records the matched table's id in the
 * internal result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Lookup;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Translation;
using valreza.Workflow.Core;
using Ninject;


namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    [CustomSettingCondition(
        "Tabelle",
        "",
        CustomSettingControlType.TableDropDown,
        "Prüft ob das Dokument eine Positionsdatentabelle enthält, die aus der gewählten Exportdatenquelle stammt."
    )]
    public class TableCondition : CustomSettingConditionBase
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {
            try
            {
                // An unset table choice never matches, so the condition fails without calling the
                // service.
                if (string.IsNullOrEmpty(settings.CheckValue))
                    return false;

                var condition = settings.CheckValue;
                // All tables are fetched once before the loop, so the display-name fallback does
                // not query the service for each line-item entry.
                var tables = Kernel.Instance.Get<ILineItemService>().GetTables();
                foreach (var data in container.LineItemData.Values)
                {
                    // CheckValue may hold either a technical table name or a display name, since
                    // the dropdown lists display names; the technical name is tried first.
                    var passesNewCheck = (data.TableName == condition);

                    if (!passesNewCheck)
                    {
                        // Fallback: look up the registered table with the data's technical name
                        // and compare its DisplayName. For example, data with TableName T1 whose
                        // table displays as Positions matches a CheckValue of Positions.
                        var oldTable = tables.FirstOrDefault(x => x.TableName == data.TableName);
                        passesNewCheck = (oldTable != null && oldTable.DisplayName == condition);
                    }

                    if (passesNewCheck)
                    {
#pragma warning disable CS0618 // Typ oder Element ist veraltet
                        var result = new ConditionResult() { TableId = data.TableId };
#pragma warning restore CS0618 // Typ oder Element ist veraltet
                        internalResult.ConditionResults.Add(result);
                        // Only the first matching entry is recorded; later line-item data is not
                        // examined.
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the service or the lookup is logged, and the condition falls
                // through to false.
                _log.Error(ex);
            }

            return false;
        }

        public override bool IsRelevantType(Type type)
        {
            // Relevant only to LineItemTable, unlike the sender checks, which match their own
            // type.
            if (type == typeof(LineItemTable))
            {
                return true;
            }
            else return false;
        }

        public override string GetText(string settings)
        {
            return TranslationKeys.Tabelle;
        }

        public override List<string> GetPossibleValuesForDropDown(CustomSettingCondition currentCondition, CustomSetting customSetting, Profile profile)
        {
            ILineItemService lineItemService = Kernel.Instance.Get<ILineItemService>();
            var tables = lineItemService.GetTables();

            return tables.Select(c => c.DisplayName).ToList();
        }

        public override List<string> GetPossibleRules(CustomSettingCondition currentCondition
            , CustomSetting customSetting
            , Profile profile)
        {
            var valueList = new List<string>();
            // NotEquals is the only rule offered for this condition.
            valueList.Add(CheckType.NotEquals.GetTranslatedName());
            return valueList;
        }

        public override void UpdatePossibleConditions(List<CustomSettingsConditionMapper> possibleMapper
            , CustomSettingCondition currentCondition
            , CustomSetting customSetting
            , Profile profile)
        {
            // Without a selected table, nothing is pruned and the mapper list stays unchanged.
            if (string.IsNullOrWhiteSpace(currentCondition.CheckValue))
                return;

            ILineItemService lineItemService = Kernel.Instance.Get<ILineItemService>();
            LineItemTable currTable = lineItemService.GetTable(currentCondition.CheckValue);
            if (currTable != null)
            {
                //Remove alle FieldConditions, wo das Feld nicht in der gewählten Tabelle enthalten ist
                IFieldService fieldService = Kernel.Instance.Get<IFieldService>();
                var fields = currTable.GetColumns();
                var conditionsTobeRemoved = new List<CustomSettingsConditionMapper>();
                foreach (var mapper in possibleMapper)
                {
                    if (mapper.Condition.GetType() == typeof(FieldCondition))
                    {
                        // Field conditions must store an integer field id in Settings; int.Parse
                        // throws otherwise.
                        int fieldId = int.Parse(mapper.Settings);
                        var curField = fieldService.GetField(fieldId);
                        if (!fields.Any(c => c.Id == curField.Id))
                        {
                            conditionsTobeRemoved.Add(mapper);
                        }
                    }
                }

                // Removal happens after the scan, because removing from possibleMapper inside its
                // own foreach would throw.
                foreach (var customSettingCondition in conditionsTobeRemoved)
                {
                    possibleMapper.Remove(customSettingCondition);
                }
            }
        }

        public override string GetTextForDataTable(Dictionary<int, string> fieldDisplayNames, CustomSettingCondition condition)
        {
            string text = "";
            ILineItemService lineItemService = Kernel.Instance.Get<ILineItemService>();
            // Display text comes entirely from ILineItemService; fieldDisplayNames is not
            // consulted.
            text = lineItemService.GetTableDisplayText(condition);
            return text;
        }
    }
}
