/*
 * Forwards field reads and writes and value-list lookups to whichever of two programmability
 * contexts was given to `Intialize`. The completion context wins when both are set. With neither
 * set, reads return string.Empty, writes do nothing, `CheckValueList` returns false with an empty
 * key list, and column lookups return an empty list. Derived classes call these members instead of
 * reaching a context directly, so the same code serves both the completion and the recognition
 * step.
 */
using System.Collections.Generic;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.IServices.Log;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;

namespace valreza.PropertyExpert.Helper
{
    public abstract class ProgrammabilityHelper
    {
        private ILogService _logService = Kernel.Instance.Get<ILogService>();
        private CompletionProgrammabilityBase _completionBase = null;
        private ProgrammabilityBase _recognitionBase = null;

        /// <summary>
        /// Either argument may be null. A later call replaces both references, so passing only one
        /// context clears the other.
        /// </summary>
        public void Intialize(CompletionProgrammabilityBase completionBase, ProgrammabilityBase recognitionBase)
        {
            _completionBase = completionBase;
            _recognitionBase = recognitionBase;
        }

        public object GetFieldValue(string fieldName)
        {
            if (_completionBase != null)
            {
                return _completionBase.GetFieldValue(fieldName);
            }
            else if (_recognitionBase != null)
            {
                return _recognitionBase.GetFieldValue(fieldName);
            }
            // The fallback is string.Empty rather than null, so callers that only test for null
            // see a value.
            return string.Empty;
        }

        /// <summary>
        /// Same routing and fallback as the name-based overload, addressed by field id.
        /// </summary>
        public object GetFieldValue(int fieldId)
        {
            if (_completionBase != null)
            {
                return _completionBase.GetFieldValue(fieldId);
            }
            else if (_recognitionBase != null)
            {
                return _recognitionBase.GetFieldValue(fieldId);
            }
            return string.Empty;
        }

        public void SetFieldValue(string fieldName, string value)
        {
            if (_completionBase != null)
            {
                // The completion context takes a third argument, passed as null here; the
                // recognition context takes only name and value.
                _completionBase.SetFieldValue(fieldName, value, null);
            }
            else if (_recognitionBase != null)
            {
                _recognitionBase.SetFieldValue(fieldName, value);
            }
        }

        /// <summary>
        /// Id-based write with the same precedence. It does nothing silently when no context is
        /// set.
        /// </summary>
        public void SetFieldValue(int fieldId, string value)
        {
            if (_completionBase != null)
            {
                _completionBase.SetFieldValue(fieldId, value, null);
            }
            else if (_recognitionBase != null)
            {
                _recognitionBase.SetFieldValue(fieldId, value);
            }
        }

        public bool CheckValueList(string checkValue, string columnName, string valueListName, out List<string> keys)
        {
            // `keys` is assigned first so the out parameter is an empty list when no context
            // exists; a delegated call replaces it.
            keys = new List<string>();
            if (_completionBase != null)
            {
                return _completionBase.CheckValueList(checkValue, columnName, valueListName, out keys);
            }
            else if (_recognitionBase != null)
            {
                return _recognitionBase.CheckValueList(checkValue, columnName, valueListName, out keys);
            }
            return false;
        }

        /// <summary>
        /// Two-column variant that passes both value and column pairs through unchanged to the
        /// chosen context.
        /// </summary>
        public bool CheckValueList(string checkValue1, string columnName1, string checkValue2, string columnName2, string valueListName, out List<string> keys)
        {
            keys = new List<string>();
            if (_completionBase != null)
            {
                return _completionBase.CheckValueList(checkValue1, columnName1, checkValue2, columnName2, valueListName, out keys);
            }
            else if (_recognitionBase != null)
            {
                return _recognitionBase.CheckValueList(checkValue1, columnName1, checkValue2, columnName2, valueListName, out keys);
            }
            return false;
        }


        public List<object> GetColumnValuesFromValueList(string checkValue, string columnName, string valueListName, string returnColumn)
        {
            // This empty list is only returned when no context is set; otherwise the context's own
            // list is returned.
            List<object> result = new List<object>();
            if (_completionBase != null)
            {
                return _completionBase.GetColumnValuesFromValueList(checkValue, columnName, valueListName, returnColumn);
            }
            else if (_recognitionBase != null)
            {
                return _recognitionBase.GetColumnValuesFromValueList(checkValue, columnName, valueListName, returnColumn);
            }
            return result;
        
        }

        /// <summary>
        /// Two-column variant of the column lookup, with the same precedence and the same
        /// empty-list fallback.
        /// </summary>
        public List<object> GetColumnValuesFromValueList(string checkValue1, string columnName1, string checkValue2, string columnName2, string valueListName, string returnColumn)
        {
            List<object> result = new List<object>();
            if (_completionBase != null)
            {
                return _completionBase.GetColumnValuesFromValueList(checkValue1, columnName1, checkValue2, columnName2,valueListName, returnColumn);
            }
            else if (_recognitionBase != null)
            {
                return _recognitionBase.GetColumnValuesFromValueList(checkValue1, columnName1, checkValue2, columnName2, valueListName, returnColumn);
            }
            return result;

        }
    }
}
