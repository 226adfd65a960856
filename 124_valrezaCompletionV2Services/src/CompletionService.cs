using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using valreza.AF.Common;
using valreza.CaptureThis.Common.Addresses;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.CompletionV2.Common;
using valreza.CompletionV2.Common.Container;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Core.IServices.TimeLog;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.QA;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.TimeLog;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Workflow.Core;
using NCalc;
using Ninject;
using valreza.Learning.Domain.Entities.CI;
using valreza.AF.Common.Logging;
using System.Reflection;
using valreza.CaptureThis.Common;
using System.Resources;
using valreza.CaptureThis.Common.Constants;
using System.Diagnostics;

namespace valreza.CompletionV2.Services
{
    // Inside the namespace, so that it shadows the global alias IoC_Kernel (the namespace) in this file.
    using IoC_Kernel = valreza.AF.Common.IoC_Kernel.Kernel;

    /// <summary>
    /// Service to get the needed datas for completion.
    /// </summary>
    public class CompletionService : ICompletionService
    {
        /// <summary>
        /// One logger is shared by all instances. Every caught failure in this class goes here
        /// rather than to the caller.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(CompletionService));

        /// <summary>
        /// Returns the <see cref="Field"/> with the given id.
        /// </summary>
        /// <param name="fieldId">The fieldId.</param>
        /// <returns>The <see cref="Field"/>.</returns>
        public Field GetFieldById(int fieldId)
        {
            Field field = FieldService.GetField(fieldId);
            return field;
        }

        /// <summary>
        /// Gets the field service.
        /// </summary>
        /// <value>
        /// The field service.
        /// </value>
        private static IFieldService FieldService
        {
            get
            {
                // The service is resolved from the kernel on every access, so each call uses
                // whatever binding the kernel holds at that moment.
                var result = IoC_Kernel.Instance.Get<IFieldService>();
                return result;
            }
        }

        /// <summary>
        /// Returns the <see cref="QALevel"/> for the given fieldID, profileId and supplierId.
        /// </summary>
        /// <param name="fieldId">The fieldId.</param>
        /// <param name="profileId">The profileId.</param>
        /// <param name="supplierId">The supplierId.</param>
        /// <returns>The <see cref="QALevel"/>.</returns>
        public QALevel GetQALevel(int fieldId, int profileId, int supplierId)
        {
            QALevel qaLevel = FieldService.GetQALevel(fieldId, profileId, supplierId);
            return qaLevel;
        }

        /// <summary>
        /// Returns the <see cref="Field"/> with the given name.
        /// </summary>
        /// <param name="fieldName">The name.</param>
        /// <returns>The <see cref="Field"/>.</returns>
        public Field GetFieldByName(string fieldName)
        {
            Field field = FieldService.GetField(fieldName);
            return field;
        }

        /// <summary>
        /// Gets the name from the configuration.
        /// </summary>
        /// <param name="addressConnectionConfiguration">The address connection configuration.</param>
        /// <param name="supplierNumber">The supplier number.</param>
        /// <returns>The name.</returns>
        public string GetNameFromConfiguration(IAddressConnectionConfiguration addressConnectionConfiguration, string supplierNumber, AddressType addressType)
        {
            ISupplierService supplierService = IoC_Kernel.Instance.Get<ISupplierService>();
            string name = supplierService.GetNameFromConfiguration(addressConnectionConfiguration as AddressConnectionConfiguration, supplierNumber, addressType);
            return name;
        }

        /// <summary>
        /// Returns the <see cref="Profile"/> with the given name.
        /// </summary>
        /// <param name="profileName">The name.</param>
        /// <returns>The <see cref="Profile"/>.</returns>
        public Profile GetProfileByName(string profileName)
        {
            IProfileService profileService = IoC_Kernel.Instance.Get<IProfileService>();
            Profile profile = profileService.GetByName(profileName);
            return profile;
        }

