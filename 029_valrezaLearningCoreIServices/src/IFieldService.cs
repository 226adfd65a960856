/*
 * Declares the contract for working with Field entities. It covers lookups by id, name or internal
 * name, insert, update, delete and cache initialisation, as well as field groups and QALevel
 * values set at four scopes. It also builds line-item tables from trained items, handles doctype
 * fields and display names, and creates RecognitionResult values for a field. Callers hold only
 * this interface, so the implementing class decides how lookups behave for unknown ids or names.
 */
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.QA;
using valreza.Learning.Domain.Validation.FactualCheck;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects;
using System.Drawing;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices
{
    public interface IFieldService : IService
  {
    List<Field> GetFields();
    /// <summary>
    /// GetFields is overloaded for no argument, an IEnumerable of ids and a List of internal names;
    /// a List&lt;int&gt; argument binds to the IEnumerable overload, since it does not convert to
    /// List&lt;string&gt;.
    /// </summary>
    List<Field> GetFields(IEnumerable<int> fieldIds);
    Field GetField(int fieldId);
    Field GetField(string fieldName);
    Field GetFieldByInternalName(string internalName);
    List<Field> GetFields(List<string> internalNames);
    List<int> GetFieldIds(List<string> internalNames);
    List<int> GetDoctypeIds(List<int> fieldIds);
    Field TryGetField(int fieldId);
    Field TryGetField(string fieldName);
    void Insert(Field field);
    void DeleteField(Field field);
    void Update(Field field);

    /// <summary>
    /// forceRefresh is optional and defaults to false; callers pass true to ask for a refresh.
    /// </summary>
    void InitCache(bool forceRefresh = false);
    void InsertGroup(FieldGroup fieldGroup);
    void UpdateGroup(FieldGroup fieldGroup);
    void DeleteGroup(FieldGroup fieldGroup);
    List<Field> GetLinkedFieldIds(int groupId);
    List<FieldGroup> GetFieldGroups();
    void InsertFieldIntoGroup(int fieldId, int groupId);
    bool FieldExists(string name);

    /// <summary>
    /// GetQALevel takes all three ids at once, while each Exact variant below takes one fixed
    /// scope: field only, profile, supplier, or supplier and profile.
    /// </summary>
    QALevel GetQALevel(int fieldId, int profileId, int supplierId);
    QALevel GetQALevelExact(int fieldId);
    QALevel GetQALevelExactForProfile(int fieldId, int profileId);
    QALevel GetQALevelExactForSupplier(int fieldId, int supplierId);
    QALevel GetQALevelExactForSupplierAndProfile(int fieldId, int supplierId, int profileId);
    bool IsLevel2New(int fieldId, int profileId, int supplierId, string internalNameOfFiel);

    void UnsetQaLevel(int fieldId);
    void UnsetQALevelForProfile(int fieldId, int profileId);
    void UnsetQALevelForSupplier(int fieldId, int supplierId);
    /// <summary>
    /// This Unset variant takes profileId before supplierId, whereas the matching Get and Set
    /// variants take supplierId first; both are int, so swapped arguments still compile.
    /// </summary>
    void UnsetQALevelForSupplierAndProfile(int fieldId, int profileId, int supplierId);
    void SetQALevel(int fieldId, QALevel level);
    void SetQALevelForProfile(int fieldId, int profileId, QALevel level);
    void SetQALevelForSupplier(int fieldId, int supplierId, QALevel level);
    void SetQALevelForSupplierAndProfile(int fieldId, int supplierId, int profileId, QALevel level);

    IList<FieldForLookup> GetFieldsForLookup();

    /// <summary>
    /// ToTable takes a recommended table alongside the trained lines, and AddRow carries
    /// recommended as an explicit flag for each row it adds.
    /// </summary>
    LineItemDataTable ToTable(List<TrainedLineItem> trainedLines, LineItemDataTable recommendedLineItemDataTable, LineItemTable table);
    void AddRow(TrainedLineItem trainedItem, LineItemDataTable lineItemDataTable, bool recommended);

    List<Field> GetDoctypeFields();
    List<Field> GetDoctypeFieldsForProfile(Profile profile);
    Field GetDoctypeField(int doctypeId);
    LinkedFieldsContainer GetLinkedFieldsContainer(int profileId);
    /// <summary>
    /// Only field, clientId, text, page and region are required; omitted arguments become
    /// RecognitionSource.Ocr, RecognitionType.Accurate, learningFieldId -1 and keywordText null.
    /// region is a System.Drawing.Rectangle, so it holds integer position and size.
    /// </summary>
    RecognitionResult CreateRecognitionResultForField(Field field, int clientId, string text, int page,
      Rectangle region, RecognitionSource source = RecognitionSource.Ocr,
      RecognitionType recognitionType = RecognitionType.Accurate, int learningFieldId = -1, string keywordText=null);
    Field CreateNewField(string fieldName, string internalNameOfFieldtype);

    List<Field> GetFieldsForFieldtype(FieldType fieldType);
    Field GetFieldFromDatabase(int fieldId);
    Field TryGetFieldByInternalName(string internalName);
    List<string> GetAllFieldInternalNames();
    List<Field> GetFieldsByLineItemTypeId(int lineItemTypeId);
    List<Field> GetFieldsByIds(IEnumerable<int> fieldIds);
    void InitializeValueListsOnField(Field field);
    void InsertOrUpdate(Field field);
    /// <summary>
    /// GetDisplayName is overloaded to key the name either by a doctype id or by a Profile object.
    /// </summary>
    string GetDisplayName(int fieldId, int doctypeId);
    string GetDisplayName(int fieldId, Profile profile);
    void InitField(Field field);
    IList<Field> GetCompanyOrganizationvalreZaFields();
    AddressDataFields GetAddressDataFields(OrganizationvalreZaRecognitionTarget recognitionTarget);
    void DeleteFixedValues(int fingerprintId);
    List<Field> GetAllFields();
  }
}
