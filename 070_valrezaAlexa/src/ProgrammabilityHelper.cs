/*
 * Abstract base that gives script helpers one set of field and value-list calls working in either
 * a completion or a recognition context. Intialize stores the two context objects. Each call then
 * goes to the completion object if it is set, otherwise to the recognition object. When neither is
 * set, calls return a neutral result (empty string, false or an empty list) or do nothing.
 * Intialize must therefore be called before the other members, or every call falls through to
 * those defaults.
 */
using valreza.AF.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using Ninject;
using System.Collections.Generic;

namespace valreza.Alexa
{
    public abstract class ProgrammabilityHelper
    {
        private CompletionProgrammabilityBase _completionBase;
        private ProgrammabilityBase _recognitionBase;

        /// <summary>
        /// Resolved from the shared kernel when an instance is constructed, so the kernel must be
        /// set up before any subclass is created.
        /// </summary>
        private ILogService _logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
        /// <summary>
        /// Either argument may be null; a later call replaces both stored references.
        /// </summary>
        public void Intialize(CompletionProgrammabilityBase completionBase, ProgrammabilityBase recognitionBase)
        {
            _completionBase = completionBase;
            _recognitionBase = recognitionBase;
        }

        public object GetFieldValue(string fieldName)
        {
            // When both contexts are set, the completion one takes precedence.
            if (_completionBase != null)
            {
                return _completionBase.GetFieldValue(fieldName);
            }
            else if (_recognitionBase != null)
            {
                return _recognitionBase.GetFieldValue(fieldName);
            }
            // With no context set, the result is an empty string rather than null.
            return string.Empty;
        }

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
                // The cast on null selects the overload taking a ValidityContainer.
                _completionBase.SetFieldValue(fieldName, value, (ValidityContainer)null);
            }
            else if (_recognitionBase != null)
            {
                // With neither context set, the value is silently dropped.
                _recognitionBase.SetFieldValue(fieldName, value);
            }
        }

        public void SetFieldValue(int fieldId, string value)
        {
            if (_completionBase != null)
            {
                _completionBase.SetFieldValue(fieldId, value, (ValidityContainer)null);
            }
            else if (_recognitionBase != null)
            {
                _recognitionBase.SetFieldValue(fieldId, value);
            }
        }

        public bool CheckValueList(string checkValue, string columnName, string valueListName, out List<string> keys)
        {
            // An out parameter must be assigned on every path. When a context exists it supplies
            // keys; otherwise the caller gets an empty list and false.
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
        /// Same dispatch as above, matching two value and column pairs against the list.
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
            // This list is returned only when no context is set; otherwise the context's own list
            // is passed straight through.
            List<object> retval = new List<object>();
            if (_completionBase != null)
            {
                return _completionBase.GetColumnValuesFromValueList(checkValue, columnName, valueListName, returnColumn);
            }
            else if (_recognitionBase != null)
            {
                return _recognitionBase.GetColumnValuesFromValueList(checkValue, columnName, valueListName, returnColumn);
            }
            return retval;
        }
        /// <summary>
        /// Two-criteria form of the lookup above, with the same precedence and the same empty-list
        /// fallback.
        /// </summary>
        public List<object> GetColumnValuesFromValueList(string checkValue1, string columnName1, string checkValue2, string columnName2, string valueListName, string returnColumn)
        {
            List<object> retval = new List<object>();
            if (_completionBase != null)
            {
                return _completionBase.GetColumnValuesFromValueList(checkValue1, columnName1, checkValue2, columnName2, valueListName, returnColumn);
            }
            else if (_recognitionBase != null)
            {
                return _recognitionBase.GetColumnValuesFromValueList(checkValue1, columnName1, checkValue2, columnName2, valueListName, returnColumn);
            }
            return retval;
        }
    }
}
