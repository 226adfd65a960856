/*
 * Fills the approval-workflow user fields of a recognition document through the
 * ProgrammabilityHelper base, which supplies GetFieldResult, SetFieldValue, WriteLog and Profile.
 * SetWfUser1 puts the current completion-session user into the first-step field when the profile
 * asks for it. SetWfUserBySender fills each step-user field with the contact listed for the
 * supplier, using GetUserKeyToSet to read the supplier value list and resolve the entry in the
 * target field's list. Values that came from rules, an OCR database search or a dropdown selection
 * are kept unless overriding is requested. Errors are logged and never rethrown.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Constants;
using valreza.CaptureThis.Common.Exceptions;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services.Booking;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Translation.Service;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Validation;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Jalretor.WebServiceClients.BookingHelper
{
    public class ApprovalWorkflowManager : valreza.Learning.Core.Services.Booking.ProgrammabilityHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ApprovalWorkflowManager));

        public ApprovalWorkflowManager(IProgrammabilityBase programmabilityBase, int clientId = 0, Profile profile = null) 
            : base(programmabilityBase, clientId, profile)
        {
        }

        /// <summary>
        /// The profile passed in, not the base Profile, decides whether this runs. Any failure is
        /// only logged, so the field simply stays unchanged.
        /// </summary>
        public void SetWfUser1(Profile profile, int clientId, bool overrideExistingValues = false)
        {
            try
            {
                var setWfUser1ToCurrentUser = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Approval_Workflow_Use_Current_User_For_First_Step, false);

                if (setWfUser1ToCurrentUser)
                {

                    var user = valreza.CompletionV2.Services.CompletionSession.Instance.User;
                    if (user != null)
                    {
                        var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                        List<Field> fields = profileService.GetRelevantFieldsForProfile(profile);
                        // The first profile-relevant field named "WorkflowStep1User" or
                        // "JalretorWorkflowStep1User" is used. When neither exists, the method
                        // returns without changing anything.
                        Field wfUser1Field = fields.FirstOrDefault(x => x.InternalName == "WorkflowStep1User" || x.InternalName == "JalretorWorkflowStep1User");

                        if (wfUser1Field == null) return;

                        var fieldResult = GetFieldResult(wfUser1Field.InternalName);
                        // With overrideExistingValues, even a dropdown selection is replaced,
                        // unlike SetWfUserBySender. Without it, only empty fields or those filled
                        // from another source are set.
                        if ((fieldResult == null || 
                            (fieldResult.Validity.Source != ValiditySource.ResolvedBySelectionByRules &&
                            fieldResult.Validity.Source != ValiditySource.OcrWithDatabaseSearch &&
                            fieldResult.Validity.Source != ValiditySource.SelectedFromDropdown)) || overrideExistingValues)
                        {
                            var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                            IDatabaseSearchCacheList cache = valueListService.CreateDatabaseSearchCache(wfUser1Field.ValueLists, false);

                            // The user's Name is the lookup key within the given client. When no
                            // row matches, the field is left as it was.
                            var valueRow = cache.GetEntryByKey(user.Name, clientId);
                            if (valueRow != null)
                            {
                                var validityContainer = ValidityContainer.UnsafeByDatabase;
                                SetFieldValue(wfUser1Field.Id, valueRow, validityContainer, -1, -1, RecognitionSource.ByBusinessLogicUnsafe);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

        }

        /// <summary>
        /// A blank sender number returns at once. Each target field is handled in its own try
        /// block, so an error on one step does not stop the others.
        /// </summary>
        public void SetWfUserBySender(string senderNo, int clientId, bool overrideExistingValues = false)
        {
            if (string.IsNullOrWhiteSpace(senderNo))
                return;

            try
            {
                var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                // Fields that are not defined in this installation come back null and are skipped,
                // so both the plain and the Jalretor-prefixed names can be listed.
                var targetFieldInternalNames = new List<string>()
                {
                    "WorkflowStep1User",
                    "JalretorWorkflowStep1User",
                    "WorkflowStep2User",
                    "JalretorWorkflowStep2User",
                    "WorkflowStep3User",
                    "JalretorWorkflowStep3User",
                    "WorkflowStep4User",
                    "WorkflowStep5User"
                };

                var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                var client = clientService.Get(clientId);

                var profile = this.Profile;
                // The setting is read for the client's external number, or globally when no client
                // is found. It decides whether filled values are marked with the UnsafeByDatabase
                // validity and the ByBusinessLogicUnsafe source.
                var copyAsUnsafe = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.CanUpdatePositionsFromERPByBusinessRules, false, client?.ExternalNumber);

                foreach (var targetUserFieldInternalName in targetFieldInternalNames)
                {
                    try
                    {
                        var targetWfUserField = fieldService.GetFieldByInternalName(targetUserFieldInternalName);
                        if(targetWfUserField == null){
                            continue;
                        }

                        var targetUserFieldResult = GetFieldResult(targetWfUserField.InternalName);
                        // A field is filled when it is empty or its source is not one of the three
                        // listed. With override, every source except a dropdown selection is
                        // replaced as well, so a manual choice is always kept.
                        if (targetUserFieldResult == null ||
                            (targetUserFieldResult.Validity.Source != ValiditySource.ResolvedBySelectionByRules &&
                            targetUserFieldResult.Validity.Source != ValiditySource.OcrWithDatabaseSearch &&
                            targetUserFieldResult.Validity.Source != ValiditySource.SelectedFromDropdown) ||
                            (overrideExistingValues && targetUserFieldResult.Validity.Source != ValiditySource.SelectedFromDropdown))
                        {
                            IValueRow valueRow = null;
                            var valueToSet = GetUserKeyToSet(targetWfUserField, senderNo, clientId, out valueRow);
                            if (!string.IsNullOrEmpty(valueToSet))
                            {
                                ValidityContainer validityContainer;
                                RecognitionSource recognitionSource;
                                if (copyAsUnsafe)
                                {
                                    validityContainer = ValidityContainer.UnsafeByDatabase;
                                    recognitionSource = RecognitionSource.ByBusinessLogicUnsafe;
                                }
                                else
                                {
                                    validityContainer = ValidityContainer.SafeByDatabase;
                                    recognitionSource = RecognitionSource.ByBusinessLogicSafe;
                                }

                                // The resolved value-list row is stored when GetUserKeyToSet found
                                // one; otherwise only the plain key string is stored.
                                object valueToSetToSave = valueRow ?? (object)valueToSet;
                                SetFieldValue(targetWfUserField.Id, valueToSetToSave, validityContainer, -1, -1, recognitionSource);
                                WriteLog("Set " + targetWfUserField.DisplayName + " to " + valueToSetToSave.ToStringByDefaultFormat() + " by " + senderNo, "Debug");
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }                    
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Returns the user key listed for the sender, or "" when none is found. valueRow is set
        /// only when the key also exists in the target field's first value list. On an exception,
        /// the key found so far is returned and the error is only logged.
        /// </summary>
        public string GetUserKeyToSet(Field targetUserField, string senderNo, int clientId , out IValueRow valueRow)
        {
            valueRow = null;
            string result = "";
            try
            {
                var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();


                var suplierWorkflowUserColumnsField = fieldService.GetFieldByInternalName("SupplierWorkflowStepUsers");
                if (suplierWorkflowUserColumnsField != null)
                {
                    // Only the first value list of "SupplierWorkflowStepUsers" is searched. When
                    // that field is not defined, the result stays "".
                    var valList = suplierWorkflowUserColumnsField.ValueLists.FirstOrDefault();
                    var valListId = valList.Id;

                    var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                    IDatabaseSearchCache cache = valueListService.CreateDatabaseSearchCache(valListId, true);
                    var dbHelper = new DBSearchCacheHelper();

                    // The supplier list column is the target field name without its "Jalretor"
                    // prefix, so "JalretorWorkflowStep2User" reads the column "WorkflowStep2User".
                    var result1 = dbHelper.GetColumnValuesFromValueList(senderNo, BookingTableConstantFieldNames.Kreditorennummer, targetUserField.InternalName.Replace("Jalretor", ""),
                        cache, clientId);
                    if (result1.Any())
                    {
                        // The first entry that is neither null nor the empty string wins, so a
                        // later match for the same sender is ignored.
                        result = result1.FirstOrDefault(x => x != null && x != (object)string.Empty)?.ToString() ?? "";

                        if (!string.IsNullOrEmpty(result))
                        {
                            var targetValList = targetUserField.ValueLists.First();
                            IDatabaseSearchCache targetCache = valueListService.CreateDatabaseSearchCache(targetValList, true);
                            // When the key is not in the target list, an error is logged and
                            // valueRow stays null. The caller then stores the bare key string.
                            valueRow = targetCache.GetEntryByKey(result, clientId, null, false);
                            if (valueRow == null)
                            {
                                var msg = string.Format("Ansprechpartner '{0}' existiert nicht!", result);
                                _log.Error(msg);
                                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(msg);
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                _log.Error("ERROR at Field: " + targetUserField.InternalName + "=" + ex.Message, ex);
            }
            return result;
        }


    }
}
