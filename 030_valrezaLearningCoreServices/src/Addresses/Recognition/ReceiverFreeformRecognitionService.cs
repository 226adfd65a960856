/*
 * Recognizes which receiver or client a scanned document is addressed to from its OCR results, in
 * two passes: a fuzzy database match of the extracted receiver company, street, zip and city
 * values, then a fulltext word comparison against cached address data. Recognize is the entry
 * point. It checks the profile switch and picks the target field and address lists, runs
 * AnalyseFreeFormValues and then RecognizeReceiver, and stamps each result with the field that
 * fits its address type. The fuzzy configuration, threshold sets, query and target field live in
 * instance fields. InitializeFuzzy must therefore run after _receiverField is chosen and before
 * any fuzzy check reads them. CreateFullTextSearchFields is a separate public step that merges a
 * page's receiver address results into one ReceiverRegion result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ninject;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices.Addresses;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Fuzzy;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Extensions;
using valreza.AF.Common.Tools;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.CaptureThis.Common.Addresses;
using System.Data.SqlClient;
using valreza.CaptureThis.Common.Recognition;
using valreza.AF.Common.PageOcr;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.ValueObjects.Addresses;
using System.Drawing;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using System.Diagnostics;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.Services.Recognition;
using valreza.AF.Common.Extensions;
using valreza.Recognition.ImproveAndNormalize;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities;

namespace valreza.Learning.Core.Services.Addresses.Recognition
{
    /// <summary>
    /// Keeps per-recognition state in instance fields that each run overwrites, so one instance
    /// serves one recognition at a time; AddressConfig, ClientId, Initialize,
    /// InitializeAddressConfiguration and FillCompanyToRight come from the base class.
    /// </summary>
    public class ReceiverFreeformRecognitionService : ReceiverRecognitionServiceBase, IReceiverFreeformRecognitionService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ReceiverFreeformRecognitionService));
        /// <summary>
        /// Rebuilt from scratch on every InitializeFuzzy call, so fields and threshold sets from an
        /// earlier run never pile up; CreateField appends to its Fields list.
        /// </summary>
        private FuzzyImprovementConfiguration _fuzzyImprovement;
        /// <summary>
        /// The single set that holds every receiver threshold set and is passed to both the
        /// receiver configuration and the fuzzy check.
        /// </summary>
        private valreza.Recognition.ImproveAndNormalize.FuzzyImprovementSet _fuzzyImprovementSetForReceiver;
        /// <summary>
        /// The field whose recognized value is read back after the fuzzy check; Recognize sets it
        /// to the debitor or client number field before either pass runs.
        /// </summary>
        private Field _receiverField;
        /// <summary>
        /// Stays empty until InitializeFuzzy builds the SQL text with real column names and hands
        /// it to the receiver configuration.
        /// </summary>
        private string _query = string.Empty;
        /// <summary>
        /// AddTresholdset adds stages to its RecognitionStages and ValidStages lists, so it must be
        /// assigned before the first threshold set is added.
        /// </summary>
        private FuzzySupplierConfiguration _receiverConfig = null;
        /// <summary>
        /// Shared with the fuzzy service: Args is reset to an empty array on each initialization
        /// and gets the client id only for an active database connection; FuzzyConfig and
        /// MatchedSuppliers are assigned at the end of InitializeFuzzy.
        /// </summary>
        private readonly IFuzzyConfiguration config = new FuzzyConfiguration();

        /// <summary>
        /// Builds the fuzzy matching setup: prepares the database connection, creates one field per
        /// OCR value, adds threshold sets and composes the lookup query, then initializes the
        /// receiver configuration. clientIdField decides the name the matched number is written
        /// under.
        /// </summary>
        private void InitializeFuzzy(Profile profile, Field clientIdField, AddressType addressType, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressConfig addressConfig)
        {
            if (profile == null) { throw new ArgumentNullException("profile"); }
            if (clientIdField == null) { throw new ArgumentNullException("clientIdField"); }            

            // A missing address configuration is reported as a cancelled operation rather than a
            // null argument, so callers that catch cancellation see this case too.
            if (addressConfig == null) { throw new OperationCanceledException("Initialize AddressConfigfirst"); }

            // Cleared first so a client id argument from an earlier call does not leak into a run
            // that no longer qualifies for it.
            config.Args = new string[] { };
            var connection = addressConfig.Data;            

            var connectionFactory = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Data.IDBConnectionFactory>();            
            IAddressService addressService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IAddressService>();
            valreza.Data.IDBConnection altConn = addressService.GetAlternativeConnection();

            if (connection != null)
            {
                // Internal connections reuse the connection the factory set up last, replacing
                // whatever connection the configuration held.
                if (connection.UseInternalConnection)
                {
                    connection.DBConnection = connectionFactory.LastSetupDbConnection;
                }

                if (connection.UseValrezaConnection)
                {
                    _receiverConfig = connection.CreateSupplierConfiguration(addressType, connectionFactory.LastSetupDbConnection, ClientId, altConn);
                }

                // The connection is opened only when it is active, actually present and not
                // flagged for use without a connection; a ClientId of 0 or -1 leaves Args empty,
                // so the query runs without a client argument.
                if (connection.Active && connection.DBConnection != null && !connection.UseWithoutConnection)
                {
                    if (ClientId > 0)
                    {
                        config.Args = new string[] { ClientId.ToString() };
                    }
                    
                    connection.DBConnection.OpenConnection();
                }
            }

            // Unconditional assignment built from addressConfig.Data, so this is the receiver
            // configuration every later step reads, whatever the branch above produced.
            _receiverConfig = addressConfig.Data.CreateSupplierConfiguration(addressType, connectionFactory.LastSetupDbConnection, ClientId,altConn);
            // The fuzzy configuration, its Fields list and the receiver set must exist before the
            // CreateField calls below, which add to _fuzzyImprovement.Fields.
            _fuzzyImprovement = new valreza.Recognition.ImproveAndNormalize.FuzzyImprovementConfiguration();

            _fuzzyImprovement.Fields = new List<valreza.Recognition.ImproveAndNormalize.FuzzyImprovementField>();
            _fuzzyImprovementSetForReceiver = new valreza.Recognition.ImproveAndNormalize.FuzzyImprovementSet();
            _fuzzyImprovementSetForReceiver.Name = "Receiver Recognition";
            _fuzzyImprovement.Sets.Add(_fuzzyImprovementSetForReceiver);

            var connectionConfig = addressConfig.Data;
            // The number field is named after the target field, so the value matched from the
            // contact number column ends up under _receiverField.Name, which AnalyseFreeFormValues
            // reads after the check.
            var clientIdFielded = CreateField(FuzzyImprovementType.Integer, false, connectionConfig.ContactNumberColumn, clientIdField.Name);
            // All four company fields point at the same contact name column, so RecCompany,
            // RecCompany2 and the derived RecCompany3 and RecCompany4 are each compared against
            // the stored name.
            var fieldCompany = CreateField(FuzzyImprovementType.String, false, connectionConfig.ContactNameColumn, "RecCompany");
            var fieldCompany2 = CreateField(FuzzyImprovementType.String, false, connectionConfig.ContactNameColumn, "RecCompany2");
            var fieldCompany3 = CreateField(FuzzyImprovementType.String, false, connectionConfig.ContactNameColumn, "RecCompany3");
            var fieldCompany4 = CreateField(FuzzyImprovementType.String, false, connectionConfig.ContactNameColumn, "RecCompany4");
            
            // Zip is matched as an exact value, while city and street use their own fuzzy types.
            var zipField = CreateField(FuzzyImprovementType.ExactValue, false, connectionConfig.ZipColumn, "RecZipCode");
            var cityField = CreateField(FuzzyImprovementType.City, false, connectionConfig.CityColumn, "RecCity");
            var streetField = CreateField(FuzzyImprovementType.Street, false, connectionConfig.StreetColumn, "RecStreet");
            _fuzzyImprovement.Queries = new List<valreza.Recognition.ImproveAndNormalize.FuzzyImprovementQuery>();

            this._fuzzyImprovementSetForReceiver.Queries = new List<valreza.Recognition.ImproveAndNormalize.FuzzyImprovementQuery>();
            this._fuzzyImprovementSetForReceiver.Tresholds = new List<valreza.Recognition.ImproveAndNormalize.FuzzyTresholdSet>();

            // Each company variant gets the same three Runtime1 threshold sets, so a match on any
            // of the four company values can pass alone.
            AddStandardSets(fieldCompany, streetField, zipField, cityField);
            AddStandardSets(fieldCompany2, streetField, zipField, cityField);
            AddStandardSets(fieldCompany3, streetField, zipField, cityField);
            AddStandardSets(fieldCompany4, streetField, zipField, cityField);

            // A company-only set with a 100 threshold, registered under the master data update
            // stage instead of Runtime1.
            var tresholdFields = new List<FuzzyTresholdField>
            {
                fieldCompany.ToTretholdField(100, false),
            };
            AddTresholdset(this._fuzzyImprovementSetForReceiver, true, tresholdFields, SecurityStageType.UpdateReceiverMasterData); // company

            // Braced placeholders are swapped for configured column names below; the remaining
            // clauses depend on which address columns exist.
            var dbFields = "{ID},{Name}";
            var dbWhere = "";

            // Each optional column adds both an OR clause and a selected column only when
            // configured, so a source without a street column never references one.
            if(!string.IsNullOrEmpty(connectionConfig.StreetColumn))
            {
                dbWhere += "OR ({Strasse} = '{RecStreet}' AND {Strasse} != '')   ";
                dbFields += ",{Strasse}";
            }
            if (!string.IsNullOrEmpty(connectionConfig.CityColumn))
            {
                dbWhere += "OR ({Ort} = '{RecCity}' AND {Ort} != '') OR ({Ort} = '{RecCity(Ä)}' AND {Ort} != '')  ";
                dbFields += ",{Ort}";
            }
            if (!string.IsNullOrEmpty(connectionConfig.ZipColumn))
            {
                dbWhere += "OR ({PLZ} = '{RecZipCode}' AND {PLZ} != '')  ";
                dbFields += ",{PLZ} ";
            }

            // Example: with only ZipColumn set, the text reads Select {ID},{Name},{PLZ} from table
            // where (({Name} = '{RecCompany}' ...) OR ({Name} like '{RecCompany(1)}%' ...) OR
            // ({PLZ} = '{RecZipCode}' ...)). The Replace calls then fill in column names, while
            // the Rec placeholders stay for the fuzzy stage to fill with OCR values.
            _query = "Select " + dbFields + " from " + connectionConfig.ContactTableName + 
                " where (({Name} = '{RecCompany}' AND {Name} != '')" +
                "OR ({Name} like '{RecCompany(1)}%' AND {Name} != '')  " + dbWhere + ")";
            _query = _query.Replace("{PLZ}", connectionConfig.ZipColumn);
            _query = _query.Replace("{Name}", connectionConfig.ContactNameColumn);
            _query = _query.Replace("{Strasse}", connectionConfig.StreetColumn);
            _query = _query.Replace("{Ort}", connectionConfig.CityColumn);
            _query = _query.Replace("{Country}", connectionConfig.CountryColumn);
            _query = _query.Replace("{ID}", connectionConfig.ContactNumberColumn);

            // Appended after the closing parenthesis, so the argument condition applies to the
            // whole OR group rather than to a single clause.
            if (!string.IsNullOrEmpty(this._receiverConfig.ArgumentColumn))
            {
                _query = _query + " AND " + this._receiverConfig.ArgumentColumn + "='{ARG}'";
            }

            config.FuzzyConfig = _fuzzyImprovement;
            config.MatchedSuppliers = new List<valreza.Recognition.ImproveAndNormalize.FuzzyMatchResultSet>();

            // Hands the fields, open connection, receiver set, profile id and finished query to
            // the receiver configuration; this requires connectionConfig.DBConnection to be set,
            // or the property access fails.
            this._receiverConfig.Initialize(_fuzzyImprovement, connectionConfig.DBConnection.Connection, _fuzzyImprovementSetForReceiver, profile.Id, _query, "");
        }

        /// <summary>
        /// Adds three auto-valid Runtime1 threshold sets for one company field. First: company and
        /// street at 88 plus zip at 100. Second: company and street at 88 plus city at 100. Third:
        /// street at 88 and city at 100, with company at 0 and its second argument true.
        /// </summary>
        private void AddStandardSets(FuzzyImprovementField companyNameField,
                                    FuzzyImprovementField streetField,
                                    FuzzyImprovementField zipField,
                                    FuzzyImprovementField cityField)
        {
            var tresholdFields = new List<FuzzyTresholdField>
            {
                companyNameField.ToTretholdField(88, false),
                streetField.ToTretholdField(88, false),
                zipField.ToTretholdField(100, false),
            };
            AddTresholdset(this._fuzzyImprovementSetForReceiver, true, tresholdFields, SecurityStageType.Runtime1); //Runtime1

            var tresholdFields2 = new List<FuzzyTresholdField>
            {
                companyNameField.ToTretholdField(88, false),
                streetField.ToTretholdField(88, false),
                cityField.ToTretholdField(100, false),
            };
            AddTresholdset(this._fuzzyImprovementSetForReceiver, true, tresholdFields2, SecurityStageType.Runtime1); //Runtime1

            var tresholdFields3 = new List<FuzzyTresholdField>
            {
                companyNameField.ToTretholdField(0, true),
                streetField.ToTretholdField(88, false),
                cityField.ToTretholdField(100, false),
            };
            AddTresholdset(this._fuzzyImprovementSetForReceiver, true, tresholdFields3, SecurityStageType.Runtime1);
        }

        /// <summary>
        /// Registers a threshold set on the given set and records its stage in the receiver
        /// configuration. The Contains checks keep each stage listed once, although AddStandardSets
        /// adds Runtime1 twelve times.
        /// </summary>
        private void AddTresholdset(FuzzyImprovementSet set, bool setToValid, List<valreza.Recognition.ImproveAndNormalize.FuzzyTresholdField> tresHoldFields, SecurityStageType securityStage)
        {
            if (!this._receiverConfig.RecognitionStages.Contains(securityStage))
            {
                this._receiverConfig.RecognitionStages.Add(securityStage);
            }

            if (setToValid && !this._receiverConfig.ValidStages.Contains(securityStage))
            {
                this._receiverConfig.ValidStages.Add(securityStage);
            }

            FuzzyTresholdSet tresholdSet = new FuzzyTresholdSet();
            tresholdSet.SetToValid = setToValid;
            tresholdSet.Fields = tresHoldFields;

            // Only valid sets are marked AutoValid; other sets keep whatever ValidationType
            // FuzzyTresholdSet starts with.
            if (setToValid)
            {
                tresholdSet.ValidationType = ValidationType.AutoValid;
            }

            tresholdSet.SecurityStage = securityStage;

            set.Tresholds.Add(tresholdSet);
        }

        /// <summary>
        /// Creates a fuzzy field whose LoadValueFrom equals its name, so its value is taken from
        /// the OCR result of the same name. It also registers the field in
        /// _fuzzyImprovement.Fields, so _fuzzyImprovement must already exist.
        /// </summary>
        private FuzzyImprovementField CreateField(FuzzyImprovementType fieldType,
            bool isPoBox, string column, string fieldName)
        {
            valreza.Recognition.ImproveAndNormalize.FuzzyImprovementField field = new valreza.Recognition.ImproveAndNormalize.FuzzyImprovementField();
            field.RelatedColumn = column;
            field.Name = fieldName;
            field.LoadValueFrom = fieldName;
            field.IsPoBox = isPoBox;
            field.Type = fieldType;
            _fuzzyImprovement.Fields.Add(field);
            return field;
        }

        /// <summary>
        /// Runs both recognition passes and returns their number results. It returns an empty
        /// container when there is no recognition document, when the freeform switch is off, or
        /// when the debitor field is missing. It throws when neither a client nor clientless use is
        /// allowed.
        /// </summary>
        public AddressResultContainer Recognize(RecognitionContainer recognitionContainer, List<OrganizationvalreZaAddressType> recognitionAddressTypes)
        {
            if (recognitionContainer == null) throw new ArgumentNullException("recognitionContainer");

            var result = new AddressResultContainer();

            if (recognitionContainer.RecognitionDocument != null)
            {
                var clientService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IClientService>();
                var fieldService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                var profile = recognitionContainer.Profile;

                // The switch defaults to on and is looked up for the client's external number, or
                // with an empty key when no client is set.
                if (!profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Recognition_AddressRecognition_EnableFreeFormForReceiver, true, recognitionContainer.Client?.ExternalNumber ?? ""))
                {
                    _log.Info("Empfängererkennung über Freiform deaktiviert");
                    return result;
                }

                Dictionary<string, List<valreza.Learning.Domain.Entities.Addresses.Address>> dictAddress = null;
                // Profile-specific fields are preferred; when the profile has none, the fields
                // with internal names DebitorNumber and ExternalClientNumber are used.
                var debtNoFields = clientService.GetDebitorNumberField(profile.Id);
                debtNoFields = debtNoFields ?? fieldService.GetFieldByInternalName("DebitorNumber");

                var clientIdFields = clientService.GetClientNumberField(profile.Id);
                clientIdFields = clientIdFields ?? fieldService.GetFieldByInternalName("ExternalClientNumber");

                if (recognitionContainer.Client != null)
                {
                    List<valreza.Learning.Domain.Entities.Addresses.Address> addresses = null;

                    // With this setting the document's receiver is looked for among the client's
                    // receiver addresses and written to the debitor field. Otherwise the client's
                    // own addresses and the client number field are used.
                    if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_UseReceiverInsteadOfClientOnIncomingDocuments4Values, false))
                    {
                        // Without a debitor field there is nowhere to store the result, so both
                        // passes are skipped.
                        if (debtNoFields == null)
                        {
                            _log.Warn("Kein Empfänger Feld vorhanden!");
                            return result;
                        }

                        _receiverField = debtNoFields;

                        IAddressService addressService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IAddressService>();                        
                        addresses = addressService.GetReceiverAddresses(recognitionContainer.Client.Id);
                    }
                    else
                    {
                        _receiverField = clientIdFields;
                        addresses = clientService.GetAddressesForClient(recognitionContainer.Client.Id);
                    }

                    _log.InfoFormat("Run Recognition for Field: {0} ({1})", _receiverField.Name, _receiverField.InternalName);
                    dictAddress = new Dictionary<string, List<Domain.Entities.Addresses.Address>>();
                    // Only one entry, keyed by the known client's external number, is handed to
                    // the fuzzy check.
                    dictAddress.Add(recognitionContainer.Client.ExternalNumber, addresses);
                }
                else
                {
                    var fromProfile = profile.GetCustomSettingValue(ProfileCustomSettingConstants.CanUseCaptureThisWithoutClients, true);
                    var clientRecognition = profile.GetCustomSettingValue(ProfileCustomSettingConstants.EnableClientRecognition, false);

                    // Clientless use defaults to allowed, so this throws only when a profile turns
                    // it off and also leaves client recognition disabled.
                    if (!fromProfile && !clientRecognition)
                    {
                        throw new OperationCanceledException("Client is null. Enable Client Recognition or allow usage without Client!");
                    }

                    _log.DebugFormat("Client is null. Try to recognize!");
                    _receiverField = clientIdFields;
                    dictAddress = new Dictionary<string, List<valreza.Learning.Domain.Entities.Addresses.Address>>();
                    // Every client of the profile contributes its address list; Dictionary.Add
                    // throws if two clients share an external number.
                    var clients = clientService.GetClientsByProfile(profile.Id);

                    foreach (var client in clients)
                    {
                        var addresses = clientService.GetAddressesForClient(client.Id);
                        dictAddress.Add(client.ExternalNumber, addresses);
                    }
                }

                // The freeform pass runs first, so its results come before the fulltext results in
                // the returned list.
                var freeFormResult = AnalyseFreeFormValues(recognitionContainer, profile, dictAddress);

                if (freeFormResult != null && freeFormResult.NumberResults.Count > 0)
                {
                    result.NumberResults.AddRange(freeFormResult.NumberResults);
                }

                var receiverResult = RecognizeReceiver(recognitionContainer);

                if (receiverResult != null && receiverResult.NumberResults.Count > 0)
                {
                    result.NumberResults.AddRange(receiverResult.NumberResults);
                }

                // Sender results come from the freeform pass when a client is known and get the
                // debitor field; Client results get the client number field. Any other type is
                // logged and gets FieldId -1. An exception here, such as a null field, is logged
                // and the next result is still processed.
                foreach (var rec in result.NumberResults)
                {
                    try
                    {
                        if(rec.AddressType == AddressType.Sender)
                        {
                            rec.FieldName = debtNoFields.Name;
                            rec.FieldId = debtNoFields.Id;
                        }
                        else if(rec.AddressType == AddressType.Client)
                        {
                            rec.FieldName = clientIdFields.Name;
                            rec.FieldId = clientIdFields.Id;
                        }
                        else
                        {
                            _log.ErrorFormat("Receiver Result for {0}", rec.AddressType);
                            rec.FieldId = -1;
                        }
                    }
                    catch(Exception ex)
                    {
                        _log.Error(ex);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Fuzzy-matches the receiver address values extracted from the OCR pages against the
        /// address database. It returns one number result per page where the target field was
        /// filled. With no client it looks for the client (AddressType.Client); otherwise for a
        /// sender address of the known client.
        /// </summary>
        private AddressResultContainer AnalyseFreeFormValues(RecognitionContainer recognitionContainer, valreza.Learning.Domain.Entities.Profiles.Profile profile, Dictionary<string, List<valreza.Learning.Domain.Entities.Addresses.Address>> clientAddressDict)
        {
            var result = new AddressResultContainer();
            var addressType = recognitionContainer.Client == null ? AddressType.Client : AddressType.Sender;

            _log.InfoFormat("Run Recognition for {0}", addressType);

            var supplierResult = recognitionContainer.RecognitionDocument.SupplierResults;

            if (supplierResult != null)
            {
                // Both initializations run once per call and only when the base class could set up
                // an address configuration; otherwise the result stays empty.
                if (InitializeAddressConfiguration(profile, addressType, recognitionContainer.Client))
                {
                    InitializeFuzzy(profile, _receiverField, addressType, this.AddressConfig);

                    var recognitionSettings = new RecognitionSettings(profile);
                    var settings = new PageSkipChecker(recognitionSettings.CountOfTopPagesTosUse, recognitionSettings.CountOfBottomPagesTosUse);
                    // Defaults to 1, so only the first page is examined; a value of 0 or less
                    // removes the page limit.
                    int receiverRecognitionPageNo = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_ReceiverRecognitionPageNo, 1);

                    foreach (valreza.AF.Common.PageOcr.SinglePageResultReader reader in recognitionContainer.MultiPageResultReader)
                    {
                        if (receiverRecognitionPageNo > 0)
                        {
                            // Example: with the page number set to 2, pages 1 and 2 are processed
                            // and the loop stops at the first reader on page 3.
                            if (reader.Page > receiverRecognitionPageNo)
                            {
                                break;
                            }
                        }

                        if (settings.MustSkip(reader.Page, recognitionContainer.MultiPageResultReader.PageCount))
                        {
                            //skip page
                        }
                        else
                        {
                            // Empty pages are skipped before any logging or fuzzy work.
                            if (reader.IsEmpty)
                            {
                                continue;
                            }

                            _log.InfoFormat("Receiver Rec on Page by Fuzzy:{0}/{1}", reader.Page, recognitionContainer.MultiPageResultReader.PageCount);

                            // RecCompany3 and RecCompany4 are derived first, because the fuzzy
                            // fields built in InitializeFuzzy load their values from results with
                            // those names.
                            RecognizeOtherRecCompanyFields(recognitionContainer, reader);

                            //Korrigiere den Wert von RecCompany, wenn die Zahl rechts von RecCompany steht!

                            var recCompanyResult = supplierResult.GetResult("RecCompany", reader.Page);

                            if (recCompanyResult != null)
                            {
                                FillCompanyToRight(recCompanyResult, reader);
                            }

                            // RunFuzzyCheck matches the page's values against the database, and
                            // UpdateResultSet then writes the chosen match back into
                            // supplierResult; this order matters because the target field is read
                            // back right after.
                            var fuzzyImprove = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IFuzzyImprovementService>();
                            var con = this.AddressConfig.Data.DBConnection.Connection;

                            _log.InfoFormat("use: {0} for {1} recognition", AddressConfig.Data.ContactTableName, addressType);

                            fuzzyImprove.RunFuzzyCheck(_fuzzyImprovement, con,
                                this._fuzzyImprovementSetForReceiver, supplierResult, reader.Page, 0, config, clientAddressDict, addressType);

                            fuzzyImprove.UpdateResultSet(_fuzzyImprovement, supplierResult, reader.Page, this._fuzzyImprovementSetForReceiver, con, config);

                            var receiverResult = supplierResult.GetResult(this._receiverField.Name, reader.Page);

                            if(receiverResult != null)
                            {
                                try
                                {
                                    _log.InfoFormat("Recognized: {0} for {1}", receiverResult.Text, addressType);
                                    // The score of the matched result becomes the threshold
                                    // points, or 0 when nothing matched.
                                    receiverResult.TresholdPoints = _fuzzyImprovement.MatchedResult != null ? _fuzzyImprovement.MatchedResult.Treshold : 0;
                                    receiverResult.MatchResult = _fuzzyImprovement.MatchedResult;
                                    receiverResult.RecognitionSource = RecognitionSource.AddressRecognition;
                                    receiverResult.InternalValue = receiverResult.Text;
                                    receiverResult.AddressType = addressType;
                                    result.NumberResults.Add(receiverResult);

                                    // RecCompany is adjusted only after the number result is
                                    // stored; an exception here is logged and the loop moves on to
                                    // the next page.
                                    CorrectRecCompany(recognitionContainer, reader, receiverResult);
                                }
                                catch (Exception ex)
                                {
                                    _log.Error(ex);
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds the same page skip rule that AnalyseFreeFormValues builds inline, from the
        /// profile's top and bottom page counts.
        /// </summary>
        private static PageSkipChecker CreatePageSkipChecker(RecognitionContainer container)
        {
            var recognitionSettings = new RecognitionSettings(container.Profile);
            var settings = new PageSkipChecker(recognitionSettings.CountOfTopPagesTosUse, recognitionSettings.CountOfBottomPagesTosUse);
            return settings;
        }

        /// <summary>
        /// Fulltext pass: compares OCR word groups of each allowed page with cached address rows
        /// through ReceiverWordComparer, which adds its matches to the returned container.
        /// </summary>
        private AddressResultContainer RecognizeReceiver(RecognitionContainer recognitionContainer)
        {
            var result = new AddressResultContainer();
            var addressType = AddressTypeForReceiverRecognition(recognitionContainer);
            IDatabaseSearchCache cache;

            // -1 stands for no known client and is passed both to the base initialization and to
            // the matcher.
            var clientId = recognitionContainer.Client != null ? recognitionContainer.Client.Id : -1;

            // If setup for Sender fails, it retries once with Client. A failed Client setup is not
            // retried; the null cache check below then returns an empty result.
            if (!Initialize(recognitionContainer.Profile, clientId, out cache, addressType))
            {
                if (addressType == AddressType.Sender)
                {
                    addressType = AddressType.Client;
                    if (!Initialize(recognitionContainer.Profile, clientId, out cache, addressType))
                    {
                        return result;
                    }
                }
            }

            // True only when addresses are searched as clients; this also decides whether the
            // known client's own addresses are passed to the comparer.
            var isReceiverPropertyField = addressType == AddressType.Client;

            // Without a cache nothing can be compared; the missing data is logged only when no
            // client is known, and the empty result is returned either way.
            if (cache == null)
            {
                if (recognitionContainer.Client == null)
                {
                    //Eigenmandant!
                    if (addressType == AddressType.Client)
                    {
                        _log.WarnFormat("Mandanten Adressen konnten nicht geladen werden!");
                    }
                    else if (addressType == AddressType.Sender)
                    {
                        _log.Error("Empfänger Adressen konnten nicht geladen werden!");
                    }
                }
                return result;
            }
            else
            {
                // An empty cache for this client only triggers a one-time debugger break;
                // recognition still continues.
                if (cache.RowCount(new List<int>() { clientId }) == 0)
                {
                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Keine Addressdaten vorhanden?");
                }

                var fieldService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                var receiverRegionField = fieldService.GetFieldByInternalName("ReceiverRegion");

                Stopwatch stopWatch = new Stopwatch();
                stopWatch.Start();

                //Check all pages
                var clientService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IClientService>();

                List<valreza.Learning.Domain.Entities.Addresses.Address> supplierAddresses = null;

                if (isReceiverPropertyField && recognitionContainer.Client != null)
                {
                    supplierAddresses = clientService.GetAddressesForClient(recognitionContainer.Client.Id);
                }
                else
                {
                    supplierAddresses = new List<valreza.Learning.Domain.Entities.Addresses.Address>();
                }

                var clients = clientService.GetClients();

                // The matcher looks up client names and name synonyms through the Name and
                // NameSynonyms columns, using the same client id as the cache.
                var matcher = new CheckMatchingWordHelper(cache, clients, "Name", "NameSynonyms", clientId);

                //Rechenzeitbegrenzung 
                var useMaxTime = recognitionContainer.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_UseMaxAddressRecognitionTime, !Debugger.IsAttached);
                
                var maxTimePerPage = recognitionContainer.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_MaxAddressRecognitionTimeForPageInMinutes, 1);
                var maxTimePerDocument = recognitionContainer.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_MaxAddressRecognitionTimeForDocumentInMinutes, 5);

                // Levenshtein comparison is on by default with 80 percent as the minimum
                // similarity.
                var useLevenshteinDistance = recognitionContainer.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.ReceiverRecognition_UseLevenshtein, true);
                var levenshteinPercent = recognitionContainer.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.ReceiverRecognition_Levenshtein_MinPercentage, 80);

                var stopAfterFirstFuzzyMatch = false;
                var receiverRecognitionPageNo = recognitionContainer.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_ReceiverRecognitionPageNo, 1);

                var settings = CreatePageSkipChecker(recognitionContainer);

                var recWordComparer = new ReceiverWordComparer();

                foreach (var reader in recognitionContainer.MultiPageResultReader.OcrPages)
                {
                    if (receiverRecognitionPageNo > 0)
                    {
                        if (reader.Page > receiverRecognitionPageNo)
                        {
                            break;
                        }
                    }

                    if (settings != null && settings.MustSkip(reader.Page, recognitionContainer.MultiPageResultReader.OcrPages.Count))
                    {
                        //skip page
                    }
                    else
                    {
                        if (useMaxTime)
                        {
                           
                            // The document limit is checked only before each page starts; a page
                            // already running is bounded only by the limits handed to the
                            // comparer.
                            if (stopWatch.Elapsed.Minutes > maxTimePerDocument)
                            {
                                break;
                            }
                        }

                        var groups = reader.LongGroups;

                        // Passes the time limits and the shared stopwatch on, so the comparer can
                        // also stop within a page. _receiverField comes from Recognize, so this
                        // method relies on Recognize having set it.
                        recWordComparer.AnalyseWordsForReceiver(recognitionContainer, reader, groups, ReceiverWordComparer.SearchMode.Fulltext, cache, clients,
                            "Name", "NameSynonyms", useLevenshteinDistance, levenshteinPercent, matcher, isReceiverPropertyField, supplierAddresses, addressType, result, this._receiverField,
                            receiverRegionField, useMaxTime, maxTimePerPage, stopWatch, maxTimePerDocument, clientId, false);

                        if (stopAfterFirstFuzzyMatch)
                        {
                            if (result.NumberResults.Any())
                            {
                                break;
                            }
                        }
                    }
                }

                stopWatch.Stop();
                // Logs the total time together with the document's page count, not the number of
                // pages actually examined.
                _log.InfoFormat("Recognize Receiver in {0} for {1} Pages", HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(stopWatch.Elapsed), recognitionContainer.MultiPageResultReader.OcrPages.Count);
                
                return result;
            }
        }

        /// <summary>
        /// For each OCR page with words, collects the RecCompany, RecCompany2, RecCity, RecZipCode,
        /// RecStreet and RecSalutation results. It joins them into one multi-line text with a
        /// bounding region and stores that as a ReceiverRegion result in both the final results and
        /// the page results.
        /// </summary>
        public void CreateFullTextSearchFields(RecognitionContainer recognitionContainer)
        {
            if (recognitionContainer != null &&
                recognitionContainer.MultiPageResultReader != null &&
                recognitionContainer.MultiPageResultReader.OcrPages != null)
            {
                if (recognitionContainer.RecognitionDocument != null)
                {
                    var supplierResult = recognitionContainer.RecognitionDocument.SupplierResults;

                    if (supplierResult == null)
                        return;

                    var fieldService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                    var receiverRegionField = fieldService.GetFieldByInternalName("ReceiverRegion");
                    // Without a ReceiverRegion field defined, nothing is created.
                    if (receiverRegionField == null)
                        return;

                    //Check all pages
                    foreach (var reader in recognitionContainer.MultiPageResultReader.OcrPages)
                    {
                        if (reader != null && reader.Words != null && reader.Words.Any())
                        {
                            List<RecognitionResult> resultList = new List<RecognitionResult>();
                            var company1Result = supplierResult.GetResult("RecCompany", reader.Page);
                            if (company1Result != null)
                                resultList.Add(company1Result);
                            var company2Result = supplierResult.GetResult("RecCompany2", reader.Page);
                            if (company2Result != null)
                                resultList.Add(company2Result);

                            var cityResult = supplierResult.GetResult("RecCity", reader.Page);
                            if (cityResult != null)
                                resultList.Add(cityResult);
                            var zipResult = supplierResult.GetResult("RecZipCode", reader.Page);
                            if (zipResult != null)
                                resultList.Add(zipResult);
                            var streetResult = supplierResult.GetResult("RecStreet", reader.Page);
                            if (streetResult != null)
                                resultList.Add(streetResult);
                            var salutationResult = supplierResult.GetResult("RecSalutation", reader.Page);
                            if (salutationResult != null)
                                resultList.Add(salutationResult);

                            // Only results with a non-empty region take part in the bounding
                            // rectangle; the text below is still built from every collected
                            // result.
                            var filteredResultList = resultList.Where(c => c.Region != Rectangle.Empty).ToList();

                            var words = new List<valreza.AF.Common.PageOcr.OcrItem>();

                            if (filteredResultList.Any())
                            {
                                // The merged region is the union of all non-empty regions,
                                // starting from the first one.
                                var wholeRec = filteredResultList.ElementAt(0).Region.ConnectRectangles(filteredResultList.Select(c => c.Region).ToList());
                                var groupedResultList = resultList.OrderBy(c => c.Line).ThenBy(c => c.Region.Left).ToList().GroupBy(c => c.Line);

                                var fieldText = "";

                                foreach (var resultGroup in groupedResultList)
                                {
                                    var lineText = "";
                                    foreach (var res in resultGroup)
                                    {
                                        // A result's inner words are taken when present; otherwise
                                        // its single linked item is taken, so the new OCR item
                                        // keeps word-level detail.
                                        if (res.LinkedOcrItem != null && res.LinkedOcrItem.InnerItems != null)
                                        {
                                            words.AddRange(res.LinkedOcrItem.InnerItems);
                                        }
                                        else if (res.LinkedOcrItem != null)
                                        {
                                            words.Add(res.LinkedOcrItem);
                                        }

                                        if (!string.IsNullOrEmpty(lineText))
                                            lineText += " ";

                                        lineText += res.Text;
                                    }

                                    if (!string.IsNullOrEmpty(fieldText))
                                        fieldText += Environment.NewLine;

                                    fieldText += lineText;
                                }

                                // A result is created only when there is text and at least one
                                // linked OCR word, because the new item's line comes from the
                                // first word.
                                if (!string.IsNullOrEmpty(fieldText) && words.Any())
                                {
                                    var result = new RecognitionResult();

                                    result.FieldName = receiverRegionField.Name;
                                    result.FieldId = receiverRegionField.Id;
                                    result.RecognitionSource = RecognitionSource.AddressRecognition;
                                    result.ClientId = recognitionContainer.ClientId;

                                    // Create OCR Item
                                    var ocrItem = new valreza.AF.Common.PageOcr.OcrItem
                                    {
                                        Page = reader.Page,
                                        Line = words.ElementAt(0).Line,
                                        InnerItems = words,
                                        Text = fieldText
                                    };

                                    // Create recognition result from OCR Item
                                    result.LinkedOcrItem = ocrItem;
                                    result.Text = fieldText;
                                    result.InternalValue = fieldText;
                                    result.Page = reader.Page;
                                    result.Validity = ValidityContainer.Default;
                                    result.Region = wholeRec;
                                    result.ScaledRegion = wholeRec;

                                    recognitionContainer.RecognitionDocument.AddFinalResult(receiverRegionField, result);
                                    // The page gets a fresh list under the field id, which then
                                    // holds this single result.
                                    recognitionContainer.RecognitionDocument.Pages[reader.Page].Results.Add(receiverRegionField.Id, new List<RecognitionResult>());
                                    recognitionContainer.RecognitionDocument.Pages[reader.Page].Results[receiverRegionField.Id].Add(result);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Derives RecCompany3 and RecCompany4 from words under the existing company results. Any
        /// exception is logged and leaves the page's results unchanged.
        /// </summary>
        private void RecognizeOtherRecCompanyFields(RecognitionContainer recognitionContainer, SinglePageResultReader reader)
        {
            try
            {
                if (recognitionContainer.RecognitionDocument != null)
                {
                    var receiverResults = recognitionContainer.RecognitionDocument.SupplierResults;

                    if (receiverResults != null)
                    {
                        var company1Result = receiverResults.GetResult("RecCompany", reader.Page);
                        var company2Result = receiverResults.GetResult("RecCompany2", reader.Page);
                        var streetResult = receiverResults.GetResult("RecStreet", reader.Page);

                        RecognitionResult upperCompanyResult = null;
                        RecognitionResult lowerCompanyResult = null;

                        // The result with the greater Region.Bottom becomes upperCompanyResult.
                        // Example: RecCompany bottom 300 and RecCompany2 bottom 340 make
                        // RecCompany2 upper and RecCompany lower. With equal bottoms both point to
                        // RecCompany; with only one company result both point to it.
                        if (company1Result != null && company2Result != null)
                        {
                            upperCompanyResult = company2Result.Region.Bottom > company1Result.Region.Bottom ? company2Result : company1Result;
                            lowerCompanyResult = company2Result.Region.Bottom < company1Result.Region.Bottom ? company2Result : company1Result;
                        }
                        else if (company1Result != null)
                        {
                            upperCompanyResult = company1Result;
                            lowerCompanyResult = company1Result;
                        }
                        else if (company2Result != null)
                        {
                            upperCompanyResult = company2Result;
                            lowerCompanyResult = company2Result;
                        }

                        // Both searches skip words that overlap the street and both company
                        // results, so neither can return text that is already a result.
                        var company3 = GetOcrItemBelow(upperCompanyResult, reader, streetResult, company1Result, company2Result);
                        var company4 = GetOcrItemBelow(lowerCompanyResult, reader, streetResult, company1Result, company2Result);

                        // When the two candidates overlap they found the same text, so only
                        // RecCompany4 is kept.
                        if(company3 != null && company4 != null)
                        {
                            if (company3.Region.IntersectsWith(company4.Region))
                            {
                                company3 = null;
                            }
                        }

                        if (company3 != null)
                        {
                            var company3Res = company3.ToRecognitionResult("RecCompany3", 0);
                            receiverResults.AddResult(company3Res, false);
                        }

                        if (company4 != null)
                        {
                            var company4Res = company4.ToRecognitionResult("RecCompany4", 0);
                            receiverResults.AddResult(company4Res, false);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Finds the OCR word nearest below a result on a similar line and near its left edge,
        /// after removing words that overlap the street or company results. FillRight extends it to
        /// the right, and null is returned when nothing qualifies.
        /// </summary>
        private OcrItem GetOcrItemBelow(RecognitionResult result, valreza.AF.Common.PageOcr.SinglePageResultReader reader,
            RecognitionResult streetResult, RecognitionResult company1Result, RecognitionResult company2Result)
        {
            if (result != null && reader != null && result.Region != Rectangle.Empty && reader.Words != null)
            {
                // Line must be within 3 of the result's line and the left edge within three times
                // the result's height. Example: a region at left 100 with height 20 accepts words
                // whose left edge is within 60 of 100.
                var differentWords = reader.Words.Where(c => c.Line.IsSimilar(result.Line, 3)
                && c.Region.Bottom > result.Region.Bottom && c.Region.Left.IsSimilar(result.Region.Left, result.Region.Height * 3));

                if (differentWords.Any())
                {
                    if (streetResult != null)
                    {
                        // Remove all words intersected with "street"
                        differentWords = differentWords.Where(c => !streetResult.Region.IntersectsWith(c.Region));
                    }

                    if (company1Result != null)
                    {
                        differentWords = differentWords.Where(c => !company1Result.Region.IntersectsWith(c.Region));
                    }

                    if (company2Result != null)
                    {
                        differentWords = differentWords.Where(c => !company2Result.Region.IntersectsWith(c.Region));
                    }

                    // The closest candidate vertically wins, with horizontal distance as the
                    // tie-breaker.
                    var possibilities = differentWords.OrderBy(x => Math.Abs(x.Region.Bottom - result.Region.Bottom)).ThenBy(r => Math.Abs(r.Region.Left - result.Region.Left));
                    if (possibilities.Any())
                    {
                        var item = possibilities.First();
                        var actWord = item.FillRight(reader, 0, false);
                        return actWord;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// When the matched threshold set's text names RecCompany2, RecCompany3 or RecCompany4,
        /// RecCompany swaps text and region with the first of those present on the page. The
        /// company value that produced the match then sits in RecCompany. Failures are logged as
        /// warnings.
        /// </summary>
        private void CorrectRecCompany(RecognitionContainer recognitionContainer, valreza.AF.Common.PageOcr.SinglePageResultReader reader, RecognitionResult numberResult)
        {
            try
            {
                if (recognitionContainer.RecognitionDocument != null)
                {
                    var receiverResults = recognitionContainer.RecognitionDocument.SupplierResults;

                    if (receiverResults != null)
                    {
                        if (numberResult.MatchResult != null)
                        {
                            // The threshold set's string form is searched by name, so this only
                            // has an effect when that text contains the company field names.
                            var matchResScene = numberResult.MatchResult.TresholdSet.ToString();
                            if (!string.IsNullOrWhiteSpace(matchResScene))
                            {
                                var company1 = receiverResults.GetResult("RecCompany", reader.Page);
                                if (company1 != null)
                                {
                                    var sing = true;
                                    var text = company1.Text;
                                    var region = company1.Region;
                                    // Checks RecCompany2 to RecCompany4 in order; the break after
                                    // the swap means at most one swap per page. Example: a text
                                    // containing RecCompany3 gives RecCompany the text and region
                                    // of RecCompany3, and RecCompany3 gets the old RecCompany
                                    // values.
                                    for (var i = 2; i < 5; i++)
                                    {
                                        var curr = "RecCompany" + i;
                                        if (matchResScene.Contains(curr))
                                        {
                                            var companyRes = receiverResults.GetResult(curr, reader.Page);
                                            if (companyRes != null)
                                            {
                                                if (!sing)
                                                {
                                                    text = text + " " + companyRes.Text;
                                                    region = region.JoinRegion(companyRes.Region);
                                                }
                                                else
                                                {
                                                    var t = company1.Text;
                                                    var val = company1.Region;

                                                    company1.Set(companyRes.Text);
                                                    company1.Region = companyRes.Region;

                                                    companyRes.Set(t);
                                                    companyRes.Region = val;
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    if (!sing)
                                    {
                                        //Keine Treffer gefunden
                                        if (company1.Text != text)
                                        {
                                            //Suchstring hat sich geändert.

                                            company1.Set(text, text);
                                            company1.Region = region;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                _log.Warn(ex);
            }
        }
    }
}
