/*
 * Declares what completion reads from configuration: fields by id, name or internal name, plus
 * profiles, doctypes, display settings, QA levels, value lists and lookup table names. It also
 * writes results back, either as a dictionary of completion values or as a completed data
 * container. It logs time entries per archive id and keeps per-user message suppression.
 */
using System.Collections.Generic;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Addresses;
using valreza.CompletionV2.Common;
using valreza.CompletionV2.Common.Container;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.QA;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.TimeLog;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;

namespace valreza.Learning.Core.IServices.Completion
{
    public interface ICompletionService
    {
        Field GetFieldById(int fieldId);
        QALevel GetQALevel(int fieldId, int profileId, int supplierId);
        Field GetFieldByName(string name);
        string GetNameFromConfiguration(IAddressConnectionConfiguration addressConnectionConfiguration, string supplierNumber, AddressType addressType);
        Profile GetProfileByName(string profileName);
        void CreateTimeLogEntry(string currentArchiveId, TimeLogActionType timeLogActionType);

        /// <summary>
        /// Overload of the entry above that also carries a free-text customInfo.
        /// </summary>
        void CreateTimeLogEntry(string currentArchiveId, TimeLogActionType timeLogActionType,
                                string customInfo);

        /// <summary>
        /// Takes completion values keyed by string, together with the ids of the relevant fields.
        /// The second overload takes the same data as one CompletedDataContainer.
        /// </summary>
        void SetCompletionValuesAndUpdateReferenceData(string archiveId, 
                                                       Dictionary<string, CompletionValue> completionValues,
                                                       List<int> relevantFieldIds, int profileId);

        void SetCompletionValuesAndUpdateReferenceData(CompletedDataContainer containerModel, string archiveId, int profileId);
        
        /// <summary>
        /// tableId is optional in both overloads. The second overload finds the field by its
        /// internal name instead of its id.
        /// </summary>
        DoctypeDisplaySetting GetDoctypeDisplaySettingForField(int fieldId, int? tableId = null);       

        DoctypeDisplaySetting GetDoctypeDisplaySettingForField(string internalNameOfField, int? tableId = null); 
        
        Doctype GetDoctype(int doctypeId);

        Profile GetDefaultProfile();

        Doctype GetDoctypeByName(string name);

        bool ShowFieldInCompletion(int fieldId);
        
        Field GetLinkedTableField(Field field, int profileId);
        
        Field GetLinkedHeaderField(Field column, int profileId);
        
        /// <summary>
        /// The generic form returns the object already typed as T. The other form returns object
        /// and leaves the cast to the caller.
        /// </summary>
        T GetInterfaceObject<T>(string typeName);
        
        object GetInterfaceObject(string typeName);

        List<Field> GetFieldsByInternalName(string internalNameOfField,
                                            Doctype
                                                doctype); // profileID Is not necessary.. use chosenDoctype.profile

        void AddSynonymToValueList(string keyToAddTo, string word, int valueListId);

        List<string> GetValueListKeys(int valueListId);

        /// <summary>
        /// The bool reports whether the value list matches, and the out list returns the matching
        /// keys. The overload below checks two value/column pairs at once.
        /// </summary>
        bool CheckValueList(string checkValue, string column, string valueListName, out List<string> keys);

        bool CheckValueList(string checkValue1, string columnName1, string checkValue2, string columnName2, string valueListName, out List<string> keys);

        List<object> GetColumnValuesFromValueList(string checkValue, string columnName, string valueListName, string returnColumn);

        List<object> GetColumnValuesFromValueList(string checkValue1, string columnName1, string checkValue2,
                                                  string columnName2,
                                                  string valueListName, string returnColumn);

        /// <summary>
        /// Pairs with ShowNeverAgain below, which takes the same identifier and user name.
        /// </summary>
        bool MustShowMessage(string identifier, string userName);
        
        void ShowNeverAgain(string identifier, string userName);

        List<int> GetLookupsTableIds();

        Dictionary<string, int> GetLookupTableNamesForList();

        Dictionary<int, string> GetLookupTableNames();

        Field GetFieldByInternalNameOfFieldtype(string type, Doctype chosenDoctype);

        /// <summary>
        /// Checks a field against the document monitor. The profile can be omitted, and it is then
        /// null.
        /// </summary>
        bool IsFieldUsedInDocumentMonitor(Field field, Profile profile = null);
    }
}
