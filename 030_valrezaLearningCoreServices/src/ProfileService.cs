/*
 * Validates profile configurations and manages profiles, their doctype links and the field and
 * table lists derived from them, keeping each in a shared EntityCache section. Validate runs the
 * doctype, archive, OCR, completion-data and supplier checks in turn, and the header and supplier
 * checks open the configured database connections to compare table and column names. Reads first
 * go through InitCache or InitDoctypeOnProfileCache, which reload their cache section when forced
 * or when the cache judges itself stale from a change timestamp. Doctype links live in their own
 * table and cache, so InitializeProfile copies them into each profile after loading, and Insert
 * must write the profile before its links because each link stores the profile id. Update and
 * Delete raise EventManager events, and Insert, Update and Delete clear the whole
 * RelevantFieldsForProfile cache so later reads rebuild it.
 */
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Core.Services.Log;
using valreza.Learning.Data.Cache;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Profiles;
using valreza.Workflow.Core;
using Ninject;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// Declares no instance fields of its own; the profile, doctype-link and relevant-field data it
    /// serves are kept in EntityCache sections.
    /// </summary>
    public class ProfileService: ServiceBase.ServiceBase, IProfileService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ProfileService));

        #region CheckConfiguration

        /// <summary>
        /// Checks the completion-data header configuration and collects every problem instead of
        /// stopping at the first: Valid starts true, and each failed check sets it false along with
        /// a specific flag. With workflowActive set, the result is returned valid before any check
        /// runs. The connection is opened here and closed once the checks complete, and field
        /// references are resolved through IFieldService in this method's own unit of work.
        /// </summary>
        public HeaderConfigValidationResult CheckHeaderConfig(HeaderConfig headerConfig, Profile parent, bool workflowActive)
        {
            HeaderConfigValidationResult ret = new HeaderConfigValidationResult();
            ret.Valid = true;
            using (IUnitOfWork uow = CreateUnitOfWork())
            {
                // Returning here disposes the unit of work without Commit; nothing has been read
                // or written through it yet.
                if (workflowActive)
                    return ret;
                // A missing connection skips every database-based check below, but not the
                // column-relation count check.
                if (headerConfig.Connection == null)
                {
                    ret.MissingConnection = true;
                    ret.Valid = false;
                }
                else
                {
                    // An open failure is not rethrown: the message is kept in
                    // ConnectionErrorMessage for the caller, and the table checks below are
                    // skipped.
                    try
                    {
                        headerConfig.Connection.Open();
                    }
                    catch (Exception e)
                    {
                        ret.ConnectionError = true;
                        ret.ConnectionErrorMessage = e.Message;
                        ret.Valid = false;
                    }
                }
                // Null and empty lists are both reported as NoColumnsDefined; the loop further
                // down treats null as empty, so it cannot throw on it.
                if (headerConfig.ColumnFieldRelations == null || headerConfig.ColumnFieldRelations.Count == 0)
                {
                    ret.Valid = false;
                    ret.NoColumnsDefined = true;
                }

                // Table and column checks need a working connection, so they run only when neither
                // connection flag was set.
                if (!ret.ConnectionError && !ret.MissingConnection)
                {
                    // List.Contains compares these names case-sensitively, unlike the supplier
                    // check, which uppercases both sides; a configured 'orders' does not match a
                    // table 'ORDERS' here.
                    List<string> tableNames = headerConfig.Connection.GetTableNames();
                    if (String.IsNullOrEmpty(headerConfig.CompletionTable))
                    {
                        ret.Valid = false;
                        ret.CompletionTableNotExisting = true;
                    }
                    else
                    {
                        if (!tableNames.Contains(headerConfig.CompletionTable))
                        {
                            ret.Valid = false;
                            ret.CompletionTableNotExisting = true;
                        }
                    }

                    // The recognition table is checked even when the completion table already
                    // failed, so one call reports both.
                    if (String.IsNullOrEmpty(headerConfig.RecognitionTable))
                    {
                        ret.Valid = false;
                        ret.RecognitionTableNotExisting = true;
                    }
                    else
                    {
                        if (!tableNames.Contains(headerConfig.RecognitionTable))
                        {
                            ret.Valid = false;
                            ret.RecognitionTableNotExisting = true;
                        }
                    }

                    //Bei Fehler keine weiteren Überprüfungen durchführen
                    if (!String.IsNullOrEmpty(headerConfig.CompletionTable) && !ret.CompletionTableNotExisting)
                    {
                        // Column names are read from the completion table only; the supplier
                        // column, the id column and every mapped column below are all expected
                        // there.
                        List<string> columnNames = headerConfig.Connection.Connection.GetColumnNames(headerConfig.CompletionTable);

                        if (String.IsNullOrEmpty(headerConfig.SupplierColumn))
                        {
                            ret.Valid = false;
                            ret.SupplierColumnNotExisting = true;
                        }
                        else
                        {
                            if (!columnNames.Contains(headerConfig.SupplierColumn))
                            {
                                ret.Valid = false;
                                ret.SupplierColumnNotExisting = true;
                            }
                        }

                        if (String.IsNullOrEmpty(headerConfig.IdColumnName))
                        {
                            ret.Valid = false;
                            ret.IdColumnNotExisting = true;
                        }
                        else
                        {
                            if (!columnNames.Contains(headerConfig.IdColumnName))
                            {
                                ret.Valid = false;
                                ret.IdColumnNotExisting = true;
                            }
                        }


                        // 1-based position of the relation in ColumnFieldRelations, so an error
                        // entry with Index 3 points at the third mapping.
                        var counter = 1;
                        foreach (ColumnFieldRelation item in headerConfig.ColumnFieldRelations ?? Enumerable.Empty<ColumnFieldRelation>())
                        {
                            // One error entry per relation. The field check and the column check
                            // may both add this same object; the Contains guard keeps it from
                            // being listed twice, and because it is the same instance, values set
                            // by the later check still show in the entry already added.
                            ColumnFieldRelationErrorResult cR = new ColumnFieldRelationErrorResult();
                            cR.Index = counter;
                            // A positive FieldId wins, and Fieldname is then ignored; a relation
                            // with FieldId 12 and any name is looked up by id 12 only.
                            if (item.FieldId > 0)
                            {
                                Field field = null;
                                try
                                {
                                    field = ServiceFactory.Get<IFieldService>(uow).GetField(item.FieldId);
                                }
                                catch
                                {
                                    //This is just some stupid intermediat step, in the
                                    //next step we check if the field exists
                                    //and that is the critical step
                                    //no need for extra exception handling here
                                } 
                                // The failing id is copied into the entry so the caller can tell
                                // which reference could not be resolved.
                                if (field == null)
                                {
                                    cR.FieldId = item.FieldId;
                                    ret.Valid = false;
                                    if (!ret.WrongColumns.Contains(cR))
                                        ret.WrongColumns.Add(cR);
                                }
                            }
                            else
                            {
                                // Without a positive FieldId a name is required; an empty one is
                                // reported with the placeholder text in place of a name.
                                if (String.IsNullOrEmpty(item.Fieldname))
                                {
                                    ret.Valid = false;
                                    cR.FieldName = "Nicht definiert";
                                    if (!ret.WrongColumns.Contains(cR))
                                        ret.WrongColumns.Add(cR);
                                }
                                else
                                {
                                    Field field = null;
                                    try
                                    {
                                        field = ServiceFactory.Get<IFieldService>(uow).GetField(item.Fieldname);
                                    }
                                    catch
                                    {
                                        //Stupid step 
                                        //no need for error handling
                                    }
                                    if (field == null)
                                    {
                                        cR.FieldName = item.Fieldname;
                                        ret.Valid = false;
                                        if (!ret.WrongColumns.Contains(cR))
                                            ret.WrongColumns.Add(cR);
                                    }
                                }
                            }

                            // The column is checked independently of the field result, against the
                            // completion table's columns and case-sensitively.
                            if (String.IsNullOrEmpty(item.ColumnName))
                            {
                                ret.Valid = false;
                                cR.ColumnName = "Nicht definiert";
                                if (!ret.WrongColumns.Contains(cR))
                                    ret.WrongColumns.Add(cR);
                            }
                            else
                            {
                                if (!columnNames.Contains(item.ColumnName))
                                {
                                    cR.ColumnName = item.ColumnName;
                                    ret.Valid = false;
                                    if (!ret.WrongColumns.Contains(cR))
                                        ret.WrongColumns.Add(cR);
                                }
                            }

                            // Incremented for valid relations too, so Index keeps matching the
                            // list position.
                            counter++;
                        }
                    }
                }
                // Closed whenever a connection object exists, including after a failed Open; the
                // workflowActive path returned before opening it.
                if (headerConfig.Connection != null)
                    headerConfig.Connection.Close();
                uow.Commit();
            }
            return ret;
        }

        /// <summary>
        /// Validates the supplier address connection. A null configuration throws; an inactive one,
        /// or one set to UseWithoutConnection, is valid without any database access. Otherwise the
        /// connection's Timeout is set to 15, the connection is opened, the contact table must
        /// exist, and each configured column is checked through CheckField, with all names compared
        /// ignoring case.
        /// </summary>
        public SupplierConfigValidationResult CheckSupplierConfig(AddressConnectionConfiguration addressConnectionConfig, Profile parent, bool workflowActive)
        {
            if (addressConnectionConfig == null)
                throw new ArgumentNullException("addressConnectionConfig");
            SupplierConfigValidationResult ret = new SupplierConfigValidationResult() { Valid = true };
            // An inactive configuration is valid without any check, even when no connection is
            // set.
            if (!addressConnectionConfig.Active)
            {
                ret.Valid = true;
            }
            else
            {
                // The internal connection replaces DBConnection on the caller's configuration
                // object itself, so after this call the caller sees the factory's
                // LastSetupDbConnection there.
                if(addressConnectionConfig.UseInternalConnection)
                {
                    IDBConnectionFactory factory = Kernel.Instance.Get<IDBConnectionFactory>();
                    addressConnectionConfig.DBConnection = factory.LastSetupDbConnection;
                }

                // UseWithoutConnection skips every database check and leaves the result valid.
                if (!addressConnectionConfig.UseWithoutConnection)
                {
                    if (addressConnectionConfig.DBConnection != null)
                    {
                        try
                        {
                            // Timeout is assigned before OpenConnection so that it applies to this
                            // open attempt.
                            addressConnectionConfig.DBConnection.Timeout = 15;
                            addressConnectionConfig.DBConnection.OpenConnection();
                        }
                        catch (Exception e)
                        {
                            ret.ConnectionError = true;
                            ret.ConnectionErrorMessage = e.Message;
                            ret.Valid= false;
                        }
                    }
                    else
                    {
                        ret.MissingConnection = true;
                        ret.Valid = false;
                    }

                    // GetTableNames needs the opened connection; with a missing or failed
                    // connection, the result carries only the connection flag.
                    if (!ret.ConnectionError && !ret.MissingConnection)
                    {
                        List<string> tableNames = addressConnectionConfig.DBConnection.GetTableNames();

                        if (String.IsNullOrEmpty(addressConnectionConfig.ContactTableName))
                        {
                            ret.Valid = false;
                            ret.SupplierTableNotExisting = true;
                        }
                        else
                        {
                            // Both sides are uppercased, so 'kreditoren' matches a table
                            // 'KREDITOREN'; ToUpper uses the current culture.
                            if (!tableNames.Select(c => c.ToUpper()).Contains(addressConnectionConfig.ContactTableName.ToUpper()))
                            {
                                ret.Valid = false;
                                ret.SupplierTableNotExisting = true;
                            }
                        }

                        // Column checks need the table to exist; when it is missing, only
                        // SupplierTableNotExisting is reported and no column labels are listed.
                        if (!String.IsNullOrEmpty(addressConnectionConfig.ContactTableName) && !ret.SupplierTableNotExisting)
                        {
                            List<string> columnNames =
                                addressConnectionConfig.DBConnection.Connection.GetColumnNames(
                                    addressConnectionConfig.ContactTableName);

                            // Five columns are mandatory (number, name, zip, city, street) and
                            // nine are optional; an optional one is checked only when a column
                            // name is configured. The first argument is the label that ends up in
                            // MissingColumns, not the column name.
                            CheckField("Kreditorennummer", addressConnectionConfig.ContactNumberColumn, ret, columnNames, true); 
                            CheckField("Name", addressConnectionConfig.ContactNameColumn, ret, columnNames, true); 
                            CheckField("Name2", addressConnectionConfig.SupplierNameColumn2, ret, columnNames, false); 
                            CheckField("Postleitzahl", addressConnectionConfig.ZipColumn, ret, columnNames, true); 
                            CheckField("Stadt", addressConnectionConfig.CityColumn, ret, columnNames, true); 
                            CheckField("Straße", addressConnectionConfig.StreetColumn, ret, columnNames, true); 
                            CheckField("Hausnummer", addressConnectionConfig.HouseNumberColumn, ret, columnNames, false); 
                            CheckField("Postfach", addressConnectionConfig.PoBoxColumn, ret, columnNames, false); 
                            CheckField("Telefonnummer", addressConnectionConfig.PhoneColumn, ret, columnNames, false); 
                            CheckField("Faxnummer", addressConnectionConfig.FaxColumn, ret, columnNames, false); 
                            CheckField("Steuernummer", addressConnectionConfig.TaxNoColumn, ret, columnNames, false); 

                            CheckField("UmsatzsteuerId", addressConnectionConfig.VatIdColumn, ret, columnNames, false); 
                            CheckField("Kontonummer", addressConnectionConfig.AccountNoColumn, ret, columnNames, false); 
                            CheckField("Bankleitzahl", addressConnectionConfig.BankCodeColumn, ret, columnNames, false); 
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Adds the label in field to MissingColumns and clears Valid when a mandatory value is
        /// empty or when a configured value names no column in columnNames. Matching ignores case:
        /// a mandatory 'plz' against columns ['PLZ','ORT'] passes, while 'zip' fails and adds the
        /// label. An empty optional value returns without any change.
        /// </summary>
        public void CheckField(string field, string val, SupplierConfigValidationResult ret, List<string> columnNames, bool mandatory)
        {
            
            if (String.IsNullOrEmpty(val) && mandatory)
            {
                ret.Valid = false;
                ret.MissingColumns.Add(field);
            }
            else
            {
                if(!mandatory && String.IsNullOrEmpty(val))
                {
                    return;
                }
                // val is non-empty at this point, so calling ToUpper on it cannot hit a null.
                if (!columnNames.Select(c => c.ToUpper()).Contains(val.ToUpper()))
                {
                    ret.Valid = false;
                    
                    ret.MissingColumns.Add(field);
                }
            }
        }

        /// <summary>
        /// Runs the five profile checks in a fixed order on one result; none of them returns early
        /// to skip the others, so the result lists every problem found. The archive and supplier
        /// checks share this unit of work, while the header check opens its own inside
        /// CheckHeaderConfig.
        /// </summary>
        public ProfileValidationResult Validate(Profile profile, bool workflowActive)
        {
            ProfileValidationResult ret = new ProfileValidationResult { Valid = true };
            using (IUnitOfWork uow = CreateUnitOfWork())
            {
                ValidateDoctypeSelection(profile, ret);
                ValidateArchiveConnection(profile, workflowActive, ret, uow);
                ValidateOcrPlugin(profile, ret);
                ValidateCompletionDataImport(profile, workflowActive, ret);
                ValidateSupplierSettings(profile, workflowActive, ret, uow);
                uow.Commit();
            }
            return ret;
        }
        /// <summary>
        /// An empty DoctypeIds means no recognition data is chosen; for loaded profiles,
        /// InitializeProfile fills it from the link cache.
        /// </summary>
        private static void ValidateDoctypeSelection(Profile profile, ProfileValidationResult ret)
        {
            if (!profile.DoctypeIds.Any())
            {
                ret.NoRecognitionDataChosen = true;
                ret.Valid = false;
            }
        }
        private void ValidateArchiveConnection(Profile profile, bool workflowActive, ProfileValidationResult ret, IUnitOfWork uow)
        {
            if (!workflowActive) //Kein Archivenschnittstelle notig wenn Workflow aktiv ist
            {
                // An id of zero or below is flagged here, and the lookup below still runs, so such
                // a profile also gets ArchiveAssemblyMissing if GetAssembly returns null for it.
                if (profile.ArchiveLinkAssemblyId <= 0)
                {
                    ret.NoArchiveLinkChosen = true;
                    ret.Valid = false;
                }

                var foundArchiveDllAtPath = ServiceFactory.Get<IAssemblyService>(uow).GetAssembly(profile.ArchiveLinkAssemblyId);
                if (foundArchiveDllAtPath == null)
                {
                    ret.ArchiveAssemblyMissing = true;
                    ret.Valid = false;
                }
            }
        }
        /// <summary>
        /// When GetCompletionDataTypeName is set, the database header config is not checked and
        /// HeaderConfigValidationResult is left untouched.
        /// </summary>
        private void ValidateCompletionDataImport(Profile profile, bool workflowActive, ProfileValidationResult ret)
        {
            if (String.IsNullOrEmpty(profile.GetCompletionDataTypeName))
            {
                // profile.QsConfig must be non-null here; HeaderConfig itself is dereferenced only
                // when workflowActive is false.
                ret.HeaderConfigValidationResult = CheckHeaderConfig(profile.QsConfig.HeaderConfig, profile, workflowActive);
                if (!ret.HeaderConfigValidationResult.Valid)
                {
                    ret.Valid = false;
                }
            }
        }

        private static void ValidateOcrPlugin(Profile profile, ProfileValidationResult ret)
        {
            if (profile.OcrPlugin == null)
            {
                ret.NoOcrPluginChosen = true;
                ret.Valid = false;
            }
        }

        /// <summary>
        /// Sets SupplierConfigValidationResult in every branch. With the client field active, the
        /// supplier check is skipped and reported valid; otherwise the contact address
        /// configuration decides: none found is invalid without a specific flag,
        /// UseValrezaConnection is valid without checks, and anything else goes through
        /// CheckSupplierConfig.
        /// </summary>
        private void ValidateSupplierSettings(Profile profile, bool workflowActive, ProfileValidationResult ret,
            IUnitOfWork uow)
        {
            IClientService clientService = ServiceFactory.Get<IClientService>(uow);
            bool isClient = clientService.IsClientFieldActive(profile.Id);
            if (!isClient) // isClient -> kein KreditorSelectorCheck notwendig
            {
                IAddressService addressService = ServiceFactory.Get<IAddressService>(uow);
                // Loads the contact address configuration for this profile; a null result is
                // handled by the branches below.
                var addressConfig = addressService.GetAddressConnectionConfiguration(-1, profile.Id, AddressType.Contact);
                if (addressConfig != null && !addressConfig.UseValrezaConnection)
                {
                    ret.SupplierConfigValidationResult = CheckSupplierConfig(addressConfig, profile, workflowActive);
                    if (!ret.SupplierConfigValidationResult.Valid)
                    {
                        ret.Valid = false;
                    }
                }
                else if (addressConfig == null)
                {
                    // No configuration found: the result is invalid, but no specific flag says
                    // why.
                    ret.SupplierConfigValidationResult = new SupplierConfigValidationResult(){ Valid = false};
                    ret.Valid = false;
                }
                else
                {
                    // UseValrezaConnection is reported valid without calling CheckSupplierConfig.
                    ret.SupplierConfigValidationResult = new SupplierConfigValidationResult(){ Valid = true };
                }
            }
            else
            {
                ret.SupplierConfigValidationResult = new SupplierConfigValidationResult();
                ret.SupplierConfigValidationResult.Valid = true;
            }
        }
        #endregion

        /// <summary>
        /// Refreshes the profile cache if needed and returns a new list of the cached profiles,
        /// with active ones first (descending on a bool puts true before false) and then by
        /// ascending Id. It holds whatever the cache holds, which besides the loaded active
        /// profiles can include profiles added by GetById, GetByName, Insert or Update.
        /// </summary>
        public List<Profile> GetAllActiveProfiles()
        {
            InitCache();
            var cachedActiveProfiles = EntityCache.Profiles.ValuesWithLock
                .OrderByDescending(x => x.IsActive).ThenBy(x => x.Id).ToList();
            return cachedActiveProfiles;
        }

        /// <summary>
        /// Picks the first profile in active-then-Id order: with cached profiles 1 (inactive), 3
        /// (active) and 5 (active), it returns 3. If none is active, the lowest-Id inactive profile
        /// is returned with a warning, and an empty cache gives null with a warning.
        /// </summary>
        public Profile GetDefaultProfile()
        {
            var cachedActiveProfiles = GetAllActiveProfiles();
            var profile = cachedActiveProfiles.OrderByDescending(x => x.IsActive).ThenBy(x => x.Id).FirstOrDefault();
            if (profile == null)
            {
                _log.WarnFormat("There is no default Profile!");
            }
            else if (!profile.IsActive)
            {
                _log.WarnFormat("Default Profile {0} is not active!", profile);
            }
            return profile;
        }

        /// <summary>
        /// Reloads the whole profile section when forced, or when ShouldReloadCache, given
        /// GetMaxLastChangeOnInDB as a callback, reports the cache stale. A failed reload keeps the
        /// previous profiles with a warning and rethrows only when the cache is still empty, so the
        /// first load must succeed.
        /// </summary>
        public void InitCache(bool forceRefresh = false)
        {
            if (forceRefresh || EntityCache.Profiles.ShouldReloadCache(GetMaxLastChangeOnInDB))
            {
                try
                {
                    // Taken before loading, so the recorded fill time is never later than the data
                    // that was read.
                    var lastFill = DateTime.Now;
                    var activeProfiles = LoadActiveProfilesIntoCache();
                    EntityCache.Profiles.Fill(activeProfiles, lastFill);
                    // The flag is set only after Fill has succeeded, so a failed load leaves it
                    // unset.
                    if (IsCompletionOrTraining)
                    {
                        EntityCache.Profiles.DisableCacheReloadingIfNotEmpty = true;
                    }
                }
                catch (Exception ex)
                {
                    if (EntityCache.Profiles.Any())
                    {
                        _log.Warn("Can not init Cache use old Profiles. ERR: " + ex.Message);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the database's last change time for 'Profiles'. If that read fails, it falls
        /// back to the newest LastChangeOn in the cache; Max throws on an empty cache, and then
        /// DateTime.MinValue is returned.
        /// </summary>
        private DateTime GetMaxLastChangeOnInDB()
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.Import))
                {
                    var lastChangeRepository = RepositoryFactory.Get<ILastChangeOnRepository>(uow);
                    var ret = lastChangeRepository.GetLastChangeOn("Profiles");
                    uow.Commit();
                    return ret;
                }
            }
            catch (Exception ex)
            {
                //need cache max value outside import uow because cache may is already filled and cache is stupid in this case
                _log.Error(ex);
                try
                {
                    return EntityCache.Profiles.ValuesWithLock.Max(x => x.LastChangeOn);
                }
                catch (Exception)
                {
                    _log.Error(ex);
                }
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Loads the active profiles, fills each one's doctype ids and returns them keyed by Id.
        /// Duplicate ids make ToDictionary throw; like any failure here, that is logged and
        /// rethrown, and InitCache then decides whether the old entries can stay.
        /// </summary>
        private Dictionary<int, Profile> LoadActiveProfilesIntoCache()
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.Import))
                {
                    var profileRepository = RepositoryFactory.Get<IProfileRepository>(uow);
                    var profiles = profileRepository.LoadActiveProfiles();
                    foreach (var profile in profiles)
                    {
                        InitializeProfile(profile);
                    }
                    var ret = profiles.ToDictionary(v => v.Id);
                    uow.Commit();
                    return ret;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Sets the fixed workflow name and id on the profile and copies its doctype links from the
        /// link cache into it, refreshing that cache first when it is stale. The profile passed in
        /// is changed in place.
        /// </summary>
        public void InitializeProfile(Profile profile)
        {
            profile.WorkflowName = "Workflow1";
            profile.WorkflowID = "1";
            var doctypes = GetDoctypes(profile.Id);
            foreach (var dtOnProfile in doctypes)
            {
                profile.AddDoctypeId(dtOnProfile.DoctypeId);
            }
        }

        /// <summary>
        /// Ids below 1 throw before any cache or database access. A cached profile is returned when
        /// cache reloading is disabled, when the cache was filled less than a second ago, or when
        /// the repository reports its LastChangeOn unchanged. Otherwise, and for ids not in the
        /// cache, the profile is read, initialized and put into the cache.
        /// </summary>
        public Profile GetById(int profileId)
        {
            if (profileId < 1)
                throw new ArgumentOutOfRangeException("profileId", profileId, "must be greater 0");
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.Import))
                {
                    var profileRepository = RepositoryFactory.Get<IProfileRepository>(uow);
                    InitCache();
                    if (EntityCache.Profiles.ContainsKey(profileId))
                    {
                        var cachedProfile = EntityCache.Profiles[profileId];
                        if (cachedProfile != null && EntityCache.Profiles.DisableCacheReloading) //skip test for changes
                        {
                            uow.Commit();
                            return cachedProfile;
                        }
                        // One-second window: with LastFill at 12:00:00.0, a call at 12:00:00.6 is
                        // before 12:00:01.0 and returns the cached entry without a query, while a
                        // call at 12:00:01.2 asks the repository.
                        if (EntityCache.Profiles.LastFill.AddSeconds(1) > DateTime.Now //skip test for changes
                            || !profileRepository.LastChangeOnChangedForProfileId(cachedProfile.LastChangeOn, cachedProfile.Id))
                        {
                            uow.Commit();
                            return cachedProfile;
                        }
                    }
                    // Reached on a cache miss or a detected change; the fresh object replaces the
                    // cached one under the same id.
                    var ret = profileRepository.GetProfile(profileId);
                    InitializeProfile(ret);
                    EntityCache.Profiles.AddOrReplace(profileId, ret);
                    uow.Commit();
                    return ret;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes a saved profile: its doctype links go first, each in its own unit of work
        /// through RemoveDoctypeFromProfile, and then the profile row. The relevant-field cache is
        /// cleared before anything else, and the profile leaves the cache and OnProfileDeleted is
        /// raised before Commit.
        /// </summary>
        public void Delete(Profile profile)
        {
            if (profile == null)
                throw new ArgumentNullException("profile");
            if (profile.Id <= 0)
                throw new InvalidOperationException("Profil existiert nicht");

            try
            {
                EntityCache.RelevantFieldsForProfile.Clear();
                foreach (var doctypeId in profile.DoctypeIds)
                {
                    RemoveDoctypeFromProfile(doctypeId, profile.Id);
                }
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.ImportOnly))
                {
                    RepositoryFactory.Get<IProfileRepository>(uow).DeleteProfile(profile);
                    EntityCache.Profiles.Remove(profile.Id);
                    EventManager.OnProfileDeleted(profile);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Inserts a new profile; a positive Id or a name already in the database is refused with
        /// InvalidOperationException. The profile is written and cached under the Id it has after
        /// InsertProfile. Its doctype links are added only after that commit because each link
        /// stores the profile id, and the relevant-field cache is cleared last.
        /// </summary>
        public void Insert(Profile profile)
        {
            if (profile == null)
                throw new ArgumentNullException("profile");
            if (profile.Id > 0)
                throw new InvalidOperationException("Profil existiert bereits");
            // Names come from the database through GetAllProfileNames, not from the cache.
            if (GetAllProfileNames().Contains(profile.Name))
                throw new InvalidOperationException("Profil existiert bereits");

            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var profileRepository = RepositoryFactory.Get<IProfileRepository>(uow);
                    profileRepository.InsertProfile(profile);
                    EntityCache.Profiles.AddOrReplace(profile.Id, profile);
                    uow.Commit();
                }
                foreach (var doctypeId in profile.DoctypeIds)
                {
                    AddDoctypeToProfile(doctypeId, profile.Id);
                }
                EntityCache.RelevantFieldsForProfile.Clear();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Reads all profile names from the database in an ImportOnly unit of work; failures are
        /// logged and rethrown.
        /// </summary>
        private IList<string> GetAllProfileNames()
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.ImportOnly))
                {
                    var profileRepository = RepositoryFactory.Get<IProfileRepository>(uow);
                    var ret = profileRepository.GetAllProfileNames();
                    uow.Commit();
                    return ret;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Null is refused here; all other handling is done by the lookup table service resolved
        /// from the kernel.
        /// </summary>
        public void HandleSelectedTasks(Profile profile, bool keepActive = false)
        {
            if (profile == null)
                throw new ArgumentNullException("profile");
            ILookupTableService lookupTableService = Kernel.Instance.Get<ILookupTableService>();
            lookupTableService.HandleSelectedTasks(profile, keepActive);
        }

        /// <summary>
        /// Saves a changed profile and announces what changed. The stored copy is loaded and
        /// compared first, and field add/remove ids are honoured only when linked fields differ.
        /// After the write and the doctype sync, removed fields raise OnRemovedFieldsFromProfile,
        /// newly added fields drop their matching header column relations and raise
        /// OnAddedFieldsToProfile, and table changes raise their events with failures only logged.
        /// Each id list is reset to empty once handled, so a later Update does not repeat the
        /// events.
        /// </summary>
        public void Update(Profile profile)
        {
            if (profile == null)
                throw new ArgumentNullException("profile");
            if (profile.Id <= 0)
                throw new InvalidOperationException("Profil existiert nicht");

            try
            {
                // The cache receives the new state before the database write.
                EntityCache.Profiles.AddOrReplace(profile);
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.ImportOnly))
                {
                    var profileRepository = RepositoryFactory.Get<IProfileRepository>(uow);
                    Profile oldProfile = profileRepository.GetProfile(profile.Id);
                    IFieldService fieldService = ServiceFactory.Get<IFieldService>(uow);
                    // The stored copy is initialized before UpdateProfileDoctypes runs, so its
                    // DoctypeIds reflect the links as they were before this update.
                    InitializeProfile(oldProfile);
                    var compRet = oldProfile.CompareToComparisonResult(profile);
                    // With no linked-field difference, any add/remove field ids the caller set are
                    // discarded, so no field events are raised.
                    if (!compRet.LinkedFieldsDiffers)
                    {
                        profile.DeletedActiveFieldIds = new List<int>();
                        profile.InsertedActiveFieldIds = new List<int>();
                    }

                    profileRepository.UpdateProfile(profile);
                    UpdateProfileDoctypes(profile, uow);
                    // Reads the doctype links back into the profile after the sync above.
                    InitializeProfile(profile);

                    // Removed field ids are resolved to Field objects through IFieldService before
                    // the event is raised.
                    if (profile.DeletedActiveFieldIds != null && profile.DeletedActiveFieldIds.Count > 0)
                    {
                        var deletedActiveFieldIds =
                            profile.DeletedActiveFieldIds.Select(item => fieldService.GetField(item)).ToList();
                        EventManager.OnRemovedFieldsFromProfile(deletedActiveFieldIds, profile);
                    }
                    profile.DeletedActiveFieldIds = new List<int>();

                    if (profile.InsertedActiveFieldIds != null && profile.InsertedActiveFieldIds.Count > 0)
                    {
                        var insertedActiveFields =
                            profile.InsertedActiveFieldIds.Select(fieldId => fieldService.GetField(fieldId)).ToList();

                        var toRemove = new List<ColumnFieldRelation>();

                        // A relation is collected once for each newly added field it matches by
                        // name or by id; a relation matched twice is listed twice, and the second
                        // Remove simply finds nothing. ColumnFieldRelations must be non-null on
                        // this path.
                        foreach (var item in profile.QsConfig.HeaderConfig.ColumnFieldRelations)
                        {
                            toRemove.AddRange(insertedActiveFields.Where(f =>
                                f.Name == item.Fieldname
                                || item.FieldId == f.Id
                                )
                                .Select(f => item));
                        }


                        // Removal runs in a second loop because the first one enumerates the same
                        // list.
                        foreach (var item in toRemove)
                        {
                            profile.QsConfig.HeaderConfig.ColumnFieldRelations.Remove(item);
                        }
                        EventManager.OnAddedFieldsToProfile(insertedActiveFields, profile);
                    }
                    profile.InsertedActiveFieldIds = new List<int>();

                    var lineItemService = ServiceFactory.Get<ILineItemService>(uow);
                    if (profile.DeletedActiveTableIds != null && profile.DeletedActiveTableIds.Count > 0)
                    {
                        // Table lookups and the event are guarded, so a failing table id produces
                        // only a warning and the update still commits.
                        try
                        {
                            var deletedActiveTables = profile.DeletedActiveTableIds.Select(lineItemService.GetTable).ToList();
                            EventManager.OnRemovedTablesFromProfile(deletedActiveTables);
                        }
                        catch (Exception e)
                        {
                            _log.Warn(e);
                        }
                    }
                    profile.DeletedActiveTableIds = new List<int>();

                    if (profile.InsertedActiveTableIds != null && profile.InsertedActiveTableIds.Count > 0)
                    {
                        try
                        {
                            var insertedActiveTables =
                                profile.InsertedActiveTableIds.Select(lineItemService.GetTable).ToList();
                            EventManager.OnAddedTablesToProfile(insertedActiveTables, profile);
                        }
                        catch (Exception e)
                        {
                            _log.Warn(e);
                        }
                    }
                    profile.InsertedActiveTableIds = new List<int>();

                    // OnProfileUpdated receives the comparison made against the stored copy before
                    // the write.
                    EventManager.OnProfileUpdated(profile, compRet);
                    // With the profile's entry gone, the next GetRelevantFieldsForProfile call
                    // computes it again from the updated doctypes.
                    EntityCache.RelevantFieldsForProfile.Clear();
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Syncs the stored doctype links with profile.DoctypeIds against a snapshot of the current
        /// links: links {1,2} against DoctypeIds {2,3} remove 1 and add 3, then
        /// OnRemovedDoctypesFromProfile is raised with doctype 1 and OnAddedDoctypesToProfile with
        /// doctype 3. Each add and remove runs in its own unit of work; uow here serves only the
        /// doctype lookups. Events are raised only for non-empty lists.
        /// </summary>
        private void UpdateProfileDoctypes(Profile profile, IUnitOfWork uow)
        {
            IDoctypeService doctypeService = ServiceFactory.Get<IDoctypeService>(uow);
            var doctypes = GetDoctypes(profile.Id);
            List<Doctype> removedDoctypes = new List<Doctype>();
            foreach (var dtOnProfile in doctypes)
            {
                if (!profile.DoctypeIds.Contains(dtOnProfile.DoctypeId))
                {
                    RemoveDoctypeFromProfile(dtOnProfile.DoctypeId, profile.Id);
                    Doctype doctype = doctypeService.GetDoctype(dtOnProfile.DoctypeId);
                    removedDoctypes.Add(doctype);
                }
            }
            if (removedDoctypes.Count > 0)
            {
                EventManager.OnRemovedDoctypesFromProfile(removedDoctypes, profile);
            }
            List<Doctype> insertedDoctypes = new List<Doctype>();
            foreach (var dtId in profile.DoctypeIds)
            {
                if (!doctypes.Any(d => d.DoctypeId == dtId))
                {
                    AddDoctypeToProfile(dtId, profile.Id);
                    Doctype doctype = doctypeService.GetDoctype(dtId);
                    insertedDoctypes.Add(doctype);
                }
            }
            if (insertedDoctypes.Count > 0)
            {
                EventManager.OnAddedDoctypesToProfile(insertedDoctypes, profile);
            }
        }

        /// <summary>
        /// Blank names throw, and that exception is logged like any other failure before being
        /// rethrown. The cache is searched by exact, case-sensitive name with no staleness check
        /// beyond InitCache; only a miss reads from the database and adds the result to the cache.
        /// </summary>
        public Profile GetByName(string profileName)
        {
            try
            {
                if (String.IsNullOrWhiteSpace(profileName))
                    throw new ArgumentNullException("profileName");
                InitCache();
                var cachedProfile = EntityCache.Profiles.ValuesWithLock.FirstOrDefault(c => c.Name == profileName);
                if (cachedProfile != null)
                    return cachedProfile;
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.ImportOnly))
                {
                    var profileRepository = RepositoryFactory.Get<IProfileRepository>(uow);
                    var ret = profileRepository.GetProfile(profileName);
                    InitializeProfile(ret);
                    EntityCache.Profiles.AddOrReplace(ret);
                    uow.Commit();
                    return ret;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns 0 when GetByName yields null; a blank name still throws.
        /// </summary>
        public int GetIdByName(string profileName)
        {
            Profile tmp = GetByName(profileName);
            return tmp != null ? tmp.Id : 0;
        }

        /// <summary>
        /// Collects field ids from the profile's doctype fields and from each linked doctype, then
        /// removes duplicates: doctype-profile fields {4,7} plus doctype fields {7,9} give {4,7,9}.
        /// A profile with no doctypes gives an empty list without calling the services. A doctype
        /// that cannot be found is logged and skipped; other exceptions propagate.
        /// </summary>
        public IList<int> GetRelevantFieldIdsForProfile(Profile profile)
        {
            if (profile == null)
                throw new ArgumentNullException("profile");
            List<int> ret = new List<int>();
            IFieldService fieldService = ServiceFactory.Get<IFieldService>();
            IDoctypeService doctypeService = ServiceFactory.Get<IDoctypeService>();
            // A copy of DoctypeIds, so the loop does not enumerate the profile's own collection.
            var doctypes = new List<int>(profile.DoctypeIds);
            if (doctypes.Count > 0)
            {
                var doctypeFields = fieldService.GetDoctypeFieldsForProfile(profile);
                if (doctypeFields.Count > 0)
                {
                    ret.AddRange(doctypeFields.Select(c => c.Id));
                }

                foreach (var doctypeId in doctypes)
                {
                    try
                    {
                        var doctype = doctypeService.GetDoctype(doctypeId);
                        IEnumerable<int> dtFields = doctypeService.GetFieldIdsForDoctype(doctype);
                        // An empty doctype produces only a warning; its empty field list is still
                        // added.
                        if (dtFields.Count() == 0)
                        {
                            _log.WarnFormat("Auf dem Dokumenttyp {0} sind keine Felder vorhanden!", doctype.Name);

                        }
                        ret.AddRange(dtFields);
                    }
                    catch (EntityNotFoundException ex)
                    {
                        _log.Error(ex);
                    }
                }
            }
            var retDis = ret.Distinct().ToList();
            return retDis;
        }

        /// <summary>
        /// Serves the cached field list for the profile when it is present, the section is not
        /// stale and the cool-down has not expired; it then returns a new list over the cached
        /// fields. Otherwise it recomputes through GetRelevantFieldIdsForProfile and GetFields and
        /// stores the result for this profile with the current time. profile must not be null.
        /// </summary>
        public List<Field> GetRelevantFieldsForProfile(Profile profile)
        {
            InitRelevantFieldsForProfileCache();
            if (EntityCache.RelevantFieldsForProfile.ContainsKey(profile.Id) && !EntityCache.RelevantFieldsForProfile.ShouldReloadCache())
            {
                if(!EntityCache.RelevantFieldsForProfile.CoolDownExpired)
                    return EntityCache.RelevantFieldsForProfile[profile.Id].ToList();
            }

            var sw = Stopwatch.StartNew();
            var now = DateTime.Now;
            var fieldIds = GetRelevantFieldIdsForProfile(profile);
            IFieldService fieldService = ServiceFactory.Get<IFieldService>();
            var cachedFielsAndHisChildren = fieldService.GetFields(fieldIds);
            EntityCache.RelevantFieldsForProfile.AddOrReplace(profile.Id, cachedFielsAndHisChildren, now);
            sw.Stop();
            DebugCTTools.WriteLine4Debug("GetRelevantFieldsForProfile '" + profile.DisplayName + "' in "+sw.Elapsed.ConvertToHumanReadableTimeDuration());
            return cachedFielsAndHisChildren;
        }

        /// <summary>
        /// Initialisiert den RelevantFieldsForProfileCache
        /// </summary>
        private void InitRelevantFieldsForProfileCache(bool forceRefresh = false)
        {
            // Rebuilds the entries for every profile that GetAllActiveProfiles returns, when
            // forced or when the adapter initialized for 'DoctypeFields' reports the section
            // stale; Fill receives the whole dictionary and the time taken before computing.
            if (forceRefresh || EntityCache.RelevantFieldsForProfile.ShouldReloadCache(new ShouldReloadCacheAdapter().Initialize("DoctypeFields", false, false)))
            {
                var sw = Stopwatch.StartNew();

                var now = DateTime.Now;
                // The rebuild costs one id collection and one GetFields call per cached profile.
                var profiles = GetAllActiveProfiles();
                IFieldService fieldService = ServiceFactory.Get<IFieldService>();
                var cacheDict = new Dictionary<int, List<Field>>();
                foreach (var profile in profiles)
                {
                    var fieldIds = GetRelevantFieldIdsForProfile(profile);
                    var cachedFielsAndHisChildren = fieldService.GetFields(fieldIds);
                    cacheDict[profile.Id] = cachedFielsAndHisChildren;
                }
                EntityCache.RelevantFieldsForProfile.Fill(cacheDict, now);
                sw.Stop();
                DebugCTTools.WriteLine4Debug("InitRelevantFieldsForProfileCache in " + sw.Elapsed.ConvertToHumanReadableTimeDuration());
            }
        }

        /// <summary>
        /// Gathers table ids from each linked doctype, removes duplicate ids, loads each table and
        /// skips nulls and, with onlyNonVirtual, virtual tables. Unlike the field-id variant, a
        /// doctype lookup that throws is not caught here. An empty DoctypeIds gives an empty list.
        /// </summary>
        public List<LineItemTable> GetRelevantTablesForProfile(Profile profile, bool onlyNonVirtual = false)
        {
            if (profile == null)
                throw new ArgumentNullException("profile");
            IDoctypeService doctypeService = ServiceFactory.Get<IDoctypeService>();
            List<int> tableIds = new List<int>();
            var doctypes = new List<int>(profile.DoctypeIds);
            if (doctypes.Count > 0)
            {
                foreach (var doctypeId in doctypes)
                {
                    var dtTableIds = doctypeService.GetTableIdsForDoctype(doctypeService.GetDoctype(doctypeId));
                    foreach (var item in dtTableIds)
                    {
                        tableIds.Add(item);
                    }
                }
            }
            var ret = new List<LineItemTable>();
            tableIds = tableIds.Distinct().ToList();
            if (tableIds.Any())
            {
                var lineItemService = ServiceFactory.Get<ILineItemService>();
                foreach (var tableId in tableIds)
                {
                    var lit = lineItemService.GetTable(tableId);
                    if (lit == null || (onlyNonVirtual == true && lit.IsVirtual))
                        continue;
                    ret.Add(lit);
                }
            }
            // Ids are already unique at this point; this final Distinct relies on LineItemTable
            // equality.
            return ret.Distinct().ToList();
        }

        /// <summary>
        /// Passes the archive id to the repository and returns its result; failures are logged and
        /// rethrown.
        /// </summary>
        public int GetProfileIdByArchiveId(string archiveId)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.ImportOnly))
                {
                    var ret = RepositoryFactory.Get<IProfileRepository>(uow).GetProfileIdByArchiveId(archiveId);
                    uow.Commit();
                    return ret;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Combines the profile's relevant fields with the columns of its relevant tables, adding a
        /// column only when no field with its Id is present yet, and sorts by Id: fields {4,7} and
        /// columns {7,9} give 4, 7, 9.
        /// </summary>
        public List<Field> GetRelevantFieldsAndColumnsForProfile(Profile profile)
        {
            List<Field> ret = new List<Field>();
            List<Field> fields = GetRelevantFieldsForProfile(profile);
            ret.AddRange(fields);
            List<LineItemTable> tables = GetRelevantTablesForProfile(profile);
            if (tables != null && tables.Count > 0)
            {
                foreach (LineItemTable table in tables)
                {
                    List<Field> cols = table.GetColumns();
                    foreach (var field in cols)
                    {
                        //befindet sich das Feld schon in der relevanten Fieldliste
                        if (!ret.Any(c => c.Id == field.Id))
                        {
                            ret.Add(field);
                        }
                    }
                }
            }

            var distRet = ret.Distinct().OrderBy(x => x.Id).ToList();
            return distRet;
        }

        /// <summary>
        /// Keeps the relevant tables that have a column for field.Id; field must not be null.
        /// </summary>
        public List<LineItemTable> GetRelevantTablesForField(Profile profile, Field field)
        {
            if(profile == null)
                throw new ArgumentNullException("profile");
            List<LineItemTable> tables = GetRelevantTablesForProfile(profile);
            List<LineItemTable> ret = new List<LineItemTable>();
            if (tables != null)
            {
                foreach (LineItemTable table in tables)
                {
                    var colField = table.GetColumn(field.Id);
                    if (colField != null)
                    {
                        ret.Add(table);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the values of all custom settings whose key starts with the alternative_loading
        /// prefix, in the order CustomSettings enumerates them; a null profile or null settings
        /// give an empty list.
        /// </summary>
        public List<string> GetForAlternativeLoadingActivatedPdfProperties(Profile profile)
        {
            List<string> ret = new List<string>();
            if (profile == null || profile.CustomSettings == null)
                return ret;

            foreach (var item in profile.CustomSettings)
            {
                if(item.Key.StartsWith(ProfileCustomSettingConstants.alternative_loading))
                {
                    ret.Add(item.Value);
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends message and barcode to each configured processing log type, creating each one
        /// through the assembly service. An empty barcode is replaced by container.Barcode and
        /// stays replaced for the remaining types; container is read only in that case. The loop
        /// runs over a copy of CustomProcessingLogTypeNames, so entries can be removed during it.
        /// </summary>
        public void RunProcessingLog(Profile profile, string message, string barcode, DocumentContainer container)
        {
            if (profile.CustomProcessingLogTypeNames != null && profile.CustomProcessingLogTypeNames.Count > 0)
            {
                var assemblyService = Kernel.Instance.Get<IAssemblyService>();
                foreach (var typeName in profile.CustomProcessingLogTypeNames.ToList())
                {
                    try
                    {
                        if (String.IsNullOrEmpty(barcode))
                        {
                            barcode = container.Barcode;
                        }
                        var processingLog = assemblyService.GetInterfaceObject<IProcessingLog>(typeName);
                        if (processingLog == null)
                        {
                            throw new ArgumentNullException("Fehler. IProcessingLog Typ konnte nicht erstellt werden");
                        }
                        processingLog.Log(message, barcode);
                    }
                    catch (InvalidCastException ex)
                    {
                        // A type name that raises InvalidCastException is dropped from the profile
                        // and, if it was present, the profile is saved through Update, so later
                        // runs skip it.
                        _log.Error(ex.Message + " - Update Profile");
                        bool removedSuccessfull = profile.CustomProcessingLogTypeNames.Remove(typeName);
                        if (removedSuccessfull)
                        {
                            Update(profile);
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // Cancellation ends the loop; the remaining types are not logged.
                        throw;
                    }
                    catch (Exception ex)
                    {
                        // Any other failure, including a type that could not be created, is
                        // logged, and the loop goes on with the next type.
                        _log.Error(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the static LogService.DisableLogEntriesByProfile when the default profile's
        /// DISABLE_DB_LOGENTRIES setting is true (default false). It never sets the flag back to
        /// false and does nothing when there is no default profile.
        /// </summary>
        public void DisableDbCommunication()
        {
            Profile defaultProfile = GetDefaultProfile();
            if (defaultProfile == null)
                return;
            if (defaultProfile.GetCustomSettingValue(ProfileCustomSettingConstants.DISABLE_DB_LOGENTRIES, false))
                LogService.DisableLogEntriesByProfile = true;
            
        }

        #region setting DoctypeIds
        /// <summary>
        /// Creates a doctype link unless the link cache already has one for the pair; returns true
        /// when a link was written and false for an existing pair. The row is inserted and the
        /// cache updated in the same unit of work before Commit.
        /// </summary>
        public bool AddDoctypeToProfile(int doctypeId, int profileId)
        {
            var obj = GetDoctype(profileId, doctypeId);
            if (obj == null)
            {
                obj = new DoctypeOnProfile
                {
                    DoctypeId = doctypeId,
                    ProfileId = profileId
                };
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IProfileRepository profileRepository = RepositoryFactory.Get<IProfileRepository>(uow);
                    profileRepository.InsertDoctypeOnProfile(obj);
                    EntityCache.DoctypesOnProfile.AddOrReplace(obj);
                    uow.Commit();
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes the link for the pair if the link cache has one and otherwise does nothing. The
        /// cache entry is removed by the link's own Id.
        /// </summary>
        public void RemoveDoctypeFromProfile(int doctypeId, int profileId)
        {
            var obj = GetDoctype(profileId, doctypeId);
            if (obj != null)
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IProfileRepository profileRepository = RepositoryFactory.Get<IProfileRepository>(uow);
                    profileRepository.DeleteDoctypeOnProfile(obj);
                    EntityCache.DoctypesOnProfile.Remove(obj.Id);
                    uow.Commit();
                }
            }
        }

        /// <summary>
        /// Finds the link for one profile and doctype pair after refreshing the link cache if it is
        /// stale; returns null when there is none.
        /// </summary>
        private DoctypeOnProfile GetDoctype(int profileId, int doctypeId)
        {
            InitDoctypeOnProfileCache();
            return EntityCache.DoctypesOnProfile.ValuesWithLock.FirstOrDefault(item => item.ProfileId == profileId && item.DoctypeId == doctypeId);
        }

        /// <summary>
        /// Returns all links of one profile from the refreshed link cache, as a new list.
        /// </summary>
        private List<DoctypeOnProfile> GetDoctypes(int profileId)
        {
            InitDoctypeOnProfileCache();
            return EntityCache.DoctypesOnProfile.ValuesWithLock.Where(item => item.ProfileId == profileId).ToList();
        }

        /// <summary>
        /// Reloads the doctype-link section when forced or when the adapter initialized for
        /// 'ProfileDoctypes' reports it stale. Unlike InitCache, there is no fallback: a failed
        /// load propagates to the caller.
        /// </summary>
        private void InitDoctypeOnProfileCache(bool forceRefresh = false)
        {
            if (forceRefresh || EntityCache.DoctypesOnProfile.ShouldReloadCache(new ShouldReloadCacheAdapter().Initialize("ProfileDoctypes", false, false)))
            {
                LoadDoctypesOnProfileIntoCache();
                // In completion or training mode the flag is set after each successful load.
                if (IsCompletionOrTraining)
                {
                    EntityCache.DoctypesOnProfile.DisableCacheReloadingIfNotEmpty = true;
                }
            }
        }

        /// <summary>
        /// Loads every link for all profiles in one call and replaces the section, stamped with the
        /// time taken before the read.
        /// </summary>
        private void LoadDoctypesOnProfileIntoCache()
        {
            using (IUnitOfWork uow = CreateUnitOfWork())
            {
                IProfileRepository profileRepository = RepositoryFactory.Get<IProfileRepository>(uow);
                var now = DateTime.Now;
                var fromDB = profileRepository.GetAllDoctypesOnProfiles();
                EntityCache.DoctypesOnProfile.Fill(fromDB, now);
                uow.Commit();
            }
        }
        #endregion
    }
}
