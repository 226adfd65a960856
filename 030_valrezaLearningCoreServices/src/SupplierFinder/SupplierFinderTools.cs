/*
 * Finds a document sender's supplier number and narrows the candidates. OCR items are grouped by
 * their text with spaces, hyphens, slashes and colons removed, and each group is looked up in the
 * configured contact table. The lookup returns a map from contact number to the OCR items that
 * found it. That map can be narrowed by debitor prefix, or by street or company name matched
 * against the address search cache and the OCR pages. Tax-number candidate lists can be cleared of
 * the client's own numbers, a profile negative list, IBAN prefixes and pages past a limit.
 * WriteFinalNumbersToResult then writes the chosen number and its alternatives into the document's
 * supplier field. Services are fetched from the IoC kernel on each call, and the only shared state
 * is the static logger.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using valreza.AF.Common;
using valreza.AF.Common.Comparer;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Data;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Translation;
using Ninject;
using ResolveAction = valreza.Learning.Domain.Entities.Log.ResolveAction;

namespace valreza.Learning.Core.Services.SupplierFinder
{
    public class SupplierFinderTools
    {
        /// <summary>
        /// One logger is shared by all instances and static methods. Every exception caught in this
        /// class is logged here and then swallowed, so callers get partial or unchanged results
        /// instead of an exception.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(SupplierFinderTools));

        /// <summary>
        /// Wraps the single column in a one-item list and delegates, so both overloads build the
        /// same number-to-OCR-items map.
        /// </summary>
        internal Dictionary<string, List<OcrItem>> GetPossibleSupplierNumbersFromDatabase(
            List<OcrItem> searchValues,
            AddressConfig addressConfig,
            int clientId,
            string companyLevel4Key,
            string columnForWhere,
            bool checkCreationDateOfAddress,
            DateTime minCreationDateOfAddress,
            RecognitionDocument recognitionDocument,
            List<OrganizationvalreZaAddressType> recognitionAddressTypes,
            bool normalizeValuesInDatabase = false,
            bool fillAddressObjectWithStreetNameAndPhone = false,
            Dictionary<string, Address> addresses = null)
        {
            var columnForWherelist = new List<string>() { columnForWhere };
            var result = GetPossibleSupplierNumbersFromDatabase(searchValues, addressConfig, clientId, companyLevel4Key, columnForWherelist, checkCreationDateOfAddress, minCreationDateOfAddress, recognitionDocument, recognitionAddressTypes, normalizeValuesInDatabase, fillAddressObjectWithStreetNameAndPhone, addresses);
            return result;
        }

        /// <summary>
        /// Returns a map from each contact number found (the ContactNumberColumn value as a string)
        /// to the OCR items whose normalized text matched it. Failures per row, per search group or
        /// overall are logged, and whatever was collected up to that point is returned.
        /// </summary>
        internal Dictionary<string, List<OcrItem>> GetPossibleSupplierNumbersFromDatabase(
            List<OcrItem> searchValues, 
            AddressConfig addressConfig, 
            int clientId,
            string companyLevel4Key, 
            List<string> columnsForWhere, 
            bool checkCreationDateOfAddress, 
            DateTime minCreationDateOfAddress,
            RecognitionDocument recognitionDocument,
            List<OrganizationvalreZaAddressType> recognitionAddressTypes,
            bool normalizeValuesInDatabase = false, 
            bool fillAddressObjectWithStreetNameAndPhone = false,
            Dictionary<string, Address> addresses = null)
        {
            var supplierNumbers = new Dictionary<string, List<OcrItem>>();
            // Without a column no WHERE clause can be built, so an empty map is returned before
            // any connection is opened.
            if (columnsForWhere == null || columnsForWhere.Count == 0)
            {
                return supplierNumbers;
            }

            try
            {
                // Distinct relies on OcrItem's equality. Grouping on the stripped ModifiedText
                // means, for example, that "DE 123-456" and "DE123/456" both get key "DE123456"
                // and trigger a single query. A null searchValues or ModifiedText throws here and
                // ends up in the outer catch, which gives an empty map.
                var groupedValues = searchValues.Distinct()
                    .GroupBy(x => x.ModifiedText.Replace(" ", "").Replace("-", "").Replace("/", "").Replace(":", ""));
                // Materializes the grouping once so it is not re-evaluated. The cast only avoids a
                // copy when the grouping already is an array.
                var groupedValuesArr = groupedValues as IGrouping<string, OcrItem>[] ?? groupedValues.ToArray();
                // With no groups, no database connection is opened at all.
                if (groupedValuesArr.Length > 0)
                {
                    IDBConnectionFactory factory = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();
                    using (IDBConnection recognitionDbConnection = factory.Create())
                    {
                        recognitionDbConnection.OpenConnection();
                        valreza.Learning.Core.IServices.Addresses.IAddressService addressService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IAddressService>();
                        var alternativeConnection = addressService.GetAlternativeConnection();
                        
                        // Sender contact settings are built from the recognition connection and
                        // the alternative connection before addressConfig.Data.DBConnection is
                        // opened. Every query below runs on that DBConnection.
                        addressConfig.Data.CreateValrezaContactSettings(AddressType.Sender, recognitionDbConnection, alternativeConnection);
                        addressConfig.Data.DBConnection.OpenConnection();
                        foreach (var numberValues in groupedValuesArr)
                        {
                            // A failure while querying one group is logged and the loop continues
                            // with the next group.
                            try
                            {
                                var valueToSeachFor = numberValues.Key;
                                // By default only the number column is selected. With the flag
                                // set, street, name and phone are selected too, and they are read
                                // back by column name further down.
                                string columnNames = addressConfig.Data.ContactNumberColumn;
                                if (fillAddressObjectWithStreetNameAndPhone)
                                {
                                    columnNames = $"{addressConfig.Data.ContactNumberColumn},{addressConfig.Data.StreetColumn},{addressConfig.Data.ContactNameColumn},{addressConfig.Data.PhoneColumn}";
                                }
                                // The placeholder name, not a value, goes into the SQL. For
                                // columns ["VatId","TaxNo"] without normalizing, this gives
                                // "(VatId = @searchValue OR TaxNo = @searchValue)". The
                                // parentheses keep the AND clauses appended below applying to
                                // every alternative.
                                string whereByColumns = BuildWhereByColumns(columnsForWhere, "@searchValue", normalizeValuesInDatabase);
                                var contactSql = $"SELECT {columnNames} FROM {addressConfig.Data.ContactTableName} WITH (NOLOCK) WHERE {whereByColumns}";
                                // Restricts rows to ExternalNumber values starting with the string
                                // form of one of the address types. For types A and B the clause
                                // is "AND (ExternalNumber LIKE 'A%' OR ExternalNumber LIKE 'B%')".
                                // An empty or null list adds no restriction.
                                if (recognitionAddressTypes != null && recognitionAddressTypes.Count > 0)
                                {
                                    string typeWhere = "";
                                    foreach (var item in recognitionAddressTypes)
                                    {
                                        if (typeWhere.Length > 0)
                                        {
                                            typeWhere += " OR ";
                                        }
                                        typeWhere += $"ExternalNumber LIKE '{item}%'";
                                    }
                                    contactSql += " AND (" + typeWhere + ")";
                                }
                                // A clientId of -1 or less means the rows are not restricted to a
                                // client.
                                if (clientId > -1)
                                {
                                    contactSql += " AND ClientId = " + clientId.ToString(); 
                                }
                                // The location key usually comes from TryGetLocationFilter, which
                                // yields "" when there is no filter. Its parameter is added below
                                // under the same blank check, so clause and parameter always
                                // appear together.
                                if (!string.IsNullOrWhiteSpace(companyLevel4Key))
                                {
                                    contactSql += " AND CompanyOrganizationalUnit4 = @companyOrganizationvalreZa4 ";
                                }
                                // Keeps only addresses changed strictly after the minimum date.
                                // The matching parameter is added under the same flag below.
                                if (checkCreationDateOfAddress)
                                {
                                    contactSql += " AND LastChangeOn > @creationDate ";
                                }
                                using (var cmd = Statics.GetCommand(contactSql, addressConfig.Data.DBConnection.Connection))
                                {
                                    // The parameter holds the group key, which is the stripped
                                    // text, not the raw OCR text of any single item.
                                    var searchParam = Database.GetDbParameter("searchValue", valueToSeachFor, addressConfig.Data.DBConnection.Connection);
                                    cmd.Parameters.Add(searchParam);

                                    if (checkCreationDateOfAddress)
                                    {
                                        var param = Database.GetDbParameter("creationDate", minCreationDateOfAddress, addressConfig.Data.DBConnection.Connection);
                                        cmd.Parameters.Add(param); 
                                    }

                                    if (!string.IsNullOrWhiteSpace(companyLevel4Key))
                                    {
                                        var param = Database.GetDbParameter("companyOrganizationvalreZa4", companyLevel4Key, addressConfig.Data.DBConnection.Connection);
                                        cmd.Parameters.Add(param);
                                    }

                                    using (var reader = cmd.ExecuteReaderWithRetry())
                                    {
                                        while (reader.Read())
                                        {
                                            // A bad row is logged and skipped, and the remaining
                                            // rows of the same reader are still read.
                                            try
                                            {
                                                var numberAsObject = reader[addressConfig.Data.ContactNumberColumn];
                                                // Rows with a null or DBNull number contribute
                                                // nothing.
                                                if (numberAsObject != null && numberAsObject != DBNull.Value)
                                                {
                                                    var numberAsString = numberAsObject.ToString();
                                                    // A number matched by several groups collects the
                                                    // OCR items of all of them. A number returned in
                                                    // several rows for one group gets that group's items
                                                    // appended once per row.
                                                    if (!supplierNumbers.ContainsKey(numberAsString))
                                                    {
                                                        supplierNumbers.Add(numberAsString, new List<OcrItem>());
                                                    }

                                                    supplierNumbers[numberAsString].AddRange(numberValues);
                                                    // The address map is filled only when the flag is
                                                    // set and a map was passed. A later row for the same
                                                    // number overwrites the street, name and phone from
                                                    // an earlier one.
                                                    if (fillAddressObjectWithStreetNameAndPhone && addresses != null)
                                                    {
                                                        if (!addresses.ContainsKey(numberAsString))
                                                        {
                                                            addresses.Add(numberAsString, new Address());
                                                        }
                                                        addresses[numberAsString].Street = reader.GetFromReader<string>(addressConfig.Data.StreetColumn);
                                                        addresses[numberAsString].Name = reader.GetFromReader<string>(addressConfig.Data.ContactNameColumn);
                                                        addresses[numberAsString].PhoneNo = reader.GetFromReader<string>(addressConfig.Data.PhoneColumn);
                                                    }
                                                }
                                                
                                            }
                                            catch (Exception e)
                                            {
                                                _log.Error(e);
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                _log.Error(e);
                            }
                        }
                        // Both connections are closed once all groups have been queried. The
                        // recognition connection is also disposed by its using block.
                        addressConfig.Data.DBConnection.Close();
                        recognitionDbConnection.Close();
                    }
                }
            }
            catch (Exception ee)
            {
                _log.Error(ee);
            }

            return supplierNumbers;
        }

        private string BuildWhereByColumns(List<string> columnsForWhere, string valueToSeachFor, bool normalize = false)
        {
            string sqlWhere = "";

            foreach (var item in columnsForWhere)
            {
                // " OR " goes before every column except the first. An empty list would yield
                // "()", but the caller returns before calling this with one.
                if(!string.IsNullOrWhiteSpace(sqlWhere))
                    sqlWhere += " OR ";

                if (!normalize)
                {
                    sqlWhere += item + " = " + valueToSeachFor;
                }
                else
                { 
                    var asString = valueToSeachFor;
                    var w = 
                        "REPLACE(REPLACE(REPLACE(" + item + ",' ',''), '-',''), '/','')" +
                        " = " +
                        "REPLACE(REPLACE(REPLACE(" + asString + ",' ',''), '-',''), '/','')";
                    sqlWhere += w;
                }
            }


            return "(" + sqlWhere + ")";
        }

        /// <summary>
        /// Reads the sender recognition page limit from the profile, with a default of 0 meaning no
        /// limit, and applies it.
        /// </summary>
        public static List<OcrItem> FilterByPage(List<OcrItem> ocrItems, Profile profile)
        {
            var custommSenderPage = profile.GetCustomSettingValue<int>(ProfileCustomSettingConstants.Recognition_SenderRecognitionPageNo, 0);
            return FilterByPage(ocrItems, custommSenderPage);
        }

        /// <summary>
        /// For a limit of 0 or less, the same list instance is returned. For a limit of 2, a new
        /// list keeps the items on pages 1 and 2 and drops those on page 3 and later.
        /// </summary>
        private static List<OcrItem> FilterByPage(List<OcrItem> ocrItems, int maxSenderPage)
        {
            if (maxSenderPage > 0)
            {
                return ocrItems.Where(x => x.Page <= maxSenderPage).ToList();
            }
            
            return ocrItems;
        }

        /// <summary>
        /// Can return null. WriteFinalNumbersToResult then writes nothing and returns false.
        /// </summary>
        private static Field GetSupplierFieldName(Profile profile)
        {
            IClientService clientService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IClientService>();
            var field = clientService.GetSupplierNumberField(profile.Id);
            return field;
        }

        /// <summary>
        /// A non-empty list passed in is returned unchanged. Otherwise the list is derived from the
        /// receiver's level-3 key. A creditor, debitor or form receiver searches Client addresses,
        /// and a client receiver searches Creditor, Debitor and Formular. With no receiver row,
        /// every sender prefix is searched. A receiver key that fits neither case leaves the list
        /// empty, which GetPossibleSupplierNumbersFromDatabase treats as no ExternalNumber
        /// restriction.
        /// </summary>
        public static List<OrganizationvalreZaAddressType> GetAddressTypesToRecognize(RecognitionDocument recognitionDocument, List<OrganizationvalreZaAddressType> recognitionAddressTypes = null)
        {
            if (recognitionAddressTypes == null || recognitionAddressTypes.Count == 0)
            {
                recognitionAddressTypes = new List<OrganizationvalreZaAddressType>();
                var orgLevel3 = recognitionDocument.GetFinalResultByInternalName("ReceiverOrganizationvalreZa3");


                if (orgLevel3 != null && orgLevel3.InternalValueRow != null)
                {
                    if (OrganizationvalreZaAddressType.IsCreditorOrDebitorOrForm(orgLevel3.InternalValueRow?.Key))
                    {
                        recognitionAddressTypes.Add(OrganizationvalreZaAddressType.Client);
                    }
                    else if (OrganizationvalreZaAddressType.IsClient(orgLevel3.InternalValueRow?.Key))
                    {
                        recognitionAddressTypes.Add(OrganizationvalreZaAddressType.Creditor);
                        recognitionAddressTypes.Add(OrganizationvalreZaAddressType.Debitor);
                        recognitionAddressTypes.Add(OrganizationvalreZaAddressType.Formular);
                    }
                }
                else
                {
                    // Runs only when there is no receiver result or it has no value row, and then
                    // adds one address type per sender prefix.
                    foreach (var senderPrefix in OrganizationvalreZaAddressType.SenderPrefixes)
                    {
                        recognitionAddressTypes.Add(OrganizationvalreZaAddressType.GetAddressType(senderPrefix));
                    }
                }

                // Logs the receiver text, its type text and the comma-joined chosen types only
                // when at least one type was chosen. An empty result writes no log.
                if(recognitionAddressTypes.Count > 0)
                { 
                    var recognizedAddressAsString = string.Join(",", recognitionAddressTypes);
                    var receiverType = OrganizationvalreZaAddressType.GetAddressTypeText(orgLevel3?.InternalValueRow?.Key, null);
                    valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ILogService>().WriteLog(recognitionDocument, TranslationKeys.Absender_Outercompany, "Info", new[] { orgLevel3?.Text, receiverType, recognizedAddressAsString }, null, null);
                }
            }

            return recognitionAddressTypes;
        }


        /// <summary>
        /// When the setting is true (the default), entries whose key starts with DEBITOR_PREFIX (a
        /// string, default "D") are dropped into a new dictionary. For example, keys "D100" and
        /// "K200" leave only "K200". When the setting is false, the same instance is returned.
        /// </summary>
        public static Dictionary<string,List<OcrItem>> CheckForDebitorDisabled(Profile profile, Dictionary<string, List<OcrItem>> results)
        {
            bool enableRecognition = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Disable_FF_Recognition_For_Debitor, true);
            
            if(enableRecognition)
            {
                var debitorPrefix = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.DEBITOR_PREFIX, "D");

                return results.Where(x => !x.Key.StartsWith(debitorPrefix)).ToDictionary(x => x.Key, x => x.Value);
            }

            return results;
        }

        /// <summary>
        /// Writes the first entry left by the debitor filter as the supplier number and the distinct
        /// keys as alternatives. Returns true only when exactly one number remains after the debitor
        /// filter. An existing result from learning or static keyword recognition is never
        /// overwritten.
        /// </summary>
        internal bool WriteFinalNumbersToResult(
            Dictionary<string, List<OcrItem>> possibleSendersWithOcrItems,
            Profile profile,                                  
            RecognitionDocument document, 
            int clientId,
            AddressConnectionConfiguration config, 
            string context,
            RecognitionResult companyOrganizationvalreZa4ResultUsedToRecognize = null)
        {
            // A null document writes nothing and returns false.
            if (document != null)
            {
                // Dictionary keys are already unique, and the list keeps their enumeration order.
                // An empty map returns before the field is looked up.
                var distinctNumbers = possibleSendersWithOcrItems.Select(c => c.Key).Distinct().ToList();
                if (distinctNumbers.Count == 0)
                    return false;

                Field field = GetSupplierFieldName(profile);

                if (field != null)
                {
                    // A missing result is created and registered in document.Results under the
                    // field name. An existing result from learning or static keyword recognition
                    // makes the method return before anything is changed.
                    var resultFromDocument = document.GetFinalResult(field);
                    if (resultFromDocument == null)
                    {
                        resultFromDocument = new RecognitionResult();
                        resultFromDocument.FieldName = field.Name;
                        resultFromDocument.FieldId = field.Id;
                        resultFromDocument.ClientId = clientId;
                        resultFromDocument.InternalFieldName = field.InternalName;
                        resultFromDocument.InternalNameOfField = field.InternalName;
                        document.Results.Add(field.Name, resultFromDocument);
                    }
                    else if (resultFromDocument.RecognitionSource.IsLearning() || resultFromDocument.RecognitionSource == RecognitionSource.StaticKeywordRecognition)
                    {
                        return false;
                    }

                    // Reads the same setting as CheckForDebitorDisabled, but takes the prefix from
                    // the setting as an address type with the Debitor type as default, converted
                    // to string. The list is replaced only when the filter removed something, and
                    // it may become empty.
                    bool enableRecognition = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Disable_FF_Recognition_For_Debitor, true);
                    if (enableRecognition)
                    { 
                        string debitorPrefix = (string)profile.GetCustomSettingValue<OrganizationvalreZaAddressType>(ProfileCustomSettingConstants.DEBITOR_PREFIX, OrganizationvalreZaAddressType.Debitor);
                        var valuesWithoutDebitor = distinctNumbers.Where(x=> !x.StartsWith(debitorPrefix)).ToList();
                        if(valuesWithoutDebitor.Count != distinctNumbers.Count)
                        {
                            var message = $"Absender wurden von {distinctNumbers.Count} auf {valuesWithoutDebitor.Count} durch Debitorenfilter reduziert!";
                            _log.Info(message);
                            distinctNumbers = valuesWithoutDebitor;
                        }
                    }

                    // Takes the first dictionary entry whose key survived the filter. If every key
                    // was filtered out, DefaultIfEmpty falls back to the very first entry. For
                    // example, {"D1"} with prefix "D" still writes "D1", but distinctNumbers is
                    // empty, so the method returns false.
                    var firstSenderItem = possibleSendersWithOcrItems.Where(x => distinctNumbers.Contains(x.Key)).DefaultIfEmpty(possibleSendersWithOcrItems.ElementAt(0)).First();
                    var number = firstSenderItem.Key;
                    // The result is marked for verification unless it already held exactly this
                    // number.
                    if (resultFromDocument.Text != null && resultFromDocument.Text == number)
                    {
                        // no verification required when existing result is already set and atm the same
                    }
                    else
                    { 
                        resultFromDocument.SecurityStageType = SecurityStageType.Checked_for_Verification_Missing_Recognition; // when first source writes result, the result is set to unsure by default => Verification!!
                    }
                    // The source becomes Database with the OCR item linked only when the first OCR
                    // item exists and comes from the document. An empty item list or a
                    // non-document item gives FilterValuesMail with no link.
                    var ocrItem = firstSenderItem.Value.FirstOrDefault();
                    if (ocrItem != null && ocrItem.IsFromDocument())
                    {
                        resultFromDocument.LinkedOcrItem = ocrItem;
                        resultFromDocument.RecognitionSource = RecognitionSource.Database;
                    }
                    else
                    {
                        resultFromDocument.RecognitionSource = RecognitionSource.FilterValuesMail;
                    }

                    // The value is set after the source is chosen but before the location result
                    // or security stage can override validity and source.
                    resultFromDocument.Set(number);

                    // When a location result with text was used for the lookup, its validity and
                    // source replace those set above. Otherwise an expired or expiring security
                    // stage marks the value as safe by database.
                    if (companyOrganizationvalreZa4ResultUsedToRecognize != null && !string.IsNullOrWhiteSpace(companyOrganizationvalreZa4ResultUsedToRecognize.Text))
                    {
                        resultFromDocument.Validity = companyOrganizationvalreZa4ResultUsedToRecognize.Validity;
                        resultFromDocument.RecognitionSource = companyOrganizationvalreZa4ResultUsedToRecognize.RecognitionSource;
                    }
                    else if (config.SecurityStage == SecurityStage.EXPIRED || config.SecurityStage == SecurityStage.EXPIRES_SOON)
                    {
                        resultFromDocument.Validity = ValidityContainer.SafeByDatabase;
                    }

                    // Runs before this call's alternatives are assigned below, so it sees the
                    // alternatives the result held before.
                    bool dontFilterAlternatives = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.DISABLE_ALTERNATIVES, false);
                    resultFromDocument.AdjustResultIfAlternativesExist(dontFilterAlternatives);

                    // A single alternative is replaced by an empty list, so alternatives are kept
                    // only when two or more numbers remain after the debitor filter.
                    resultFromDocument.Alternatives = distinctNumbers;
                    if (resultFromDocument.Alternatives.Count == 1)
                    {
                        resultFromDocument.Alternatives = new List<string>();
                    }
                    // Exactly one remaining number is the only case that returns true. It is
                    // logged to the service log and the document log as a success.
                    if (distinctNumbers.Count == 1)
                    {
                        var message = $"Absender {distinctNumbers.First()} ist eindeutig durch {context} erkannt!";
                        _log.Info(message);
                        IoC_Kernel.Kernel.Instance.Get<ILogService>().WriteLog(document, message, "Success");
                        return true;
                    }
                    else if (distinctNumbers.Count > 1)
                    {
                        var sb = new StringBuilder();
                        sb.AppendFormat("Absender nicht eindeutig durch {0} ermittelbar!", context);
                        sb.AppendLine();
                        foreach (var possibleSupplierGroup in possibleSendersWithOcrItems)
                        {
                            sb.AppendFormat("Absender {0} ermittelt durch: {1}", possibleSupplierGroup.Key, string.Join(",", possibleSupplierGroup.Value.Select(x => x.Text).Distinct()));
                            sb.AppendLine();

                        }
                        var message = sb.ToString();
                        IoC_Kernel.Kernel.Instance.Get<ILogService>().WriteLog(document, message, "Warning");
                        _log.Warn(message);
                        return false;
                    }

                    else
                    {
                        return false;
                    }
                }

            }

            return false;
        }

        

        /// <summary>
        /// Runs only when the document has results keyed "BillIban...". A candidate is dropped when
        /// any IBAN text, with blanks removed, starts with the candidate's text. For example, an
        /// IBAN "DE12 3456" becomes "DE123456", which removes a candidate "DE1234". Without IBAN
        /// results, the same list instance is returned.
        /// </summary>
        public static List<OcrItem> FilterByIbans(RecognitionDocument document, List<OcrItem> foundTaxIdentification)
        {
            if (document.Results.Any(x => x.Key.StartsWith("BillIban")))
            {
                var l = new List<OcrItem>();
                var ibanFields = document.Results.Where(x => x.Key.StartsWith("BillIban"));
                foreach (var vatId in foundTaxIdentification)
                {
                    if (ibanFields.Any(x => x.Value.Text.RemoveBlanks().StartsWith(vatId.Text)))
                    {
                        _log.Info("VatId ist in IBAN enthalten und wird entfernt: " + vatId?.ToString());
                        continue; // skip recognition
                    }
                    else
                    { 
                        l.Add(vatId);
                    }

                }
                foundTaxIdentification = l;
            }

            return foundTaxIdentification;   
        }

        /// <summary>
        /// Stores clones of OCR items as supplier proposals. An item is skipped when its region
        /// intersects any proposal already stored, including proposals added earlier in this same
        /// call. Earlier callers and earlier entries therefore take precedence. Grouping by page
        /// only sets the order: page groups follow the order in which each page first appears.
        /// </summary>
        public static void WriteToDocumentContainerForFreeformProposal(RecognitionDocument document, Dictionary<string, List<OcrItem>> octItemsForKeywordProposal)
        {
            if (document != null)
            {

                if (octItemsForKeywordProposal.Any())
                {
                    if(document.FreeformProposalsForSupplier == null)
                        document.FreeformProposalsForSupplier = new List<OcrItem>();
                    // wenn bereits vorhanden, nicht überschreiben => nur neue hinzufügen. erster skript ist prio
                    foreach (var octItems in octItemsForKeywordProposal)
                    {
                        var grandedByPage = octItems.Value.GroupBy(c => c.Page);
                        foreach (var grandedValues in grandedByPage) // foreach page
                        {
                            foreach (var ocrItem in grandedValues)
                            {
                                bool aleadyExists = document.FreeformProposalsForSupplier.Any(c => c.Region.IntersectsWith(ocrItem.Region));
                                if (aleadyExists)
                                {
                                    continue;
                                }
                                else
                                {
                                    var cloned = ocrItem.Clone(false);
                                    document.FreeformProposalsForSupplier.Add(cloned);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the first OCR item as a Database-sourced final result for fieldName. This happens
        /// unless SupplierResults already holds a non-blank result for that field that is not on
        /// the negative list. The existing value is read from SupplierResults, while the new one
        /// goes through AddFinalResult. Errors are logged and nothing is thrown.
        /// </summary>
        internal static void WriteFieldToDocument(List<OcrItem> ocrItems, RecognitionDocument document, string fieldName,
            List<string> matchesFromNegativeList = null)
        {
            try
            {
                if (document != null && ocrItems != null && ocrItems.Any())
                {
                    RecognitionResult result = null;
                    var first = ocrItems.First();

                    if (document.SupplierResults != null)
                    {
                        result = document.SupplierResults.GetResult(fieldName);
                    }
                    if ((result == null || string.IsNullOrWhiteSpace(result.Text)) || (matchesFromNegativeList != null && matchesFromNegativeList.Contains(result.Text)))
                    {
                        result = new RecognitionResult();
                        result.FieldName = fieldName;
                        result.RecognitionSource = RecognitionSource.Database;
                        result.LinkedOcrItem = first;
                        result.Region = first.Region;
                        result.Page = first.Page;
                        result.Text = first.Text;
                        result.InternalValue = first.Text;
                        document.AddFinalResult(result);
                        _log.InfoFormat("Set Result {0} for {1}!", first.Text, fieldName);
                    }
                    else
                    {
                        _log.InfoFormat("Existing Result {0} for {1} will not be overriden by {2}!", result.Text, fieldName,
                            first.Text);
                    }

                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        /// <summary>
        /// For each candidate number, reads the cached sender address row and checks its "Straße"
        /// value. A candidate matches when an OCR street or extra value scores above 90 against it,
        /// or when the normalized street occurs in a page's full text. A match also adds a
        /// BillStreet supplier result. With filter false, unmatched candidates and rows without the
        /// column are kept. A candidate whose street is empty is dropped in both modes.
        /// </summary>
        internal Dictionary<string, List<OcrItem>> SortOutSupplieryByStreet(Dictionary<string, List<OcrItem>> ibanBySupplierNumberDict, Profile profile, int clientId, MultiPageResultReader reader, RecognitionDocument document, bool filter, List<string> additionalValues = null)
        {
            Dictionary<string, List<OcrItem>> filteredDict = new Dictionary<string, List<OcrItem>>();
            var streetOcr = document.DocumentValues.Streets;
          
            var values = streetOcr.Select(c => c.Text).Distinct().ToList();
            if(additionalValues != null && additionalValues.Any())
                values.AddRange(additionalValues);

            var comparer = new StreetComparer();
            var dblayer = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IAddressService>();
            AddressConfig addressConfigLearningDB = dblayer.GetAddressConfig(clientId, profile.Id,
                AddressType.Sender);
            var cache = dblayer.GetDatabaseSearchCacheForAddressConfig(addressConfigLearningDB.Id,
                AddressType.Sender, clientId, false, profile.Id);

            foreach (var ibandSupplierNumberPair in ibanBySupplierNumberDict)
            {
                // The cache comes from the sender address config for this client and profile, and
                // is looked up by the candidate's supplier number.
                var entry = cache.GetEntryByKey(ibandSupplierNumberPair.Key, clientId);
                if (!entry.RowData.ContainsKey("Straße"))
                {
                    if(!filter)
                    { 
                        filteredDict.Add(ibandSupplierNumberPair.Key, ibandSupplierNumberPair.Value);
                    }
                    continue;
                }

                var streetValue = entry.RowData["Straße"]?.ToString() ?? "";

                if (string.IsNullOrEmpty(streetValue))
                {
                    continue;
                }

                foreach (var value in values)
                {
                    // The threshold is strictly greater than 90, so a quote of exactly 90 does not
                    // count as a match.
                    if (comparer.GetMatchingQuote(value, streetValue) > 90)
                    {
                        // The BillStreet result comes from the first OCR street that matches the
                        // cached street. When only an extra value matched, no OCR street may
                        // qualify, and then nothing is added, though the candidate is still kept.
                        AddToFreeForm("BillStreet", document, streetOcr.FirstOrDefault(c=>comparer.GetMatchingQuote(c.Text, streetValue) > 90));
                        filteredDict.Add(ibandSupplierNumberPair.Key, ibandSupplierNumberPair.Value);
                        break;
                    }
                }

                if (!filteredDict.ContainsKey(ibandSupplierNumberPair.Key))
                {
                    // Street and page text are normalized the same way, so the substring test
                    // compares like with like. The first page that contains the street wins.
                    var normalizedStreet = streetValue.RemoveSpecialChars(true).ToLower();
                    
                    foreach (var page in reader.OcrPages)
                    {
                        var normalizedWholePage = page.FullText.RemoveSpecialChars(true).ToLower();
                        if (normalizedWholePage.Contains(normalizedStreet))
                        {
                            AddToFreeForm("BillStreet", document,GetItemByText(normalizedStreet, page, streetValue));
                            filteredDict.Add(ibandSupplierNumberPair.Key, ibandSupplierNumberPair.Value);
                            break;
                        }
                    }
                    
                }

                // Without filtering, the method only adds BillStreet results and keeps the
                // candidates, apart from those dropped for an empty street.
                if (!filter && !filteredDict.ContainsKey(ibandSupplierNumberPair.Key))
                {
                    filteredDict.Add(ibandSupplierNumberPair.Key, ibandSupplierNumberPair.Value);
                }
            }

            return filteredDict;
        }

        /// <summary>
        /// Uses the same pattern as SortOutSupplieryByStreet, with the cached "Name" column,
        /// CompanyComparer, OCR company values only and BillCompany results. An empty input is
        /// returned as the same instance before the cache is loaded.
        /// </summary>
        internal Dictionary<string, List<OcrItem>> SortOutSupplieryByCompany(Dictionary<string, List<OcrItem>> ibanBySupplierNumberDict, Profile profile, int clientId, MultiPageResultReader reader, RecognitionDocument document, bool filter)
        {
            Dictionary<string, List<OcrItem>> filteredDict = new Dictionary<string, List<OcrItem>>();
            if(ibanBySupplierNumberDict.Count == 0)
                return ibanBySupplierNumberDict;

            var dblayer = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IAddressService>();
            AddressConfig addressConfigLearningDB = dblayer.GetAddressConfig(clientId, profile.Id,
                AddressType.Sender);
            var cache = dblayer.GetDatabaseSearchCacheForAddressConfig(addressConfigLearningDB.Id,
                AddressType.Sender, clientId, false, profile.Id);


            var companyOcr = document.DocumentValues.Companies;
            var values = companyOcr.Select(c => c.Text).Distinct().ToList();
            var comparer = new CompanyComparer();
            foreach (var ibandSupplierNumberPair in ibanBySupplierNumberDict)
            {
                var entry = cache.GetEntryByKey(ibandSupplierNumberPair.Key, clientId);
                if (!entry.RowData.ContainsKey("Name"))
                {
                    if (!filter)
                    {
                        filteredDict.Add(ibandSupplierNumberPair.Key, ibandSupplierNumberPair.Value);
                    }
                    continue;
                }

                var companyValue = entry.RowData["Name"]?.ToString() ?? "";

                if (string.IsNullOrEmpty(companyValue))
                {
                    continue;
                }

                foreach (var value in values)
                {
                    if (comparer.GetMatchingQuote(value, companyValue) > 90)
                    {
                        // Takes the first OCR company that matches the cached name above 90 and
                        // adds it as BillCompany. If none qualifies, AddToFreeForm receives null
                        // and adds nothing.
                        AddToFreeForm("BillCompany", document, companyOcr.FirstOrDefault(c => comparer.GetMatchingQuote(c.Text, companyValue) > 90));
                        filteredDict.Add(ibandSupplierNumberPair.Key, ibandSupplierNumberPair.Value);
                        break;
                    }
                }

                if (!filteredDict.ContainsKey(ibandSupplierNumberPair.Key))
                {
                    // The cached name and page text are normalized the same way, and the first
                    // page that contains the name wins.
                    var normalizedCompany = companyValue.RemoveSpecialChars(true).ToLower();

                    foreach (var page in reader.OcrPages)
                    {
                        var normalizedWholePage = page.FullText.RemoveSpecialChars(true).ToLower();
                        if (normalizedWholePage.Contains(normalizedCompany))
                        {
                            AddToFreeForm("BillCompany", document,GetItemByText(normalizedCompany, page, companyValue));
                            filteredDict.Add(ibandSupplierNumberPair.Key, ibandSupplierNumberPair.Value);
                            break;
                        }
                    }

                }

                // Without filtering, unmatched candidates are kept. Candidates with an empty name
                // have already been dropped above.
                if (!filter && !filteredDict.ContainsKey(ibandSupplierNumberPair.Key))
                {
                    filteredDict.Add(ibandSupplierNumberPair.Key, ibandSupplierNumberPair.Value);
                }
            }
            return filteredDict;
        }

        /// <summary>
        /// Used for both streets and company names despite the parameter name. It first returns an
        /// existing short group whose normalized text equals the search text. Failing that, it
        /// builds a new item over the first line containing the text, carrying the original cached
        /// text. It returns null when there are no lines or no match.
        /// </summary>
        private OcrItem GetItemByText(string normalizedCompany, SinglePageResultReader singlePageResultReader, string originalText)
        {
            if (singlePageResultReader.OcrLines == null)
                return null;

            foreach (var line in singlePageResultReader.OcrLines)
            {
                if (line != null && line.InnerShortGroups != null)
                {
                    foreach (var shortGroup in line.InnerShortGroups)
                    {
                        var normalized = shortGroup.Text.RemoveSpecialChars(true).ToLower();
                        if (normalized == normalizedCompany)
                        {
                            return shortGroup;
                        } 
                    }
                }
            }

            foreach (var line in singlePageResultReader.OcrLines)
            {
                if (line != null)
                {

                    var normalized = line.Text.RemoveSpecialChars(true).ToLower();
                    if (normalized.Contains(normalizedCompany))
                        return new OcrItem()
                        {
                            Page = singlePageResultReader.Page,
                            BaseLine = line.LineIndex,
                            Text = originalText,
                            Region = line.Region
                        };
                }
            }

            return null;
        }

        /// <summary>
        /// Does nothing for a null item or a document without SupplierResults, so callers can pass
        /// unmatched lookups straight in.
        /// </summary>
        private void AddToFreeForm(string fieldName, RecognitionDocument document, OcrItem ocrItem)
        {
            if (document != null && document.SupplierResults != null)
            {
                if (ocrItem != null)
                {
                    var result = ocrItem.ToRecognitionResult(fieldName, 0);
                    document.SupplierResults.AddResult(result);
                }
            }
        }


        /// <summary>
        /// Writes an Error entry to the document log with the numbers comma-joined as the message
        /// argument, tagged "KON" with the multiple-senders resolve action.
        /// </summary>
        public static void WriteSupplierConflictLog(
            RecognitionDocument document, 
            string conflictPrefixMessage,
            IEnumerable<string> numbers)
        {
            var logservice = IoC_Kernel.Kernel.Instance.Get<ILogService>();
            var numbersAsString = string.Join(",", numbers);
            logservice.WriteLog(document, conflictPrefixMessage, "Error", new[] { numbersAsString }, "KON", ResolveAction.KON_MehrereAbsender);
        }


        /// <summary>
        /// First applies the page limit. It then removes candidates equal to any of the client's
        /// own VatId (for SalesTaxNo fields) or TaxNo (for TaxNo fields), with special characters
        /// and spaces stripped on both sides. Each removed own value is reported in negativeList.
        /// Finally it applies the profile negative list when the setting key exists.
        /// </summary>
        public static List<OcrItem> SortOut(
            Profile profile,
            string staticFieldName,
            List<OcrItem> candidates, 
            int clientId,
            IClientService clientService,
            string negativesCustomSettingKey,
            out List<string> negativeList)
        {
            negativeList = new List<string>();
            candidates = FilterByPage(candidates, profile);
            // Matching runs over the full candidate list while removals go to this copy, so one
            // candidate can be matched by several addresses without the list changing during
            // enumeration.
            var results = new List<OcrItem>(candidates);

            // A clientId of -1 or less skips the client's own addresses, leaving only the page
            // limit and the negative list.
            if (clientId > -1)
            { 
                //Daten aus den Adressen
                var addresses = clientService.GetAddressesForClient(clientId);

                foreach (var address in addresses)
                {
                    if (address == null)
                        continue;
                    
                    string targetCompanyVatIdOrTaxNo;
                    if (staticFieldName.StartsWith("SalesTaxNo"))
                    {
                        targetCompanyVatIdOrTaxNo = address.VatId;
                    }
                    else if (staticFieldName.StartsWith("TaxNo"))
                    {
                        targetCompanyVatIdOrTaxNo = address.TaxNo;
                    }
                    else
                    {
                        // An unsupported field name stops the whole loop at the first non-null
                        // address, so no client address is compared.
                        _log.Error("Unsupported Property " + staticFieldName + " for SortOut");
                        break;
                    }

                    if (string.IsNullOrWhiteSpace(targetCompanyVatIdOrTaxNo))
                    {
                        _log.Warn($"{staticFieldName} is Empty for {address.Name} (ClientId={clientId})");
                        continue;
                    }
                    
                    targetCompanyVatIdOrTaxNo = targetCompanyVatIdOrTaxNo.RemoveSpecialChars(true).Replace(" ", "");
                
                    var radioElementsToBeRemoved = candidates.Where(c => c.Text.RemoveSpecialChars(true).Replace(" ", "") == targetCompanyVatIdOrTaxNo).ToList();
                    

                    if (!radioElementsToBeRemoved.Any())
                        continue;

                    // The normalized own value is recorded once per address with a match, and only
                    // when at least one candidate matched it.
                    negativeList.Add(targetCompanyVatIdOrTaxNo);

                    foreach (var itemToBeRemoved in radioElementsToBeRemoved)
                    {
                        results.Remove(itemToBeRemoved);
                    }

                }
            }

            // The negative list step receives the page-filtered candidates and the already reduced
            // results, and it also sees the own numbers collected above.
            if (!string.IsNullOrWhiteSpace(negativesCustomSettingKey) && profile.CustomSettings != null && profile.CustomSettings.ContainsKey(negativesCustomSettingKey))
            {
                var resultsByNegative = SortOutByNegativeList(profile, candidates, negativesCustomSettingKey, negativeList, results);

                return resultsByNegative;
            }
            return results;
        }

        /// <summary>
        /// Appends the profile's values to negativeList. A candidate is removed when any of its six
        /// text variants, with blanks removed, exactly equals a list entry. Removing an already
        /// removed candidate has no effect, so several matching variants are harmless.
        /// </summary>
        public static List<OcrItem> SortOutByNegativeList(Profile profile, List<OcrItem> candidates, string negativesCustomSettingKey,
            List<string> negativeList, List<OcrItem> results)
        {
            var values = profile.GetCustomSettingValues(negativesCustomSettingKey);
            negativeList.AddRange(values);

            foreach (var candidate in candidates)
            {
                var texts = new List<string>() { candidate.Text, candidate.ModifiedText, candidate.CleanText,
                    candidate.ToString(), candidate.LookExText, candidate.DmsNormalizedText};
                foreach (var text in texts)
                {
                    var withoutSpaces = text.RemoveBlanks();
                    if (!string.IsNullOrWhiteSpace(withoutSpaces) && negativeList.Contains(withoutSpaces))
                    {
                        results.Remove(candidate);
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Reads the level-3 key, using "" when missing, and asks the profile whether to filter
        /// senders by location. It returns true only when it should and the level-4 result has a
        /// non-blank key. Otherwise the outputs are null and "", which the database lookup treats
        /// as no location clause.
        /// </summary>
        public bool TryGetLocationFilter(Profile profile, RecognitionDocument document,  out RecognitionResult companyLevel4Result, out string companyLevel4Key)
        {
            RecognitionResult companyLevel3Key = document.GetFinalResultByInternalName("CompanyOrganizationvalreZa3");
            var key = companyLevel3Key?.InternalValueRow?.Key??"";

            if (profile.FilterSenderByLocation(key))
            {
                companyLevel4Result = document.GetFinalResultByInternalName("CompanyOrganizationvalreZa4");
                companyLevel4Key =  companyLevel4Result?.InternalValueRow?.Key;
                if (!string.IsNullOrWhiteSpace(companyLevel4Key))
                {
                    return true;
                }
            }

            companyLevel4Result = null;
            companyLevel4Key = "";
            return false;
        }
    }
}
