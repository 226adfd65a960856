/*
 * ProgrammabilityHelper is an abstract base that forwards field and value-list calls to one of two
 * programmability objects given to Intialize, which must run before any other call to have an
 * effect. Each method checks the completion base first and uses the recognition base only when no
 * completion base is set. When neither is set, the method returns a default: an empty string,
 * false with empty keys, or an empty list. The string-array overload of
 * GetColumnValuesFromValueList dispatches by argument count to the two typed overloads.
 */
using System.Linq;
using System.Collections.Generic;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.Services.Log;
using valreza.Learning.Domain;
using valreza.Learning.Core.IServices;
using Ninject;
using valreza.AF.Common;

namespace Nornetix
{
    public abstract class ProgrammabilityHelper
    {
        /// <summary>
        /// The log service is resolved from the IoC kernel while the object is being constructed,
        /// so the kernel must already be set up before any subclass instance is created.
        /// </summary>
        private valreza.Learning.Core.IServices.Log.ILogService _logService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.Log.ILogService>();
        private valreza.CompletionV2.WinForm.Programmability.CompletionProgrammabilityBase _completionBase;
        private valreza.Learning.Core.IServices.Programmability.ProgrammabilityBase _recognitionBase;

        /// <summary>
        /// Passing both objects is allowed, but the completion base then wins in every method. A
        /// later call replaces both references, including with null.
        /// </summary>
        public void Intialize(valreza.CompletionV2.WinForm.Programmability.CompletionProgrammabilityBase completionBase, valreza.Learning.Core.IServices.Programmability.ProgrammabilityBase recognitionBase)
        {
            this._completionBase = completionBase;
            this._recognitionBase = recognitionBase;
        }

        public object GetFieldValue(string fieldName)
        {
            if (_completionBase != null)
                return _completionBase.GetFieldValue(fieldName);
            else if( _recognitionBase != null)
                return _recognitionBase.GetFieldValue(fieldName);
            // When neither base is set, an empty string is returned rather than null.
            return string.Empty;
        }

        public object GetFieldValue(int fieldId)
        {
            if (_completionBase != null)
                return _completionBase.GetFieldValue(fieldId);
            else if (_recognitionBase != null)
                return _recognitionBase.GetFieldValue(fieldId);
            return string.Empty;
        }

        /// <summary>
        /// The validity state reaches only the completion base. On the recognition path it is
        /// dropped.
        /// </summary>
        public void SetFieldValue(string fieldName, string value, valreza.CaptureThis.Common.Recognition.ValidityContainer state = null)
        {
            if (_completionBase != null)
                _completionBase.SetFieldValue(fieldName, value, state);
            else if (_recognitionBase != null)
                _recognitionBase.SetFieldValue(fieldName, value);
        }

        /// <summary>
        /// The completion base is called with a null state, the same as the string overload's
        /// default.
        /// </summary>
        public void SetFieldValue(int fieldId, string value)
        {
            if (_completionBase != null)
                _completionBase.SetFieldValue(fieldId, value, null);
            else if (_recognitionBase != null)
                _recognitionBase.SetFieldValue(fieldId, value);
        }

        public bool CheckValueList(string checkValue, string columnName, string valueListName, out List<string> keys)
        {
            // Keys is assigned up front because an out parameter must be set on every path. The
            // forwarded calls overwrite it, so only the no-base path returns this empty list.
            keys = new List<string>();
            if (_completionBase != null)
                return _completionBase.CheckValueList(checkValue, columnName, valueListName, out keys);
            else if (_recognitionBase != null)
                return _recognitionBase.CheckValueList(checkValue, columnName, valueListName, out keys);
            return false;
        }

