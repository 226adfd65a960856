/*
 * Copies address and organisation data into the database rows of named value lists, so that each
 * target list ends up mirroring its source. CopyValueListData reads rows from another value list's
 * table, and CopyAddressData reads from the address-mapping tables. Both follow the same sequence:
 * load the target's existing rows if the list holds none, index them by key and client, and stream
 * the source rows through GetOrCreateRow. GetOrCreateRow creates missing rows or marks found ones
 * Unchanged. SetUnusedValueRowsDeleted then marks untouched rows with the type's prefix as
 * Deleted, and the whole list is saved with one Update call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.ImportExport.Import
{
    /// <summary>
    /// Base for importers that implement CreateData. Subclasses can override
    /// FillValueListRowByAddressDataReader to map address columns onto their target list's columns.
    /// </summary>
    public abstract class DataCreatorBase
    {
        #region Kontruktor-Injection
        /// <summary>
        /// Konstruktor für Testing mit Dependency Injection
        /// </summary>
        protected DataCreatorBase(
            IValueListService valueListService,
            IValueListServiceTemp valueListServiceTemp,
            IAddressService addressService,
            IClientService clientService)
        {
            // Each of the four services is required, and a null one fails at construction rather
            // than at first use deep inside a copy run.
            if (valueListService == null) throw new ArgumentNullException("valueListService");
            _valueListService = valueListService;
            if (valueListServiceTemp == null) throw new ArgumentNullException("valueListServiceTemp");
            _valueListServiceTemp = valueListServiceTemp;
            if (addressService == null) throw new ArgumentNullException("addressService");
            _addressService = addressService;
            if (clientService == null) throw new ArgumentNullException("clientService");
            _clientService = clientService;
        }
        #endregion Kontruktor-Injection

        #region Felder
        /// <summary>
        /// Static, so one logger named after the base type is shared by every derived creator.
        /// </summary>
        protected static readonly ILog _log = LogManager.GetLogger(typeof(DataCreatorBase));

        private readonly IValueListService _valueListService;
        private readonly IValueListServiceTemp _valueListServiceTemp;
        private readonly IAddressService _addressService;
        private readonly IClientService _clientService;
        #endregion Felder

        /// <summary>
        /// Methode zum Erstellen der individuellen Daten
        /// </summary>
        public abstract void CreateData(Profile profile);

        /// <summary>
        /// Hook called by CopyAddressFromReader once per address row, after the key, Number and
        /// OriginKey values are set. The base version writes nothing and reports rowUpdated as
        /// false.
        /// </summary>
        protected virtual void FillValueListRowByAddressDataReader(
            ValueListRow targetRow,
            IValueList targetList,
            IDataReader dataReader,
            out bool rowUpdated)
        {
            // An out parameter must be assigned before return, even when nothing is filled.
            rowUpdated = false;
        }

        /// <summary>
        /// Runs six independent copies, for organisation lists 2 through 7, each from the Company
        /// list to the matching Receiver list. Each call loads, copies, marks deletions and saves
        /// on its own, so a missing list only skips its own pair.
        /// </summary>
        protected void CopyCompanyData(bool copy)
        {
            // Verantstaltende Stelle für Aussteller,
            // Ausschreibender Unternehmensteil für Bewerber
            CopyValueListData(
                "CompanyOrganizationvalreZa2_ValueList",
                "ReceiverOrganizationvalreZa2_ValueList",
                OrganizationvalreZaAddressType.Client,
                copy);

            // Begünstigter für Aussteller,
            // Bewerbungskanal für Bewerber
            CopyValueListData(
                "CompanyOrganizationvalreZa3_ValueList",
                "ReceiverOrganizationvalreZa3_ValueList",
                OrganizationvalreZaAddressType.Client,
                copy);

            // Kunde für Aussteller,
            // Bewerbungseinstieg für Bewerber
            CopyValueListData(
                "CompanyOrganizationvalreZa4_ValueList",
                "ReceiverOrganizationvalreZa4_ValueList",
                OrganizationvalreZaAddressType.Client,
                copy);

            // Bevollmächtigter für Aussteller,
            // ExtraFeld für Bewerber
            CopyValueListData(
                "CompanyOrganizationvalreZa5_ValueList",
                "ReceiverOrganizationvalreZa5_ValueList",
                OrganizationvalreZaAddressType.Client,
                copy);

            // Reise für Aussteller,
            // ExtraFeld für Bewerber
            CopyValueListData(
                "CompanyOrganizationvalreZa6_ValueList",
                "ReceiverOrganizationvalreZa6_ValueList",
                OrganizationvalreZaAddressType.Client,
                copy);

            // All six pairs use the Client address type. CopyValueListData therefore adds no WHERE
            // filter and reads every source row.
            CopyValueListData(
                "CompanyOrganizationvalreZa7_ValueList",
                "ReceiverOrganizationvalreZa7_ValueList",
                OrganizationvalreZaAddressType.Client,
                copy);
        }

        /// <summary>
        /// Synchronises one target value list from the table of one source value list. With copy
        /// false, nothing is read; only the deletion marking and the save run on the already loaded
        /// rows.
        /// </summary>
        public void CopyValueListData(
            string sourceValueListName,
            string targetValueListName,
            OrganizationvalreZaAddressType addressType,
            bool copy)
        {
            // A missing target list ends the call silently, before anything is loaded or saved.
            IValueList targetList = _valueListService.GetValueListByName(targetValueListName, true);
            if (targetList == null)
            {
                return;
            }
            // The NumberColumn index serves as the key column for the dictionary, for new rows and
            // for the prefix check in the deletion step.
            int targetKeyColumnIndex = targetList.GetColumnIndex(ValueListColumnType.NumberColumn);

            // Rows are loaded only when the list object holds none, so rows already attached to it
            // are reused as they are.
            if (targetList.RowsForDb == null || targetList.RowsForDb.Count == 0)
            {
                // Aktuell vorhandene Daten aus der Datenbank einlesen
                _log.Info("Load existing data for '" + targetValueListName + "'...");
                targetList.RowsForDb = _valueListServiceTemp.LoadRows(targetList, ValueListRow.ValueListRowGroupLoadType.OnlyIdentifier);
            }

            if (copy)
            {
                // When the source list is missing, the method returns here, so neither the
                // deletion marking nor the Update call runs for the target.
                IValueList sourceList = _valueListService.GetValueListByName(sourceValueListName, true);
                if (sourceList == null)
                {
                    // Aktion sehr spraktisch, da nicht jeder Mandant alle Werteisten hat
                    return;
                }
                // Source tables name their columns "Value" plus the column index, so this index
                // picks the key column in the reader.
                int sourceKeyColumnIndex = sourceList.GetColumnIndex(ValueListColumnType.NumberColumn);
                // Needed for non-receiver targets, where one source row is written once for every
                // client id.
                List<int> clientIds = _clientService.GetClients().Select(client => client.Id).ToList();

                // Dictionary mit vorhandenen Zeilen der Zielwerteliste erstellen
                Dictionary<ValueListRowIdentifier, ValueListRow> targetRowsByIdentifier = CreateDictionary(targetList, targetKeyColumnIndex);

                // Client means no filter; any other type keeps only source rows whose key column
                // begins with the type's string form.
                _log.Info("Copy data from '" + sourceValueListName + "' to '" + targetValueListName + "'...");

                // Wir holen alle Kreditoren oder Debitoren
                string whereClauseAddonForAddressType = addressType == OrganizationvalreZaAddressType.Client ?
                    string.Empty :
                    string.Format(" WHERE Value{0} LIKE '{1}%'", sourceKeyColumnIndex, addressType);

                // Anzahl der Daten ermittlen
                string sqlForCount = string.Format("SELECT count(*) FROM dbo.Value_{0} {1};", sourceList.Id, whereClauseAddonForAddressType);
                // The count feeds only the progress log; counter is incremented once per reader
                // row.
                int total = 0;
                int counter = 0;
                int percentage = 0;
                
                // The count query runs as its own CopyData call before the data query, so total is
                // known while streaming. If no row is read, total stays 0.
                _addressService.CopyData(sqlForCount,
                    reader =>
                    {
                        if (reader.Read())
                        {
                            total = reader.GetInt32(0);
                        }
                    });

                // Reads every column of the source table, because the fill helpers look up further
                // columns by "Value" plus their index.
                string sqlForValues = string.Format("SELECT * FROM dbo.Value_{0} {1};", sourceList.Id, whereClauseAddonForAddressType);

                _addressService.CopyData(sqlForValues,
                    reader =>
                    {
                        while (reader.Read())
                        {
                            try
                            {
                                // A failing row is logged and rethrown, which ends the whole copy
                                // for this list before deletions are marked or anything is saved.
                                CopyValueListRowFromReader(reader, addressType, targetList, targetKeyColumnIndex, targetRowsByIdentifier, sourceList, sourceKeyColumnIndex, clientIds);
                            }
                            catch (Exception ex)
                            {
                                _log.Error(ex.Message, ex);
                                // Re-throw error
                                throw;
                            }

                            // Progress is logged every 1000 rows and on the last row, and only
                            // when the whole percentage changes. With total 2500, that gives 40%
                            // at row 1000, 80% at row 2000 and 100% at row 2500.
                            if ((++counter) % 1000 == 0 || counter == total)
                            {
                                var newPercentage = counter * 100 / total;
                                if (newPercentage != percentage)
                                {
                                    percentage = newPercentage;
                                    _log.Info(string.Format("{0}% data prepared.", percentage));
                                }
                            }
                        }
                    });
            }

            // Must run after the copy, because it relies on the states GetOrCreateRow set for
            // every source row it saw.
            _log.Info("Mark old data as deleted...");
            SetUnusedValueRowsDeleted(targetList.RowsForDb, targetKeyColumnIndex, (string)addressType);

            _log.Info("Save changes...");
            _valueListService.Update(targetList);
        }

        /// <summary>
        /// Builds the lookup from key-column value plus client id to the target's existing rows.
        /// </summary>
        private static Dictionary<ValueListRowIdentifier, ValueListRow> CreateDictionary(IValueList targetList, int targetKeyColumnIndex)
        {
            // Dictionary mit vorhandenen Zeilen der Zielwerteliste erstellen
            Dictionary<ValueListRowIdentifier, ValueListRow> targetRowsByIdentifier = null;
            try
            {
                // ToDictionary throws ArgumentException when two rows share an identifier; the
                // catch below handles only that case.
                targetRowsByIdentifier = targetList.RowsForDb.ToDictionary(x => (new ValueListRowIdentifier((string)x.Values[targetKeyColumnIndex], x.ClientId)));
            }
            catch (ArgumentException ex)
            {
                var lowerCaseMessage = ex.Message.ToLower();
                // Recognises the duplicate-key message by its English or German wording and
                // rethrows any other ArgumentException.
                if (lowerCaseMessage.Contains("duplicate") || lowerCaseMessage.Contains("gleich"))
                {
                    targetRowsByIdentifier = new Dictionary<ValueListRowIdentifier, ValueListRow>(targetList.RowsForDb.Count);
                    foreach (ValueListRow row in targetList.RowsForDb)
                    {
                        var key = new ValueListRowIdentifier((string)row.Values[targetKeyColumnIndex], row.ClientId);
                        if (targetRowsByIdentifier.ContainsKey(key))
                        {
                            // Each duplicate is logged. The indexer assignment below lets the last
                            // row with that identifier win, while the earlier ones stay in
                            // RowsForDb without a dictionary entry.
                            _log.Warn($"Key: {key} is duplicate in {targetList.Name} ({targetList.InternalName})");
                        }
                        targetRowsByIdentifier[key] = row;
                    }
                }
                else
                {
                    throw;
                }
            }

            return targetRowsByIdentifier;
        }


        /// <summary>
        /// Handles one source row. It picks the target identifier and fan-out from the kinds of the
        /// source and target lists, then hands the value lookup to
        /// OrganizationvalreZaValueListHelper.
        /// </summary>
        private void CopyValueListRowFromReader(
            IDataReader currentReader,
            OrganizationvalreZaAddressType addressType,
            IValueList targetList,
            int targetKeyColumnIndex,
            Dictionary<ValueListRowIdentifier, ValueListRow> targetRowsByIdentifier,
            IValueList sourceList,
            int sourceKeyColumnIndex,
            List<int> allClientIds)
        {
            int clientId = Client.ValbeNorlientId;
            // Rows whose ClientId column is null or not an integer are skipped.
            if (!int.TryParse(currentReader["ClientId"]?.ToString() ?? "", out clientId))
            {
                return;
            }

            // Rows with an empty key are skipped too, since the key forms the row identifier.
            string key = currentReader["Value" + sourceKeyColumnIndex]?.ToString() ?? "";
            if (string.IsNullOrEmpty(key))
            {
                return;
            }

            // Company organisation lists feed both Receiver lists and other targets;
            // PersonalAccount_ValueList is the only other accepted source.
            if (InternalNameValueListMapper.IsCompanyOrganizationalValueList(sourceList.InternalName))
            {
                // Für Debitoren und Kreditoren sind die Werteisten gemeinsam im Mehr-Mandanten-Bereich, deswegen ist der externe Schlüssel mit K bzw. D wichtig
                var externalKey = (string)addressType + key;

                // Receiver targets receive one row for the source row's own client id, keyed by
                // the prefixed key.
                if (InternalNameValueListMapper.IsReceiverOrganizationalValueList(targetList.InternalName))
                {
                    var row = GetOrCreateRow(targetList, targetRowsByIdentifier, targetKeyColumnIndex, externalKey, clientId);
                    // OriginKey keeps the raw source key without the address-type prefix. For
                    // example, type string X and key "100" give the row key "X100" and OriginKey
                    // "100".
                    row.Values[targetList.GetColumnIndex("OriginKey", true)] = key;
                    bool rowUpdated;
                    OrganizationvalreZaValueListHelper.FillReceiverRowByCompany(
                        row,
                        targetList,
                        sourceList,
                        column =>
                        {
                            // Both the column's name and its index come from the target side, so a
                            // name the source list lacks yields an empty string instead of reading
                            // the source's Value column with that index.
                            if (sourceList.GetColumnIndex(column.ColumnName, true) < 0)
                            {
                                // Jeder Mandant hat andere Werteisten, d.h. nicht nach jeder Spalte suchen!
                                return "";
                            }
                            return currentReader["Value" + column.ColumnIndex]?.ToString() ?? "";
                        },
                        out rowUpdated);

                    if (row != null
                        && row.State != ValueListElementDataState.New
                        && !rowUpdated)
                    {
                        row.State = ValueListElementDataState.Updated;
                    }
                }
                else
                {
                    // For other targets the same prefixed key is written once per client id known
                    // to the client service, so each client gets its own row with that key.
                    foreach (var clientIdTemp in allClientIds)
                    {
                        var row = GetOrCreateRow(targetList, targetRowsByIdentifier, targetKeyColumnIndex, externalKey, clientIdTemp);
                        bool rowUpdated;
                        OrganizationvalreZaValueListHelper.FillAddresseeRowByCompany(
                            row,
                            targetList,
                            sourceList,
                            column =>
                            {
                                if (sourceList.GetColumnIndex(column.ColumnName, true) < 0)
                                {
                                    // Jeder Mandant hat andere Werteisten, d.h. nicht nach jeder Spalte suchen!
                                    return "";
                                }
                                return currentReader["Value" + column.ColumnIndex]?.ToString() ?? "";
                            },
                            out rowUpdated);

                        if (row != null
                            && row.State != ValueListElementDataState.New
                            && !rowUpdated)
                        {
                            row.State = ValueListElementDataState.Updated;
                        }
                    }
                }
            }
            else if (sourceList.InternalName == "PersonalAccount_ValueList")
            {
                // Personal-account keys are used unchanged, without an address-type prefix, and
                // only for the source row's client id.
                var externalKey = key;
                bool rowUpdated = false;
                var row = GetOrCreateRow(targetList, targetRowsByIdentifier, targetKeyColumnIndex, externalKey, clientId);
                if (InternalNameValueListMapper.IsReceiverOrganizationalValueList(targetList.InternalName))
                {
                    row.Values[targetList.GetColumnIndex("OriginKey", true)] = key;
                    OrganizationvalreZaValueListHelper.FillReceiverRowByPersonalAccount(
                        row,
                        targetList,
                        sourceList,
                        column =>
                        {
                            if (sourceList.GetColumnIndex(column.ColumnName, true) < 0)
                            {
                                // Jeder Mandant hat andere Werteisten, d.h. nicht nach jeder Spalte suchen!
                                return "";
                            }
                            return currentReader["Value" + column.ColumnIndex]?.ToString() ?? "";
                        },
                        out rowUpdated);
                }
                else
                {
                    OrganizationvalreZaValueListHelper.FillAddresseeRowByPersonalAccount(
                        row,
                        targetList,
                        sourceList,
                        column =>
                        {
                            if (sourceList.GetColumnIndex(column.ColumnName, true) < 0)
                            {
                                // Jeder Mandant hat andere Werteisten, d.h. nicht nach jeder Spalte suchen!
                                return "";
                            }
                            return currentReader["Value" + column.ColumnIndex]?.ToString() ?? "";
                        },
                        out rowUpdated);
                }

                if (row != null
                    && row.State != ValueListElementDataState.New
                    && !rowUpdated)
                {
                    row.State = ValueListElementDataState.Updated;
                }
            }
            else
            {
                // Any other source list aborts the copy. CopyValueListData logs the exception and
                // rethrows it.
                throw new NotSupportedException("Die Werteliste '" + sourceList.InternalName + "' wird als Quelle für das Kopieren in eine Adressatenwerteliste nicht unterstützt.");
            }
        }

        /// <summary>
        /// Synchronises one target list from the address tables, joining mappings to addresses and
        /// filtering on the configured external-number prefix.
        /// </summary>
        public void CopyAddressData(Profile profile, string targetValueListName, OrganizationvalreZaAddressType addressType, bool copy)
        {
            IValueList targetList = _valueListService.GetValueListByName(targetValueListName, true);
            if (targetList == null)
            {
                // A missing target list is logged and the call returns without loading or saving
                // anything.
                _log.ErrorFormatOrConsole("Valuelist: '" + targetValueListName + "' is missing...");
                return;
            }

            int targetKeyColumnIndex = targetList.GetColumnIndex(ValueListColumnType.NumberColumn);

            if (targetList.RowsForDb == null || targetList.RowsForDb.Count == 0)
            {
                // Aktuell vorhandene Daten aus der Datenbank einlesen
                _log.Info("Load existing data for '" + targetList.GetFullNameForLog() + "'...");
                // As in CopyValueListData, rows are loaded only when the list object holds none.
                // The count is logged to show how many rows may later be marked Deleted.
                targetList.RowsForDb = _valueListServiceTemp.LoadRows(targetList, ValueListRow.ValueListRowGroupLoadType.OnlyIdentifier);
                _log.Info(string.Format("Found {0} Rows existing for '{1}'...", targetList.RowsForDb.Count, targetList.GetFullNameForLog()));
            }

            if (copy)
            {
                // Ermitteln der konfigurierten Debitor-/Kreditor-Prefixes
                string prefix = "";
                // The prefix comes from the profile's custom settings, with K, D or F as the
                // fallback. For any other address type it stays empty, and LIKE '%' then matches
                // every mapping.
                if ((OrganizationvalreZaAddressType.Creditor).Equals(addressType))
                {
                    prefix = profile.GetCustomSettingValue(ProfileCustomSettingConstants.CREDITOR_PREFIX, "K");
                }
                else if ((OrganizationvalreZaAddressType.Debitor).Equals(addressType))
                {
                    prefix = profile.GetCustomSettingValue(ProfileCustomSettingConstants.DEBITOR_PREFIX, "D");
                }
                else if ((OrganizationvalreZaAddressType.Formular).Equals(addressType))
                {
                    prefix = profile.GetCustomSettingValue(ProfileCustomSettingConstants.FORMULAR_PREFIX, "F");
                }

                // Doubling single quotes keeps a prefix containing an apostrophe inside the SQL
                // string literal.
                string sqlPrefix = (prefix ?? string.Empty).Replace("'", "''");

                // Dictionary mit vorhandenen Zeilen der Zielwerteliste erstellen
                Dictionary<ValueListRowIdentifier, ValueListRow> targetRowsByIdentifier = CreateDictionary(targetList, targetKeyColumnIndex);

                _log.Info(string.Format("Copy addresses with prefix '{0}' to '{1}'...", addressType, targetValueListName));

                // Uses the same prefix filter as the data query, so total matches the number of
                // rows streamed.
                string sqlForCount = "SELECT count(*) FROM dbo.AddressMappings WHERE ExternalNumber LIKE '" + sqlPrefix + "%';";
                int total = 0;
                int counter = 0;
                int percentage = 0;

                _addressService.CopyData(sqlForCount,
                    reader =>
                    {
                        if (reader.Read())
                        {
                            total = reader.GetInt32(0);
                        }
                    });

                var sbForSelect = new StringBuilder();
                sbForSelect.AppendLine("SELECT");
                // ClientId must stay first and ExternalNumber second, because
                // CopyAddressFromReader reads them by ordinals 0 and 1.
                sbForSelect.AppendLine("    tam.ClientId,"); //0
                sbForSelect.AppendLine("    tam.ExternalNumber AS Number,"); //1
                sbForSelect.AppendLine("    tam.ExternalNumber2 AS [Number2],");
                sbForSelect.AppendLine("    tam.CompanyOrganizationalUnit2,");
                sbForSelect.AppendLine("    tam.CompanyOrganizationalUnit3,");
                sbForSelect.AppendLine("    tam.CompanyOrganizationalUnit4,");
                sbForSelect.AppendLine("    tam.CompanyOrganizationalUnit5,");
                sbForSelect.AppendLine("    tam.CompanyOrganizationalUnit6,");
                sbForSelect.AppendLine("    tam.CompanyOrganizationalUnit7,");

                // The aliases set the column names that overrides of
                // FillValueListRowByAddressDataReader see on the reader.
                sbForSelect.AppendLine("    ta.Name AS [Company],");
                sbForSelect.AppendLine("    ta.Street,");
                sbForSelect.AppendLine("    ta.Zip AS [Zipcode],");
                sbForSelect.AppendLine("    ta.City,");
                sbForSelect.AppendLine("    ta.Country,");
                sbForSelect.AppendLine("    ta.Phone,");
                sbForSelect.AppendLine("    ta.Fax,");
                sbForSelect.AppendLine("    ta.EMail AS [Email],");
                sbForSelect.AppendLine("    ta.VatId AS [SalesTaxId],");
                sbForSelect.AppendLine("    ta.TaxNo AS [TaxNumber],");
                sbForSelect.AppendLine("    ta.Iban,");
                sbForSelect.AppendLine("    ta.Iban2 AS [Iban 2],");
                sbForSelect.AppendLine("    ta.Iban3 AS [Iban 3],");
                sbForSelect.AppendLine("    ta.Iban4 AS [Iban 4],");
                sbForSelect.AppendLine("    ta.Iban5 AS [Iban 5],");
                sbForSelect.AppendLine("    ta.BankCode,");
                sbForSelect.AppendLine("    ta.BankCode2 AS [BankCode 2],");
                sbForSelect.AppendLine("    ta.BankCode3 AS [BankCode 3],");
                sbForSelect.AppendLine("    ta.BankCode4 AS [BankCode 4],");
                sbForSelect.AppendLine("    ta.BankCode5 AS [BankCode 5],");
                sbForSelect.AppendLine("    ta.AccountNo AS [AccountNumber],");
                sbForSelect.AppendLine("    ta.AccountNo2 AS [AccountNumber 2],");
                sbForSelect.AppendLine("    ta.AccountNo3 AS [AccountNumber 3],");
                sbForSelect.AppendLine("    ta.AccountNo4 AS [AccountNumber 4],");
                sbForSelect.AppendLine("    ta.AccountNo5 AS [AccountNumber 5]");
                sbForSelect.AppendLine(" FROM dbo.AddressMappings AS tam");
                sbForSelect.AppendLine(" INNER JOIN dbo.Addresses AS ta ON tam.AddressId = ta.Id");
                // The SQL prefix filter selects external numbers that start with the configured
                // prefix; CopyAddressFromReader later strips exactly that many characters.
                sbForSelect.AppendLine(" WHERE tam.ExternalNumber LIKE '" + sqlPrefix + "%';");

                _addressService.CopyData(sbForSelect.ToString(),
                    reader =>
                    {
                        while (reader.Read())
                        {
                            try
                            {
                                this.CopyAddressFromReader(reader, prefix, addressType, targetList, targetKeyColumnIndex, targetRowsByIdentifier);
                            }
                            catch (Exception ex)
                            {
                                _log.Error(ex.Message, ex);
                                // Re-throw error
                                throw;
                            }

                            // Same throttling as in CopyValueListData: a log line every 1000 rows
                            // or on the last row, only when the whole percentage changes.
                            if ((++counter) % 1000 == 0 || counter == total)
                            {
                                var newPercentage = counter * 100 / total;
                                if (newPercentage != percentage)
                                {
                                    percentage = newPercentage;
                                    _log.Info(string.Format("{0}% data prepared.", percentage));
                                }
                            }
                        }
                    });

                _log.Info(string.Format("Data copied ({0}/{1})...", counter, total));
            }
            else
            {
                // With copy false, the loaded rows still go through the deletion marking and the
                // save below.
                _log.Info("No Data copied...");
            }

            _log.Info("Mark old data as deleted...");
            // The deletion filter uses the address type's string form, which is also the form
            // CopyAddressFromReader puts in front of every key it writes.
            SetUnusedValueRowsDeleted(targetList.RowsForDb, targetKeyColumnIndex, (string)addressType);

            _log.Info("Save changes for " + targetList.GetFullNameForLog() + "...");
            _valueListService.Update(targetList);
        }
        
        /// <summary>
        /// Turns one joined address row into a target row. It rebuilds the key from the external
        /// number, then lets the FillValueListRowByAddressDataReader override copy the address
        /// fields.
        /// </summary>
        public void CopyAddressFromReader(
            IDataReader currentReader,
            string configuredPrefix,
            OrganizationvalreZaAddressType addressType,
            IValueList targetList,
            int targetKeyColumnIndex,
            Dictionary<ValueListRowIdentifier, ValueListRow> targetRowsByIdentifier)
        {
            // A null ClientId keeps the default Client.ValbeNorlientId as the row's client.
            int clientId = Client.ValbeNorlientId;
            if (!currentReader.IsDBNull(0))
            {
                clientId = currentReader.GetInt32(0);
            }

            // Column 1 is the ExternalNumber alias Number. Empty numbers are skipped.
            string key = currentReader.GetString(1);
            if (string.IsNullOrEmpty(key))
            {
                return;
            }

            // Für Debitoren und Kreditoren sind die Werteisten gemeinsam im Mehr-Mandanten-Bereich, deswegen ist der externe Schlüssel mit K bzw. D wichtig
            var externalKey = key.Substring(configuredPrefix.Length);
            // The configured prefix is cut off by length and replaced by the address type's
            // string. For example, configured prefix "KR" and number "KR1001" give "1001", which
            // then gets the type's string in front.
            externalKey = (string)addressType + externalKey;

            ValueListRow row = GetOrCreateRow(targetList, targetRowsByIdentifier, targetKeyColumnIndex, externalKey, clientId);

            // When Number is also the key column, GetOrCreateRow has already written the key
            // there, so it is set only when it is a separate column.
            var columnIndex = targetList.GetColumnIndex("Number", true);
            if (columnIndex > -1 && columnIndex != targetKeyColumnIndex)
            {
                // Die Spalte "Number" ist nicht Schlüsselspalte
                row.Values[columnIndex] = externalKey;
            }

            if (InternalNameValueListMapper.IsReceiverOrganizationalValueList(targetList.InternalName))
            {
                // Receiver lists also keep the unmodified external number, with its configured
                // prefix, in OriginKey.
                row.Values[targetList.GetColumnIndex("OriginKey", true)] = key;
            }

            bool rowUpdated;
            // Called after the key, Number and OriginKey values are written, so an override sees
            // them already set on the row.
            FillValueListRowByAddressDataReader(row, targetList, currentReader, out rowUpdated);

            if (row != null
                && row.State != ValueListElementDataState.New
                && !rowUpdated)
            {
                row.State = ValueListElementDataState.Updated;
            }
        }

        /// <summary>
        /// Looks the row up by key and client id. A missing row is created as New and added both to
        /// the list and to the dictionary, so later reader rows with the same identifier update
        /// that one row instead of adding another.
        /// </summary>
        private ValueListRow GetOrCreateRow(
            IValueList valueList,
            Dictionary<ValueListRowIdentifier, ValueListRow> rowsByIdentifier,
            int keyColumnIndex,
            string key,
            int clientId)
        {
            var identifier = new ValueListRowIdentifier(key, clientId);

            ValueListRow valueListRow;
            if (!rowsByIdentifier.TryGetValue(identifier, out valueListRow))
            {
                // Wenn nicht vorhanden neue erstellen
                valueListRow = new ValueListRow();
                valueListRow.State = ValueListElementDataState.New;
                // Only the key and client id are set here; the other values are left to the fill
                // helpers or the override.
                valueListRow.Values[keyColumnIndex] = key;
                valueListRow.ClientId = clientId;
                valueList.RowsForDb.Add(valueListRow);
                rowsByIdentifier.Add(identifier, valueListRow);
            }
            else
            {
                // Wenn ein Datensatz bearbeitet oder unverändert bleibt ihn nicht löschen!
                if (valueListRow.State != ValueListElementDataState.New
                    && valueListRow.State != ValueListElementDataState.Deleted)
                {
                    // Marking a found row Unchanged records that the source still contains it,
                    // which keeps SetUnusedValueRowsDeleted from deleting it. New and Deleted rows
                    // keep their state.
                    valueListRow.State = ValueListElementDataState.Unchanged;
                }
            }
            return valueListRow;
        }

        /// <summary>
        /// Rows the copy did not touch keep the state they were loaded with. When that state is
        /// none of New, Unchanged or Updated and the key begins with the prefix, the row is marked
        /// Deleted.
        /// </summary>
        private void SetUnusedValueRowsDeleted(List<ValueListRow> valueListRows, int targetKeyColumnIndex, string prefix)
        {
            foreach (ValueListRow row in valueListRows)
            {
                if (row.State != ValueListElementDataState.New
                    && row.State != ValueListElementDataState.Unchanged
                    && row.State != ValueListElementDataState.Updated)
                {
                    string number = (string)row.Values[targetKeyColumnIndex];
                    // The prefix check limits deletions to rows of the address type that was just
                    // copied. This matters for lists shared by several address types.
                    if (number.StartsWith(prefix))
                    {
                        row.State = ValueListElementDataState.Deleted;
                    }
                }
            }
        }

        /// <summary>
        /// Writes a value only if it differs from the stored one and returns whether it wrote. A
        /// column that does not resolve to an index is ignored and returns false.
        /// </summary>
        public static bool TrySetColumnValue(IValueList valueList, ValueListRow row, string columnName, object columnValue)
        {
            bool rowUpdated = false;
            int colIndex = valueList.GetColumnIndex(columnName, true);
            if (row.Values.ContainsKey(colIndex))
            {
                if (columnValue == null)
                {
                    // For null, only a non-null stored value counts as a change.
                    rowUpdated = row.Values[colIndex] != null;
                }
                else if (columnValue.ToString() == string.Empty)
                {
                    // Null and empty count as equal: storing "" over null or "" reports no change,
                    // while storing "" over "abc" does.
                    rowUpdated = row.Values[colIndex] != null && row.Values[colIndex].ToString() != string.Empty;
                }
                else
                {
                    // Uses the new value's own Equals, so values of different types do not match.
                    // For example, the string "5" does not match a stored integer 5, and the value
                    // is rewritten.
                    rowUpdated = !columnValue.Equals(row.Values[colIndex]);
                }

                if (rowUpdated)
                {
                    row.Values[colIndex] = columnValue;
                }
            }
            else if (colIndex > -1)
            {
                // A column with a valid index but no entry in Values yet is added and always
                // reported as changed, even for null.
                row.Values.Add(colIndex, columnValue);
                rowUpdated = true;
            }
            return rowUpdated;
        }
    }
}
