/*
 * Keeps master-data value lists, client records and addressee lists in step when company or
 * personal-account entries change. UpdateAdresseesForRecognition reads per-profile address-type
 * settings for each target: receiver, sender of goods, receiver of goods and receiver of invoice.
 * It passes the matching Update* method, through a shared delegate type, to one loop that filters
 * the pending rows and calls that method for each of them. Each Update* method derives a target
 * key and target list name, then goes through UpdateValueListRow, which looks the key up in a
 * search cache of the target list, queues an added, modified or removed row and saves the list
 * with one Update call. For the top company level, SynchronizeClient can also create, update or
 * delete Client and Address records, while UpdateCompany writes a client back into the company
 * value list. GetCompany is a separate static rule that picks the company from a sender and a
 * receiver type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.ImportExport.Import;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.Learning.Core.Services.OrganizationLevel
{
    /// <summary>
    /// All state is the three injected services and a static logger, so one instance holds no
    /// per-call data between calls; each public method reloads the value lists it needs by name.
    /// </summary>
    public class OrganizationvalreZaSyncService : IOrganizationvalreZaSyncService
    {
        #region Constructor

        /// <summary>
        /// Each dependency is checked for null here, so the rest of the class uses the fields
        /// without further checks.
        /// </summary>
        public OrganizationvalreZaSyncService(
            IValueListService valueListService,
            IClientService clientServcie,
            IAddressService addressService)
        {
            // The parameter names are passed as string literals that match the parameter spelling,
            // including the misspelled client service parameter.
            _valueListService = valueListService ?? throw new ArgumentNullException("valueListService");
            _clientService = clientServcie ?? throw new ArgumentNullException("clientServcie");
            _addressService = addressService ?? throw new ArgumentNullException("addressService");
        }

        #endregion

        #region IOrganizationvalreZaSyncService implementation

        /// <summary>
        /// Shared by all instances; every catch block in this class reports through it instead of
        /// rethrowing.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(OrganizationvalreZaSyncService));

        /// <summary>
        ///     Eintrag in der Datenbank für den Client aktualisieren
        ///     - wird ein Client erstellt, dann muss in die Datenbank für den Client ein Eintrag in CompanyOrganizationvalreZa3
        ///     eingetragen werden
        ///     >> erzeugt einen Client im CompanyOrganizationvalreZa3, falls noch nicht vorhanden.
        /// </summary>
        public void UpdateCompany(Client client, Address clientAddress, bool companyIsGlobal, bool createCompanyIfNotExists = true)
        {
            // The company list is looked up by its fixed name and searched by the client's
            // external number; the -1 passed here is the argument that UpdateValueListRow fills
            // with a client id.
            var valueList = _valueListService.GetValueListByName("CompanyOrganizationvalreZa3_ValueList");
            var cache = _valueListService.CreateDatabaseSearchCache(valueList, false);
            var foundCompany = cache.GetEntryByKey(client.ExternalNumber, -1, null, true);

            // With companyIsGlobal the row is stored under the static Client.ValbeNorlientId
            // rather than under the client's own id.
            var valueListRow = new ValueListRow { ClientId = companyIsGlobal ? Client.ValbeNorlientId : client.Id };
            // Neuer Client
            if (foundCompany == null)
            {
                // With createCompanyIfNotExists false, a missing company ends the call without
                // touching the database.
                if (!createCompanyIfNotExists) return;

                // Id -1 together with the Added state marks a row that does not exist yet.
                valueListRow.Id = -1;
                valueListRow.State = ValueListElementDataState.Added;
            }
            // Client aktualisieren
            else
            {
                // An entry whose Id is not an integer cannot be addressed as a row, so the call
                // returns without saving.
                if (!int.TryParse(foundCompany.Id, out int companiyId)) return;
                valueListRow.Id = companiyId;
                valueListRow.State = ValueListElementDataState.Modified;

                // Copies the stored cells into the new row, converting column names to column
                // indexes, so the row carries the current values before FillCompanyRowByClient
                // writes the client data over them.
                foreach (var columnDisplaySetting in foundCompany.ColumnDisplaySettings)
                {
                    // Columns that have a display setting but no stored value are skipped, so no
                    // empty cells are added.
                    if (!foundCompany.RowData.ContainsKey(columnDisplaySetting.Value.ColumnName)) continue;
                    var val = foundCompany.RowData[columnDisplaySetting.Value.ColumnName];
                    valueListRow.Values.Add(valueList.GetColumnIndex(columnDisplaySetting.Value.ColumnName, true), val);
                }
            }

            OrganizationvalreZaValueListHelper.FillCompanyRowByClient(valueListRow, valueList, client, clientAddress);
            // The row is only queued in RowsForDb; nothing is written until Update on the next
            // line.
            valueList.RowsForDb.Add(valueListRow);

            _valueListService.Update(valueList);
        }


        /// <summary>
        /// Has the same signature as UpdateReceiver, UpdateSenderOfGoods, UpdateReceiverOfGoods and
        /// UpdateReceiverOfInvoice, so any of them can be passed as the sync target of the shared
        /// loop.
        /// </summary>
        private delegate void UpdateAddressee(
            string sourceKey,
            string sourceFieldName,
            ValueListRow sourceRow,
            bool createIfNotExists = true);

        /// <summary>
        /// Runs one sync target over a batch of rows. The address types come from a profile setting
        /// and decide whether this target takes part at all, and for personal accounts also which
        /// rows it handles.
        /// </summary>
        private void SynchronizeValueListToAddresseeForRecognition(
            UpdateAddressee updateAddressee,
            string[] addressTypes,
            string sourceFieldName,
            IValueList valueList,
            List<ValueListRow> rowsToSync = null,
            bool createIfNotExists = true
        )
        {
            try
            {
                // A company-level field is synced only if the configured types include the Client
                // type; otherwise the whole batch is skipped.
                if (InternalNameFieldMapper.IsCompanyOrganizationvalreZaField(sourceFieldName) &&
                    !addressTypes.Contains(OrganizationvalreZaAddressType.Client)) return;

                // A personal-account field needs at least one of Creditor or Debitor configured,
                // or nothing is synced.
                if (sourceFieldName.Equals("PersonalAccount") &&
                    !addressTypes.Contains(OrganizationvalreZaAddressType.Creditor) &&
                    !addressTypes.Contains(OrganizationvalreZaAddressType.Debitor)) return;

                // Without an explicit batch, only rows with pending changes are taken from
                // RowsForDb, so rows still in their original state are ignored.
                if (rowsToSync == null)
                    rowsToSync = valueList.RowsForDb.Where(r =>
                        r.State == ValueListElementDataState.Added ||
                        r.State == ValueListElementDataState.Modified ||
                        r.State == ValueListElementDataState.Removed)
                        .ToList();

                // Both column indexes are resolved once for the list and reused for every row.
                var typeColumnIndex = valueList.GetColumnIndex(ValueListColumnType.OrganizationvalreZaType);
                var keyColumnIndex = valueList.GetColumnIndex(ValueListColumnType.Key);
                foreach (var valueListRow in rowsToSync)
                {
                    // A row without a key value yields an empty key, which the Update* targets
                    // reject with an ArgumentException. The catch below then ends the loop, so
                    // later rows in the same batch are not synchronized.
                    var addresseeType = valueListRow.Values[typeColumnIndex]?.ToString() ?? "";
                    // For personal accounts each row is filtered by its own type. A creditor row
                    // is skipped when Creditor is not configured, and a debitor row when Debitor
                    // is not configured. Rows of other types pass through.
                    if (sourceFieldName.Equals("PersonalAccount"))
                    {
                        // Kreditor und Debitor Adressen behandeln
                        if (OrganizationvalreZaAddressType.IsCreditor(addresseeType) &&
                            !addressTypes.Contains(OrganizationvalreZaAddressType.Creditor)) continue;

                        if (OrganizationvalreZaAddressType.IsDebitor(addresseeType) &&
                            !addressTypes.Contains(OrganizationvalreZaAddressType.Debitor)) continue;
                    }

                    // The row's own key is passed as the source key, so each row finds or
                    // creates its own target entry.
                    updateAddressee(valueListRow.Values[keyColumnIndex]?.ToString() ?? "", sourceFieldName, valueListRow, createIfNotExists);
                }
            }
            catch (Exception exc)
            {
                // The exception is logged and swallowed, so UpdateAdresseesForRecognition goes on
                // with the next target even when one fails.
                _log.Error(exc.ToString());
            }
        }

        /// <summary>
        ///     Empfänger in der Datenbank aktualisieren
        ///     - wird ein Absender erstellt, dann soll für alle Kunden ein Empfänger für diesen Absender erstellt werden. >. erzeugt
        ///     einen Eintrag in Empfänger, falls der noch nicht vorhanden ist.
        /// </summary>
        /// <param name="sourceKey"></param>
        /// <param name="sourceFieldName"></param>
        /// <param name="sourceRow"></param>
        /// <param name="createIfNotExists"></param>
        public void UpdateReceiver(string sourceKey, string sourceFieldName, ValueListRow sourceRow,
            bool createIfNotExists = true)
        {
            // The three checks are the same in every public Update* method and run before any
            // value list is loaded.
            if (string.IsNullOrEmpty(sourceKey))
                throw new ArgumentException("'sourceKey' cannot be null or empty.", "sourceKey");
            if (string.IsNullOrEmpty(sourceFieldName))
                throw new ArgumentException("'sourceFieldName' cannot be null or empty.", "sourceFieldName");
            if (sourceRow == null)
                throw new ArgumentNullException(nameof(sourceRow));

            // Company fields of every level are accepted here, unlike the goods and invoice
            // targets, which accept only CompanyOrganizationvalreZa3.
            if (InternalNameFieldMapper.IsCompanyOrganizationvalreZaField(sourceFieldName))
            {
                // The target key is the Client address-type constant followed by the company key,
                // so a company entry never shares a key with a personal account in the receiver
                // list.
                var targetkey = $"{OrganizationvalreZaAddressType.Client}{sourceKey}";
                // The target list is derived from the source name, e.g.
                // "CompanyOrganizationvalreZa3" becomes "ReceiverOrganizationvalreZa3", so every
                // company level needs a receiver list of the matching name.
                var targetFieldName = sourceFieldName.Replace("Company", "Receiver");

                UpdateValueListRow(sourceKey, sourceFieldName, sourceRow, targetkey, targetFieldName,
                    OrganizationvalreZaValueListHelper.FillReceiverRowByCompany, createIfNotExists);
            }
            else if (sourceFieldName == "PersonalAccount")
            {
                // Personal accounts keep their key unchanged and always go to
                // ReceiverOrganizationvalreZa3, whatever level the source is.
                var targetkey = sourceKey;
                var targetFieldName = "ReceiverOrganizationvalreZa3";

                UpdateValueListRow(sourceKey, sourceFieldName, sourceRow, targetkey, targetFieldName,
                    OrganizationvalreZaValueListHelper.FillReceiverRowByPersonalAccount, createIfNotExists);
            }
            else
            {
                // Reached for any field that is neither a company field nor PersonalAccount.
                // Inside the sync loop this exception is caught and logged.
                throw new InvalidOperationException(
                    $"Das übergebene Feld '{sourceFieldName}' muss ein CompanyOrganizationvalreZa-Feld oder das Feld PersonalAccount sein.");
            }
        }

        /// <summary>
        /// Differs from UpdateSenderOfGoods and UpdateReceiverOfInvoice only in the target list
        /// name; the choice of source handling is made in UpdateAddresseeValueListRow.
        /// </summary>
        public void UpdateReceiverOfGoods(string sourceKey, string sourceFieldName, ValueListRow sourceRow,
            bool createIfNotExists = true)
        {
            if (string.IsNullOrEmpty(sourceKey))
                throw new ArgumentException("'sourceKey' cannot be null or empty.", "sourceKey");
            if (string.IsNullOrEmpty(sourceFieldName))
                throw new ArgumentException("'sourceFieldName' cannot be null or empty.", "sourceFieldName");
            if (sourceRow == null)
                throw new ArgumentNullException(nameof(sourceRow));

            var targetFieldName = "ReceiverOfGoods";

            UpdateAddresseeValueListRow(sourceKey, sourceFieldName, sourceRow, targetFieldName, createIfNotExists);
        }

        /// <summary>
        /// Writes into the SenderOfGoods list; otherwise the same checks and path as the
        /// receiver-of-goods target.
        /// </summary>
        public void UpdateSenderOfGoods(string sourceKey, string sourceFieldName, ValueListRow sourceRow,
            bool createIfNotExists = true)
        {
            if (string.IsNullOrEmpty(sourceKey))
                throw new ArgumentException("'sourceKey' cannot be null or empty.", "sourceKey");
            if (string.IsNullOrEmpty(sourceFieldName))
                throw new ArgumentException("'sourceFieldName' cannot be null or empty.", "sourceFieldName");
            if (sourceRow == null)
                throw new ArgumentNullException(nameof(sourceRow));

            var targetFieldName = "SenderOfGoods";

            UpdateAddresseeValueListRow(sourceKey, sourceFieldName, sourceRow, targetFieldName, createIfNotExists);
        }

        /// <summary>
        /// Writes into the ReceiverOfInvoice list; otherwise the same checks and path as the other
        /// goods targets.
        /// </summary>
        public void UpdateReceiverOfInvoice(string sourceKey, string sourceFieldName, ValueListRow sourceRow,
            bool createIfNotExists = true)
        {
            if (string.IsNullOrEmpty(sourceKey))
                throw new ArgumentException("'sourceKey' cannot be null or empty.", "sourceKey");
            if (string.IsNullOrEmpty(sourceFieldName))
                throw new ArgumentException("'sourceFieldName' cannot be null or empty.", "sourceFieldName");
            if (sourceRow == null)
                throw new ArgumentNullException(nameof(sourceRow));

            var targetFieldName = "ReceiverOfInvoice";

            UpdateAddresseeValueListRow(sourceKey, sourceFieldName, sourceRow, targetFieldName, createIfNotExists);
        }

        /// <summary>
        /// Chooses the key rule and fill method from the source field. Only the exact names
        /// CompanyOrganizationvalreZa3 and PersonalAccount are accepted.
        /// </summary>
        private void UpdateAddresseeValueListRow(string sourceKey, string sourceFieldName, ValueListRow sourceRow,
            string targetFieldName, bool createIfNotExists)
        {
            if (sourceFieldName.Equals("CompanyOrganizationvalreZa3"))
            {
                // Like the receiver target, the key is prefixed with the Client type. The trailing
                // true makes UpdateValueListRow write one addressee row for every client instead
                // of only the source row's client.
                var targetkey = $"{OrganizationvalreZaAddressType.Client}{sourceKey}";
                UpdateValueListRow(sourceKey, sourceFieldName, sourceRow, targetkey, targetFieldName,
                    OrganizationvalreZaValueListHelper.FillAddresseeRowByCompany, createIfNotExists, true);
            }
            else if (sourceFieldName.Equals("PersonalAccount"))
            {
                // Personal accounts keep their key and are written only for the source row's own
                // client.
                var targetkey = sourceKey;
                UpdateValueListRow(sourceKey, sourceFieldName, sourceRow, targetkey, targetFieldName,
                    OrganizationvalreZaValueListHelper.FillAddresseeRowByPersonalAccount, createIfNotExists);
            }
            else
            {
                throw new InvalidOperationException(
                    $"Die Synchronisation in '{targetFieldName}' ist nur aus den Feldern 'CompanyOrganizationvalreZa3' oder 'PersonalAccount' möglich.");
            }
        }

        /// <summary>
        /// Shared worker for every target. It returns silently when the source list, the target
        /// list or the search cache is missing, so nothing is saved in those cases.
        /// </summary>
        private void UpdateValueListRow(string sourceKey, string sourceFieldName, ValueListRow sourceRow,
            string targetkey, string targetFieldName,
            OrganizationvalreZaValueListHelper.FillValueListRowBySourceColumnValues fillValueListRow,
            bool createIfNotExists = true, bool updateForeachClient = false)
        {
            var sourceValueList = _valueListService.GetValueListByName(sourceFieldName);
            if (sourceValueList == null)
            {
                return;
            }

            var targetValueList = _valueListService.GetValueListByName(targetFieldName);
            if (targetValueList == null)
                return;

            // The cache searches the target list, because the lookup key below is the target key,
            // not the source key.
            var cache = _valueListService.CreateDatabaseSearchCache(targetValueList, false);
            if (cache == null)
                return;

            // Example: with updateForeachClient and clients 1, 2 and 3, and an existing entry only
            // for client 1, the batch gets a Modified row with the stored id for client 1 and
            // Added rows with Id -1 for clients 2 and 3.
            var clients = new List<int>();
            if (updateForeachClient)
                clients.AddRange(_clientService.GetClients().Select(x => x.Id));
            else
                clients.Add(sourceRow.ClientId);

            foreach (var client in clients)
            {
                // The lookup is limited to the current client, so the same key can exist once per
                // client.
                var foundAddressee = cache.GetEntryByKey(targetkey, client, null, false);

                var targetRow = new ValueListRow();
                // Neuer Empfaenger
                if (foundAddressee == null)
                {
                    // Nothing is created when creation is turned off or when the source row is
                    // being removed, since there is no entry to delete.
                    if (!createIfNotExists || sourceRow.State == ValueListElementDataState.Removed)
                        continue;
                    targetRow.Id = -1;
                    targetRow.State = ValueListElementDataState.Added;
                }
                // Empfaenger aktualisieren
                else
                {
                    // An entry whose Id is not an integer is skipped for this client only; the
                    // other clients are still processed.
                    if (!int.TryParse(foundAddressee.Id, out int receiverId))
                        continue;
                    targetRow.Id = receiverId;
                    targetRow.State = ValueListElementDataState.Modified;

                    // A removal of the source propagates as a removal of the matching target
                    // entry.
                    if (sourceRow.State == ValueListElementDataState.Removed)
                        targetRow.State = ValueListElementDataState.Removed;
                }

                // Removed rows are queued with only Id and State; client, origin key and values
                // are filled in only for added or modified rows.
                if (targetRow.State != ValueListElementDataState.Removed)
                {
                    targetRow.ClientId = client;

                    // The OriginKey column is optional. When present, it stores the untransformed
                    // source key, not the prefixed target key.
                    var originKeyIndex = targetValueList.GetColumnIndex("OriginKey", true);
                    if (originKeyIndex > -1)
                    {
                        targetRow.Values[originKeyIndex] = sourceKey;
                    }

                    // The fill method gets a reader that maps each source column to its cell in
                    // the source row, giving an empty string for null cells.
                    fillValueListRow(targetRow, targetValueList, sourceValueList,
                        c => sourceRow.Values[c.ColumnIndex]?.ToString() ?? "", out bool companyIsGlobal);
                }

                // Every row that was not skipped is queued, including removals.
                targetValueList.RowsForDb.Add(targetRow);
            }

            // A single Update saves the whole batch for all clients. It is also called when no row
            // was queued.
            _valueListService.Update(targetValueList);
        }

        /// <summary>
        ///     Absender und Empfänger sollen nicht miteinander synchronisiert werden
        ///     Kunden Einträge werden nicht zu einem Absender synchronisiert
        ///     Einträge mit einem Absender Typen (z. B. Absendergruppe) werden zu einem Empfänger synchronisiert. Hintergrund: der
        ///     Empfänger für eine Absendergruppe soll die Standard Empfänger-Koordinaten sein
        /// </summary>
        /// <param name="sourceField"></param>
        /// <param name="sourceRowsToSync"></param>
        /// <param name="createIfNotExists"></param>
        public void UpdateAdresseesForRecognition(Profile profile, Field sourceField,
            IValueList sourceValueList = null, List<ValueListRow> sourceRowsToSync = null,
            bool createIfNotExists = true)
        {
            // Without an explicit list, the field's first value list is used.
            if (sourceValueList == null)
            {
                sourceValueList = sourceField.ValueLists.FirstOrDefault();
            }

            // Each sync target has its own profile setting of address types; the sync loop uses it
            // to decide whether that target takes part.
            var receiverAdressTypes =
                profile.GetCustomSettingValues(ProfileCustomSettingConstants
                    .MasterData_Receiver_OrganizationvalreZaAddressTypes);
            var senderOfGoodsAddressTypes =
                profile.GetCustomSettingValues(ProfileCustomSettingConstants
                    .MasterData_SenderOfGoods_OrganizationvalreZaAddressTypes);
            var receiverOfGoodsAddressTypes =
                profile.GetCustomSettingValues(ProfileCustomSettingConstants
                    .MasterData_ReceiverOfGoods_OrganizationvalreZaAddressTypes);
            var receiverOfInoviceAdressTypes =
                profile.GetCustomSettingValues(ProfileCustomSettingConstants
                    .MasterData_ReceiverOfInvoice_OrganizationvalreZaAddressTypes);

            // Every company level feeds the receiver list. Only CompanyOrganizationvalreZa3
            // additionally feeds client records and the goods and invoice lists.
            if (sourceField.IsCompanyOrganizationvalreZaField())
            {
                SynchronizeValueListToAddresseeForRecognition(UpdateReceiver, receiverAdressTypes,
                    sourceField.InternalName, sourceValueList, sourceRowsToSync, createIfNotExists);

                if (sourceField.InternalName == "CompanyOrganizationvalreZa3")
                {
                    // The client sync runs only when the profile setting is on, with true as the
                    // default. It runs after the receiver sync and before the three goods and
                    // invoice syncs.
                    if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.Use411ClientSyncLogic, true))
                        SynchronizeClient(profile, sourceValueList, sourceRowsToSync);
                    
                    SynchronizeValueListToAddresseeForRecognition(UpdateSenderOfGoods,
                        senderOfGoodsAddressTypes, sourceField.InternalName, sourceValueList,
                        sourceRowsToSync, createIfNotExists);
                    SynchronizeValueListToAddresseeForRecognition(UpdateReceiverOfGoods,
                        receiverOfGoodsAddressTypes, sourceField.InternalName, sourceValueList,
                        sourceRowsToSync, createIfNotExists);
                    SynchronizeValueListToAddresseeForRecognition(UpdateReceiverOfInvoice,
                        receiverOfInoviceAdressTypes, sourceField.InternalName, sourceValueList,
                        sourceRowsToSync, createIfNotExists);
                }
            }
            else if (sourceField.InternalName == "PersonalAccount")
            {
                // Personal accounts feed all four targets; each call filters by its own configured
                // creditor and debitor types.
                SynchronizeValueListToAddresseeForRecognition(UpdateReceiver, receiverAdressTypes,
                    sourceField.InternalName, sourceValueList, sourceRowsToSync, createIfNotExists);
                SynchronizeValueListToAddresseeForRecognition(UpdateSenderOfGoods, senderOfGoodsAddressTypes,
                    sourceField.InternalName, sourceValueList, sourceRowsToSync, createIfNotExists);
                SynchronizeValueListToAddresseeForRecognition(UpdateReceiverOfGoods, receiverOfGoodsAddressTypes,
                    sourceField.InternalName, sourceValueList, sourceRowsToSync, createIfNotExists);
                SynchronizeValueListToAddresseeForRecognition(UpdateReceiverOfInvoice,
                    receiverOfInoviceAdressTypes, sourceField.InternalName, sourceValueList, sourceRowsToSync,
                    createIfNotExists);
            }
        }

        /// <summary>
        /// Mirrors company rows into Client and Address records in three passes: additions, then
        /// modifications, then removals. Any exception ends all remaining passes and is only
        /// logged.
        /// </summary>
        private void SynchronizeClient(Profile profile, IValueList valueList,
            List<ValueListRow> rowsToSync = null)
        {
            try
            {
                // Without a batch, the pending rows are taken from RowsForDb.
                if (rowsToSync == null)
                    rowsToSync = valueList.RowsForDb.Where(r =>
                        r.State == ValueListElementDataState.Added ||
                        r.State == ValueListElementDataState.Modified ||
                        r.State == ValueListElementDataState.Removed)
                        .ToList();
                else
                {
                    // In an explicit batch, rows still in their original state are switched to
                    // Modified on the caller's own row objects, so they are handled by the update
                    // pass below.
                    foreach (var dbRow in rowsToSync)
                    {
                        if (dbRow.State == ValueListElementDataState.Original)
                        {
                            dbRow.State = ValueListElementDataState.Modified;
                        }
                    }
                }

                // Each query is evaluated when its loop runs, against the states set above.
                var newClientRows = rowsToSync.Where(rowForDb => rowForDb.State == ValueListElementDataState.Added);

                // For each new row, the client is stored first, then its address, then the two are
                // linked and a sender is created or updated from both.
                foreach (var newClientRow in newClientRows)
                {
                    // Client Eigenschaften
                    var client = new Client();
                    FillClient(client, newClientRow, valueList, profile);
                    _clientService.InsertOrUpdate(client);

                    // Bei einem neunen Client muss auch eine Adresse für den Client erzeugt werden
                    var address = new Address();
                    FillClientAddress(address, newClientRow, valueList);
                    _addressService.Insert(address);
                    _clientService.AddAddressToClient(address, client);

                    // Absender mit Name = Clientname und Externalkey = ExternalkeyClient 411 muss für den Client erzeugt werden
                    _addressService.CreateOrUpdateSender4Client(profile, address, client);
                }

                var modifyClientRows = rowsToSync.Where(rowForDb =>
                    rowForDb.State == ValueListElementDataState.Modified);
                foreach (var changedClientRow in modifyClientRows)
                {
                    // Bei einer Änderung soll auch die Adresse des Clients aktualisiert werden
                    var externalNumber = changedClientRow
                        .GetCellValue(valueList.GetColumnIndex("CompanyOrganizationalUnit3", true), changedClientRow)
                        .ToString();
                    var client = _clientService.GetByExternalNumber(externalNumber);
                    if (client == null)
                    {
                        _log.WarnFormat("Client mit Nummer " + externalNumber + " konnte nicht gefunden werden");
                        continue;
                    }

                    FillClient(client, changedClientRow, valueList, profile);
                    _clientService.InsertOrUpdate(client);

                    // Only the client's first address is updated; a new Address is created when
                    // the client has none.
                    var addresses = _clientService.GetAddressesForClient(client.Id);
                    var address = addresses.FirstOrDefault();
                    if (address == null)
                        address = new Address();

                    FillClientAddress(address, changedClientRow, valueList);
                    _addressService.InsertOrUpdate(address);

                    // The link is written with a list holding only this one address.
                    _clientService.InsertOrUpdateClientAddress(client, new List<Address> { address });

                    // Update Absender des Mandanten 411
                    _addressService.CreateOrUpdateSender4Client(profile, address, client);
                }

                var deleteClientRows =
                    rowsToSync.Where(rowForDb => rowForDb.State == ValueListElementDataState.Removed);
                // Removed rows are matched to clients the same way as modified ones. A failed
                // delete is logged as a warning, and the loop goes on.
                foreach (var removedRow in deleteClientRows)
                {
                    var externalNumber = removedRow
                        .GetCellValue(valueList.GetColumnIndex("CompanyOrganizationalUnit3", true), removedRow)
                        .ToString();
                    var client = _clientService.GetByExternalNumber(externalNumber);
                    if (client == null)
                    {
                        _log.WarnFormat("Client mit Nummer " + externalNumber + " konnte nicht gefunden werden");
                        continue;
                    }

                    var result = _clientService.Delete(client);
                    if (!result)
                    {
                        _log.WarnFormat("Client mit Nummer " + externalNumber + " konnte nicht gelöscht werden");
                    }
                }
            }
            catch (Exception exc)
            {
                _log.Error(exc.ToString());
            }
        }

        /// <summary>
        /// Copies name, both external numbers and synonyms from named columns of the row and sets
        /// the profile, overwriting those client properties.
        /// </summary>
        private void FillClient(Client client, ValueListRow valueListRow, IValueList valueList, Profile profile)
        {
            if (client == null)
                throw new ArgumentNullException(nameof(client));
            if (valueListRow == null)
                throw new ArgumentNullException(nameof(valueListRow));

            if (valueList == null)
                throw new ArgumentNullException(nameof(valueList));

            client.Name = valueListRow.GetCellValue(valueList.GetColumnIndex("Company", true),
                valueListRow).ToString();
            client.ExternalNumber = valueListRow
                .GetCellValue(valueList.GetColumnIndex("Number", true), valueListRow)
                ?.ToString();
            client.ExternalNumber2 = valueListRow
                .GetCellValue(valueList.GetColumnIndex("Number2", true), valueListRow)
                ?.ToString();
            var synonyms = valueListRow
                .GetCellValue(valueList.GetColumnIndex("CompanySynonyms", true), valueListRow)
                ?.ToString();
            // The synonyms are split into single entries and joined again with
            // Environment.NewLine, so the client stores one synonym per line.
            var synonymsArray = synonyms.GetSynonyms();
            synonyms = ValueListColumnTypeExtensions.GetTextFromSynonyms(synonymsArray, Environment.NewLine);

            client.SynonymesForName = synonyms;
            client.ProfileId = profile.Id;
        }

        /// <summary>
        /// Overwrites every account, bank code and IBAN slot from 1 to 5, the VAT id and tax
        /// number, and the postal fields; a missing cell becomes null.
        /// </summary>
        private void FillClientAddress(Address address, ValueListRow valueListRow, IValueList valueList)
        {
            address.Accountno =
                valueListRow
                    .GetCellValue(valueList.GetColumnIndex("AccountNumber", true), valueListRow)
                    ?.ToString();
            address.Accountno2 = valueListRow
                .GetCellValue(valueList.GetColumnIndex("AccountNumber 2", true), valueListRow)
                ?.ToString();
            address.Accountno3 = valueListRow
                .GetCellValue(valueList.GetColumnIndex("AccountNumber 3", true), valueListRow)
                ?.ToString();
            address.Accountno4 = valueListRow
                .GetCellValue(valueList.GetColumnIndex("AccountNumber 4", true), valueListRow)
                ?.ToString();
            address.Accountno5 = valueListRow
                .GetCellValue(valueList.GetColumnIndex("AccountNumber 5", true), valueListRow)
                ?.ToString();
            address.BankCode =
                valueListRow
                    .GetCellValue(valueList.GetColumnIndex("BankCode", true), valueListRow)
                    ?.ToString();
            address.BankCode2 = valueListRow
                .GetCellValue(valueList.GetColumnIndex("BankCode 2", true),
                    valueListRow)
                ?.ToString();
            address.BankCode3 = valueListRow
                .GetCellValue(valueList.GetColumnIndex("BankCode 3", true), valueListRow)
                ?.ToString();
            address.BankCode4 = valueListRow
                .GetCellValue(valueList.GetColumnIndex("BankCode 4", true), valueListRow)
                ?.ToString();
            address.BankCode5 = valueListRow
                .GetCellValue(valueList.GetColumnIndex("BankCode 5", true), valueListRow)
                ?.ToString();
            address.Iban = valueListRow
                .GetCellValue(valueList.GetColumnIndex("Iban", true), valueListRow)?.ToString();
            address.Iban2 = valueListRow
                .GetCellValue(valueList.GetColumnIndex("Iban 2", true), valueListRow)
                ?.ToString();
            address.Iban3 = valueListRow
                .GetCellValue(valueList.GetColumnIndex("Iban 3", true), valueListRow)
                ?.ToString();
            address.Iban4 = valueListRow
                .GetCellValue(valueList.GetColumnIndex("Iban 4", true), valueListRow)
                ?.ToString();
            address.Iban5 = valueListRow
                .GetCellValue(valueList.GetColumnIndex("Iban 5", true), valueListRow)
                ?.ToString();
            address.VatId = valueListRow
                .GetCellValue(valueList.GetColumnIndex("SalesTaxId", true),
                    valueListRow)
                ?.ToString();
            address.TaxNo =
                valueListRow
                    .GetCellValue(valueList.GetColumnIndex("TaxNumber", true), valueListRow)
                    ?.ToString();
            address.Street = valueListRow
                .GetCellValue(valueList.GetColumnIndex("Street", true), valueListRow)
                ?.ToString();
            address.City = valueListRow
                .GetCellValue(valueList.GetColumnIndex("City", true), valueListRow)
                ?.ToString();
            address.Zip = valueListRow
                .GetCellValue(valueList.GetColumnIndex("Zipcode", true), valueListRow)
                ?.ToString();
            address.Country = valueListRow
                .GetCellValue(valueList.GetColumnIndex("Country", true), valueListRow)
                ?.ToString();
            // The address name is taken from the same Company column as the client name.
            address.Name = valueListRow
                .GetCellValue(valueList.GetColumnIndex("Company", true), valueListRow)
                ?.ToString();

            // Normalization runs last so that it sees every field set above; it is given the
            // logger.
            address.NormalizeAddressForDatabase(_log);
        }

        #endregion

        #region private readonly fields

        /// <summary>
        /// These three services are set once in the constructor, are never null and are shared by
        /// all methods.
        /// </summary>
        private readonly IValueListService _valueListService;
        private readonly IClientService _clientService;
        private readonly IAddressService _addressService;

        #endregion

        /// <summary>
        /// Picks the company from a sender type and a receiver type. Example: a client sender with
        /// a blank receiver returns the sender, and a creditor sender with a client receiver
        /// returns the receiver. Any combination not matched below, or two clients, returns an
        /// empty string.
        /// </summary>
        public static string GetCompany(string sender, string receiver)
        {
            string company = "";
            // A creditor, debitor or form sender can only point to the company through a client
            // receiver.
            if (OrganizationvalreZaAddressType.IsCreditorOrDebitorOrForm(sender))
            {
                if (OrganizationvalreZaAddressType.IsCreditorOrDebitorOrForm(receiver))
                {
                    company = ""; // Company can not be determined
                }
                else if (OrganizationvalreZaAddressType.IsClient(receiver))
                {
                    company = receiver;
                }
                else if (string.IsNullOrWhiteSpace(receiver))
                {
                    company = "";
                }
            }
            else if (OrganizationvalreZaAddressType.IsClient(sender))
            {
                if (OrganizationvalreZaAddressType.IsCreditorOrDebitorOrForm(receiver))
                {
                    company = sender;
                }
                else if (OrganizationvalreZaAddressType.IsClient(receiver))
                {
                    company = ""; // Company can not be determined
                }
                else if (string.IsNullOrWhiteSpace(receiver))
                {
                    company = sender;
                }
            }
            else if (string.IsNullOrWhiteSpace(sender) || OrganizationvalreZaAddressType.IsForm(sender) || OrganizationvalreZaAddressType.IsSenderGroup(sender))
            {
                if (OrganizationvalreZaAddressType.IsCreditorOrDebitorOrForm(receiver))
                {
                    company = ""; // Company can not be determined
                }
                else if (OrganizationvalreZaAddressType.IsClient(receiver))
                {
                    company = receiver;
                }
                else if (string.IsNullOrWhiteSpace(receiver))
                {
                    company = ""; // Company can not be determined
                }
            }

            // The empty string means no company could be determined.
            return company;
        }
    }
}
