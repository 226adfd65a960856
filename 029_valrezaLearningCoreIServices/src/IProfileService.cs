/*
 * Declares the profile service contract and extends IService. It covers reading, inserting,
 * updating and deleting Profile objects, validating a profile with its header and supplier
 * configurations, and listing the fields and line-item tables a profile uses. Profiles can be
 * looked up by id, by name or by archive id. Doctypes are linked to and unlinked from profiles by
 * integer ids.
 */
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Profiles;
using valreza.Workflow.Core;

namespace valreza.Learning.Core.IServices
{
    public interface IProfileService : IService
    {
        List<Profile> GetAllActiveProfiles();
        Profile GetById(int profileId);
        void Delete(Profile profile);
        void Update(Profile profile);
        Profile GetByName(string profileName);
        int GetIdByName(string profileName);
        void Insert(Profile profile);
        void InitializeProfile(Profile profile);
        /// <summary>
        /// Validate, CheckHeaderConfig and CheckSupplierConfig each take a workflowActive flag and
        /// each return their own result type; the two Check methods also receive the owning Profile
        /// as parent.
        /// </summary>
        ProfileValidationResult Validate(Profile profile, bool workflowActive);
        HeaderConfigValidationResult CheckHeaderConfig(HeaderConfig headerConfig, Profile parent, bool workflowActive);
        SupplierConfigValidationResult CheckSupplierConfig(AddressConnectionConfiguration addressConnectionConfig, Profile parent, bool workflowActive);
        /// <summary>
        /// Returns nothing, so the caller-supplied SupplierConfigValidationResult ret is the only
        /// parameter through which a finding can come back.
        /// </summary>
        void CheckField(string field, string val, SupplierConfigValidationResult ret, List<string> columnNames, bool mandatory);
        Profile GetDefaultProfile();
        void InitCache(bool forceRefresh = false);
        IList<int> GetRelevantFieldIdsForProfile(Profile profile);
        List<Field> GetRelevantFieldsForProfile(Profile profile);
        List<Field> GetRelevantFieldsAndColumnsForProfile(Profile profile);
        List<LineItemTable> GetRelevantTablesForProfile(Profile profile, bool onlyNonVirtual = false);
        int GetProfileIdByArchiveId(string archiveId);
        List<LineItemTable> GetRelevantTablesForField(Profile profile, Field field);
        List<string> GetForAlternativeLoadingActivatedPdfProperties(Profile profile);
        void RunProcessingLog(Profile profile, string message, string barcode, Workflow.Core.DocumentContainer container);
        void DisableDbCommunication();
        bool AddDoctypeToProfile(int doctypeId,int profileId);
        void RemoveDoctypeFromProfile(int doctypeId, int profileId);
        void HandleSelectedTasks(Profile profileFromDb, bool keepActive = false);
    }
}