        /// <summary>
        /// Creates a time log entry.
        /// </summary>
        /// <param name="currentArchiveId">The current archive Id.</param>
        /// <param name="timeLogActionType">Type of the time log action.</param>
        public void CreateTimeLogEntry(string currentArchiveId, TimeLogActionType timeLogActionType)
        {
            // The count of documents in completion is logged before the entry is made, even if
            // creating or inserting the entry fails afterwards.
            LogActiveUsersInCompletion();
            try
            {
                var timeLogFactory = IoC_Kernel.Instance.Get<ITimeLogFactory>();
                var timeLogEntry = timeLogFactory.Setup(currentArchiveId).Create(timeLogActionType);

                // User name and id come from the completion session, so a session with a user must
                // exist. Otherwise this throws and the entry is only logged as a warning.
                UpdateTimeLogEntryBySession(timeLogEntry);

                var timeLogService = IoC_Kernel.Instance.Get<ITimeLogService>();
                timeLogService.Insert(timeLogEntry);
            }
            catch (Exception exc)
            {
                // Time-log failures are logged as warnings and never reach the caller.
                _log.Warn(exc);
            }
        }

        public void LogActiveUsersInCompletion()
        {
            try
            {
                var systemLogService = IoC_Kernel.Instance.Get<ISystemLogService>();
                var documentService = IoC_Kernel.Instance.Get<IDocumentService>();

                // Counts documents in Processing status at the completion step. This count is what
                // the log line reports as active users.
                int cnt = documentService.GetDocumentCount(new DocumentStatus[] { DocumentStatus.InProcessing }, new[] { ProcessingStepConstants.Completion });

                // The entry is written under source "Completion" at level "Debug".
                systemLogService.Insert("Completion", String.Format("Active Users in Completion: {0}", cnt), "Debug");
            }
            catch (Exception exc)
            {
                _log.Warn(exc);
            }
        }

        private static void UpdateTimeLogEntryBySession(TimeLogEntry timeLogEntry)
        {
            var session = CompletionSession.Instance;
            timeLogEntry.UserName = session.Username;
            timeLogEntry.UserId = session.User.Id;
        }


        /// <summary>
        /// Runs the save on a BackgroundWorker and returns at once. The caller gets no result or
        /// exception, and a failed save is only logged from the DoWork handler.
        /// </summary>
        public void SetCompletionValuesAndUpdateReferenceData(string archiveId, Dictionary<string, CompletionValue> completionValues, List<int> relevantFieldIds, int profileId)
        {
            var worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(bgSetCompletionValues_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgSetCompletionValues_RunWorkerCompleted);
            // The order of this array is a contract with bgSetCompletionValues_DoWork, which
            // unpacks it by index: 0 archiveId, 1 values, 2 field ids, 3 profileId. Reordering
            // either side makes the casts there throw, and the exception is only logged.
            worker.RunWorkerAsync(new object[] { archiveId, completionValues, relevantFieldIds, profileId });
        }

