/*
 * Declares the field-value conditions offered in custom settings, a factory for stored condition
 * records, and a static cache of field display names. The two condition classes differ only in
 * whether all table rows are checked. The cache is shared process-wide and is replaced whole by
 * Init or Reset.
 */
using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Lookup;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities;
using Ninject;
using DomainCustomSettingCondition = valreza.Learning.Domain.Entities.CI.CustomSettingCondition;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    [CustomSettingCondition("Feld oder Zeile auf Wert prüfen", "", CustomSettingControlType.FieldSelectionAndLookupAndCheckValue, description: "Prüft ein Feld oder eine Spalte auf eine angegebene Bedingung und einen Wert")]
    public class FieldCondition : FieldConditionBase
    {
        protected override bool CheckAllTableRows => false;
    }

    [CustomSettingCondition("Feld oder Zeilen auf Wert prüfen", "", CustomSettingControlType.FieldSelectionAndLookupAndCheckValue, description: "Prüft ein Feld oder alle Spalten auf eine angegebene Bedingung und einen Wert")]
    public class FieldConditionOrAllRows : FieldConditionBase
    {
        /// <summary>
        /// True makes the base evaluate all table rows, where FieldCondition checks one.
        /// </summary>
        protected override bool CheckAllTableRows => true;
    }

    public static class CustomSettingConditionFactory
    {
        public static DomainCustomSettingCondition CreateFieldCondition(int fieldId, string value)
        {
            // Field conditions built here default to CheckType.NotEquals.
            return Create(fieldId, value, CheckType.NotEquals);
        }

        public static DomainCustomSettingCondition Create(int fieldId, string value, CheckType checkType)
        {
            var retVal = new DomainCustomSettingCondition();
            // TypeName always names FieldCondition, whatever the checkType. For example, field 42
            // with NotEquals gives Settings "42" and RuleName "NotEquals".
            retVal.TypeName = typeof(FieldCondition).AssemblyQualifiedName;
            retVal.Settings = fieldId.ToString();
            retVal.RuleName = checkType.ToString();
            retVal.CheckValue = value;
            return retVal;
        }
    }

    public static class FieldNameConditionCache
    {
        static Dictionary<int, string> _fieldDisplayNames = new Dictionary<int, string>();

        public static Dictionary<int, string> FieldDisplayNames
        {
            get
            {
                return _fieldDisplayNames;
            }
        }

        public static string GetDisplayNameForField(int fieldId)
        {
            // A miss queries the field service every time, and the name it returns is not added to
            // the dictionary.
            if (FieldDisplayNames != null && FieldDisplayNames.ContainsKey(fieldId))
                return FieldDisplayNames[fieldId];
            // Fallback
            var fieldService = IoC_Kernel.Kernel.Get<IFieldService>();
            var field = fieldService.GetField(fieldId);
            return field.DisplayName;
        }

        public static void Reset()
        {
            _fieldDisplayNames = new Dictionary<int, string>();
        }

        public static void Init(Dictionary<int, string> dictionary)
        {
            if (dictionary == null)
                throw new ArgumentNullException("dictionary");

            // The caller's dictionary instance is kept, so later changes made to it show up in
            // lookups.
            _fieldDisplayNames = dictionary;
        }
    }
}
