/*
 * Serves IFieldRepository for the web variant by forwarding a subset of field, fixed-value,
 * QA-level, field-type and value-list reads, plus a few inserts, to WebConnection.Proxy, and
 * throwing NotImplementedException for most other members. The forwarding methods pass their
 * arguments on unchanged, except the InsertFieldTypeRelation overload that takes objects, which
 * first reduces them to their Id values. No state is kept here apart from what RepositoryBase
 * holds. Where an interface member exists in two overloads, sometimes only one of them forwards,
 * so callers must choose the overload that reaches the proxy.
 */
using System.Data;
using System;
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.QA;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;

namespace valreza.Learning.Data.Repositories.Web
{
    /// <summary>
    /// Forwarding reads cover field ids by line-item type, all fields, all field names, fixed
    /// values for all fields, QA levels, field-type relations and value-list ids; inserts cover
    /// fields and field-type relations.
    /// </summary>
    public class FieldRepositoryWeb : RepositoryBase, IFieldRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FieldRepositoryWeb));

        /// <summary>
        /// Passes the unit of work to RepositoryBase; nothing is stored in this class.
        /// </summary>
        public FieldRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {

        }

        /// <summary>
        /// Returns the proxy's id list for the line-item type unchanged, with no filtering or
        /// sorting here.
        /// </summary>
        public List<int> GetFieldIdsByLineItemTypeId(int lineItemTypeId)
        {
            return WebConnection.Proxy.GetFieldIdsByLineItemTypeId(lineItemTypeId);
        }

        /// <summary>
        /// Sends the whole Field object to the proxy; no id is read from it and nothing is checked
        /// first.
        /// </summary>
        public void InsertField(Field field)
        {
            WebConnection.Proxy.InsertField(field);
        }

        /// <summary>
        /// Fetches every field in one call; there is no caching, so each call reaches the proxy
        /// again.
        /// </summary>
        public List<Field> GetFields()
        {
            return WebConnection.Proxy.GetFields();
        }

        public Field GetField(string name)
        {
            return null;
        }

        public List<string> GetAllFieldNames()
        {
            return WebConnection.Proxy.GetAllFieldNames();
        }

        #region Fixed Values
        public void InsertFixedValues(int fieldId, Dictionary<int, string> fixedValues)
        {
        }

        /// <summary>
        /// The outer key of the result identifies a field and the inner dictionary maps int keys to
        /// string values; the nested dictionary comes back from the proxy as it is.
        /// </summary>
        public Dictionary<int, Dictionary<int, string>> GetFixedValuesForAllFields()
        {
            return WebConnection.Proxy.GetFixedValuesForAllFields();
        }
        #endregion

        /// <summary>
        /// Calls the proxy method spelled GetQaLevel with the three ids in the same order: field,
        /// profile, supplier.
        /// </summary>
        public QALevel GetQALevel(int fieldId, int profileId, int supplierId)
        {
            return WebConnection.Proxy.GetQaLevel(fieldId, profileId, supplierId);
        }

        #region Field Types
        /// <summary>
        /// Reads field.Id and fieldType.Id before the proxy is called, so a null argument throws
        /// NullReferenceException here and nothing is sent.
        /// </summary>
        public void InsertFieldTypeRelation(Field field, FieldType fieldType)
        {
            WebConnection.Proxy.InsertFieldTypeRelation(field.Id, fieldType.Id);
        }

        /// <summary>
        /// The id-based overload forwards the two ints directly, so both overloads end in the same
        /// proxy call.
        /// </summary>
        public void InsertFieldTypeRelation(int fieldId, int fieldTypeId)
        {
            WebConnection.Proxy.InsertFieldTypeRelation(fieldId, fieldTypeId);
        }

        /// <summary>
        /// Passes the whole Field to the proxy rather than its id.
        /// </summary>
        public List<int> GetFieldTypeRelations(Field field)
        {
            return WebConnection.Proxy.GetFieldTypeRelations(field);
        }
        #endregion

        #region ValueLists
        /// <summary>
        /// This Field overload forwards, while the int overload of GetFieldValueListIds further
        /// down throws, so only this form works.
        /// </summary>
        public List<int> GetFieldValueListIds(Field field)
        {
            return WebConnection.Proxy.GetFieldValueListIds(field);
        }
        #endregion

        /// <summary>
        /// From here to the end of the class every member throws NotImplementedException, including
        /// all deletes, group operations and QA-level writes.
        /// </summary>
        public void AddFieldGroupLink(int groupId, int fieldId)
        {
            throw new NotImplementedException();
        }

        public void DeleteField(Field field)
        {
            throw new NotImplementedException();
        }

        public void DeleteFieldFromLookups(int fieldId)
        {
            throw new NotImplementedException();
        }

        public void DeleteFieldTypeRelations(Field field)
        {
            throw new NotImplementedException();
        }

        public void DeleteFieldValueList(Field field, ValueList list)
        {
            throw new NotImplementedException();
        }

        public void DeleteFieldValueList(int fieldId, int listId)
        {
            throw new NotImplementedException();
        }

        public void DeleteFieldValueLists(Field field)
        {
            throw new NotImplementedException();
        }

        public void DeleteFieldValueLists(int fieldId)
        {
            throw new NotImplementedException();
        }

        public void DeleteFields(List<Field> fields)
        {
            throw new NotImplementedException();
        }

        public void DeleteFixedValues(int fingerprintId)
        {
            throw new NotImplementedException();
        }

        public void DeleteFixedValues(int fieldId, List<int> fingerprintIds)
        {
            throw new NotImplementedException();
        }

        public void DeleteFixedValuesByField(int fieldId)
        {
            throw new NotImplementedException();
        }

        public void DeleteGroup(FieldGroup fieldGroup)
        {
            throw new NotImplementedException();
        }

        public void DeleteLinkedFieldsByGroup(int groupId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The int overload of GetField throws, so reads by id are not served through this type.
        /// </summary>
        public Field GetField(int fieldId)
        {
            throw new NotImplementedException();
        }

        public Field GetFieldData(int fieldId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Accepts an IDataReader as the interface requires but throws before reading it, so no row
        /// is ever turned into a Field here.
        /// </summary>
        public Field GetFieldFromReader(IDataReader reader)
        {
            throw new NotImplementedException();
        }

        public List<FieldGroup> GetFieldGroups()
        {
            throw new NotImplementedException();
        }

        public List<int> GetFieldIdsByValueListId(int valueListId)
        {
            throw new NotImplementedException();
        }

        public List<int> GetFieldValueListIds(int fieldId)
        {
            throw new NotImplementedException();
        }

        public Dictionary<int, string> GetFixedValues(int fieldId)
        {
            throw new NotImplementedException();
        }

        public List<FixedValue> GetFixedValuesByFingerprintId(int fingerprintId)
        {
            throw new NotImplementedException();
        }

        public List<int> GetLinkedFieldIds(int groupId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// QA levels can be read through GetQALevel above but not written: this Insert throws, and
        /// so do UpdateQALevel and the Unset methods below.
        /// </summary>
        public void Insert(int fieldId, int profileId, int supplierId, QALevel level)
        {
            throw new NotImplementedException();
        }

        public void InsertFieldIntoGroup(int fieldId, int groupId)
        {
            throw new NotImplementedException();
        }

        public void InsertFieldValueList(Field field, ValueList list)
        {
            throw new NotImplementedException();
        }

        public void InsertFieldValueList(int fieldId, int valueListId)
        {
            throw new NotImplementedException();
        }

        public void InsertFixedValue(FixedValue fixedValue)
        {
            throw new NotImplementedException();
        }

        public void InsertGroup(FieldGroup fieldGroup)
        {
            throw new NotImplementedException();
        }

        public bool IsFieldLinkedToGroup(int groupId, int fieldId)
        {
            throw new NotImplementedException();
        }

        public bool IsQALevelSet(int fieldId, int profileId, int supplierId)
        {
            throw new NotImplementedException();
        }

        public void RemoveLinkedFieldFromGroup(int groupId, int fieldId)
        {
            throw new NotImplementedException();
        }

        public void UnsetQALevel(int fieldId)
        {
            throw new NotImplementedException();
        }

        public void UnsetQALevelForProfile(int fieldId, int profileId)
        {
            throw new NotImplementedException();
        }

        public void UnsetQALevelForProfileAndSuplier(int fieldId, int profileId, int supplierId)
        {
            throw new NotImplementedException();
        }

        public void UnsetQALevelForSupplier(int fieldId, int supplierId)
        {
            throw new NotImplementedException();
        }

        public void UpdateField(Field field)
        {
            throw new NotImplementedException();
        }

        public void UpdateFixedValues(int fieldId, Dictionary<int, string> fixedValues)
        {
            throw new NotImplementedException();
        }

        public void UpdateGroup(FieldGroup fieldGroup)
        {
            throw new NotImplementedException();
        }

        public void UpdateQALevel(int fieldId, int profileId, int supplierId, QALevel level)
        {
            throw new NotImplementedException();
        }
    }
}
