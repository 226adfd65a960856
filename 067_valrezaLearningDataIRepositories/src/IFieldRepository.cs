using System;
using System.Collections.Generic;
using System.Data;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.AF.Data.Repositories;
using valreza.Learning.Domain.Entities.QA;
using valreza.Learning.Domain.Entities.Suppliers;

namespace valreza.Learning.Data.IRepositories {
    /// <summary>
    /// IFieldRepository is used to access the database to store and retrieve information about fields.
    /// </summary>
    public interface IFieldRepository : IRepository, IDisposable {
        /// <summary>
        /// Gets the field for a specific LineItemTypeID
        /// </summary>
        /// <param name="lineItemTypeId">type id of the line item to return the fields for</param>
        List<int> GetFieldIdsByLineItemTypeId(int lineItemTypeId);

        /// <summary>
        /// Saves the field ro a database
        /// </summary>
        /// <param name="field">Field to save in database</param>
        void InsertField(Field field);

        /// <summary>
        /// Edits the field in the database
        /// </summary>
        /// <param name="field">Field to update in database</param>
        void UpdateField(Field field);

        /// <summary>
        /// Removed the field from the database
        /// </summary>
        /// <param name="field">Field to remove from database</param>
        void DeleteField(Field field);
        /// <summary>
        /// Deletes several fields in one call.
        /// </summary>
        void DeleteFields(List<Field> fields);

        /// <summary>
        /// Gets the fields from the database WITH EXTENDED DATA like cijobs etc.
        /// </summary>
        List<Field> GetFields();
        /// <summary>
        /// Fields can be looked up by id or by name. GetFieldData is a separate lookup by id.
        /// </summary>
        Field GetField(int fieldId);

        /// <summary>
        /// Looks up a field by its name.
        /// </summary>
        Field GetField(string name);

        /// <summary>
        /// A separate way of loading a field by id, next to GetField.
        /// </summary>
        Field GetFieldData(int fieldId);

        /// <summary>
        /// Gets all field names stored in the database as a list
        /// </summary>
        /// <returns>List of field names</returns>
        List<string> GetAllFieldNames();
        /// <summary>
        /// Creates a Field instance from a given sqlreader (in sql result set)
        /// </summary>
        /// <param name="reader">The reader with the sql result set</param>
        /// <returns>The created instance</returns>
        Field GetFieldFromReader(IDataReader reader);

        #region Fieldgroups


        /// <summary>
        /// Adds a FieldGroup to the database
        /// </summary>
        /// <param name="fieldGroup">FieldGroup to add</param>
        void InsertGroup(FieldGroup fieldGroup);

        /// <summary>
        /// Deletes a FieldGroup from the database
        /// </summary>
        /// <param name="fieldGroup">FieldGroup to delete</param>
        void DeleteGroup(FieldGroup fieldGroup);

        /// <summary>
        /// Updates a FieldGroup in the database
        /// </summary>
        /// <param name="fieldGroup">FieldGroup to update</param>
        void UpdateGroup(FieldGroup fieldGroup);

        /// <summary>
        /// Returns a list of all available fieldgroups in the database 
        /// </summary>
        /// <returns>A list of all available fieldgroups in the database</returns>
        List<FieldGroup> GetFieldGroups();

        /// <summary>
        /// Returns a list of the field ids currently connected to a group
        /// </summary>
        /// <param name="groupId">Identifier of the group to get the fields for</param>
        List<int> GetLinkedFieldIds(int groupId);
        
        /// <summary>
        /// Deletes all linked fields but leaves the actual fields itself
        /// </summary>
        /// <param name="groupId">Identifier of the group to get the fields for</param>
        void DeleteLinkedFieldsByGroup(int groupId);
        
        /// <summary>
        /// Removes single fields from a group but leaves the actual field itself
        /// </summary>
        /// <param name="groupId">Identifier of the group to get the fields for/param>
        /// <param name="fieldId">Field Id to check for existance</param>
        void RemoveLinkedFieldFromGroup(int groupId, int fieldId);

        /// <summary>
        /// Checks if a field is linked to a group
        /// </summary>
        /// <param name="groupId">Identifier of the group to get the fields for/param>
        /// <param name="fieldId">Field Id to check for existance</param>
        bool IsFieldLinkedToGroup(int groupId, int fieldId);

        /// <summary>
        /// Adds a field to a fieldGroup to the database
        /// </summary>
        /// <param name="groupId">Identifier of the group to get the fields for</param>
        /// <param name="fieldId">Field Id to insert in group</param>
        void AddFieldGroupLink(int groupId, int fieldId);
        #endregion



