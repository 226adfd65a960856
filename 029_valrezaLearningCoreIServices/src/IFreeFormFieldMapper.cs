/*
 * Declares a mapping between user-defined field names and free-form field names, resolved per
 * Profile, which InitializeMapping sets up.
 */
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.Core.IServices
{
  public interface IFreeFormFieldMapper
  {
    void InitializeMapping();
    string GetFreeFormFieldNameByUserDefiniedName(string fieldName, Profile p);
    string GetUserDefinedNameByFreeFormName(string freeFormName, Profile profile);
    /// <summary>
    /// keywordNames is passed by ref, so an implementation may replace the caller's list itself,
    /// not only change its contents.
    /// </summary>
    string GetScriptFieldName(Field field, ref List<string> keywordNames, CaptureThis.Common.Recognition.RecognitionResultSetBase ffResults, Profile profile);
  }
}
