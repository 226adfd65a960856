/*
 * Brings the installation to 4.7.0. It runs the 4.7.0 and 4.7.1 SQL scripts plus several inline
 * statements, and creates the SenderType, SenderGroup and TransactionType fields when they are
 * missing. It then hands off, in order, to the lookup table updater, a supplier id backfill for
 * training monitor statistics, and KreditorDebitorMigrator. SenderGroup gets an external value
 * list pointed at the V_Sendergroups table, and TransactionType gets a local list with key and
 * description columns but no rows. The migrator also receives SqlScriptRunner.
 */
using System;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using System.Linq;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 7, 0, 0, 0)]
    [VersionDescription("Update auf 4.7.0 Trainingskontainer und Debitorenbuchung")]
    public class UpdateV_4_7_0 : VersionUpdaterBase
    {
        #region Properties

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }

        #endregion //Properties

        #region Public Methods

        /// <summary>
        /// Success is returned only after all steps finish; exceptions from scripts, services,
        /// helpers or the migrator propagate. Failures inside the supplier backfill loop are the
        /// exception, because they are logged there.
        /// </summary>
        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_7_0);
            // Both script resources run here, so the UpdateV_4_7_1 script runs as part of this
            // 4.7.0 update.
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_7_1);

            // Only suppliers that occur in AddressMappings are changed. Each one gets the ClientId
            // of a mapping row carrying its Id. When a supplier has several mappings, TOP 1
            // without ORDER BY lets the database choose which row supplies the value.
            SqlScriptRunner.RunScriptFile("UPDATE [Suppliers] SET ClientId = (SELECT TOP 1 ClientId FROM [AddressMappings] WHERE SupplierId = [Suppliers].Id) WHERE Id IN (SELECT SupplierId FROM AddressMappings)");

            var fieldService = serviceFactory.Get<IFieldService>();
            var fieldTypeService = serviceFactory.Get<IFieldTypeService>();

            var textField = fieldTypeService.GetFieldTypeByInternalName("Text");
            var senderTypeFieldInternalName = "SenderType";
            if (fieldService.GetFieldByInternalName(senderTypeFieldInternalName) == null)
            {
                var senderTypeField = CreateFieldHelper.GetOrCreateFieldByInternalName(textField, fieldService,
                    senderTypeFieldInternalName, "Sendertyp", true, true);
            }

            var senderGroupFieldInternalName = "SenderGroup";
            if (fieldService.GetFieldByInternalName(senderGroupFieldInternalName) == null)
            {
                var senderGroupField = CreateFieldHelper.GetOrCreateFieldByInternalName(textField, fieldService,
                    senderGroupFieldInternalName, "Absendergruppe", true, true, FieldValueType.Value.Kombibox);
                InitSendergrouplist(serviceFactory, fieldService, senderGroupField);
            }
            // Both statements run on every execution, whether or not SenderGroup was just created.
            // The second one skips rows already at 1, and a NULL IgnoreForStatistic does not
            // satisfy the <> comparison either.
            SqlScriptRunner.RunScriptFile("UPDATE [Fields] SET [UseForCustomSettings] = 1 WHERE InternalName = 'SenderGroup'");
            SqlScriptRunner.RunScriptFile("UPDATE [Fields] SET IgnoreForStatistic = 1 WHERE InternalName = 'SenderGroup' AND IgnoreForStatistic <> 1");
            

            var transctionType = "TransactionType";
            if (fieldService.GetFieldByInternalName(transctionType) == null)
            {
                var transctionTypeField = CreateFieldHelper.GetOrCreateFieldByInternalName(textField, fieldService,
                    transctionType, "Belegart", true, true, FieldValueType.Value.Kombibox);
                InitSubDoctypeField(serviceFactory, fieldService, transctionTypeField);
            }

            // The lookup table update, the supplier id backfill and the migration run after the
            // fields exist, in this order.
            new LookupTableInternalNameUpdater().UpdateLookupTableInternalNames(serviceFactory);

            SetSupplierIdsInTrainingMonitorStatistics(serviceFactory);

            var migrator = new KreditorDebitorMigrator();
            migrator.Run(serviceFactory, SqlScriptRunner);

            return new StandardVersionUpdateResult() { Success = true };
        }

        /// <summary>
        /// Backfills SupplierId on statistic monitor results that lack one. For each active profile
        /// it collects that profile's client ids and fetches the sender results without Qs. It then
        /// resolves each missing id by supplier number, profile, client and AddressType.Sender.
        /// </summary>
        private static void SetSupplierIdsInTrainingMonitorStatistics(IServiceFactory serviceFactory)
        {
            var profileService = serviceFactory.Get<IProfileService>();
            var supplierStatisticService = serviceFactory.Get<ISupplierStatisticService>();
            var clientService = serviceFactory.Get<IClientService>();
            var supplierService = serviceFactory.Get<ISupplierService>();

            var profiles = profileService.GetAllActiveProfiles();
            foreach (var profile in profiles)
            {
                var clients = clientService.GetClientsByProfile(profile.Id);
                var clientIds = clients.Select(x => x.Id).ToList();
                var suppliersWithoutQs =
                    supplierStatisticService.GetSuppliersWithoutQs(profile, clientIds, AddressType.Sender,
                        100000000);
                foreach (var statisticMonitorResult in suppliersWithoutQs)
                {
                    // The try block sits inside the loop, so a failure on one result is logged and
                    // the loop continues with the next result.
                    try
                    {
                        // Results with a positive SupplierId are only logged; a zero or negative
                        // id triggers a lookup.
                        if (statisticMonitorResult.SupplierId <= 0)
                        {
                            var supplier = supplierService.TryGetSupplier(statisticMonitorResult.Number, profile.Id,
                                statisticMonitorResult.ClientId, AddressType.Sender);
                            if (supplier != null)
                            {
                                statisticMonitorResult.SupplierId = supplier.Id;
                                // The result is written back only for a nonzero id. Its number is
                                // printed to the console only when the process runs interactively.
                                if (statisticMonitorResult.SupplierId != 0)
                                {
                                    if (System.Environment.UserInteractive)
                                    {
                                        System.Console.WriteLine("Update {0}", statisticMonitorResult.Number);
                                    }

                                    supplierStatisticService.UpdateMonitorResult(statisticMonitorResult);
                                }
                            }
                            else
                            {
                                _log.WarnFormat("{0} nicht gefunden!", statisticMonitorResult.Number);
                            }
                        }
                        else
                        {
                            _log.InfoFormat("{0} bereits aktualisiert!", statisticMonitorResult.Number);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        _log.Error(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Same setup as the key and description lists in 4.6.3 and 4.6.4, but saved without rows.
        /// The field must have a positive Id, or OperationCanceledException is thrown.
        /// </summary>
        private static void InitSubDoctypeField(IServiceFactory serviceFactory, IFieldService fieldService,
            Field fieldForValueList)
        {
            if (fieldForValueList.Id <= 0)
                throw new OperationCanceledException("Das Feld muss vorher gespeichert werden!");
            var valueListService = serviceFactory.Get<IValueListService>();
            var valueList =
                ValueListHelper.ClearOldValueListsAndCreateNew(fieldService, ref fieldForValueList, valueListService);
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Key", "Schlüssel", false, true, false,
                ValueListColumnType.String);
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Description", "Bezeichnung");
            fieldForValueList.ValueLists.Add(valueList);
            valueListService.InsertOrUpdate(valueList);
            fieldService.Update(fieldForValueList);
        }

        /// <summary>
        /// Creates the list through ClearOldValueListsAndCreateNew with type External and true,
        /// then points its description at the V_Sendergroups table over the internal connection.
        /// The key column is CustomerSupplierNumber and the label column is Name; no rows are added
        /// here.
        /// </summary>
        private static void InitSendergrouplist(IServiceFactory serviceFactory, IFieldService fieldService,
            Field fieldForValueList)
        {
            if (fieldForValueList.Id <= 0)
                throw new OperationCanceledException("Das Feld muss vorher gespeichert werden!");
            var valueListService = serviceFactory.Get<IValueListService>();
            var valueList =
                ValueListHelper.ClearOldValueListsAndCreateNew(fieldService, ref fieldForValueList, valueListService,
                    ValueListType.Value.External, true);
            valueList.ValueListDescription.DbTableName = "V_Sendergroups";
            valueList.ValueListDescription.UseInternalConnection = true;
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "CustomerSupplierNumber", "Schlüssel", false, true,
                false, ValueListColumnType.String);
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Name", "Bezeichnung");
            fieldForValueList.ValueLists.Add(valueList);
            valueListService.InsertOrUpdate(valueList);
            fieldService.Update(fieldForValueList);
        }

        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_7_0));

        #endregion //Public Methods
    }
}