        public bool CheckValueList(string checkValue1, string columnName1, string checkValue2, string columnName2, string valueListName, out List<string> keys)
        {
            keys = new List<string>();
            if (_completionBase != null)
                return _completionBase.CheckValueList(checkValue1, columnName1, checkValue2, columnName2, valueListName, out keys);
            else if (_recognitionBase != null)
                return _recognitionBase.CheckValueList(checkValue1, columnName1, checkValue2, columnName2, valueListName, out keys);
            return false;
        }

        public List<object> GetColumnValuesFromValueList(string checkValue, string columnName, string valueListName, string returnColumn)
        {
            // This empty list is returned only when neither base is set. Otherwise the callee's
            // list is returned as it is.
            List<object> list = new List<object>();
            if (_completionBase != null)
                return _completionBase.GetColumnValuesFromValueList(checkValue, columnName, valueListName, returnColumn);
            else if (_recognitionBase != null)
                return _recognitionBase.GetColumnValuesFromValueList(checkValue, columnName, valueListName, returnColumn);
            return list;
        }

        public List<object> GetColumnValuesFromValueList(string checkValue1, string columnName1, string checkValue2, string columnName2, string valueListName, string returnColumn)
        {
            List<object> list = new List<object>();
            if (_completionBase != null)
                return _completionBase.GetColumnValuesFromValueList(checkValue1, columnName1, checkValue2, columnName2, valueListName, returnColumn);
            else if (_recognitionBase != null)
                return _recognitionBase.GetColumnValuesFromValueList(checkValue1, columnName1, checkValue2, columnName2, valueListName, returnColumn);
            return list;
        }

        /// <summary>
        /// The arguments after the check value are those of the two forms above: column, value
        /// list and return column, or column, second check value, second column, value list and
        /// return column. The values come back as text.
        /// </summary>
        public List<string> GetColumnValuesFromValueList(string checkValue, string[] arguments)
        {
            // Exactly three arguments select the single-column form, for example ["Col", "List",
            // "Ret"]. Any other length uses the two-column form, for example ["Col1", "v2",
            // "Col2", "List", "Ret"]. Fewer than five (other than three) throws
            // IndexOutOfRangeException, and entries past the fifth are ignored.
            var values = arguments.Length == 3
                ? GetColumnValuesFromValueList(checkValue, arguments[0], arguments[1], arguments[2])
                : GetColumnValuesFromValueList(checkValue, arguments[0], arguments[1], arguments[2], arguments[3], arguments[4]);
            // A null list gives null, and null entries stay null in the text list.
            return values?.Select(v => v?.ToString()).ToList();
        }

        /// <summary>
        /// On the completion path, a null value falls through to the empty string. The recognition
        /// base does its own string conversion.
        /// </summary>
        internal string GetFieldValueAsString(string fieldName)
        {
            if (_completionBase != null)
            {
                var value = _completionBase.GetFieldValue(fieldName);
                if (value != null)
                    return value.ToString();
            }
            else if (_recognitionBase != null)
                return _recognitionBase.GetFieldValueAsString(fieldName);
            return string.Empty;
        }

        /// <summary>
        /// With a completion base set, this call has no effect. Only the recognition base is
        /// marked.
        /// </summary>
        internal void SetFieldPlausible(string fieldName)
        {
            if (_completionBase != null)
            {

            }
            else if (_recognitionBase != null)
                _recognitionBase.SetFieldPlausible(fieldName);
        }

        /// <summary>
        /// As with SetFieldPlausible, only the recognition base is changed.
        /// </summary>
        internal void SetFieldSafe(string fieldName)
        {
            if (_completionBase != null)
            {

            }
            else if (_recognitionBase != null)
                _recognitionBase.SetFieldToSafe(fieldName);
        }

        /// <summary>
        /// Here too, a completion base makes the call do nothing.
        /// </summary>
        internal void SetFieldSafeByDatabase(string fieldName)
        {
            if (_completionBase != null)
            {

            }
            else if (_recognitionBase != null)
                _recognitionBase.SetFieldToSafeByDatabase(fieldName);
        }
    }
}
