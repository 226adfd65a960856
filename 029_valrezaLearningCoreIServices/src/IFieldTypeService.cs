/*
 * Declares the FieldType contract: lookups by id, including GetFieldtypeFromDatabase, or by
 * internal name, plus insert, update and delete of field types and of a Format. It also offers a
 * bulk InsertOrUpdateAll and CreateAndUpdateSpecialFormats, which reports a bool result.
 */
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.CI;

namespace valreza.Learning.Core.IServices
{
  public interface IFieldTypeService : IService
  {
    void InitCache(bool forceRefresh = false);
    void InsertFieldtype(FieldType fieldtype);
    void UpdateFieldtype(FieldType fieldType);
    void DeleteFieldtype(FieldType fieldType);
    void DeleteFormat(Format format);
    FieldType GetFieldtype(int id);
    FieldType GetFieldtypeFromDatabase(int id);
    FieldType GetFieldTypeByInternalName(string internalName);
    List<FieldType> GetFieldtypes();
    List<string> GetAllInternalNames();
    void InsertOrUpdateFieldtype(FieldType fieldType);
    /// <summary>
    /// The overwrite flag comes first and applies to the whole allFieldTypes list in one call.
    /// </summary>
    void InsertOrUpdateAll(bool overwrite, List<FieldType> allFieldTypes);
    bool CreateAndUpdateSpecialFormats(SpecialFormatFieldType fieldType, List<string> values, RegexListElementSource source);
  }
}