        /// <summary>
        /// Inserts a connection between a Field and FieldGroup
        /// </summary>
        /// <param name="fieldId">Identifier of the field/param>
        /// <param name="groupId">Identifier of the group to get the fields for</param>
        void InsertFieldIntoGroup(int fieldId, int groupId);
        /// <summary>
        /// Inserts the FixedValues to the database
        /// </summary>
        /// <param name="fieldId">identifier of the related Field</param>
        /// <param name="fixedValues">
        /// <param name="fixedValues">Dictionary of the fixed value(s)</param>
        /// <code>
        /// <para>Key: string      - The fixed Value</para>
        /// <para>Value: string    - the description </para>
        /// </code>
        /// </param>
        void InsertFixedValues(int fieldId, Dictionary<int, string> fixedValues);

        /// <summary>
        /// Gets the FixedValues related to a Field
        /// </summary>
        /// <param name="fieldId">identifier of the related Field</param>
        /// <returns>
        /// <param name="fixedValues">Dictionary of the fixed value(s)</param>
        /// <code>
        /// <para>Key: string      - The fixed Value</para>
        /// <para>Value: string    - the description </para>
        /// </code>
        /// </returns>
        Dictionary<int, string> GetFixedValues(int fieldId);

        /// <summary>
        /// Gets all FixedValues related to every field
        /// </summary>
        /// <returns>
        /// <code>
        /// <para>Key: int         - the field Id</para>
        /// <para>Key: string      - The fixed Value</para>
        /// <para>Value: string    - the description </para>
        /// </code>
        /// </returns>
        Dictionary<int, Dictionary<int, string>> GetFixedValuesForAllFields();

        /// <summary>
        /// Updates the FixedValues of a Field
        /// </summary>
        /// <param name="fieldId">identifier of the related Field</param>
        void UpdateFixedValues(int fieldId, Dictionary<int, string> fixedValues);

        /// <summary>
        /// Will delete all fixed values by field id. For better performance than DeleteFixedValues
        /// </summary>
        /// <param name="fieldId"></param>
        void DeleteFixedValuesByField(int fieldId);

        /// <summary>
        /// Will delete all fixed values by a list of fingerprints and field id. For better performance than DeleteFixedValues
        /// </summary>
        void DeleteFixedValues(int fieldId, List<int> fingerprintIds);


        /// <summary>
        /// Inserts a connection between a field and a QALevel for a profile->supplier pairing.
        /// </summary>
        /// <param name="fieldId">Field identifier</param>
        /// <param name="profileId">Profile identifier</param>
        /// <param name="supplierId">Supplier identifier</param>
        /// <param name="level">QA-Level to set connection to</param>
        void Insert(int fieldId, int profileId, int supplierId, QALevel level);

        /// <summary>
        /// Returns whether a field has a QALevel set for a specific profile and supplier
        /// </summary>
        /// <param name="fieldId">field identifier</param>
        /// <param name="profileId">profile identifier</param>
        /// <param name="supplierId">supplier identifier</param>
        bool IsQALevelSet(int fieldId, int profileId, int supplierId);

        /// <summary>
        /// Returns the QALevel of a field for a specific profile and supplier
        /// </summary>
        /// <param name="fieldId">field identifier</param>
        /// <param name="profileId">profile identifier</param>
        /// <param name="supplierId">supplier identifier</param>
        /// <returns>QALevel of Field, profile, supplier connection</returns>
        QALevel GetQALevel(int fieldId, int profileId, int supplierId);

        /// <summary>
        /// Updates the QA-Level of a connection between a Field, Profile and Supplier
        /// </summary>
        /// <param name="fieldId">Field Identifier</param>
        /// <param name="profileId">Profile Identifier</param>
        /// <param name="supplierId">Supplier Identifier</param>
        /// <param name="level">New QA-Level value</param>
        void UpdateQALevel(int fieldId, int profileId, int supplierId, QALevel level);

        /// <summary>
        /// Unsets the QA-Level of a all connection between a Field and a supplier
        /// </summary>
        /// <param name="fieldId">Field Identifier</param>
        /// <param name="supplierId">Supplier Identifier</param>
        void UnsetQALevelForSupplier(int fieldId, int supplierId);

        /// <summary>
        /// Unsets the QA-Level of a all connection between a Field and a profile
        /// </summary>
        /// <param name="fieldId">Field Identifier</param>
        void UnsetQALevel(int fieldId);

