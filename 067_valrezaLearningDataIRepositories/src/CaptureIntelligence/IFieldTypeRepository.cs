using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.CI.ODBC;
using valreza.Learning.Domain.ValueObjects.CI;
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
        int InsertFieldtypeFormat(int fieldtypeId, int formatId);
        void DeleteFieldtypeFormatsByFieldtype(int fieldtypeId);
        List<int> GetFieldTypeFormatIds(int fieldtypeId);
        void InsertFieldtypeSpecialFormat(int fieldtypeId, int formatId);
        void DeleteFieldtypeSpecialFormatsByFieldtype(int fieldtypeId);
        List<int> GetFieldTypeSpecialFormatIds(int fieldtypeId);
    }
}