        /// <summary>
        /// Disposes the worker created for this one save. Each call to the save method makes its
        /// own worker, so nothing is reused.
        /// </summary>
        private void bgSetCompletionValues_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (sender != null)
                {
                    var backgroundWorker = sender as BackgroundWorker;
                    if (backgroundWorker != null)
                        backgroundWorker.Dispose();
                }
            }
            catch (Exception exc)
            {
                _log.Error(exc);
            }
        }

        private void bgSetCompletionValues_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The casts must match the element types packed in
                // SetCompletionValuesAndUpdateReferenceData. A wrong type throws
                // InvalidCastException, which the catch below only logs.
                string archiveId = (string)((object[])e.Argument)[0];
                Dictionary<string, CompletionValue> completionValues = (Dictionary<string, CompletionValue>)((object[])e.Argument)[1];
                List<int> relevantFieldIds = (List<int>)((object[])e.Argument)[2];
                int profileId = (int)((object[])e.Argument)[3];

                IResultService resultService = IoC_Kernel.Instance.Get<IResultService>();
                // Values are written before the document is marked completed. If the write throws,
                // SetCompleted is skipped and the document keeps its previous state.
                resultService.SetCompletionValues(archiveId, completionValues, profileId, CompletionSession.Instance.ClientId, false);
                resultService.SetCompleted(archiveId);
            }
            catch (Exception exc)
            {
                _log.Error(exc);
            }
        }

        /// <summary>
        /// Updates the active Document model.
        /// </summary>
        /// <param name="containerModel">The container model.</param>
        /// <param name="archiveId">The archive identifier.</param>
        /// <param name="profileId">The profile identifier.</param>
        public void SetCompletionValuesAndUpdateReferenceData(CompletedDataContainer containerModel, string archiveId, int profileId)
        {
            // Collects the values of the profile's relevant fields from the container and hands
            // them to the background save.
            IProfileService profileService = IoC_Kernel.Instance.Get<IProfileService>();
            Profile profile = profileService.GetById(profileId);
            List<int> relevantFieldIds = profileService.GetRelevantFieldIdsForProfile(profile).ToList();
            IFieldService fieldService = IoC_Kernel.Instance.Get<IFieldService>();

            Dictionary<string, CompletionValue> completionValues = new Dictionary<string, CompletionValue>();

            foreach (var fieldId in relevantFieldIds)
            {
                var field = fieldService.GetField(fieldId);

                // Relevant fields that are absent from the document container are left out and not
                // sent as empty values.
                if (containerModel.DocumentContainer.FieldCollection.ContainsKey(field.Name))
                {
                    var docField = containerModel.DocumentContainer.FieldCollection[field.Name];
                    var completionValue = new CompletionValue();
                    completionValue.InternalValue = docField.InternalValue;

                    // DateTime values are sent as short date text in the current thread culture.
                    // For example, 2 March 2024 becomes "02.03.2024" under German settings. All
                    // other values keep the text shown in the field.
                    if (docField.InternalValue != null && docField.InternalValue is DateTime)
                    {
                        completionValue.Text = ((DateTime)docField.InternalValue).ToShortDateString();
                    }
                    else
                    {
                        completionValue.Text = docField.Text;
                    }

                    completionValue.FieldName = field.Name;
                    // Add throws ArgumentException if two relevant field ids resolve to the same
                    // field name, and the whole save is then aborted before it starts.
                    completionValues.Add(completionValue.FieldName, completionValue);
                }
            }

            // SupplierRefId is sent even when the profile does not list it as relevant. If the
            // profile already supplied it, that value wins.
            if (containerModel.DocumentContainer.FieldCollection.ContainsKey("SupplierRefId"))
            {
                var docField = containerModel.DocumentContainer.FieldCollection["SupplierRefId"];
                var completionValue = new CompletionValue("SupplierRefId", docField.Text, docField.InternalValue, "");
                if (!completionValues.ContainsKey(completionValue.FieldName))
                {
                    completionValues.Add(completionValue.FieldName, completionValue);
                }
            }

            SetCompletionValuesAndUpdateReferenceData(archiveId, completionValues, relevantFieldIds, profileId);
        }

        /// <summary>
        /// Gets the doctype display setting for field.
        /// </summary>
        /// <param name="fieldId">The field identifier.</param>
        /// <param name="tableId">The Id of the table.</param>
        /// <returns></returns>
        public DoctypeDisplaySetting GetDoctypeDisplaySettingForField(int fieldId, int? tableId = null)
        {
            ICompletionFieldBehaviorService service = IoC_Kernel.Instance.Get<ICompletionFieldBehaviorService>();
            DoctypeDisplaySettingContainer settingContainer = service.GetSettingContainer(fieldId, tableId);
            Doctype chosenDoctype = CompletionSession.Instance.ChosenDoctype;
            // Returns null when no doctype is chosen in the session or no settings exist for the
            // field. Callers must handle null.
            if (chosenDoctype != null && settingContainer != null)
            {
                DoctypeDisplaySetting setting = settingContainer[chosenDoctype.Id];
                return setting;
            }

            return null;
        }

        /// <summary>
        /// Gets the doctype display setting for a field. 
        /// </summary>
        /// <param name="internalNameOfField">Internal name of the field.</param>
        /// <param name="tableId">The Id of the table.</param>
        /// <returns></returns>
        public DoctypeDisplaySetting GetDoctypeDisplaySettingForField(string internalNameOfField, int? tableId = null)
        {
            var actDocType = CompletionSession.Instance.ChosenDoctype;

            if (actDocType != null)
            {
                var sessionService = CompletionSession.Instance.CompletionService;

                var fieldList = sessionService.GetFieldsByInternalName(internalNameOfField, actDocType);
                var field = fieldList.FirstOrDefault();

                // The lookup first searches among the chosen doctype's fields. Only if none
                // matches does it search all fields by internal name.
                if (field == null)
                {
                    //zur Sicherheit noch intern prüfen
                    IFieldService fieldService = IoC_Kernel.Instance.Get<IFieldService>();
                    field = fieldService.GetFieldByInternalName(internalNameOfField);
                }

                if (field != null)
                    return GetDoctypeDisplaySettingForField(field.Id, tableId);
            }

            return null;
        }

        /// <summary>
        /// Indication if field will be shown in completion or not.
        /// </summary>
        /// <param name="fieldId">The field identifier.</param>
        /// <returns></returns>
        public bool ShowFieldInCompletion(int fieldId)
        {
            // Ids of zero or below are rejected before any service call.
            if (fieldId <= 0)
                throw new ArgumentOutOfRangeException("fieldId", fieldId, "fieldId muss größer 0 sein!");

            ICompletionFieldBehaviorService service = IoC_Kernel.Instance.Get<ICompletionFieldBehaviorService>();
            DoctypeDisplaySettingContainer settingContainer = service.GetSettingContainer(fieldId);
            // If no display settings exist for the field at all, the error is logged and the
            // method returns true. A debugger attached to the process breaks only once for it.
            if (settingContainer == null || settingContainer.DoctypeIds.Count == 0)
            {
                Field field = IoC_Kernel.Instance.Get<IFieldService>().GetField(fieldId);
                string errorMessage =
                    $"Für das Feld {field.DisplayName}/{field.InternalName} mit der Id {fieldId} konnten keine" +
                    $" Displaysettings geladen werden. Das Feld wird nicht angezeigt!";
                _log.Error(errorMessage);
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(errorMessage);
                return true;
            }
            else if (CompletionSession.Instance.ChosenDoctype != null)
            {
                int doctypeId = CompletionSession.Instance.ChosenDoctype.Id;

                // Only the setting for the doctype chosen in the session counts. Settings for
                // other doctypes are ignored.
                var setting =
                    settingContainer.DoctypeSettings
                        .FirstOrDefault(x => x.DoctypeId == doctypeId);

                // A missing setting or behaviour for the chosen doctype also returns true after
                // logging.
                if (setting == null || setting.DisplayBehaviour == null)
                {
                    Field field = IoC_Kernel.Instance.Get<IFieldService>().GetField(fieldId);

                    _log.Error($"DoctypeDisplaySetting oder DisplayBehaviour ist null. FieldId: {fieldId} Feld {field.DisplayName}/{field.InternalName}");
                    return true;
                }
                else
                {
                    // Only the Hidden behaviour hides a field. Every other behaviour value shows
                    // it.
                    bool result = setting.DisplayBehaviour.DisplayBehaviour != CompletionFieldBehavior.HiddenField;
                    return result;
                }
            }
            else
            {
                // With settings present but no doctype chosen yet, the field is not shown.
                return false;
            }
        }

        public Doctype GetDoctype(int doctypeId)
        {
            return IoC_Kernel.Instance.Get<IDoctypeService>().GetDoctype(doctypeId);
        }

        public Doctype GetDoctypeByName(string name)
        {
            var doctypeService = IoC_Kernel.Instance.Get<IDoctypeService>();
            return doctypeService.GetDoctypeByName(name);
        }

        public Profile GetDefaultProfile()
        {
            var profileService = IoC_Kernel.Instance.Get<IProfileService>();
            return profileService.GetDefaultProfile();
        }

        /// <summary>
        /// Gets the Field of the Receiver Table for a Field of the Company Table.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <param name="profileId">The profile identifier.</param>
        /// <returns>Field</returns>
        public Field GetLinkedTableField(Field field, int profileId)
        {
            // A null field yields null, as does a profile with no linked-field container or no
            // link for this field name.
            if (field == null)
                return null;

            var fieldService = IoC_Kernel.Instance.Get<IFieldService>();
            var linkedFieldContainer = fieldService.GetLinkedFieldsContainer(profileId);

            if (linkedFieldContainer != null)
            {
                var table = linkedFieldContainer.GetLinkedTableField(field.Name);
                if (table != null)
                    return table;
            }

            return null;
        }

        /// <summary>
        /// Gets the linked header field.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <param name="profileId">The profile identifier.</param>
        /// <returns></returns>
        public Field GetLinkedHeaderField(Field column, int profileId)
        {
            // A null column yields null, as does a profile with no linked-field container or no
            // link for this column name.
            if (column == null)
                return null;

            var fieldService = IoC_Kernel.Instance.Get<IFieldService>();
            var linkedFieldContainer = fieldService.GetLinkedFieldsContainer(profileId);

            if (linkedFieldContainer != null)
            {
                var headerField = linkedFieldContainer.GetLinkedHeaderField(column.Name);
                if (headerField != null)
                    return headerField;
            }

            return null;
        }

        /// <summary>
        /// Gets the interface object via it´s name.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="typeName">Name of the type.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public T GetInterfaceObject<T>(string typeName)
        {
            try
            {
                var service = IoC_Kernel.Instance.Get<IAssemblyService>();
                var result = service.GetInterfaceObject<T>(typeName);

                // A null result from the assembly service is turned into an exception. Callers
                // therefore never receive null; they get an exception, which is logged and
                // rethrown.
                if (result == null)
                {
                    throw new ArgumentNullException("Typ konnte nicht erstellt werden " + typeName);
                }

                return result;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Checks the value list.
        /// </summary>
        /// <param name="checkValue">The check value.</param>
        /// <param name="column">The column.</param>
        /// <param name="valueListName">Name of the value list.</param>
        /// <param name="keys">The keys.</param>
        /// <returns></returns>
        public bool CheckValueList(string checkValue, string column, string valueListName, out List<string> keys)
        {
            var valuelistService = IoC_Kernel.Instance.Get<IValueListService>();
            // The value list check is always scoped to the client of the current completion
            // session.
            return valuelistService.CheckValueList(checkValue, column, valueListName, out keys, CompletionSession.Instance.ClientId);
        }

        /// <summary>
        /// Indicates whether the values are in the value list.
        /// </summary>
        /// <param name="checkValue1">The check value1.</param>
        /// <param name="columnName1">The column name1.</param>
        /// <param name="checkValue2">The check value2.</param>
        /// <param name="columnName2">The column name2.</param>
        /// <param name="valueListName">Name of the value list.</param>
        /// <param name="keys">The keys.</param>
        /// <returns></returns>
        public bool CheckValueList(string checkValue1, string columnName1, string checkValue2, string columnName2, string valueListName, out List<string> keys)
        {
            var valuelistService = IoC_Kernel.Instance.Get<IValueListService>();
            return valuelistService.CheckValueList(checkValue1, columnName1, checkValue2, columnName2, valueListName, out keys, CompletionSession.Instance.ClientId);
        }

        /// <summary>
        /// Returns column values from a value list.
        /// </summary>
        /// <param name="checkValue"></param>
        /// <param name="columnName"></param>
        /// <param name="valueListName"></param>
        /// <param name="returnColumn"></param>
        /// <returns></returns>
        public List<object> GetColumnValuesFromValueList(string checkValue, string columnName, string valueListName, string returnColumn)
        {
            var valuelistService = IoC_Kernel.Instance.Get<IValueListService>();
            return valuelistService.GetColumnValuesFromValueList(checkValue, columnName, valueListName, returnColumn, CompletionSession.Instance.ClientId);
        }

        /// <summary>
        /// Gets the interface object via it´s name.
        /// </summary>
        /// <param name="typeName">Name of the type.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public object GetInterfaceObject(string typeName)
        {
            // Type.GetType returns null for a name it cannot resolve, and Activator.CreateInstance
            // then throws. A type outside the calling assembly and mscorlib needs an
            // assembly-qualified name. The type also needs a public parameterless constructor.
            Type type = Type.GetType(typeName);
            object result = Activator.CreateInstance(type);

            return result;
        }

        /// <summary>
        /// Gets the fields with the same name which are linked to the given doctype.
        /// </summary>
        /// <param name="internalNameOfField">Internal name of the field.</param>
        /// <param name="doctype">The doctype.</param>
        public List<Field> GetFieldsByInternalName(string internalNameOfField, Doctype doctype)
        {
            // Without a doctype, an empty list is returned rather than null.
            if (doctype != null)
            {
                var doctypeService = IoC_Kernel.Instance.Get<IDoctypeService>();
                return doctypeService.GetFieldsByInternalName(internalNameOfField, doctype);
            }
            else
                return new List<Field>();
        }

        /// <summary>
        /// Gets the field for a specific field-type.
        /// </summary>
        /// <param name="internalNameOfType">Internal Name of the Type.</param>
        /// <param name="doctype">The document type.</param>
        public Field GetFieldByInternalNameOfFieldtype(string internalNameOfType, Doctype doctype)
        {
            IFieldService fieldService = IoC_Kernel.Instance.Get<IFieldService>();
            IDoctypeService doctypeService = IoC_Kernel.Instance.Get<IDoctypeService>();
            // doctype must not be null here, since its Id is read directly. Fields are tested in
            // the order the doctype service returns them, and the first field carrying the type
            // wins.
            List<int> fieldIdsForDoctype = doctypeService.GetFieldIdsForDoctype(doctype.Id);
            if (fieldIdsForDoctype != null && fieldIdsForDoctype.Count > 0)
            {
                foreach (int fieldId in fieldIdsForDoctype)
                {
                    var field = fieldService.GetField(fieldId);
                    if (field.FieldTypes.Any(x => x.InternalName == internalNameOfType))
                    {
                        return field;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Determines whether the specified field is used in document monitor.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <param name="profile">The profile.</param>
        /// <returns></returns>
        public bool IsFieldUsedInDocumentMonitor(Field field, Profile profile)
        {
            // The checks run in order, and the first match returns true. Only fields that have
            // value lists are compared against the profile's document-monitor custom info
            // settings.
            if (field.InternalName.Equals("SupplierRefId"))
            {
                return true;
            }
            else if (field.InternalName.Equals("AssignedUser"))
            {
                return true;
            }
            else if (field.IsReceiverOrganizationvalreZaField() || field.IsCompanyOrganizationvalreZaField())
            {
                return true;
            }
            else if (!string.IsNullOrWhiteSpace(InternalNameFieldMapper.GetReceiverDataColumnByFieldInternalName(field.InternalName)))
            {
                return true;
            }
            else if (field.ValueLists.Any())
            {
                // The ten custom info settings each name at most one field internal name. A field
                // counts as used if any of them names it exactly, with case-sensitive comparison.
                List<string> customInfoSettingNameList = new List<string>()
                    {
                        ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD1_INTERNALNAME,
                        ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD2_INTERNALNAME,
                        ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD3_INTERNALNAME,
                        ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD4_INTERNALNAME,
                        ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD5_INTERNALNAME,
                        ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD6_INTERNALNAME,
                        ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD7_INTERNALNAME,
                        ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD8_INTERNALNAME,
                        ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD9_INTERNALNAME,
                        ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD10_INTERNALNAME
                    };

                foreach (var sName in customInfoSettingNameList)
                {
                    // A missing setting falls back to an empty string, so Equals never runs on
                    // null here.
                    string fieldInternalName = profile.GetCustomSettingValue(sName, "");
                    if (fieldInternalName.Equals(field.InternalName))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the keys of a value list with the given id.
        /// </summary>
        /// <param name="valueListId">The value list id.</param>
        /// <returns>A list of keys.</returns>
        public List<string> GetValueListKeys(int valueListId)
        {
            IValueListService valueListService = IoC_Kernel.Instance.Get<IValueListService>();

            List<int> clients = new List<int> { CompletionSession.Instance.ClientId };
            IDatabaseSearchCache cache = valueListService.CreateDatabaseSearchCache(valueListId, false);
            // Keys are read for the session's client only. Null key values become empty strings,
            // so the list has one entry per row, including empty ones.
            List<string> keyList = cache.GetColumnValues(cache.KeyColumnName, clients, false).Cast<object>().Select(x => x?.ToString() ?? "").ToList();

            return keyList;
        }

        #region never show again

        /// <summary>
        /// Determines whether a message has to be shown.
        /// </summary>
        /// <param name="identifier">The identifier of the message.</param>
        /// <param name="userName">The username.</param>
        /// <returns>true - if the message has to be shown, false if not.</returns>
        public bool MustShowMessage(string identifier, string userName)
        {
            var showInfoNeverAgainService = IoC_Kernel.Instance.Get<IShowInfoNeverAgainService>();
            return showInfoNeverAgainService.MustShowMessage(identifier, userName);
        }

        /// <summary>
        /// Shows no more never show again.
        /// </summary>
        /// <param name="identifier">The identifier of the message.</param>
        /// <param name="userName">The username.</param>
        public void ShowNeverAgain(string identifier, string userName)
        {
            var showInfoNeverAgainService = IoC_Kernel.Instance.Get<IShowInfoNeverAgainService>();
            showInfoNeverAgainService.ShowNeverAgain(identifier, userName);
        }
        #endregion never show again

        /// <summary>
        /// Gets the lookup table ids.
        /// </summary>
        /// <returns></returns>
        public List<int> GetLookupsTableIds()
        {
            var lookupService = IoC_Kernel.Instance.Get<ILookupTableService>();
            // Only active lookup tables are returned, in the order the lookup service yields them.
            return (from c in lookupService.GetLookupTables()
                    where c.IsActive
                    select c.Id).ToList();
        }

        /// <summary>
        /// Gets the lookup table names for showing in a list.
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, int> GetLookupTableNamesForList()
        {
            var lookupService = IoC_Kernel.Instance.Get<ILookupTableService>();
            var fieldService = IoC_Kernel.Instance.Get<IFieldService>();
            var fieldBehaviorService = IoC_Kernel.Instance.Get<ICompletionFieldBehaviorService>();
            // The result maps display text to lookup id. Inactive tables are skipped.
            IList<LookupTable> lookups = lookupService.GetLookupTables().Where(x => x.IsActive).ToList();
            Dictionary<string, int> outList = new Dictionary<string, int>();

            foreach (var lookup in lookups)
            {
                string lookupName = lookup.Name;

                try
                {
                    // Only the first virtual field of a lookup decides its display name. A lookup
                    // without virtual fields is listed under its table name only.
                    var virtualFieldForLookup = lookup.VirtualFields.FirstOrDefault();

                    if (virtualFieldForLookup != null)
                    {
                        var settingContainer = fieldBehaviorService.GetSettingContainer(virtualFieldForLookup.Id);
                        Doctype chosenDoctype = CompletionSession.Instance.ChosenDoctype;
                        string displayName;

                        // The display name comes from the chosen doctype's setting. Without a
                        // chosen doctype, container or setting, it falls back to the field's Name.
                        if (chosenDoctype != null && settingContainer != null)
                        {
                            DoctypeDisplaySetting setting = settingContainer[chosenDoctype.Id];
                            if (setting != null)
                                displayName = setting.DisplayName;
                            else
                            {
                                var field = fieldService.GetField(virtualFieldForLookup.Id);
                                displayName = field.Name;
                            }
                        }
                        else
                        {
                            var field = fieldService.GetField(virtualFieldForLookup.Id);
                            displayName = field.Name;
                        }

                        // The first lookup to claim a display name keeps it, and later lookups
                        // with the same display name are not added under it.
                        if (!outList.ContainsKey(displayName))
                        {
                            outList.Add(displayName, lookup.Id);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while resolving the display name still lists the lookup under
                    // its table name.
                    if (!outList.ContainsKey(lookupName))
                        outList.Add(lookupName, lookup.Id);

                    _log.Error(ex);
                }

                // The table name is added as well. A lookup with display name "Supplier" and table
                // name "tblSupplier" therefore appears twice, both entries holding the same id.
                // When both names are equal, it appears once.
                if (!outList.ContainsKey(lookupName))
                    outList.Add(lookupName, lookup.Id);
            }

            return outList;
        }

        /// <summary>
        /// Gets the lookup table names.
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, string> GetLookupTableNames()
        {
            var lookupService = IoC_Kernel.Instance.Get<ILookupTableService>();
            IList<LookupTable> lookups = lookupService.GetLookupTables().Where(x => x.IsActive).ToList();
            Dictionary<int, string> outList = new Dictionary<int, string>();

            foreach (var lookup in lookups)
            {
                string lookupName = lookup.Name;

                // Add throws ArgumentException if two active lookup tables share an Id.
                outList.Add(lookup.Id, lookupName);
            }
            return outList;
        }

        /// <summary>
        /// Gets the column values from value list.
        /// </summary>
        /// <param name="checkValue1">The check value1.</param>
        /// <param name="columnName1">The column name1.</param>
        /// <param name="checkValue2">The check value2.</param>
        /// <param name="columnName2">The column name2.</param>
        /// <param name="valueListName">Name of the value list.</param>
        /// <param name="returnColumn">The return column.</param>
        /// <returns></returns>
        public List<object> GetColumnValuesFromValueList(string checkValue1, string columnName1, string checkValue2, string columnName2, string valueListName, string returnColumn)
        {
            var valueListService = IoC_Kernel.Instance.Get<IValueListService>();
            return valueListService.GetColumnValuesFromValueList(checkValue1, columnName1, checkValue2, columnName2, valueListName, returnColumn, CompletionSession.Instance.ClientId);
        }

        /// <summary>
        /// Adds the synonym to value list.
        /// </summary>
        /// <param name="keyToAddTo">The key to add to.</param>
        /// <param name="word">The word.</param>
        /// <param name="valueListId">The value list id.</param>
        public void AddSynonymToValueList(string keyToAddTo, string word, int valueListId)
        {
            var valueListService = IoC_Kernel.Instance.Get<IValueListServiceTemp>();
            // The synonym is stored for the current session's client.
            valueListService.AddSynonymToValueList(keyToAddTo, word, valueListId, CompletionSession.Instance.ClientId);
        }

        /// <summary>
        /// Creates a time log entry.
        /// </summary>
        /// <param name="currentArchiveId">The current archive Id.</param>
        /// <param name="timeLogActionType">Type of the time log action.</param>
        /// <param name="customInfo">Some additional info.</param>
        public void CreateTimeLogEntry(string currentArchiveId, TimeLogActionType timeLogActionType, string customInfo)
        {
            try
            {
                var timeLogFactory = IoC_Kernel.Instance.Get<ITimeLogFactory>();
                var timeLogEntry = timeLogFactory.Setup(currentArchiveId).Create(timeLogActionType);
                // Unlike the overload without customInfo, this one uses the Windows account name
                // instead of the session user, leaves UserId as the factory set it, and does not
                // log the document count.
                timeLogEntry.Context = customInfo;
                timeLogEntry.UserName = Environment.UserName;

                var timeLogService = IoC_Kernel.Instance.Get<ITimeLogService>();
                timeLogService.Insert(timeLogEntry);
            }
            catch (Exception exc)
            {
                _log.Warn(exc);
            }
        }
    }
}
