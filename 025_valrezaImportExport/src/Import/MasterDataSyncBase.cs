/*
 * Provides the shared machinery for master-data synchronisation runs driven by a Profile.
 * Subclasses implement the abstract Run; the int overload only loads the profile and delegates to
 * it. The protected helpers turn profile custom settings into an ImportMasterDataConfig (which
 * data names to sync, which client numbers, and a check flag), and SelectClientsToSync can add
 * active database clients to that list. After an import, PostImportTasks runs a fixed sequence of
 * follow-up steps, each gated by the names in DataToSync and each adding entries to one shared
 * report. Services are pulled from the Kernel singleton at the point of use, not held as fields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;
using Ninject;

namespace valreza.ImportExport.Import;

public abstract class MasterDataSyncBase
{
    /// <summary>
    /// One logger shared by every subclass and by the static steps; it is always tagged with the
    /// base type, whatever subclass is running.
    /// </summary>
    public readonly static ILog _log = LogManager.GetLogger(typeof(MasterDataSyncBase));

    /// <summary>
    /// Within this class nothing assigns or reads this property; the config built from a profile
    /// carries its own CheckCreatedAndUpdated value.
    /// </summary>
    public bool CheckCreatedAndUpdated { get; set; }

    // Prepare Properties needed for synchronize process and run one specific Synchronization

    public abstract CommonDataExchangeReport Run(Profile profile, ImportMasterDataConfig importMasterDataConfig = null);

    /// <summary>
    /// Passes no config, so the subclass's Run receives null for importMasterDataConfig and has to
    /// supply one itself.
    /// </summary>
    public CommonDataExchangeReport Run(int profileId)
    {
        var profileService = Kernel.Instance.Get<IProfileService>();
        var currentProfile = profileService.GetById(profileId);
        return Run(currentProfile);
    }

    protected ImportMasterDataConfig BuildImportMasterDataConfigFromProfile(Profile profile)
    {
        var importMasterDataConfig = new ImportMasterDataConfig();
        // The literal "Unknown" is what makes GetDataToSync evaluate the profile settings; any
        // other string would yield an empty list.
        importMasterDataConfig.DataToSync = GetDataToSync("Unknown", profile);
        importMasterDataConfig.ClientNumbersToSync = GetClientNumbersToSync(profile);
        importMasterDataConfig.CheckCreatedAndUpdated = profile.GetCustomSettingValue(ProfileCustomSettingConstants.MasterData_CheckDeletedAndUpdated, false);
        return importMasterDataConfig;
    }

    /// <summary>
    /// Only the input "Unknown" is evaluated. Any other value returns an empty list at once,
    /// without a log entry. With "Unknown", the include setting defaults to "All" and the exclude
    /// setting to "None" when absent, and DataToSyncHelper combines the two.
    /// </summary>
    protected DataToSyncList GetDataToSync(string dataToSync, Profile profile = null)
    {
        var dataToSyncList = new DataToSyncList();
        if (dataToSync == "Unknown")
        {
            // Failures while reading settings or combining them are logged and swallowed. The
            // method then continues with the list as last assigned, which is the fresh empty list
            // if the helper threw.
            try
            {
                if (profile != null)
                {
                    var dataToSyncNames = profile.GetCustomSettingValues(ProfileCustomSettingConstants.MasterData_DataToSync, new[] { "All" });
                    var dataNotToSyncNames = profile.GetCustomSettingValues(ProfileCustomSettingConstants.MasterData_DataNotToSync, new[] { "None" });
                    dataToSyncList = DataToSyncHelper.GetDataToSyncResult(dataToSyncNames, dataNotToSyncNames);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            // A result made only of "Unknown" entries counts as nothing to sync. For example,
            // ["Unknown"] is cleared and then logged as an error below. All() is true on an empty
            // list, so clearing an already empty list is harmless.
            if (dataToSyncList.All(c => c == "Unknown"))
            {
                dataToSyncList.Clear();
            }
            // A null profile also ends here, because the list was never filled. The empty list is
            // still returned, so every gated post-import step later skips itself.
            if (dataToSyncList.Count == 0)
            {
                _log.ErrorFormat("No DATA to Sync by Profile '{0}'!", profile != null ? profile.Name : "null");
            }
        }
        return dataToSyncList;

    }


    /// <summary>
    /// Reads the multi-valued client-number setting, trims each entry, and drops blank ones; order
    /// and duplicates are kept. For example, [" 100 ", "", "200"] gives ["100", "200"]. The profile
    /// must not be null, since the settings call sits outside the try.
    /// </summary>
    protected static List<string> GetClientNumbersToSync(Profile currentProfile)
    {
        var clientsToSync = new List<string>();
        var clientNumbersAsStrings = currentProfile.GetCustomSettingValues(ProfileCustomSettingConstants.JalretorClientNumbersToSyncConfigurationKeyName);
        foreach (var clientNumber in clientNumbersAsStrings)
        {
            // A null entry makes Trim throw NullReferenceException. It is logged with the entry
            // and skipped, so one bad value does not stop the rest.
            try
            {
                var trimmedClientNumber = clientNumber.Trim();
                if (!string.IsNullOrWhiteSpace(trimmedClientNumber))
                {
                    clientsToSync.Add(trimmedClientNumber);
                }
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("{0} ERR:{1}", clientNumber, ex);
            }
        }
        return clientsToSync;
    }


    /// <summary>
    /// Appends rather than replaces: numbers already taken from the profile stay, and a client
    /// listed in both places appears twice. ClientNumbersToSync must already be a list. The
    /// optional service parameter lets callers pass their own IClientService; otherwise one is
    /// resolved from the kernel.
    /// </summary>
    protected void SelectClientsToSync(ImportMasterDataConfig importMasterDataConfig, IClientService clientService = null)
    {
        clientService ??= Kernel.Instance.Get<IClientService>();
        // Where is deferred; the active-client filter runs only when AddRange enumerates it below.
        var clients = clientService.GetClients().Where(x => x.IsActive);

        importMasterDataConfig.ClientNumbersToSync.AddRange(clients.Select(c => c.ExternalNumber));

        // The logged string covers the whole list, including profile-supplied numbers, not just
        // the clients read from the database.
        string clientsAsDelimitedString = string.Join(",", importMasterDataConfig.ClientNumbersToSync);
        _log.InfoFormatOrConsole("Select all existing and active companies/clients from Database for sync: " + clientsAsDelimitedString);
    }



    /// <summary>
    /// Broadest gate: organization levels 2 to 7, Clients, Debitor, Supplier or Formulare. It
    /// governs receiver, goods-address and invoice-address data, special formats, and the
    /// OrganizationvalreZaText step.
    /// </summary>
    private static bool ImportContainsOrganizationLevels(DataToSyncList dataToSyncList)
    {
        return dataToSyncList.Contains("CompanyOrganizationvalreZa2")
                                       || dataToSyncList.Contains("CompanyOrganizationvalreZa3")
                                       || dataToSyncList.Contains("CompanyOrganizationvalreZa4")
                                       || dataToSyncList.Contains("CompanyOrganizationvalreZa5")
                                       || dataToSyncList.Contains("CompanyOrganizationvalreZa6")
                                       || dataToSyncList.Contains("CompanyOrganizationvalreZa7")
                                       || dataToSyncList.Contains("Clients")
                                       || dataToSyncList.Contains("Debitor")
                                       || dataToSyncList.Contains("Supplier")
                                       || dataToSyncList.Contains("Formulare")
                                       ;
    }

    /// <summary>
    /// Narrowest gate: only level 3 or Clients. It is used solely for the client-synonym step.
    /// </summary>
    private static bool ImportContainsClientData(DataToSyncList dataToSyncList)
    {
        return dataToSyncList.Contains("CompanyOrganizationvalreZa3")
               || dataToSyncList.Contains("Clients")
               ;
    }

    /// <summary>
    /// Gate for sender-related work: Sendergroup, Supplier, Formulare or Debitor. It controls
    /// sender cleanup, sendergroup creation, suppliers for address mappings and personal accounts.
    /// Debitor and Supplier also open the organization-level gate.
    /// </summary>
    private static bool ImportContainsSendergroupData(DataToSyncList dataToSyncList)
    {
        var result = dataToSyncList.Contains("Sendergroup")
                                       || dataToSyncList.Contains("Supplier")
                                       || dataToSyncList.Contains("Formulare")
                                       || dataToSyncList.Contains("Debitor")
                                       ;
        return result;
    }

    /// <summary>
    /// When skipped, the reason goes to both the log and the report; the success path writes only
    /// to the report, after the stored-procedure run returns.
    /// </summary>
    private static void CreateSendergroups(Profile profile, CommonDataExchangeReport report, DataToSyncList dataToSyncList)
    {
        if (!ImportContainsSendergroupData(dataToSyncList))
        {
            var message = "Do not create Sendergroups";
            _log.Info(message);
            report.ReportEntries.Add(new ReportEntry("", message, ReportEntryType.Info));
            return;
        }

        var createAutomaticSenderGroups = new AutomaticSenderGroupCreator();
        createAutomaticSenderGroups.RunWithStoredProcedure(profile, report);
        report.ReportEntries.Add(new ReportEntry("", "Created Sendergroups", ReportEntryType.Info));
    }


    /// <summary>
    /// Skipping here only adds a report entry and writes nothing to the log. The success entry is
    /// added after CreateFormats returns, so an exception leaves only the error entry added by
    /// PostImportTasks.
    /// </summary>
    private static void CreateSpecialFormatsForOrganizationLevels(Profile profile, CommonDataExchangeReport report, DataToSyncList dataToSyncList)
    {
        if (!ImportContainsOrganizationLevels(dataToSyncList))
        {
            report.ReportEntries.Add(new ReportEntry("", "Do not update SpecialFormats for OrganizationLevels", ReportEntryType.Info));
            return;
        }
        var createAutomaticOrganizationLevelFormat = new AutomaticOrganizationLevelFormatCreator(report);
        createAutomaticOrganizationLevelFormat.CreateFormats(profile);
        report.ReportEntries.Add(new ReportEntry("", "Updated SpecialFormats for OrganizationLevels", ReportEntryType.Info));
    }


    private static void SynchronizeClientSynonymsForName(Profile profile, CommonDataExchangeReport report, DataToSyncList dataToSyncList)
    {
        if (!ImportContainsClientData(dataToSyncList))
        {
            report.ReportEntries.Add(new ReportEntry("", "Do not update Client Synonymes", ReportEntryType.Info));
            return;
        }
        var syncClientSynonymsForName = new SynchronizeClientSynonymsForName(report);
        syncClientSynonymsForName.Run(profile);
        report.ReportEntries.Add(new ReportEntry("", "Updated Client Synonymes", ReportEntryType.Info));
    }


    private static void CreateReceiverData(Profile profile, CommonDataExchangeReport report, DataToSyncList dataToSyncList)
    {
        if (!ImportContainsOrganizationLevels(dataToSyncList))
        {
            report.ReportEntries.Add(new ReportEntry("", "Do not create/update Receiver Data", ReportEntryType.Info));
            return;
        }
        // Each data creator is built with four services resolved from the kernel on every call;
        // the receiver, goods-address and invoice-address steps share this pattern and the
        // organization-level gate.
        var createReceiverDataFromRawData = new ReceiverDataCreator(
            Kernel.Instance.Get<IValueListService>(),
            Kernel.Instance.Get<IValueListServiceTemp>(),
            Kernel.Instance.Get<Learning.Core.IServices.Addresses.IAddressService>(),
            Kernel.Instance.Get<IClientService>());
        createReceiverDataFromRawData.CreateData(profile);
        report.ReportEntries.Add(new ReportEntry("", "Created/Updated Receiver Data", ReportEntryType.Info));
    }


    private static void CreateGoodsAddressData(Profile profile, CommonDataExchangeReport report, DataToSyncList dataToSyncList)
    {
        if (!ImportContainsOrganizationLevels(dataToSyncList))
        {
            report.ReportEntries.Add(new ReportEntry("", "Do not create/update Goods-Address Data", ReportEntryType.Info));
            return;
        }
        var createGoodsAddressDataFromRawData = new GoodsAddressDataCreator(
            Kernel.Instance.Get<IValueListService>(),
            Kernel.Instance.Get<IValueListServiceTemp>(),
            Kernel.Instance.Get<Learning.Core.IServices.Addresses.IAddressService>(),
            Kernel.Instance.Get<IClientService>());
        createGoodsAddressDataFromRawData.CreateData(profile);
        report.ReportEntries.Add(new ReportEntry("", "Created/Updated Goods-Address Data", ReportEntryType.Info));
    }


    private static void CreateInvoiceAddressData(Profile profile, CommonDataExchangeReport report, DataToSyncList dataToSyncList)
    {
        if (!ImportContainsOrganizationLevels(dataToSyncList))
        {
            report.ReportEntries.Add(new ReportEntry("", "Do not create/update Invoice-Address Data", ReportEntryType.Info));
            return;
        }
        var createInvoiceAddressDataFromRawData = new InvoiceAddressDataCreator(
            Kernel.Instance.Get<IValueListService>(),
            Kernel.Instance.Get<IValueListServiceTemp>(),
            Kernel.Instance.Get<Learning.Core.IServices.Addresses.IAddressService>(),
            Kernel.Instance.Get<IClientService>());
        createInvoiceAddressDataFromRawData.CreateData(profile);
        report.ReportEntries.Add(new ReportEntry("", "Created/Updated Invoice-Address Data", ReportEntryType.Info));
    }


    private static void CreatePersonalAccountData(Profile profile, CommonDataExchangeReport report, DataToSyncList dataToSyncList)
    {
        if (!ImportContainsSendergroupData(dataToSyncList))
        {
            var message = "Do not Create Personal Accounts";
            _log.Info(message);
            report.ReportEntries.Add(new ReportEntry("", message, ReportEntryType.Info));
            return;
        }
        // Unlike the other address-style creators, personal accounts are gated by the
        // sender-related names, not the organization levels.
        var createPersonalAccountDataFromRawData = new PersonalAccountDataCreator(
            Kernel.Instance.Get<IValueListService>(),
            Kernel.Instance.Get<IValueListServiceTemp>(),
            Kernel.Instance.Get<Learning.Core.IServices.Addresses.IAddressService>(),
            Kernel.Instance.Get<IClientService>());
        createPersonalAccountDataFromRawData.CreateData(profile);
        report.ReportEntries.Add(new ReportEntry("", "Created/updated Personal Accounts", ReportEntryType.Info));
    }


    private static void CleanupSenders(Profile profile, CommonDataExchangeReport report, DataToSyncList dataToSyncList)
    {
        if (!ImportContainsSendergroupData(dataToSyncList))
        {
            var message = "Do not cleanup Senders";
            _log.Info(message);
            report.ReportEntries.Add(new ReportEntry("", message, ReportEntryType.Info));
            return;
        }

        // The helper is bound to the profile, and cleanup runs through database functions rather
        // than row by row in this process.
        var senderCleanupHelper = new SenderCleanupHelper(profile);

        // Run the process with Stored Procedure
        senderCleanupHelper.CleanupSuppliersByDatabaseFunctions();
        report.ReportEntries.Add(new ReportEntry("", "Cleanup Suppliers", ReportEntryType.Info));
    }


    /// <summary>
    /// Takes the whole config because the synchronizer receives more than DataToSync. When skipped
    /// it only logs; it is the one step that adds no "Do not" entry to the report.
    /// </summary>
    private static void SynchronizeOrganizationvalreZaText(Profile profile, CommonDataExchangeReport report, ImportMasterDataConfig importMasterDataConfig)
    {
        if (!ImportContainsOrganizationLevels(importMasterDataConfig.DataToSync))
        {
            var message = "Do not synchronize OrganizationvalreZaText";
            _log.Info(message);
            return;
        }

        OrganizationvalreZaTextSynchronizer.Run(profile, importMasterDataConfig);
        report.ReportEntries.Add(new ReportEntry("", "Synchronized OrganizationvalreZaText", ReportEntryType.Info));
    }


    private static void CreateSuppliersForAddressMappings(Profile profile, CommonDataExchangeReport report, DataToSyncList dataToSyncList)
    {
        if (!ImportContainsSendergroupData(dataToSyncList))
        {
            var message = "Do not Create Suppliers for AddressMappings";
            _log.Info(message);
            report.ReportEntries.Add(new ReportEntry("", message, ReportEntryType.Info));
            return;
        }
        // An absent setting becomes an empty string, which is passed on unchanged together with
        // the fixed true flag.
        var addressMappingsForCreatingSuppliers = profile.GetCustomSettingValue(ProfileCustomSettingConstants.MasterData_Sender_AddressTypes, "");
        var uxItemInsightsCsvReportService = Kernel.Instance.Get<Learning.Core.IServices.ISupplierService>();
        uxItemInsightsCsvReportService.CreateSuppliersForAddressMappings(addressMappingsForCreatingSuppliers, true);
        report.ReportEntries.Add(new ReportEntry("", "Created Suppliers for AddressMappings", ReportEntryType.Info));
    }

    /// <summary>
    /// Has no DataToSync gate, so it runs on every post-import pass, and the report records how
    /// many groups were created or updated.
    /// </summary>
    private static void CreateValueListGroups(Profile profile, CommonDataExchangeReport report)
    {
        var createValueListGroups = new AutomaticValueListGroupCreator(report);
        var numberOfUpdatedValueListGroups = createValueListGroups.CreateForAllGroupValueLists();
        report.ReportEntries.Add(new ReportEntry("", $"Created/Updated {numberOfUpdatedValueListGroups} ValueListGroups", ReportEntryType.Info));
    }

    /// <summary>
    /// Runs each follow-up step in a fixed order, feeding all entries into the same report. A
    /// failing step is caught, recorded as an Error entry with the exception, and logged, and the
    /// next block still runs. A null config makes each gated block fail with NullReferenceException
    /// inside its own try, while CreateValueListGroups still runs.
    /// </summary>
    public static void PostImportTasks(Profile profile, ImportMasterDataConfig importMasterDataConfig, CommonDataExchangeReport report)
    {
        var sw = new Stopwatch();
        sw.Start();

        _log.Info($"Start Post-Import-Tasks");

        // These three sender steps share one try, so an exception in cleanup also skips
        // sendergroup creation and supplier creation; every later step has its own try.
        try
        {
            CleanupSenders(profile, report, importMasterDataConfig.DataToSync);
            CreateSendergroups(profile, report, importMasterDataConfig.DataToSync);
            CreateSuppliersForAddressMappings(profile, report, importMasterDataConfig.DataToSync);
        }
        catch (Exception e)
        {
            report.ReportEntries.Add(new ReportEntry("", e.Message, ReportEntryType.Error, e));
            _log.Error(e);
        }

        try
        {
            SynchronizeClientSynonymsForName(profile, report, importMasterDataConfig.DataToSync);
        }
        catch (Exception e)
        {
            report.ReportEntries.Add(new ReportEntry("", e.Message, ReportEntryType.Error, e));
            _log.Error(e);
        }

        try
        {
            CreatePersonalAccountData(profile, report, importMasterDataConfig.DataToSync);
        }
        catch (Exception e)
        {
            report.ReportEntries.Add(new ReportEntry("", e.Message, ReportEntryType.Error, e));
            _log.Error(e);
        }

        try
        {
            CreateReceiverData(profile, report, importMasterDataConfig.DataToSync);
        }
        catch (Exception e)
        {
            report.ReportEntries.Add(new ReportEntry("", e.Message, ReportEntryType.Error, e));
            _log.Error(e);
        }

        try
        {
            CreateGoodsAddressData(profile, report, importMasterDataConfig.DataToSync);
        }
        catch (Exception e)
        {
            report.ReportEntries.Add(new ReportEntry("", e.Message, ReportEntryType.Error, e));
            _log.Error(e);
        }

        try
        {
            CreateInvoiceAddressData(profile, report, importMasterDataConfig.DataToSync);
        }
        catch (Exception e)
        {
            report.ReportEntries.Add(new ReportEntry("", e.Message, ReportEntryType.Error, e));
            _log.Error(e);
        }

        try
        {
            CreateSpecialFormatsForOrganizationLevels(profile, report, importMasterDataConfig.DataToSync);
        }
        catch (Exception e)
        {
            report.ReportEntries.Add(new ReportEntry("", e.Message, ReportEntryType.Error, e));
            _log.Error(e);
        }

        try
        {
            SynchronizeOrganizationvalreZaText(profile, report, importMasterDataConfig);
        }
        catch (Exception e)
        {
            report.ReportEntries.Add(new ReportEntry("", e.Message, ReportEntryType.Error, e));
            _log.Error(e);
        }

        try
        {
            // Runs whatever DataToSync contains, even when it is empty.
            CreateValueListGroups(profile, report);
        }
        catch (Exception e)
        {
            report.ReportEntries.Add(new ReportEntry("", e.Message, ReportEntryType.Error, e));
            _log.Error(e);
        }

        // The stopwatch spans the whole sequence, including any failed steps.
        sw.Stop();
        // This Success entry is added even when earlier blocks recorded errors, so callers must
        // look for Error entries to know whether everything worked.
        report.ReportEntries.Add(new ReportEntry("", $"Finished Post-Import-Tasks in {HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed)}", ReportEntryType.Success));
        _log.Info($"Finished Post-Import-Tasks");

    }
}
