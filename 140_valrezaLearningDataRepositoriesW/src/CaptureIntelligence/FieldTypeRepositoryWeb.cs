/*
 * Supplies field types, and the ids of their linked formats and special formats, through
 * IFieldTypeRepository. Each proxy-backed read is forwarded to WebConnection.Proxy and its result
 * is returned unchanged. The two id lookups take a field type id and return plain int lists, not
 * format objects.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.IRepositories.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;

namespace valreza.Learning.Data.Repositories.Web.CaptureIntelligence
{
    public partial class FieldTypeRepositoryWeb : RepositoryBase, IFieldTypeRepository
    {
        // ReSharper disable once InconsistentNaming
        private static readonly ILog Log = LogManager.GetLogger(typeof(FieldRepositoryWeb));

        /// <summary>
        /// The unit of work is passed only to RepositoryBase. The reads below go through
        /// WebConnection.Proxy.
        /// </summary>
        public FieldTypeRepositoryWeb(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Maps the generic GetAll name onto the proxy's GetAllFieldTypes.
        /// </summary>
        public List<FieldType> GetAll()
        {
            return WebConnection.Proxy.GetAllFieldTypes();
        }

        /// <summary>
        /// Normal formats and special formats come from two distinct proxy calls that take the same
        /// fieldtypeId argument. Swapping the calls would quietly return the other id set with no
        /// type error.
        /// </summary>
        public List<int> GetFieldTypeFormatIds(int fieldtypeId)
        {
            return WebConnection.Proxy.GetFieldTypeFormatIds(fieldtypeId);
        }

        public List<int> GetFieldTypeSpecialFormatIds(int fieldtypeId)
        {
            return WebConnection.Proxy.GetFieldTypeSpecialFormatIds(fieldtypeId);
        }

        public void Delete(FieldType fieldType)
        {
            throw new NotImplementedException();
        }

        public void DeleteFieldtypeFormatsByFieldtype(int fieldtypeId)
        {
            throw new NotImplementedException();
        }

        public void DeleteFieldtypeSpecialFormatsByFieldtype(int fieldtypeId)
        {
            throw new NotImplementedException();
        }

        public FieldType Get(int fieldTypeId)
        {
            throw new NotImplementedException();
        }

        public void Insert(FieldType fieldType)
        {
            throw new NotImplementedException();
        }

        public int InsertFieldtypeFormat(int fieldtypeId, int formatId)
        {
            throw new NotImplementedException();
        }

        public void InsertFieldtypeSpecialFormat(int fieldtypeId, int formatId)
        {
            throw new NotImplementedException();
        }

        public void Update(FieldType fieldType)
        {
            throw new NotImplementedException();
        }
    }
}
