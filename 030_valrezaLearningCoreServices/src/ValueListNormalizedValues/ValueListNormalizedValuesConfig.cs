/*
 * Decides which value lists get normalized values and builds the per-column settings for them. A
 * list qualifies only when its internal name is in a fixed set of names. GetColumnConfig then
 * yields one config for each Value or Synonyms column that has exactly one field type. Each config
 * normalizes through the master-data normalization for that column's field type.
 * ValueListNormalizedValuesService checks the same qualification and applies these configs to each
 * row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.Learning.Core.Services.ValueListNormalizedValues
{
    public class ValueListNormalizedValuesConfig : IValueListNormalizedValuesConfig
    {
        private readonly IFieldTypeService _fieldTypeService;
        private readonly IRecognitionNormalizationService _recognitionNormalizationService;

        /// <summary>
        /// Matching against this set is exact and case-sensitive, because List.Contains uses
        /// default string equality. The field is protected, so a subclass can change the set of
        /// qualifying lists.
        /// </summary>
        protected List<string> valueListNames = new List<string>
            { "ReceiverOrganizationvalreZa2_ValueList", "ReceiverOrganizationvalreZa3_ValueList", "ReceiverOrganizationvalreZa4_ValueList", "ReceiverOrganizationvalreZa5_ValueList", "ReceiverOrganizationvalreZa6_ValueList", "ReceiverOrganizationvalreZa7_ValueList", "ReceiverOfGoods_ValueList",  "SenderOfGoods_ValueList", "ReceiverOfInvoice_ValueList"};
        
        public ValueListNormalizedValuesConfig(IFieldTypeService fieldTypeService, IRecognitionNormalizationService recognitionNormalizationService)
        {
            _fieldTypeService = fieldTypeService ?? throw new ArgumentNullException(nameof(fieldTypeService));
            _recognitionNormalizationService = recognitionNormalizationService ?? throw new ArgumentNullException(nameof(recognitionNormalizationService));
        }

        public bool NormalizationActiveForValueList(IValueList valueList)
        {
            // A list with a null internal name never qualifies. A null valueList itself is not
            // guarded and fails on the property access.
            if (valueList.InternalName is null || !valueListNames.Contains(valueList.InternalName))
            {
                return false;
            }

            return true;
        }

        public List<ValueListNormalizedValuesColumnConfig> GetColumnConfig(IValueList valueList)
        {
            var configs = new List<ValueListNormalizedValuesColumnConfig>();

            if (!NormalizationActiveForValueList(valueList))
            {
                // When normalization is off, an empty list is returned rather than null, so
                // callers can iterate the result without checking.
                return configs;
            }

            // Columns whose field type ids are null, empty or hold more than one id are skipped,
            // since the normalization needs exactly one field type.
            foreach (var columnDescription in valueList.ValueListDescription.ValueListColumnDescriptions.Where(x =>
                         x.FieldTypeIds?.Count == 1))
            {
                // fieldType is declared inside the loop, so each lambda below captures its own
                // column's field type and not the last one seen.
                var fieldType = _fieldTypeService.GetFieldtype(columnDescription.FieldTypeIds[0]);
                // Columns of any other column type leave config null and are left out of the
                // result.
                ValueListNormalizedValuesColumnConfig config = null;
                if (columnDescription.ValueListColumnType == ValueListColumnType.Value)
                {
                    config = new ValueListNormalizedValuesColumnConfig
                    {
                        NormalizeAction = (value) => _recognitionNormalizationService.NormalizeForMasterData(value, fieldType),
                        ColumnType = ValueListNormalizedValuesColumnType.Value
                    };
                }
                else if (columnDescription.ValueListColumnType == ValueListColumnType.Synonyms)
                {
                    config = new ValueListNormalizedValuesColumnConfig
                    {
                        NormalizeAction = (value) => _recognitionNormalizationService.NormalizeForMasterData(value, fieldType),
                        ColumnType = ValueListNormalizedValuesColumnType.Synonyms
                    };
                }

                if (config != null)
                {
                    config.ColumnName = columnDescription.ColumnName;
                    // The index is looked up by column name. ValueListNormalizedValuesService uses
                    // it as the key into a row's Values dictionary.
                    config.ColumnIdx = valueList.GetColumnIndex(columnDescription.ColumnName, true);
                    configs.Add(config);
                }
            }

            // The result may be empty even for an active list, for example when no column has a
            // single field type.
            return configs;
        }
    }
}
