/*
 * Lets derived code read and write field values and query value lists without knowing whether it
 * runs during completion or recognition. Intialize stores the two contexts. Every other member
 * forwards to the completion context when it is set, otherwise to the recognition context,
 * otherwise it returns a neutral default: an empty string for most value reads, null for validity,
 * false with an empty key list for checks and an empty list for column lookups. Setters do nothing
 * without a context, so Intialize must run first or only these defaults come back.
 */
using System.Collections.Generic;
using valreza.AF.Common;
using valreza.AF.Common.Parser;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using Ninject;

namespace valreza.Learning.Core.Services
{
  public  abstract class ProgrammabilityHelper
  {

    private ICompletionProgrammability _completionBase;
    private ProgrammabilityBase _recognitionBase;
    private ILogService _logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();

    /// <summary>
    /// Passing both contexts makes the completion one win in every member. Calling again replaces
    /// both, so passing null clears one.
    /// </summary>
    public void Intialize(ICompletionProgrammability completionBase, ProgrammabilityBase recognitionBase = null)
    {
      _completionBase = completionBase;
      _recognitionBase = recognitionBase;
    }

    /// <summary>
    /// Completion resolves by internal name, while recognition receives the same name through its
    /// plain GetFieldValue, since it has no separate internal-name lookup here.
    /// </summary>
    public object GetFieldValueByInternalName(string fieldName)
    {
      if (_completionBase != null)
      {
        return _completionBase.GetFieldValueByInternalName(fieldName);
      }
      else if (_recognitionBase != null)
      {
        return _recognitionBase.GetFieldValue(fieldName);
      }

      return string.Empty;
    }

    /// <summary>
    /// Without a context, null rather than an empty string is handed to
    /// GenericParser.InternalValueParser, so the result is whatever that parser makes of null for
    /// T.
    /// </summary>
    public T GetFieldValueByInternalName<T>(string fieldName)
    {
      object value = null;
      if (_completionBase != null)
      {
        value = _completionBase.GetFieldValueByInternalName(fieldName);
      }
      else if (_recognitionBase != null)
      {
        value = _recognitionBase.GetFieldValue(fieldName);
      }

      var returnValue = GenericParser.InternalValueParser<T>(value);
      return returnValue;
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

      return string.Empty;
    }

    /// <summary>
    /// In completion a null value gives an empty string, as does a missing context.
    /// </summary>
    public string GetFieldValueAsString(string fieldName)
    {
      if (_completionBase != null)
      {
        return _completionBase.GetFieldValue(fieldName)?.ToString() ?? string.Empty;
      }
      else if (_recognitionBase != null)
      {
        return _recognitionBase.GetFieldValueAsString(fieldName);
      }

      return string.Empty;
    }

    /// <summary>
    /// internalValue is cleared first so it has a value on every path. Without a context it stays
    /// null and null is returned.
    /// </summary>
    public ValidityContainer GetValidityAndValue(string internalName, out object internalValue)
    {
      internalValue = null;
      if (_completionBase != null)
      {
        return _completionBase.GetValidityAndValue(internalName, out internalValue);
      }
      else if (_recognitionBase != null)
      {
        return _recognitionBase.GetValidityAndValue(internalName, out internalValue);
      }

      return null;
    }

    /// <summary>
    /// Same forwarding as the name-based overload, keyed by field id.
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

    /// <summary>
    /// Values are passed as strings; with no context the call does nothing.
    /// </summary>
    public void SetFieldValue(string fieldName, string value)
    {
      if (_completionBase != null)
      {
        _completionBase.SetFieldValue(fieldName, value);
      }
      else if (_recognitionBase != null)
      {
        _recognitionBase.SetFieldValue(fieldName, value);
      }
    }

    public void SetFieldValue(int fieldId, string value)
    {
      if (_completionBase != null)
      {
        _completionBase.SetFieldValue(fieldId, value);
      }
      else if (_recognitionBase != null)
      {
        _recognitionBase.SetFieldValue(fieldId, value);
      }
    }

    /// <summary>
    /// keys starts as an empty list so a missing context still yields a usable list. When a context
    /// exists, its out value replaces that list.
    /// </summary>
    public bool CheckValueList(string checkValue, string columnName, string valueListName, out List<string> keys)
    {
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
    /// Same routing and defaults as the single-value overload, with a second value and column
    /// passed through.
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

    /// <summary>
    /// The prepared empty list is returned only when no context is set; otherwise the context's
    /// list is passed straight back.
    /// </summary>
    public List<object> GetColumnValuesFromValueList(string checkValue, string columnName, string valueListName, string returnColumn)
    {
      var returnValue = new List<object>();

      if (_completionBase != null)
      {
        return _completionBase.GetColumnValuesFromValueList(checkValue, columnName, valueListName, returnColumn);
      }
      else if (_recognitionBase != null)
      {
        return _recognitionBase.GetColumnValuesFromValueList(checkValue, columnName, valueListName, returnColumn);
      }

      return returnValue;
    }

    /// <summary>
    /// Same behaviour for the two-value form.
    /// </summary>
    public List<object> GetColumnValuesFromValueList(string checkValue1, string columnName1, string checkValue2, string columnName2, string valueListName, string returnColumn)
    {
      var returnValue = new List<object>();

      if (_completionBase != null)
      {
        return _completionBase.GetColumnValuesFromValueList(checkValue1, columnName1, checkValue2, columnName2, valueListName, returnColumn);
      }
      else if (_recognitionBase != null)
      {
        return _recognitionBase.GetColumnValuesFromValueList(checkValue1, columnName1, checkValue2, columnName2, valueListName, returnColumn);
      }

      return returnValue;
    }
  }
}