        /// <summary>
        /// Unsets the QA-Level of a all connection between a Field, a profile and a supplier
        /// </summary>
        /// <param name="fieldId">Field Identifier</param>
        /// <param name="profileId">Profile Identifier</param>
        void UnsetQALevelForProfile(int fieldId, int profileId);

        /// <summary>
        /// Unsets the QA-Level of a all connection between a Field, a profile and a supplier
        /// </summary>
        /// <param name="fieldId">Field Identifier</param>
        /// <param name="profileId">Profile Identifier</param>
        /// <param name="supplierId">Supplier Identifier</param>
        void UnsetQALevelForProfileAndSuplier(int fieldId, int profileId, int supplierId);

        /// <summary>
        /// Inserts link between a field and a fieldType
        /// </summary>
        /// <param name="field">field to link</param>
        /// <param name="fieldType">fieldType to link</param>
        void InsertFieldTypeRelation(Field field, FieldType fieldType);

        /// <summary>
        /// Inserts link between a field and a fieldType
        /// </summary>
        /// <param name="fieldId">field id to link</param>
        /// <param name="fieldTypeId">fieldType id to link</param>
        void InsertFieldTypeRelation(int fieldId, int fieldTypeId);
        
        /// <summary>
        /// Removes all links between a field and fieldTypes
        /// </summary>
        /// <param name="field">field to remove link from</param>
        void DeleteFieldTypeRelations(Field field);
        
        /// <summary>
        /// Gets a list of all linked fieldTypes
        /// </summary>
        /// <param name="field">field to get links from</param>
        List<int> GetFieldTypeRelations(Field field);

        /// <summary>
        /// Creates a connection between a field and a specifiec valueList using an object.
        /// </summary>
        /// <param name="field">Field to create the valuelist connection to</param>
        /// <param name="list">ValueList that is to be connected to the field</param>
        void InsertFieldValueList(Field field, ValueList list);

        /// <summary>
        /// Creates a connection between a field and a specifiec valueList using their Ids
        /// </summary>
        /// <param name="fieldId">Field id to create the valuelist connection to</param>
        /// <param name="valueListId">id of the valuelist that is to be connected to the field</param>
        void InsertFieldValueList(int fieldId, int valueListId);

        /// <summary>
        /// Deletes a connection between a field and a specifiec valueList using an object.
        /// </summary>
        /// <param name="field">Field to delete the valuelist connection from</param>
        /// <param name="list">ValueList that is to disconnected from the field</param>
        void DeleteFieldValueList(Field field, ValueList list);

        /// <summary>
        /// Deletes a connection between a field and a specifiec valueList using their Ids
        /// </summary>
        /// <param name="fieldId">Field id to delete the ValueList connection from</param>
        /// <param name="listId">id of the valuelist that is to be disconnected from the field</param>
        void DeleteFieldValueList(int fieldId, int listId);
        
        /// <summary>
        /// Deletes all connections between a field and valueLists
        /// </summary>
        /// <param name="field">Field to delete the valuelist connection from</param>
        void DeleteFieldValueLists(Field field);
        
        /// <summary>
        /// Deletes all connections between a field and valueLists
        /// </summary>
        /// <param name="fieldId">Field's Id to delete the valuelist connection from</param>
        void DeleteFieldValueLists(int fieldId);

        /// <summary>
        /// Gets all connected valueList ids from a field
        /// </summary>
        /// <param name="field">Field to get connected ValueLists from</param>
        List<int> GetFieldValueListIds(Field field);
        
        /// <summary>
        /// Gets all connected valueList ids from a field
        /// </summary>
        /// <param name="fieldId">Field Id to get connected ValueLists from</param>
        List<int> GetFieldValueListIds(int fieldId);
        
        /// <summary>
        /// Gets all connected Fields' ids from a valuelist
        /// </summary>
        /// <param name="valueListId">valuelists id to get connected fields from</param>
        List<int> GetFieldIdsByValueListId(int valueListId);

        /// <summary>
        /// Removes a field from all lookup and system tables
        /// </summary>
        /// <param name="fieldId"></param>
        void DeleteFieldFromLookups(int fieldId);
        /// <summary>
        /// Removes all fixed values of one fingerprint. The other DeleteFixedValues overload works
        /// per field instead.
        /// </summary>
        void DeleteFixedValues(int fingerprintId);
        /// <summary>
        /// Returns the fixed values belonging to one fingerprint.
        /// </summary>
        List<FixedValue> GetFixedValuesByFingerprintId(int fingerprintId);
        /// <summary>
        /// Inserts a single fixed value; InsertFixedValues stores a whole dictionary for a field.
        /// </summary>
        void InsertFixedValue(FixedValue fixedValue);
    }
}
