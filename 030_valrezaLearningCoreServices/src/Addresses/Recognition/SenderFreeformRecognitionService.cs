/*
 * Finds the sender's supplier number in free-form OCR address data by fuzzy-matching the
 * recognized address fields against a configured contact table. Recognize first loads the sender
 * address configuration and opens its connection (InitializeSupplierConfiguration). It then builds
 * the fuzzy configuration and SQL template (InitializeFuzzy), and runs the fuzzy check on each
 * allowed page once per address slot, SupplierRefId1 to SupplierRefId3. The hits are filtered,
 * ranked and given validity, and the best address block is written back into the supplier result
 * set so completion can use it. All per-call state lives in instance fields, so the setup methods
 * must run before the fuzzy runs, and overlapping calls on one instance would overwrite each
 * other's state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Addresses;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Fuzzy;
using valreza.CaptureThis.Common.Recognition;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Recognition.ImproveAndNormalize;
using Ninject;
using valreza.Learning.Domain.Entities.Recognition.Results;
using valreza.Learning.Domain.Entities.Suppliers;


namespace valreza.Learning.Core.Services.Addresses.Recognition
{
    /// <summary>
    /// This service is responsible for sender free-form recognition.
    /// </summary>
    public class SenderFreeformRecognitionService : ServiceBase.ServiceBase, ISenderFreeformRecognitionService
    {
        /// <summary>
        /// One logger shared by all instances; it records per-page timings, debitor filtering,
        /// setup failures and swallowed per-result errors.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(SenderFreeformRecognitionService));

        #region Private members

        /// <summary>
        /// Fuzzy improvement configuration.
        /// </summary>
        private FuzzyImprovementConfiguration _fuzzyImprovement;

        /// <summary>
        /// AddressConfig object.
        /// </summary>
        private AddressConfig _addressConfig;

        /// <summary>
        /// The FuzzyImprovementSet object.
        /// </summary>
        private FuzzyImprovementSet _set;

        /// <summary>
        /// Query to be used for recognition.
        /// </summary>
        private string _query = string.Empty;

        /// <summary>
        /// The client id of the supplier which should be recognized.
        /// </summary>
        private int _clientId;

        /// <summary>
        /// List of client addresses. Is only filled in certain cases.
        /// </summary>
        private List<Domain.Entities.Addresses.Address> _clientAddresses;

        /// <summary>
        /// Dictionary with client addresses. Is only filled in certain cases.
        /// </summary>
        private Dictionary<string, List<Domain.Entities.Addresses.Address>> _clientAddressDict;

        /// <summary>
        /// The configuration needed by fuzzy.
        /// </summary>
        private readonly IFuzzyConfiguration _config = new FuzzyConfiguration();

        /// <summary>
        /// The supplier configuration
        /// </summary>
        private FuzzySupplierConfiguration _supplierConfig = null;
        
        /// <summary>
        /// The AddressConfigMapping object
        /// </summary>
        private AddressConfigMapping _mapping = null;

        #endregion

        #region Public members

        /// <summary>
        /// Recognizes a senders free-form data.
        /// </summary>
        /// <param name="recognitionContainer">The container which holds data which should be recognized.</param>
        /// <param name="recognitionAddressTypes">The index is the position in the addresses, the type the expected type.</param>
        /// <returns>Returns a container with recognized data.</returns>
        public AddressResultContainer Recognize(RecognitionContainer recognitionContainer,
            List<OrganizationvalreZaAddressType> recognitionAddressTypes)
        {
            // Any exception is logged and rethrown unchanged, so callers still see the failure and
            // never get a half-built container.
            try
            {
                var sw = new Stopwatch();
                sw.Start();
                // The container starts empty and is returned as it is when there are no supplier
                // results, no supplier number field or no usable configuration.
                // RunFuzzyForFieldGroup adds to its NumberResults list directly.
                var ret = new AddressResultContainer();
                // Without a recognition document or its supplier results there is nothing to
                // match, so the page loop is skipped and only the ranking, finalizing and supplier
                // lookups below run on ret.
                if (recognitionContainer.RecognitionDocument != null && recognitionContainer.RecognitionDocument.SupplierResults != null)
                {
                    var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                    var profile = recognitionContainer.Profile;


                    // The profile's supplier number field gives the id, name and internal name
                    // that every hit is stamped with in RunFuzzyForFieldGroup; without it
                    // recognition stops here with the empty container.
                    Field supplierField = clientService.GetSupplierNumberField(profile.Id);

                    if (supplierField == null)
                        return ret;
                    

                    // A positive value caps which pages are searched for the sender, and the
                    // default 0 means all pages. With 2, pages 1 and 2 are processed and the loop
                    // breaks when page 3 arrives.
                    int maxSenderPage = recognitionContainer.Profile.GetCustomSettingValue<int>(
                        CaptureThis.Common.Profiles.ProfileCustomSettingConstants.
                            Recognition_SenderRecognitionPageNo, 0);

                     

                    //initialize objects
                    _clientAddresses = null;
                    // Both client address lookups are reset so nothing carries over from a
                    // previous call; since they stay null, RunFuzzyForFieldGroup passes a null
                    // dictionary to the fuzzy check.
                    _clientAddressDict = null;

                    // InitializeSupplierConfiguration must run first because it sets _mapping,
                    // _addressConfig, _clientId and _config.Args, which InitializeFuzzy and the
                    // fuzzy runs read.
                    if (InitializeSupplierConfiguration(profile, recognitionContainer.Client)) //only execute if init works
                    {
                        InitializeFuzzy(profile);

                        // The break on the page limit, rather than a skip, relies on the reader
                        // yielding pages in ascending order.
                        foreach (SinglePageResultReader result in recognitionContainer.MultiPageResultReader)
                        {
                            Stopwatch swFF = new Stopwatch();
                            swFF.Start();
                            if (maxSenderPage > 0)
                            {
                                if (result.Page > maxSenderPage)
                                    break;
                            }

                            //run fuzzy for every field
                            RunFuzzyForFieldGroup(recognitionContainer, ret, supplierField, "SupplierRefId1", result, recognitionAddressTypes);
                            // The same page is matched once per address slot, and the slot's
                            // trailing digit later becomes AddressIndexFromFreeform. A hit already
                            // present in ret is not added a second time, so earlier slots take
                            // precedence for identical results.
                            RunFuzzyForFieldGroup(recognitionContainer, ret, supplierField, "SupplierRefId2", result, recognitionAddressTypes);
                            RunFuzzyForFieldGroup(recognitionContainer, ret, supplierField, "SupplierRefId3", result, recognitionAddressTypes);

                            swFF.Stop();
                            // Per-page timing covering all three slot runs, written at debug
                            // level.
                            _log.DebugFormat("Sender FF for Page: {0} {1}ms", result.Page, swFF.ElapsedMilliseconds);
                        }
                    }
                    
                }
                sw.Stop();
                List<string> classificationPrio = new List<string>();
                // Four classification names in priority order, used by the ordering extensions.
                // The same list goes to PickoutBestAddressForCompletionRecommendations so that
                // both rankings agree.
                classificationPrio.AddRange("Rechnung_Gutachter;Werkstattrechnung;Gutachten_Hauptblatt;FahrzeugdatenKalkulation".Split(';'));
                if (ret.NumberResults != null && ret.NumberResults.Any())
                {
                    // The page limit is read again because the first value is scoped to the block
                    // above. Hits on later pages are dropped here as well, for example only page 1
                    // hits survive when the limit is 1.
                    int maxSenderPage = recognitionContainer.Profile.GetCustomSettingValue<int>(
                        CaptureThis.Common.Profiles.ProfileCustomSettingConstants.
                            Recognition_SenderRecognitionPageNo, 0);

                     
                    //if sender page is restricted
                    if (maxSenderPage > 0)
                    {
                        ret.NumberResults = ret.NumberResults.Where(x => x.Page <= maxSenderPage).ToList();
                    }

                    
                    // Debitor filtering is on by default. With the default prefix "D", a hit with
                    // text "D1234" is removed and "K1234" is kept.
                    bool disableForDebitor = recognitionContainer.Profile.GetCustomSettingValue(
                        CaptureThis.Common.Profiles.ProfileCustomSettingConstants.
                            Disable_FF_Recognition_For_Debitor, true);

                    if (disableForDebitor)
                    {
                        string debitorPrefix = recognitionContainer.Profile.GetCustomSettingValue(CaptureThis.Common.Profiles.ProfileCustomSettingConstants.DEBITOR_PREFIX, "D");

                        var returnNumberResults = ret.NumberResults.Where(x => !x.Text.StartsWith(debitorPrefix))
                            .ToList();
                        // The counts are compared only so that the info message is logged, and the
                        // list replaced, when at least one hit was actually removed.
                        if (returnNumberResults.Count < ret.NumberResults.Count)
                        {
                            _log.InfoFormat("Debitoren sind für die FF Erkennung deaktiviert!");
                            ret.NumberResults = returnNumberResults;
                        }
                    }
                    
                    // Hits are ranked by the combined classification-and-supplier-found priority,
                    // then by classification priority alone, then by higher threshold points.
                    // Stage comes last: each boolean key sorted descending puts true first, so
                    // Automatic ranks before ExpertAutomatic, then Expert, then any other stage.
                    // The first entry is the preferred sender.
                    ret.NumberResults = ret.NumberResults
                        .OrderBy(c => c.GetClassificationPriorizationAndSupplierFound(classificationPrio))
                        .ThenBy(x => x.GetClassificationPriorization(classificationPrio) ) //#5229 sortierung
                        .ThenByDescending(c => c.TresholdPoints)
                        .ThenByDescending(x => x.SecurityStageType == SecurityStageType.Automatic) //scs 0
                        .ThenByDescending(y => y.SecurityStageType == SecurityStageType.ExpertAutomatic) //scs 3
                        .ThenByDescending(z => z.SecurityStageType == SecurityStageType.Expert) //scs 2
                        .ToList();
                }

                //update recognition source, etc according to range
                if (ret.NumberResults != null && ret.NumberResults.Any())
                {
                    // Every remaining hit is marked as free-form sourced, and InternalValue is
                    // made to mirror the recognized text.
                    foreach (RecognitionResult nmrResult in ret.NumberResults)
                    {
                        nmrResult.RecognitionSource = RecognitionSource.FreeForm;
                        nmrResult.InternalValue = nmrResult.Text;
                    }

                    if (recognitionContainer.RecognitionDocument != null && recognitionContainer.RecognitionDocument.SupplierResults != null)
                    {
                        // The ranked hits are used to choose which page and address slot supplies
                        // the address fields written back for completion.
                        PickoutBestAddressForCompletionRecommendations(ret.NumberResults,
                            recognitionContainer.RecognitionDocument.SupplierResults, classificationPrio, recognitionContainer.RecognitionDocument, recognitionContainer.Profile);
                    }
                }

                // This runs for every outcome, including an empty container. It sets each hit's
                // validity and attaches the matching supplier entity.
                CheckSupplierRecognition(ret, recognitionContainer);
                return ret;
            }
            catch (Exception e)
            {
                _log.Error(e);
                // The bare throw keeps the original stack trace after logging.
                throw;
            }
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Initializes the FUZZY stuff
        /// </summary>
        private void InitializeFuzzy(Profile profile)
        {
            // The fuzzy configuration is parsed from the embedded resource text each time this
            // runs, and the field and threshold changes below are made to that fresh object.
            _fuzzyImprovement =
                FuzzyImprovementConfiguration.LoadConfigFromString(Properties.Resources.FuzzyConfig);

            //set up set
            _fuzzyImprovement.Initialize();

            // Only the first set is used. Every threshold set added here and every fuzzy run goes
            // through it, so the resource must define at least one set.
            _set = _fuzzyImprovement.Sets[0];

            var dbConnectionFactory = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();

            var addressService = IoC_Kernel.Kernel.Instance.Get<IAddressService>();
            var dbConnectionTemp = addressService.GetAlternativeConnection();

            // This relies on _mapping and _addressConfig from InitializeSupplierConfiguration. It
            // passes the factory's last connection together with the address service's alternative
            // connection.
            _supplierConfig = this._addressConfig.Data.CreateSupplierConfiguration(this._mapping.AddressType, dbConnectionFactory.LastSetupDbConnection, this._clientId, dbConnectionTemp);
            

            var config = _addressConfig.Data;
            //set up fields
            string colString = "";
            // colString collects the SELECT columns joined by commas, and where collects the
            // search conditions joined by " OR ". Each configured column adds to one or both.
            string where = "";

            // After the loop, field holds the last Company-type field and bpField holds the field
            // named SalesTaxNo, whose value source is forced to SalesTaxNo.
            FuzzyImprovementField field = null;
            FuzzyImprovementField bpField = null;

            foreach (FuzzyImprovementField f in _fuzzyImprovement.Fields)
            {
                if (f.Type == FuzzyImprovementType.Company)
                {
                    field = f;
                }
                if (f.Name == "SalesTaxNo")
                {
                    bpField = f;
                    bpField.LoadValueFrom = "SalesTaxNo";
                }
            }

            var profileName = profile.Name.ToUpper();
            // The company-name fuzzy setting defaults to whether the profile display name contains
            // "Because"; a stored custom setting overrides that default.
            var enableCompanyforFuzzy = profile.GetCustomSettingValue("EnableCompanyNameFuzzy", profile.DisplayName.Contains("Because"));

            //always use fuzzy company name for invoices
            if (profileName == "INVOICES" | enableCompanyforFuzzy)
            {
                //create treshold set
                List<FuzzyTresholdField> tresHolds = new List<FuzzyTresholdField>();
                // The company threshold defaults to 90 unless the profile overrides it.
                var treshold = profile.GetCustomSettingValue("FuzzyTresholdForCompany", 90);
                tresHolds.Add(field.ToTretholdField( treshold));
                // The set is added with setToValid true and stage CompanyFuzzy, so a company match
                // meeting the threshold is registered as both a recognition stage and a valid
                // stage.
                AddTresholdset(_set, true, tresHolds, SecurityStageType.CompanyFuzzy);
            }

            // The contact number, phone, fax, tax number and second name columns are only
            // selected, never searched on.
            if (!string.IsNullOrEmpty(config.ContactNumberColumn))
            {
                if (!string.IsNullOrEmpty(colString)) colString += ",";
                colString += config.ContactNumberColumn;
            }


            if (!string.IsNullOrEmpty(config.BankCodeColumn))
            {
                if (!string.IsNullOrEmpty(colString)) colString += ",";
                colString += config.BankCodeColumn;

                // The braced tokens stay in the text unchanged. Only {0} is replaced here by the
                // column name, and the bank code uses IN with a list token.
                if (!string.IsNullOrEmpty(where)) where += " OR ";
                where += "({0} IN ('{BankCode(L)}') AND {0} != '')  ".Replace("{0}", config.BankCodeColumn);
            }

            if (!string.IsNullOrEmpty(config.ZipColumn))
            {
                if (!string.IsNullOrEmpty(colString)) colString += ",";
                colString += config.ZipColumn;

                // With ZipColumn "Zip" and VatIdColumn "Vat" configured, where becomes "(Zip =
                // '{BillZipCode}' AND Zip != '') OR (Vat = '{SalesTaxNo}' AND Vat != '') ". Each
                // condition also excludes empty column values.
                if (!string.IsNullOrEmpty(where)) where += " OR ";
                where += "({0} = '{BillZipCode}' AND {0} != '') ".Replace("{0}", config.ZipColumn);
            }

            if (!string.IsNullOrEmpty(config.VatIdColumn))
            {
                if (!string.IsNullOrEmpty(colString)) colString += ",";
                colString += config.VatIdColumn;

                if (!string.IsNullOrEmpty(where)) where += " OR ";
                where += "({0} = '{SalesTaxNo}' AND {0} != '') ".Replace("{0}", config.VatIdColumn);
            }


            if (!string.IsNullOrEmpty(config.ContactNameColumn))
            {
                if (!string.IsNullOrEmpty(colString)) colString += ",";
                colString += config.ContactNameColumn;

                if (!string.IsNullOrEmpty(where)) where += " OR ";
                where += "({0} = '{BillCompany}' AND {0} != '') ".Replace("{0}", config.ContactNameColumn);

                // The contact name gets two conditions, an exact match and a prefix LIKE on a
                // second token variant.
                if (!string.IsNullOrEmpty(where)) where += " OR ";
                where += "({0} like '{BillCompany(1)}%' AND {0} != '') ".Replace("{0}", config.ContactNameColumn);
            }

            if (!string.IsNullOrEmpty(config.StreetColumn))
            {
                if (!string.IsNullOrEmpty(colString)) colString += ",";
                colString += config.StreetColumn;

                if (!string.IsNullOrEmpty(where)) where += " OR ";
                where += "({0} = '{BillStreet}' AND {0} != '') ".Replace("{0}", config.StreetColumn);
            }

            if (!string.IsNullOrEmpty(config.CityColumn))
            {
                if (!string.IsNullOrEmpty(colString)) colString += ",";
                colString += config.CityColumn;

                if (!string.IsNullOrEmpty(where)) where += " OR ";
                where += "({0} = '{BillCity}' AND {0} != '') ".Replace("{0}", config.CityColumn);
                // The city is also matched against two token variants, each with its own OR
                // condition.
                if (!string.IsNullOrEmpty(where)) where += " OR ";
                where += "({0} = '{BillCity(Ä)}' AND {0} != '') ".Replace("{0}", config.CityColumn);
            }

            if (!string.IsNullOrEmpty(config.AccountNoColumn))
            {
                if (!string.IsNullOrEmpty(colString)) colString += ",";
                colString += config.AccountNoColumn;

                if (!string.IsNullOrEmpty(where)) where += " OR ";
                where += "({0} IN ('{AccountNo(L)}') AND {0} != '') ".Replace("{0}", config.AccountNoColumn);
            }

            if (!string.IsNullOrEmpty(config.PhoneColumn))
            {
                if (!string.IsNullOrEmpty(colString)) colString += ",";
                colString += config.PhoneColumn;
            }

            if (!string.IsNullOrEmpty(config.FaxColumn))
            {
                if (!string.IsNullOrEmpty(colString)) colString += ",";
                colString += config.FaxColumn;
            }

            if (!string.IsNullOrEmpty(config.TaxNoColumn))
            {
                if (!string.IsNullOrEmpty(colString)) colString += ",";
                colString += config.TaxNoColumn;
            }

            if (!string.IsNullOrEmpty(config.SupplierNameColumn2))
            {
                if (!string.IsNullOrEmpty(colString)) colString += ",";
                colString += config.SupplierNameColumn2;
            }

        

            // The template selects the collected columns from the contact table without read
            // locks, with all search conditions wrapped in one parenthesized OR group. For
            // example: "SELECT Nr,Zip FROM Contacts WITH (nolock) WHERE ((Zip = '{BillZipCode}'
            // AND Zip != '') )".
            _query = "SELECT " + colString + " FROM " + config.ContactTableName + " WITH (nolock) WHERE (" + where + ")";

            if (!string.IsNullOrEmpty(this._supplierConfig.ArgumentColumn))
            {
                // An argument column restricts the rows further by the '{ARG}' token, which is
                // also left in the text unchanged.
                _query = _query + " AND " + this._supplierConfig.ArgumentColumn + "='{ARG}'";
            }

            _config.FuzzyConfig = _fuzzyImprovement;
            // The matched supplier list is reset to empty before each recognition.
            _config.MatchedSuppliers = new List<FuzzyMatchResultSet>();

            // The supplier configuration is initialized last so that it receives the finished
            // query and the set that already holds any company threshold added above.
            _supplierConfig.Initialize(_fuzzyImprovement, config.DBConnection.Connection, _set, profile.Id, _query, "");
        }

        /// <summary>
        /// Runs one fuzzy pass for one address slot on one page. If the resulting supplier number
        /// hit is new and passes the address-type and debitor filters, it is stamped with field and
        /// match data and appended to ret.
        /// </summary>
        private void RunFuzzyForFieldGroup(RecognitionContainer recognitionContainer, AddressResultContainer ret, Field supplierField, string fieldName, SinglePageResultReader page, List<OrganizationvalreZaAddressType> recognitionAddressTypes)
        {
            // The renamer brackets the fuzzy run: RenameFields1 before RunFuzzyCheck and
            // RenameFields2 after UpdateResultSet. Changing that order would leave the fields
            // renamed.
            var fuzzyFieldRenamer = new valreza.Recognition.ImproveAndNormalize.FuzzyFieldRenamer(); //used only here
            var fuzzyService = IoC_Kernel.Kernel.Instance.Get<IFuzzyImprovementService>();

            var resultSet = recognitionContainer.RecognitionDocument.SupplierResults;

            //we rename the fields - we ignore csv fields at this step - they are equal
            fuzzyFieldRenamer.RenameFields1(resultSet, _fuzzyImprovement, fieldName, page.Page);
            Dictionary<string, List<Domain.Entities.Addresses.Address>> dict = null;
            // Only slot 1 receives the client address dictionary; slots 2 and 3 always get null.
            if (fieldName.EndsWith("1"))
                dict = _clientAddressDict;

            // This is the connection opened in InitializeSupplierConfiguration, shared by the
            // check and the update.
            var dbConnection = _addressConfig.Data.DBConnection.Connection;

            //execute fuzzy
            fuzzyService.RunFuzzyCheck(_fuzzyImprovement, dbConnection, _set, resultSet, page.Page, 0, _config, dict, Domain.Entities.Addresses.AddressConnections.AddressType.Sender);


            // This writes the match for this page back into resultSet, where GetResult below reads
            // it under the slot's field name.
            fuzzyService.UpdateResultSet(_fuzzyImprovement, resultSet, page.Page, _set, dbConnection, _config);

            //remove renaming flag
            fuzzyFieldRenamer.RenameFields2(resultSet, _fuzzyImprovement, fieldName);


            var wgRes = resultSet.GetResult(fieldName, page.Page);

            //to be consistent (Name2, Name3 is on page too low or already there)
            if (wgRes != null && !ret.NumberResults.Contains(wgRes))
            {
                // The hit is dropped when a non-empty type list is given and the hit text parses
                // to a type not in it. Text that does not parse as a type, or a null or empty
                // list, passes through.
                if (recognitionAddressTypes != null && recognitionAddressTypes.Count > 0)
                {
                    OrganizationvalreZaAddressType type;
                    if (OrganizationvalreZaAddressType.TryGetAddressType(wgRes.Text, out type))
                    {
                        if (!recognitionAddressTypes.Contains(type))
                        {
                            return;
                        }
                    }
                }

                // This repeats the debitor rule from Recognize per hit, so a debitor number is
                // rejected before it is stamped or added.
                bool disableForDebitor = recognitionContainer.Profile.GetCustomSettingValue(
                    CaptureThis.Common.Profiles.ProfileCustomSettingConstants.Disable_FF_Recognition_For_Debitor, true);

                if (disableForDebitor)
                {
                    string debitorPrefix = recognitionContainer.Profile.GetCustomSettingValue(CaptureThis.Common.Profiles.ProfileCustomSettingConstants.DEBITOR_PREFIX, "D");
                    if (wgRes.Text.StartsWith(debitorPrefix))
                    {
                        _log.InfoFormat("Debitoren sind für die FF Erkennung deaktiviert!");
                        return;
                    }
                }

                // Threshold and match result come from _fuzzyImprovement.MatchedResult, the state
                // left by the run just made for this slot. These lines must therefore stay after
                // RunFuzzyCheck and UpdateResultSet.
                wgRes.TresholdPoints = _fuzzyImprovement.MatchedResult.Treshold;
                wgRes.MatchResult = _fuzzyImprovement.MatchedResult;
                // The last character of the slot name is parsed, so "SupplierRefId2" gives 2. Slot
                // names must end in a single digit or int.Parse throws.
                wgRes.AddressIndexFromFreeform = int.Parse(fieldName.Substring(fieldName.Length - 1, 1));
                wgRes.FieldId = supplierField.Id;
                wgRes.FieldName = supplierField.Name;
                wgRes.InternalNameOfField = supplierField.InternalName;
                wgRes.InternalValue = wgRes.Text; //not sure why, but this is sometimes null

                //Classification Attribute from Page Object
                if(recognitionContainer.RecognitionDocument != null && recognitionContainer.RecognitionDocument.Pages != null) {
                    // Pages is indexed by page number. The page's first classifier result, or null
                    // when the list is empty, becomes the hit's classification.
                    RecognitionPage recPage = recognitionContainer.RecognitionDocument.Pages[page.Page];
                    if(recPage.ClassifierResults != null) {
                        wgRes.Classification = recPage.ClassifierResults.ElementAtOrDefault(0);
                    }
                }             


                // Called after all stamping, so the OCR item and region reflect the match result
                // just assigned.
                wgRes.UpdateOcrItemAndRegionByMatchResult();

                ret.NumberResults.Add(wgRes);

            }
        }

        /// <summary>
        /// Initializes addressconfig and supplierconfig. This was added for bug #1678
        /// </summary>
        private bool InitializeSupplierConfiguration(Profile profile, Client client)
        {
            var addressService = IoC_Kernel.Kernel.Instance.Get<IAddressService>();
            // The default configuration is inactive, so when no mapping or no config is found the
            // final check fails and false is returned.
            var addressConfigData = new AddressConnectionConfiguration();

            addressConfigData.Active = false;
            //check if there is an addres config mapping 
            _clientId = client != null ? client.Id : Domain.Entities.Addresses.Clients.Client.NonClientId;

            // The mapping is looked up by client id (or the non-client id when there is no
            // client), profile and sender address type.
            if (_clientId > 0)
            {
                _mapping = addressService.GetAddressConfigMapping(_clientId, profile.Id, AddressType.Sender);
            }
            else
            {
                _mapping = addressService.GetAddressConfigMapping(_clientId, profile.Id, AddressType.Sender);
            }


            //now get address config
            _addressConfig = null;
            if (_mapping != null)
            {
                // When this lookup returns null, _addressConfig becomes null and addressConfigData
                // keeps the inactive default.
                var tmpAddressConfig = addressService.GetAddressConfig(_mapping.AddressConfigId);
                if(tmpAddressConfig != null)
                {
                    addressConfigData = tmpAddressConfig.Data;
                }
                _addressConfig = tmpAddressConfig;
            }

            // Args is reset on every call and only filled with the client id when setup succeeds.
            _config.Args = new string[] { };

            if (addressConfigData != null && addressConfigData.UseInternalConnection)
            {
                var dbConnectionFactory = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();                
                // With the internal connection option, the configured connection is replaced by
                // the factory's last set-up connection.
                addressConfigData.DBConnection = dbConnectionFactory.LastSetupDbConnection;
            }

            if (addressConfigData != null && addressConfigData.UseValrezaConnection)
            {
                //ask the supplierservice for the apropreate connection, this might not be the learning connection
                var dbConnectionFactory = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();

                
                // With this option, the supplier configuration is created from the alternative
                // connection together with the factory's last connection.
                var dbConnectionTemp = addressService.GetAlternativeConnection();
                addressConfigData.CreateSupplierConfiguration(AddressType.Sender,
                    dbConnectionFactory.LastSetupDbConnection, this._clientId, dbConnectionTemp);
            }


            // Success needs an active configuration that has a connection. That connection is
            // opened here and later used by RunFuzzyForFieldGroup through _addressConfig.Data when
            // a config was found.
            if (addressConfigData != null && addressConfigData.Active && addressConfigData.DBConnection != null)
            {
                if (_clientId > 0)
                {
                    // A client id of 42 gives Args { "42" }; a non-positive id leaves Args empty.
                    _config.Args = new string[] { _clientId.ToString() };
                }

                addressConfigData.DBConnection.OpenConnection(); //open connection
                
                
                return true;
            }
            else
            {
                // On false, Recognize skips the page loop, and the container stays empty unless it
                // already held hits.
                _log.ErrorFormat("InitializeSupplierConfiguration failed!");
                return false;
            }
        }

       
        /// <summary>
        /// For each hit this resets Dark and Validity, marks it certain according to the configured
        /// security stage, and attaches the supplier entity when one exists. Exceptions are logged
        /// per hit, so one failing lookup does not stop the others.
        /// </summary>
        private void CheckSupplierRecognition(AddressResultContainer container, RecognitionContainer recContainer)
        {
            foreach (RecognitionResult result in container.NumberResults)
            {
                if (result != null)
                {
                    try
                    {
                        result.Dark = false;
                        result.Validity = new ValidityContainer();

                        if (this._addressConfig.Data.Active)
                        {
                            var stageType = result.SecurityStageType;
                            // Configured Automatic makes only Automatic hits certain,
                            // ExpertAutomatic accepts Automatic or ExpertAutomatic hits, and
                            // Expert accepts every hit. For example, an Expert hit under an
                            // ExpertAutomatic configuration keeps the empty validity container.
                            if (_addressConfig.Data.SecurityStage == CaptureThis.Common.Profiles.SecurityStage.Automatic)
                            {
                                if (stageType == SecurityStageType.Automatic)
                                {
                                    result.Validity = new ValidityContainer(ValidityState.Certain, ValiditySource.SupplierId,
                                        MatchingValidity.CompleteMatch, null);
                                }
                            }
                            else if (_addressConfig.Data.SecurityStage == CaptureThis.Common.Profiles.SecurityStage.ExpertAutomatic)
                            {
                                if (stageType == SecurityStageType.Automatic || stageType == SecurityStageType.ExpertAutomatic)
                                {
                                    result.Validity = new ValidityContainer(ValidityState.Certain, ValiditySource.SupplierId,
                                        MatchingValidity.CompleteMatch, null);
                                }
                            }
                            else if (_addressConfig.Data.SecurityStage == CaptureThis.Common.Profiles.SecurityStage.Expert)
                            {
                                result.Validity = new ValidityContainer(ValidityState.Certain, ValiditySource.SupplierId,
                                    MatchingValidity.CompleteMatch, null);
                            }
                        }

                        var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
                        // Without a client the id -1 is used. The supplier is loaded only after
                        // SupplierExists confirms it for this profile, client and address type.
                        if (supplierService.SupplierExists(result.Text, recContainer.Profile.Id,
                            recContainer.Client != null ? recContainer.Client.Id : -1, result.AddressType))
                        {
                            var supplier = supplierService.GetSupplier(result.Text, recContainer.Profile.Id,
                                recContainer.Client != null ? recContainer.Client.Id : -1, result.AddressType);
                            result.LinkedSupplier = supplier;
                        }
                    }
                    catch (Exception e)
                    {
                        _log.Error(e);
                    }
                }
            }
        }

        

        

        /// <summary>
        /// Adds a treshold set to the configuration.
        /// </summary>
        /// <param name="set">The set to add the tresholds to.</param>
        /// <param name="setToValid">If set true the recognition is set to valid if fields are found.</param>
        /// <param name="tresHoldFields">The list of treshold fields.</param>
        /// <param name="securityStage">Stage if automatic, expert or automaticExpert.</param>
        private void AddTresholdset(FuzzyImprovementSet set, bool setToValid, List<FuzzyTresholdField> tresHoldFields, SecurityStageType securityStage)
        {
            // Each stage is recorded once in the recognition stages, and also in the valid stages
            // when setToValid is true; repeated calls don't add duplicates.
            if (!_supplierConfig.RecognitionStages.Contains(securityStage))
            {
                //add stage to recognition stages
                _supplierConfig.RecognitionStages.Add(securityStage);
            }

            if (setToValid && !_supplierConfig.ValidStages.Contains(securityStage))
            {
                _supplierConfig.ValidStages.Add(securityStage);
            }

            FuzzyTresholdSet s = new FuzzyTresholdSet();
            s.SetToValid = setToValid;
            s.Fields = tresHoldFields;
            if (setToValid)
            {
                s.ValidationType = ValidationType.All; //validation is only possible is all are matched
            }
            s.SecurityStage = securityStage;

            // The new set is appended to the given fuzzy set's thresholds, so it takes part in
            // every later run on that set.
            set.Tresholds.Add(s);
        }

        
        /// <summary>
        /// Builds a field whose name is used both as its name and as its value source, and appends
        /// it to the current fuzzy configuration. _fuzzyImprovement must already be loaded.
        /// </summary>
        private FuzzyImprovementField CreateField(FuzzyImprovementType fieldType, bool isPoBox, string column, string fieldName)
        {
            FuzzyImprovementField poBoxField = new FuzzyImprovementField();
            poBoxField.RelatedColumn = column;
            poBoxField.Name = fieldName;
            poBoxField.LoadValueFrom = fieldName;
            poBoxField.IsPoBox = isPoBox;
            poBoxField.Type = fieldType;
            _fuzzyImprovement.Fields.Add(poBoxField);
            return poBoxField;
        }

        /// <summary>
        /// One candidate address block for a page and address slot. The slot-specific fields come
        /// from suffixed names, while the page-wide contact fields are shared by every slot on the
        /// page.
        /// </summary>
        private class TmpAddress
        {
            public string Classification { get; set; }
            public RecognitionResult Zip { get; set; }
            public RecognitionResult City { get; set; }
            public RecognitionResult Street { get; set; }
            public RecognitionResult Company { get; set; }
            public RecognitionResult SupplierId { get; set; }

            /// <summary>
            /// Counts how many of the ten address and contact fields are present; SupplierId and
            /// Classification are not counted. Zip, city and phone present gives 3.
            /// </summary>
            public int FieldCount
            {
                get
                {
                    int ret = 0;
                    if (Zip != null) ret++;
                    if (City != null) ret++;
                    if (Street != null) ret++;
                    if (Company != null) ret++;
                    if (VatId != null) ret++;
                    if (Web != null) ret++;
                    if (Phone != null) ret++;
                    if (Fax != null) ret++;
                    if (TaxNo != null) ret++;
                    if (EMail != null) ret++;
                    return ret;
                }
            }

            public RecognitionResult Phone { get; set; }
            public RecognitionResult Fax { get; set; }
            public RecognitionResult VatId { get; set; }
            public RecognitionResult EMail { get; set; }
            public RecognitionResult Web { get; set; }
            public RecognitionResult TaxNo { get; set; }

            public int Page { get; set; }

            /// <summary>
            /// Uses the linked hit's threshold points truncated to an integer, or 0 without a hit,
            /// so a slot without a hit ranks after any slot whose hit has positive points.
            /// </summary>
            public int Treshold
            {
                get
                {
                    if (SupplierId != null)
                    {
                        return (int)SupplierId.TresholdPoints;
                    }
                 

                    return 0;
                }
            }
            public override string ToString()
            {
                return String.Format("Company: {0}, Street: {1}, Zip: {2}, City: {3}", Company, Street, Zip, City);
            }
        }

        /// <summary>
        /// Builds one candidate per page and slot, ranks the candidates like the hits in Recognize,
        /// and writes the winner's fields back into the result set under their unsuffixed names. It
        /// also clears bank data on every other page.
        /// </summary>
        private void PickoutBestAddressForCompletionRecommendations(List<RecognitionResult> numberResults, RecognitionResultSetBase resultSet,
            List<string> classificationPrio, RecognitionDocument doc, Profile profile)
        {
            List<TmpAddress> addressCollection = new List<TmpAddress>();
            // The same page limit applies here, and the break again relies on page keys arriving
            // in ascending order.
            int maxSenderPage = profile.GetCustomSettingValue<int>(
                        CaptureThis.Common.Profiles.ProfileCustomSettingConstants.
                            Recognition_SenderRecognitionPageNo, 0); //restriction of sender page scan

            //build a collection of all recognized addresses
            foreach (KeyValuePair<int, Dictionary<string, RecognitionResult>> pageResult in resultSet.PageResults)
            {
                int pageNo = pageResult.Key;

                if (maxSenderPage > 0)
                {
                    if (pageNo > maxSenderPage)
                        break;
                }

                var values = pageResult.Value;

                // The contact fields are fetched once per page and copied into all four slot
                // candidates of that page.
                RecognitionResult phone = GetResult(values, "BillPhoneNo");
                RecognitionResult fax = GetResult(values, "BillFaxNo");
                RecognitionResult vatId = GetResult(values, "SalesTaxNo");
                RecognitionResult taxNo = GetResult(values, "TaxNo");
                RecognitionResult email = GetResult(values, "BilleMail");
                RecognitionResult web = GetResult(values, "Website");
                
                string classification = "";
                // The classification stays the empty string when the page or its classifier
                // results are missing.
                if (doc != null && doc.Pages.ContainsKey(pageNo))
                {
                    RecognitionPage page = doc.Pages[pageNo];
                    if (page.ClassifierResults != null)
                    {
                        classification = page.ClassifierResults.ElementAtOrDefault(0);
                    }
                }

                // Slot i reads suffixed fields, so i = 2 reads "BillCity2", "BillZipCode2" and the
                // rest. It pairs them with the hit from SupplierRefId2 on the same page, if one
                // exists.
                for (int i = 0; i < 4; i++)
                {
                    RecognitionResult city = GetResult(values, "BillCity" + i);
                    RecognitionResult zip = GetResult(values, "BillZipCode" + i);
                    RecognitionResult street = GetResult(values, "BillStreet" + i);
                    RecognitionResult company = GetResult(values, "BillCompany" + i);

                    RecognitionResult supplierIdRecognitionResult = numberResults.FirstOrDefault(
                        c => c.AddressIndexFromFreeform == i && c.Page == pageNo);

                    TmpAddress address = new TmpAddress();
                    address.City = city;
                    address.Street = street;
                    address.Zip = zip;
                    address.Company = company;
                    address.SupplierId = supplierIdRecognitionResult;

                    address.Phone = phone;
                    address.Fax = fax;
                    address.VatId = vatId;
                    address.EMail = email;
                    address.Web = web;
                    address.TaxNo = taxNo;
                    address.Classification = classification;
                    address.Page = pageNo;
                    addressCollection.Add(address);
                }
              
            }

            // When every candidate is empty the result set is left untouched.
            if (addressCollection.Any(c => c.FieldCount > 0))
            {
                // The candidate's hit priority comes first, then the page classification, then
                // higher threshold, then more fields present. The first element after sorting is
                // the one written back.
                var addressCol = addressCollection
                    .OrderBy(c => c.SupplierId.GetClassificationPriorizationAndSupplierFound(classificationPrio)) 
                    .ThenBy(c => c.Classification.GetClassificationPriorization(classificationPrio))
                    .ThenByDescending(c => c.Treshold).ThenByDescending(c => c.FieldCount);

                // pick the first
                TmpAddress addr = addressCol.ElementAt(0);

                //update the result set
                resultSet.RemoveResult("BillZipCode");
                // The general results are cleared so that only the winner's values remain under
                // these names.
                resultSet.RemoveResult("BillStreet");
                resultSet.RemoveResult("BillCity");
                resultSet.RemoveResult("BillCompany");
                resultSet.RemoveResult("BilleMail");
                resultSet.RemoveResult("BillFaxNo");
                resultSet.RemoveResult("BillPhoneNo");
                resultSet.RemoveResult("Website");
                resultSet.RemoveResult("TaxNo");
                resultSet.RemoveResult("SalesTaxNo");

                //update


                if (addr.Zip != null && addr.Zip.Region != System.Drawing.Rectangle.Empty)
                {
                    // Slot fields are renamed to the unsuffixed name before they are added. Values
                    // with an empty region are not written back, so a value without a location on
                    // the page is lost.
                    addr.Zip.FieldName = "BillZipCode";
                    resultSet.AddResult(addr.Zip, true); //for autocomplete to work
                }
                if (addr.Street != null && addr.Street.Region != System.Drawing.Rectangle.Empty)
                {
                    addr.Street.FieldName = "BillStreet";
                    resultSet.AddResult(addr.Street, true); //for autocomplete to work
                }
                if (addr.City != null && addr.City.Region != System.Drawing.Rectangle.Empty)
                {
                    addr.City.FieldName = "BillCity";
                    resultSet.AddResult(addr.City, true); //for autocomplete to work
                }
                if (addr.Company != null && addr.Company.Region != System.Drawing.Rectangle.Empty)
                {
                    addr.Company.FieldName = "BillCompany";
                    resultSet.AddResult(addr.Company, true); //for autocomplete to work
                }
                if (addr.EMail != null && addr.EMail.Region != System.Drawing.Rectangle.Empty)
                {
                    // Contact fields already carry their own unsuffixed names and are added
                    // unchanged.
                    resultSet.AddResult(addr.EMail, true); //for autocomplete to work
                }
                if (addr.Fax != null && addr.Fax.Region != System.Drawing.Rectangle.Empty)
                {
                    resultSet.AddResult(addr.Fax, true); //for autocomplete to work
                }
                if (addr.Phone != null && addr.Phone.Region != System.Drawing.Rectangle.Empty)
                {
                    resultSet.AddResult(addr.Phone, true); //for autocomplete to work
                }
                if (addr.TaxNo != null && addr.TaxNo.Region != System.Drawing.Rectangle.Empty)
                {
                    resultSet.AddResult(addr.TaxNo, true); //for autocomplete to work
                }
                if (addr.VatId != null && addr.VatId.Region != System.Drawing.Rectangle.Empty)
                {
                    resultSet.AddResult(addr.VatId, true); //for autocomplete to work
                }
                if (addr.Web != null && addr.Web.Region != System.Drawing.Rectangle.Empty)
                {
                    resultSet.AddResult(addr.Web, true); //for autocomplete to work
                }

                //als remove all non usable values of the page with bank code results
                foreach (KeyValuePair<int, Dictionary<string, RecognitionResult>> pageResult in resultSet.PageResults)
                {
                    // Account numbers and bank codes are removed from every page other than the
                    // winner's. An error on one page is logged and the loop goes on.
                    try
                    {

                        if (pageResult.Key != addr.Page)
                        {
                            RemoveResult("AccountNo", resultSet, pageResult.Key);
                            RemoveResult("BankCode", resultSet, pageResult.Key);

                            //and remove multiple accounts
                            for (int i = 0; i < 1000; i++)
                            {
                                // Indexed variants AccountNo0 to AccountNo999 and BankCode0 to
                                // BankCode999 are removed as well.
                                RemoveResult("AccountNo" + i, resultSet, pageResult.Key);
                                RemoveResult("BankCode" + i, resultSet, pageResult.Key);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }
            }

        }

        /// <summary>
        /// Gets the result for a specified fieldname.
        /// </summary>
        /// <param name="res">Dictionary with result fields</param>
        /// <param name="fieldName">The field name of filter</param>
        /// <returns>The result of the specified field name</returns>
        private RecognitionResult GetResult(Dictionary<string, RecognitionResult> res, string fieldName)
        {
            // Tries the exact key first, then the first value whose OriginalName matches, and
            // otherwise returns null. A null dictionary also gives null.
            if (res != null && res.ContainsKey(fieldName))
            {
                return res[fieldName];
            }
            else
            {
                //Check  Occurrence in all results
                if (res != null)
                {
                    foreach (RecognitionResult r in res.Values)
                    {
                        // This finds a result stored under a different key, for example after
                        // renaming, when it was originally recognized under the requested name.
                        if (r.OriginalName == fieldName)
                        {
                            return r;
                        }
                    }
                }

                return null;
            }
        }


        /// <summary>
        /// Removes the page's entry and, only when the general result for this name comes from the
        /// same page, that general result too. It always returns null.
        /// </summary>
        private RecognitionResult RemoveResult(string fieldName, RecognitionResultSetBase resultSet, int page)
        {
            resultSet.RemoveResult(fieldName, page);

            //also remove general result
            if (resultSet.Fields.ContainsKey(fieldName))
            {
                if (resultSet.Fields[fieldName].Page == page)
                {
                    resultSet.RemoveResult(fieldName);
                }
            }

            return null;
        }
        #endregion
    }
}
