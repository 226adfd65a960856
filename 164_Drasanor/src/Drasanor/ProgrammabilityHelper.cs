using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.Learning.Core.IServices.Programmability;

namespace Drasanor
{
    /// <summary>
    /// Field and value-list access for the Drasanor helpers: through the completion script when
    /// one is set, otherwise through the recognition script.
    /// </summary>
    public abstract class ProgrammabilityHelper
    {
        private CompletionProgrammabilityBase _completionBase;
        private ProgrammabilityBase _recognitionBase;

        public void Intialize(CompletionProgrammabilityBase completionBase, ProgrammabilityBase recognitionBase = null)
        {
            _completionBase = completionBase;
            _recognitionBase = recognitionBase;
        }

        public object GetFieldValue(string fieldName)
        {
            if (_completionBase != null)
                return _completionBase.GetFieldValue(fieldName);
            if (_recognitionBase != null)
                return _recognitionBase.GetFieldValue(fieldName);
            return string.Empty;
        }

        public string GetFieldValueAsString(string fieldName)
        {
            if (_completionBase != null)
                return _completionBase.GetFieldValue(fieldName)?.ToString() ?? string.Empty;
            if (_recognitionBase != null)
                return _recognitionBase.GetFieldValueAsString(fieldName);
            return string.Empty;
        }

        public ValidityContainer GetValidityAndValue(string internalName, out object internalValue)
        {
            internalValue = null;
            if (_completionBase != null)
                return _completionBase.GetValidityAndValue(internalName, out internalValue);
            if (_recognitionBase != null)
                return _recognitionBase.GetValidityAndValue(internalName, out internalValue);
            return null;
        }

        public bool CheckValueList(string checkValue, string columnName, string valueListName, out List<string> keys)
        {
            keys = new List<string>();
            if (_completionBase != null)
                return _completionBase.CheckValueList(checkValue, columnName, valueListName, out keys);
            if (_recognitionBase != null)
                return _recognitionBase.CheckValueList(checkValue, columnName, valueListName, out keys);
            return false;
        }

        public bool CheckValueList(string checkValue1, string columnName1, string checkValue2, string columnName2, string valueListName, out List<string> keys)
        {
            keys = new List<string>();
            if (_completionBase != null)
                return _completionBase.CheckValueList(checkValue1, columnName1, checkValue2, columnName2, valueListName, out keys);
            if (_recognitionBase != null)
                return _recognitionBase.CheckValueList(checkValue1, columnName1, checkValue2, columnName2, valueListName, out keys);
            return false;
        }

        public List<string> GetColumnValuesFromValueList(string checkValue, string columnName, string valueListName, string returnColumn)
        {
            List<object> values = null;
            if (_completionBase != null)
                values = _completionBase.GetColumnValuesFromValueList(checkValue, columnName, valueListName, returnColumn);
            else if (_recognitionBase != null)
                values = _recognitionBase.GetColumnValuesFromValueList(checkValue, columnName, valueListName, returnColumn);
            return values?.Select(v => v?.ToString()).ToList() ?? new List<string>();
        }
    }
}
