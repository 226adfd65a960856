/*
 * Declares storage of field types with their basic CRUD, plus two link sets tying a field type to
 * format ids and to special format ids. Each link set has insert, delete-all-for-field-type and
 * read-ids calls.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.CI;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.CaptureIntelligence
{
    /// <summary>
    /// Contract of FieldTypeRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface IFieldTypeRepository : IRepository, IDisposable
    {
        void Insert(FieldType fieldType);
        void Update(FieldType fieldType);
        void Delete(FieldType fieldType);
        FieldType Get(int fieldTypeId);
        List<FieldType> GetAll();
        /// <summary>
        /// Returns an int, unlike the special format insert, which returns nothing.
        /// </summary>
        int InsertFieldtypeFormat(int fieldtypeId, int formatId);
        void DeleteFieldtypeFormatsByFieldtype(int fieldtypeId);
        List<int> GetFieldTypeFormatIds(int fieldtypeId);
        void InsertFieldtypeSpecialFormat(int fieldtypeId, int formatId);
        void DeleteFieldtypeSpecialFormatsByFieldtype(int fieldtypeId);
        List<int> GetFieldTypeSpecialFormatIds(int fieldtypeId);
    }
}
