/*
 * Finds, filters, creates and describes post-recognition custom setting rules for a profile; each
 * rule is a set of conditions and actions. GetCustomSettingsByFilter loads every rule through the
 * CI service, narrows the list in place by client and then by user, and then matches the search
 * text. Text in the form "DisplayName=Value;..." is matched as field containers; any other text is
 * matched as free text against a pipe-separated search name built by GetSearchName.
 * GetCustomSettingName and GetAsDataTable turn rules into readable text and table rows, using a
 * field display-name dictionary that CreateFieldNameDict rebuilds from the database on each call.
 * Services come either from Kernel.Instance or from ServiceFactory bound to a unit of work that
 * each method opens and commits itself.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureIntelligence.Services.CustomSettings.Actions;
using valreza.CaptureIntelligence.Services.CustomSettings.Conditions;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Lookup;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace valreza.Learning.Core.Services.CaptureIntelligence
{
    /// <summary>
    /// Stateless apart from the shared logger, so every public method resolves the services and
    /// lookups it needs on each call.
    /// </summary>
    public class CustomSettingService : valreza.Learning.Core.ServiceBase.ServiceBase, ICustomSettingService
    {
        /// <summary>
        /// Many loops below catch per-item exceptions, log them here and continue, so a bad rule or
        /// field usually drops out of a result instead of failing the whole call.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(CustomSettingService));

        /// <summary>
        /// Builds a ";"-separated "DisplayName=Value" string from search containers, the same shape
        /// that GetSearchContainer parses back. Containers with FieldId 0 or less are skipped. For
        /// example, containers (field 7, "ABC") and (field 9, "X") give "Name7=ABC;Name9=X", where
        /// the names come from the field display-name dictionary.
        /// </summary>
        public string GetSearchText(List<CustomSettingFormSearchContainer> searchContainers, int profileId)
        {
            string ret = "";
            foreach (CustomSettingFormSearchContainer formSearchContainerBase in searchContainers)
            {
                try
                {
                    if (formSearchContainerBase.FieldId > 0)
                    {
                        // The separator is appended before any lookup, so if a later step in this
                        // container throws, the ";" stays in the result even though no pair
                        // follows it.
                        if (!string.IsNullOrEmpty(ret))
                            ret += ";";

                        string fieldName = "";
                        IFieldService fieldSrv = Kernel.Instance.Get<IFieldService>();
                        Field field = fieldSrv.GetField(formSearchContainerBase.FieldId);
                        // For address-type fields whose value parses as an integer, the value is
                        // read as a supplier id, and for the three internal names below the
                        // supplier's name is shown instead of the raw id.
                        if (field.IsAddressType() && int.TryParse(formSearchContainerBase.Value, out int supplierId))
                        {
                            if (field.InternalName.Equals("SupplierRefId") ||
                                field.InternalName.Equals("SenderGroup") ||
                                field.InternalName.Equals("PersonalAccount"))
                            {
                                ISupplierService supS = Kernel.Instance.Get<ISupplierService>();
                                string supplierName = supS.GetSupplier(supplierId, true).Name;
                                if (!string.IsNullOrEmpty(supplierName))
                                    fieldName += field.DisplayName + "=" + supplierName;
                            }
                        }
                        // This fallback is used for non-address fields, for non-numeric values and
                        // when the supplier name is empty. It rebuilds the whole field-name
                        // dictionary for every such container, and a field id missing from it
                        // throws, is logged, and leaves that container out.
                        if (string.IsNullOrEmpty(fieldName))
                        {
                            Dictionary<int, string> fieldNameDict = CreateFieldNameDict(profileId);
                            fieldName += fieldNameDict[formSearchContainerBase.FieldId] + "=" + formSearchContainerBase.Value;
                        }
                        ret += fieldName;
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }
            return ret;
        }

        /// <summary>
        /// Sets LastChangeOn to local time and then updates only the priority through the CI
        /// repository inside one unit of work. This is the only method in the class that rethrows
        /// after logging, so callers see a failed update.
        /// </summary>
        public void UpdatePriority(CustomSetting rule)
        {
            try
            {
                using (IUnitOfWork unitOfWork = CreateUnitOfWork())
                {
                    rule.LastChangeOn = DateTime.Now;
                    System.Diagnostics.Debug.WriteLine("PreCommit");

                    var rep = RepositoryFactory.Get<Data.IRepositories.CaptureIntelligence.ICiRepository>(unitOfWork);
                    rep.UpdatePriority(rule);

                    System.Diagnostics.Debug.WriteLine("Commit");
                    // Without this commit the repository change made in this unit of work is not
                    // persisted.
                    unitOfWork.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Loads every rule for the post-recognition event with an empty criteria container and
        /// processing step 4, the same step that Create assigns to new rules.
        /// </summary>
        public List<CustomSetting> GetCustomSettings()
        {
            CiDbContentContainer criteria = new CiDbContentContainer();
            var eventName = CustomSettingEventNameConstants.PostRecognition;
            var ci = this.ServiceFactory.Get<ICIService>();
            List<CustomSetting> settings = ci.GetCustomSettings(criteria, false, 4, eventName);
            return settings;
        }

        /// <summary>
        /// Filter order matters: RunClientFilter and RunUserFilter both remove items from ruleList
        /// in place before any text matching, so an empty search text returns the client- and
        /// user-filtered list rather than every rule.
        /// </summary>
        public List<valreza.Learning.Domain.Entities.CI.CustomSetting> GetCustomSettingsByFilter(string searchText, Profile profile, List<int> clientsToLoad, List<string> userToLoad, List<string> clientExternalNumbers = null)
        {
            var ruleList = GetCustomSettings();
            RunClientFilter(profile.Id, clientsToLoad, ruleList, clientExternalNumbers);
            RunUserFilter(profile, userToLoad, ruleList);

            // in this case we want all rules; no filtering!
            if (string.IsNullOrEmpty(searchText))
                return ruleList;

            // Returns a non-empty list only when every ";" part of the text is
            // "KnownDisplayName=Value"; otherwise the free-text branch below is used.
            List<CustomSettingFormSearchContainer> searchContainers = this.GetSearchContainer(searchText, profile.Id);
            List<CustomSetting> ret = new List<CustomSetting>();
            // Search values are lowercased here, so the free-text matchers below compare them
            // against lowercased rule text.
            string[] searchVals = SplitQuotedText.Split(searchText.ToLower(), new char[] { ';' }).ToArray();

            // An "id=" prefix selects a rule by number. For example, "id=42" strips to "42" and
            // keeps rule 42. "id=42;foo" strips to "42foo", which fails to parse and leaves id at
            // 0, so the id check below is not used.
            int id = -1;
            if (searchText.ToLower().StartsWith("id="))
            {
                string strId = searchText.ToLower().Replace("id=", "").Replace(";", "");
                int.TryParse(strId, out id);
            }

            // wird zur Beschleunigung der Namensgebung benötigt (Performance)
            using (IUnitOfWork unitOfWork = CreateUnitOfWork())
            {
                // Client and supplier-number fields are resolved once here and reused for every
                // rule's search name.
                var clientSrv = ServiceFactory.Get<IClientService>(unitOfWork);

                var clientField = clientSrv.GetClientNumberField(profile.Id);
                var companyField = clientSrv.GetSupplierNumberField(profile.Id);

                // Make Dicts for Performance!
                var conditionsByTypeName = CiTypeManager.GetCustomSettingConditionsDict();
                var actionsByTypeName = CiTypeManager.GetCustomSettingActionsDict();

                foreach (CustomSetting rule in ruleList)
                {
                    bool keepInList = false;

                    // Add FullText Name of rule for faster search;
                    rule.FullNameForSearch = this.GetSearchName(rule, profile.Id, conditionsByTypeName, actionsByTypeName, clientField, companyField);

                    if (id > 0)
                    {
                        if (rule.Id == id)
                            keepInList = true;
                    }
                    if (keepInList == false)
                    {
                        // Free-text matching first requires every search value to occur in some
                        // segment of FullNameForSearch; only if that fails does any single value
                        // found in the description keep the rule.
                        if (searchContainers == null || searchContainers.Count == 0)
                        {
                            keepInList = AddRuleBySearchValues(searchVals, rule);
                            // not found searchs containers and values? maybe the user searched for a displayed text?
                            if (!keepInList)
                            {
                                keepInList = AddRuleBySearchTextDisplay(searchVals, rule);
                            }
                        }
                        else
                        {
                            // if searching by search container
                            keepInList = AddRuleBySearchContainer(searchContainers, rule, conditionsByTypeName, actionsByTypeName);
                        }
                    }
                    if (keepInList)
                    {
                        ret.Add(rule);
                    }
                }
                // Commits the unit of work used by the client service lookups above.
                unitOfWork.Commit();
            }
            return ret;
        }

        /// <summary>
        /// Returns the condition types known to CiTypeManager, without any profile or rule
        /// filtering.
        /// </summary>
        public List<ICustomSettingCondition> GetAllCustomSettingConditions()
        {
            List<ICustomSettingCondition> ret = CiTypeManager.GetCustomSettingConditions();
            return ret;
        }

        /// <summary>
        /// Keeps a rule when any one search value occurs in its lowercased Description (OR
        /// semantics). A blank description logs a warning and never matches.
        /// </summary>
        private static bool AddRuleBySearchTextDisplay(string[] searchValues, Domain.Entities.CI.CustomSetting rule)
        {
            if (string.IsNullOrWhiteSpace(rule.Description))
            {
                _log.WarnFormat("Description for {0} is empty!", rule.Id);
                return false;
            }
            string ruleDescription = rule.Description.ToLower();
            foreach (string searchVal in searchValues)
                if (ruleDescription.Contains(searchVal))
                    return true;
            return false;
        }

        /// <summary>
        /// FullNameForSearch has the form "fieldId::value|fieldId::value"; splitting a segment on
        /// ':' gives [fieldId, "", value], and only the value part is compared. Every search value
        /// must occur in at least one segment (AND semantics). For example, "12::Acme|0::Has
        /// attachment" with search ["acme"] matches the first segment, so foundAmount is 1, which
        /// is at least 1, and the method returns true.
        /// </summary>
        private static bool AddRuleBySearchValues(string[] searchValues, Domain.Entities.CI.CustomSetting rule)
        {
            if (string.IsNullOrWhiteSpace(rule.FullNameForSearch))
            {
                _log.WarnFormat("FullNameForSearch for {0} is empty!", rule.Id);
                return false;
            }
            int foundAmount = 0;

            var checkVals = rule.FullNameForSearch.Split(new char[] { '|' });

            foreach (String searchVal in searchValues)
            {
                try
                {
                    bool found = false;
                    foreach (string checkVal in checkVals)
                    {
                        try
                        {
                            string[] vals = checkVal.Split(new char[] { ':' });
                            // A value that itself contains ':' splits into more than three parts;
                            // such a segment is logged and ignored rather than compared.
                            if (vals.Length > 3)
                            {
                                _log.WarnFormat("Fehler in FullNameForSearch! '{0}'", checkVal);
                            }
                            else
                            {
                                // A segment with fewer than three parts makes this index throw;
                                // the inner catch logs it and moves on to the next segment.
                                string shortCheckVal = vals[2].Trim().ToLower();
                                if (!string.IsNullOrWhiteSpace(shortCheckVal))
                                    if (shortCheckVal.Contains(searchVal))
                                    {
                                        found = true;
                                    }
                            }
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                        }
                    }
                    if (found)
                        foundAmount++;
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }
            // With an empty searchValues array, 0 >= 0 holds, so the rule matches whenever its
            // search name is non-blank.
            bool test = foundAmount >= searchValues.Length;
            return test;
        }

        /// <summary>
        /// Builds the "id::text" segments joined by '|' that AddRuleBySearchValues reads. Field
        /// conditions contribute "fieldId::CheckValue" and other conditions contribute
        /// "0::DisplayName". Client and sender names are then appended, for example
        /// "5::1001|8::77|5::Client Ltd|8::Sender Inc" when field 5 is the client field and field 8
        /// the sender field.
        /// </summary>
        public string GetSearchName(CustomSetting rule, int profileId, Dictionary<string, ICustomSettingCondition> conditionsByTypeName, Dictionary<string, ICustomSettingAction> actionsByTypeName, Field clientField, Field senderField)
        {
            using (IUnitOfWork unitOfWork = this.CreateUnitOfWork())
            {
                string customSettingName = "";
                string clientNumber = null;
                string senderNumber = null;
                foreach (CustomSettingCondition ruleCondition in rule.Conditions)
                {
                    try
                    {
                        // A TypeName missing from the dictionary throws KeyNotFoundException,
                        // which the catch below logs; that condition then adds nothing to the
                        // name.
                        ICustomSettingCondition condition = conditionsByTypeName[ruleCondition.TypeName];
                        if (condition is FieldCondition)
                        {
                            if (!string.IsNullOrEmpty(ruleCondition.Settings))
                            {
                                // Settings of a field condition holds the field id as text; a
                                // non-numeric value throws and the condition is skipped.
                                int fieldId = int.Parse(ruleCondition.Settings);
                                if (!string.IsNullOrEmpty(customSettingName))
                                    customSettingName += "|";
                                customSettingName += fieldId + "::" + ruleCondition.CheckValue;
                                // If several conditions use the client or sender field, the last
                                // one's CheckValue is the one looked up below.
                                if (clientField != null && clientField.Id == fieldId)
                                    clientNumber = ruleCondition.CheckValue;
                                if (senderField != null && senderField.Id == fieldId)
                                    senderNumber = ruleCondition.CheckValue;
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(customSettingName))
                                customSettingName += "|";
                            customSettingName += "0::" + condition.DisplayName;
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }
                Client client = null;
                if (!string.IsNullOrEmpty(clientNumber))
                {
                    IClientService clientSrv = this.ServiceFactory.Get<IClientService>(unitOfWork);
                    client = clientSrv.GetByExternalNumber(clientNumber);
                    if (client != null)
                    {
                        if (!string.IsNullOrEmpty(customSettingName))
                            customSettingName += "|";
                        // clientNumber is only set when clientField is non-null, so clientField is
                        // safe to dereference here.
                        customSettingName += clientField.Id + "::" + client.Name;
                    }
                }
                // The sender name is resolved only after a client was found, because the statistic
                // lookup needs the client id; it is looked up as a Kreditor-type sender.
                if (client != null && !string.IsNullOrEmpty(senderNumber))
                {
                    var statSrv = this.ServiceFactory.Get<IStatisticService>(unitOfWork);
                    string senderName = statSrv.GetSenderName(senderNumber, client.Id, DocumentInputType.Kreditor, profileId);
                    if (!string.IsNullOrEmpty(senderName))
                    {
                        if (!string.IsNullOrEmpty(customSettingName))
                            customSettingName += "|";
                        customSettingName += senderField.Id + "::" + senderName;
                    }
                }
                unitOfWork.Commit();
                return customSettingName;
            }
        }

        /// <summary>
        /// Runs only when the profile setting ENABLE_USER_FILTER is true (default false) and the
        /// filter list is non-empty. It keeps rules whose ChangedBy is in the list by exact string
        /// match; a null ChangedBy is compared as "" and is kept only if the list contains "".
        /// </summary>
        private void RunUserFilter(Profile profile, List<string> userFilter, List<CustomSetting> settings)
        {
            var clientFilterEnabled = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.ENABLE_USER_FILTER, false);
            if (clientFilterEnabled)
            {
                if (userFilter != null && userFilter.Any())
                {
                    // Removals are collected first and applied after the loop, because removing
                    // from settings while enumerating it would throw.
                    var removeList = new List<CustomSetting>();
                    foreach (var setting in settings)
                    {
                        var keepInList = false;
                        if (userFilter.Contains(setting.ChangedBy ?? string.Empty))
                        {
                            keepInList = true;
                        }
                        if (!keepInList) removeList.Add(setting);
                    }
                    foreach (var setting in removeList)
                    {
                        settings.Remove(setting);
                    }
                }
            }
        }

        /// <summary>
        /// Narrows rules to those relevant for the selected clients, in place. Selected ids not
        /// found among the profile's clients are ignored, and external numbers add further clients
        /// that are not already selected.
        /// </summary>
        private void RunClientFilter(int profileId, List<int> selectedClientIds, List<valreza.Learning.Domain.Entities.CI.CustomSetting> rules, List<string> clientExternalNumbers = null)
        {
            var removeList = new List<CustomSetting>();
            var selectedClients = new List<Client>();

            IClientService clientSrv = Kernel.Instance.Get<IClientService>();
            var clients = clientSrv.GetClientsByProfile(profileId);

            var clientField = Kernel.Instance.Get<IFieldService>().GetFieldByInternalName("CompanyOrganizationvalreZa3");

            foreach (var clientId in selectedClientIds)
            {
                var client = clients.FirstOrDefault(x => x.Id == clientId);
                if (client != null) selectedClients.Add(client);
            }

            // Add ClientNumbers
            if (clientExternalNumbers != null && clientExternalNumbers.Any())
            {
                foreach (var clientExternalNumber in clientExternalNumbers)
                {
                    // The inner Any skips an external number that is already represented in
                    // selectedClients, so the same client is not added twice.
                    var client = clients.FirstOrDefault(x => x.ExternalNumber == clientExternalNumber && !selectedClients.Any(y => y.ExternalNumber == clientExternalNumber));
                    if (client != null) selectedClients.Add(client);
                }
            }

            // When no client could be resolved and the profile has more than one client, the else
            // branch below empties the rule list. With zero or one client, the rules are left as
            // they are.
            if (selectedClients.Any())
            {
                // Alle Mandanten sind selektiert!
                if (clients.Count == selectedClientIds.Count) return;

                var conditionsByTypeName = CiTypeManager.GetCustomSettingConditionsDict();
                var actionsByTypeName = CiTypeManager.GetCustomSettingActionsDict();
                foreach (var rule in rules)
                {
                    // selectedClients is non-empty in this branch, so keepRule starts as false and
                    // a rule survives only through one of the paths below.
                    var keepRule = !selectedClients.Any();
                    // Rules with an InList or NotInList condition on the client field are kept
                    // unconditionally; the per-client check below only handles the other rules.
                    if (!rule.Conditions.Any(c => (!string.IsNullOrEmpty(c.Settings) && !string.IsNullOrEmpty(c.CheckType)) &&
                                                 c.Settings.Equals(clientField.Id.ToString()) &&
                                                 (c.RuleName.Equals(CheckType.NotInList.ToString()) ||
                                                  c.RuleName.Equals(CheckType.InList.ToString()))))
                    {
                        foreach (var client in selectedClients)
                        {
                            try
                            {
                                var searchContainers = new List<CustomSettingFormSearchContainer>();

                                var container = new CustomSettingFormSearchContainer(clientField.Id, client.ExternalNumber);
                                container.ShowIfConditionNotExists = true;
                                searchContainers.Add(container);

                                var ret = new List<CustomSetting>();
                                // Passing true for addIfConditonNotExists means a rule with no
                                // condition on the client field counts as matching, so general
                                // rules survive client filtering. One matching client is enough,
                                // so the loop stops at the first hit.
                                var keep = AddRuleBySearchContainer(searchContainers, rule, conditionsByTypeName, actionsByTypeName, true);
                                if (keep)
                                {
                                    ret.Add(rule);
                                    keepRule = true;
                                    break;
                                }
                            }
                            catch (Exception ex)
                            {
                                _log.Error(ex);
                            }
                        }
                    }
                    else
                    {
                        keepRule = true;
                    }
                    if (!keepRule)
                        removeList.Add(rule);
                }
            }
            else
            {
                if (clients.Count > 1)
                {
                    rules.Clear();
                }
            }

            foreach (var item in removeList)
            {
                rules.Remove(item);
            }
        }

        /// <summary>
        /// Builds a six-column table for display. Each row must follow the column order Id,
        /// RegelName, RuleView, Status, ChangedBy and Prio, which GetRowContentsForCustomSetting
        /// produces. Rows that throw are logged and left out.
        /// </summary>
        public DataTable GetAsDataTable(List<Domain.Entities.CI.CustomSetting> customSettings, int profileId)
        {
            var dataTable = new DataTable();

            // Make Dicts for Performance!
            var fieldNameDict = this.CreateFieldNameDict(profileId);

            IClientService clientSrv = Kernel.Instance.Get<IClientService>();
            IFieldService fieldSrv = Kernel.Instance.Get<IFieldService>();

            var clientField = clientSrv.GetClientNumberField(profileId);
            var companyField = fieldSrv.GetFieldByInternalName("CompanyOrganizationvalreZa3");

            // Loads all clients rather than only the profile's; GetCustomSettingName then narrows
            // this list per rule.
            var clients = clientSrv.GetClients();

            var supplierField = clientSrv.GetSupplierNumberField(profileId);
            var senderGroupField = clientSrv.GetSenderGroupField(profileId);

            dataTable.Columns.Add("Id").Caption = "#";
            dataTable.Columns.Add("RegelName");
            dataTable.Columns.Add("RuleView", typeof(valreza.Learning.Domain.Entities.CI.CustomSetting));
            dataTable.Columns.Add("Status");
            dataTable.Columns.Add("ChangedBy");
            dataTable.Columns.Add("Prio");

            foreach (CustomSetting customSetting in customSettings)
            {
                try
                {
                    // The supplier-number field is passed as the sender field expected by
                    // GetRowContentsForCustomSetting.
                    List<object> row = this.GetRowContentsForCustomSetting(profileId, customSetting, clientField, companyField, supplierField, senderGroupField, clients, fieldNameDict);
                    dataTable.Rows.Add(row.ToArray());
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }
            return dataTable;
        }

        /// <summary>
        /// Returns row values in table column order. The readable name comes from
        /// GetCustomSettingName, which also overwrites customSetting.Description as a side effect.
        /// </summary>
        public List<object> GetRowContentsForCustomSetting(int profileId, CustomSetting customSetting, Field clientField, Field companyField, Field senderField, Field senderGroupField, List<Client> clients, Dictionary<int, string> fieldNameDict)
        {
            List<object> row = new List<object>();
            row.Add(customSetting.Id);
            // The condition and action dictionaries are fetched again for each row, so a table
            // build asks CiTypeManager for them once per rule.
            var conditionsByTypeName = CiTypeManager.GetCustomSettingConditionsDict();
            var actionsByTypeName = CiTypeManager.GetCustomSettingActionsDict();
            var customSettingName = this.GetCustomSettingName(customSetting, clientField, companyField, senderField, senderGroupField, clients, fieldNameDict, conditionsByTypeName, actionsByTypeName);
            row.Add(customSettingName);
            row.Add(customSetting);
            // Status is written as its numeric enum value in text form, for example "2" rather
            // than the enum name.
            row.Add((int)customSetting.Status + "" ?? "");
            row.Add(customSetting.ChangedBy);
            // The "0.##" format shows at most two decimals and drops trailing zeros, so a Prio of
            // 2000 shows as "2000" and 1.5 as "1.5".
            row.Add(string.Format("{0:0.##}", customSetting.Prio));
            return row;
        }
        /// <summary>
        /// Places a rule after all existing post-recognition rules: with a current maximum Prio of
        /// 3000, the rule gets 4000. When no rules are loaded, Prio keeps its current value.
        /// </summary>
        public void InitializePriorization(CustomSetting customSetting)
        {
            var allRules = this.GetCustomSettings();
            if (allRules != null && allRules.Any())
            {
                var max = allRules.Max(c => c.Prio);
                customSetting.Prio = max + 1000;
            }
        }

        /// <summary>
        /// Creates an unsaved, active post-recognition rule. Each initialization container becomes
        /// one field condition. Without containers, empty conditions are added for the
        /// CompanyOrganizationvalreZa3 and PersonalAccount fields when those fields exist.
        /// </summary>
        public CustomSetting Create(int profileId, List<CustomSettingFormSearchContainer> initializationContainer)
        {
            CustomSetting ret = new CustomSetting();
            ret.Actions = new List<CustomSettingAction>();
            ret.IsActive = true;
            ret.ProcessingStepId = 4; // PostRecognition
            ret.EventName = CustomSettingEventNameConstants.PostRecognition;

            if (initializationContainer != null && initializationContainer.Any())
            {
                foreach (var container in initializationContainer)
                {
                    CustomSettingCondition fieldCondition = CustomSettingConditionFactory.CreateFieldCondition(container.FieldId, container.Value);
                    ret.Conditions.Add(fieldCondition);
                }
            }
            else
            {
                IFieldService fieldSrv = Kernel.Instance.Get<IFieldService>();
                Field field = fieldSrv.GetFieldByInternalName("CompanyOrganizationvalreZa3");
                if (field != null)
                {
                    var cond = CustomSettingConditionFactory.CreateFieldCondition(field.Id, string.Empty);
                    cond.CheckValue = string.Empty;
                    ret.Conditions.Add(cond);
                }
                field = fieldSrv.GetFieldByInternalName("PersonalAccount");
                if (field != null)
                {
                    var cond = CustomSettingConditionFactory.CreateFieldCondition(field.Id, string.Empty);
                    cond.CheckValue = string.Empty;
                    ret.Conditions.Add(cond);
                }

                // If neither default field exists, a placeholder condition with field id -1 is
                // added, so a new rule starts with at least one condition in both branches.
                if (ret.Conditions.Count == 0)
                {
                    var conditoon = CustomSettingConditionFactory.CreateFieldCondition(-1, "");
                    conditoon.CheckValue = "";
                    ret.Conditions.Add(conditoon);
                }
            }

            // Actions was assigned an empty list above and nothing adds to it, so every created
            // rule starts with exactly one SetDocumentDark action.
            if (ret.Actions.Count == 0)
            {
                var action = SetDocumentDark.Create();
                ret.Actions.Add(action);
            }
            return ret;
        }

        /// <summary>
        /// Appends a condition whose TypeName is the type's assembly-qualified name and whose
        /// Settings is empty, meaning it refers to no field.
        /// </summary>
        private static void CreateCondition(Type type, Domain.Entities.CI.CustomSetting ret)
        {
            var condition = new CustomSettingCondition();
            condition.Settings = "";
            condition.TypeName = type.AssemblyQualifiedName;

            ret.Conditions.Add(condition);
        }

        /// <summary>
        /// Convenience overload that resolves the fields, clients and field-name dictionary for one
        /// rule and then delegates to the full overload; building a table through this path repeats
        /// those lookups for every rule.
        /// </summary>
        public List<object> GetRowContentsForCustomSetting(int profileId, CustomSetting rule)
        {
            var fieldNameDict = CreateFieldNameDict(profileId);

            IClientService clientSrv = Kernel.Instance.Get<IClientService>();
            IFieldService fieldSrv = Kernel.Instance.Get<IFieldService>();

            var clientField = clientSrv.GetClientNumberField(profileId);
            var companyField = fieldSrv.GetFieldByInternalName("CompanyOrganizationvalreZa3");

            var clients = clientSrv.GetClients();

            var supplierField = clientSrv.GetSupplierNumberField(profileId);
            var senderGroupField = clientSrv.GetSenderGroupField(profileId);

            var row = GetRowContentsForCustomSetting(profileId, rule, clientField, companyField, supplierField, senderGroupField, clients, fieldNameDict);
            return row;
        }

        /// <summary>
        /// Resolves the same lookups as the row overload and returns only the readable rule name.
        /// Like the full overload, it also sets the rule's Description.
        /// </summary>
        public string GetCustomSettingName(int profileId, CustomSetting customSetting)
        {
            var fieldNameDict = CreateFieldNameDict(profileId);

            IClientService clientSrv = Kernel.Instance.Get<IClientService>();
            IFieldService fieldSrv = Kernel.Instance.Get<IFieldService>();

            var clientField = clientSrv.GetClientNumberField(profileId);
            var companyField = fieldSrv.GetFieldByInternalName("CompanyOrganizationvalreZa3");

            var clients = clientSrv.GetClients();

            var supplierField = clientSrv.GetSupplierNumberField(profileId);
            var senderGroupField = clientSrv.GetSenderGroupField(profileId);

            var conditionsByTypeName = CiTypeManager.GetCustomSettingConditionsDict();
            var actionsByTypeName = CiTypeManager.GetCustomSettingActionsDict();
            var customSettingName = this.GetCustomSettingName(customSetting, clientField, companyField, supplierField, senderGroupField, clients, fieldNameDict, conditionsByTypeName, actionsByTypeName);
            return customSettingName;
        }

        /// <summary>
        /// Public entry point for sorting one condition. It passes the supplier-number field as the
        /// sender field and no condition dictionary, so only a TypeName containing "FieldCondition"
        /// is treated as a field condition.
        /// </summary>
        public int GetOrderedFieldIndex(CustomSettingCondition ruleCondition, int profileId)
        {
            int ret = 0;
            IClientService clientSrv = Kernel.Instance.Get<IClientService>();
            var cfField = clientSrv.GetClientNumberField(profileId);
            var cfField2 = clientSrv.GetSupplierNumberField(profileId);
            var cfField3 = clientSrv.GetSenderGroupField(profileId);
            ret = this.GetOrderedFieldIndex(ruleCondition, cfField2, cfField3, cfField, null);
            return ret;
        }

        /// <summary>
        /// Returns the lookup service's display order for the field named in Settings. Non-field
        /// conditions, non-numeric Settings and any exception give 0, which sorts them alongside
        /// index 0.
        /// </summary>
        private int GetOrderedFieldIndex(CustomSettingCondition ruleCondition, Field senderField, Field senderGroupField, Field clientField, Dictionary<string, ICustomSettingCondition> conditionsByTypeName)
        {
            int ret = 0;
            try
            {
                bool hasField = false;
                if (ruleCondition.TypeName.Contains("FieldCondition"))
                    hasField = true;
                else
                if (conditionsByTypeName != null && conditionsByTypeName.ContainsKey(ruleCondition.TypeName))
                {
                    // The ContainsKey check above already guarantees the key, so this lookup
                    // cannot fail.
                    ICustomSettingCondition condition = conditionsByTypeName?[ruleCondition.TypeName];
                    if (condition is FieldCondition) hasField = true;
                }
                if (hasField)
                {
                    int fieldId;
                    if (int.TryParse(ruleCondition.Settings, out fieldId))
                    {
                        ILookupRuleService lookUpSrv = Kernel.Instance.Get<ILookupRuleService>();
                        ret = lookUpSrv.GetOrderedFieldIndex(fieldId, senderField, senderGroupField, clientField, null);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return ret;
            }
            return ret;
        }

        /// <summary>
        /// Produces "condition texts" + " " + "action texts" for display. Conditions are ordered by
        /// field index, and OrderBy keeps the stored order for equal indexes. The clients list is
        /// narrowed as conditions are read, so a client or company condition affects the text of
        /// the conditions that follow it.
        /// </summary>
        public string GetCustomSettingName(CustomSetting rule, Field clientField, Field companyField, Field senderField, Field senderGroupField, List<Client> clients, Dictionary<int, string> fieldDisplayNames, Dictionary<string, ICustomSettingCondition> conditionsByTypeName, Dictionary<string, ICustomSettingAction> actionsByTypeName)
        {
            string customSettingName = "";

            var fieldSer = Kernel.Instance.Get<IValueListService>();
            var orderedFields = rule.Conditions.OrderBy(c => this.GetOrderedFieldIndex(c, senderField, senderGroupField, clientField, conditionsByTypeName)).ToArray();
            foreach (CustomSettingCondition ruleCondition in orderedFields)
            {
                if (!string.IsNullOrEmpty(customSettingName))
                    customSettingName += " ";
                if (!string.IsNullOrEmpty(ruleCondition.TypeName))
                {
                    // Compares Settings with the client field id as text. Because clients is
                    // reassigned, the narrowing to the matching external number carries into every
                    // later condition.
                    if (ruleCondition.Settings == (clientField.Id + "" ?? ""))
                    {
                        clients = clients.Where(x => x.ExternalNumber == ruleCondition.CheckValue).ToList();
                    }

                    if (ruleCondition.Settings == (companyField.Id + "" ?? "") && !string.IsNullOrEmpty(ruleCondition.CheckValue))
                    {
                        var val = ruleCondition.CheckValue;
                        // Looks the company value up in the first value list of the company field;
                        // if that entry carries a client id greater than 0, only that client
                        // remains.
                        var cache = fieldSer.CreateDatabaseSearchCache(companyField.ValueLists[0], false);
                        var entry = cache.GetEntryByKey(val, -1, null, true);

                        var clientId = entry?.ClientId ?? -1;
                        if (clientId > 0)
                        {
                            clients = clients.Where(x => x.Id == clientId).ToList();
                        }
                    }
                    // A TypeName missing from the dictionary throws here; GetAsDataTable catches
                    // it per row, but the public single-rule overloads do not.
                    var cond = conditionsByTypeName[ruleCondition.TypeName];
                    FieldCondition fieldCond = cond as FieldCondition;
                    string conditionText = (fieldCond != null)
                                               ? fieldCond.GetTextForDataTable(fieldDisplayNames, ruleCondition, clients)
                                               : cond.GetTextForDataTable(fieldDisplayNames, ruleCondition);
                    // These two translation keys are format strings and receive Settings, so the
                    // text can name the field id that was not selected or not found.
                    if (conditionText.Equals(TranslationKeys.Kein_Feld_ausgewaehlt) || conditionText.Equals(TranslationKeys.Kein_Feld_gefunden))
                    {
                        ITranslationService translSrv = Kernel.Instance.Get<ITranslationService>();
                        var text = translSrv.Translate(conditionText);
                        conditionText = string.Format(text, ruleCondition.Settings);
                    }
                    // Text from conditions other than field and table conditions is passed through
                    // translation, and the translated text is used unless it contains "[en]", in
                    // which case the original text is kept.
                    if (!ruleCondition.TypeName.Contains("FieldCondition") && !ruleCondition.TypeName.Contains("TableCondition"))
                    {
                        var translatedText = Kernel.Instance.Get<ITranslationService>().Translate(conditionText);
                        if (!translatedText.Contains("[en]"))
                        {
                            conditionText = translatedText;
                        }
                    }

                    customSettingName += conditionText;
                }
                else
                    customSettingName += ruleCondition.ToString();
            }
            string ret = "";
            // Action texts are joined with single spaces in stored order; an action with no
            // TypeName falls back to its ToString().
            foreach (CustomSettingAction ruleAction in rule.Actions)
            {
                if (!string.IsNullOrEmpty(ret))
                    ret += " ";
                if (!string.IsNullOrEmpty(ruleAction.TypeName))
                {
                    ICustomSettingAction action = actionsByTypeName[ruleAction.TypeName];
                    ret += action.GetTextForDataTable(fieldDisplayNames, ruleAction);
                }
                else
                    ret += ruleAction.ToString();
            }
            // Description stores the full untruncated text, which is what
            // AddRuleBySearchTextDisplay later searches; only the returned name is shortened.
            string description = customSettingName + " " + ret;
            // Shortening applies only when the combined text exceeds 120 characters. For example,
            // a 100-character condition part and a 30-character action part give 131, so the
            // condition part is cut to 77 characters plus "..." (80) while the actions stay as
            // they are, and the result is 111 characters.
            if (description.Length > 120)
            {
                if (customSettingName.Length > 80)
                    customSettingName = customSettingName.Substring(0, 77) + "...";
                if (ret.Length > 40)
                    ret = ret.Substring(0, 37) + "...";
            }
            rule.Description = description;
            var complete = customSettingName + " " + ret;
            return complete;
        }

        /// <summary>
        /// Maps every field id to its display name for the profile's first doctype. If the profile
        /// has no doctype, the error is logged and an empty dictionary is returned, which makes
        /// later name lookups fail or find nothing.
        /// </summary>
        public Dictionary<int, string> CreateFieldNameDict(int profileId)
        {
            var fieldNameDict = new Dictionary<int, string>();
            using (IUnitOfWork unitOfWork = this.CreateUnitOfWork())
            {
                IProfileService profileSrv = this.ServiceFactory.Get<IProfileService>(unitOfWork);
                IDoctypeService doctypeSrv = this.ServiceFactory.Get<IDoctypeService>(unitOfWork);
                IFieldService fieldSrv = this.ServiceFactory.Get<IFieldService>(unitOfWork);

                Profile profile = profileSrv.GetById(profileId);
                var docTypeList = doctypeSrv.GetDoctypesForProfile(profile);

                var doctype = docTypeList.FirstOrDefault();
                if (doctype != null)
                {
                    int doctypeId = doctype.Id;

                    // All fields returned by the field service are added, not only those used by
                    // this profile's doctype.
                    List<Field> fields = fieldSrv.GetFields();
                    foreach (Field field in fields)
                    {
                        int fieldId = field.Id;
                        AddFieldsToDict(fieldNameDict, fieldId, doctypeId);
                    }
                }
                else
                {
                    _log.ErrorFormat("Keine Dokumenttypen für {0} definiert!", profile.Name);
                }
                unitOfWork.Commit();
            }
            return fieldNameDict;
        }

        /// <summary>
        /// Adds a field only once; the doctype-specific display name wins, and the field's Name is
        /// used when that is empty.
        /// </summary>
        private static void AddFieldsToDict(Dictionary<int, string> fieldNameDict, int fieldId, int doctypeId)
        {
            if (!fieldNameDict.ContainsKey(fieldId))
            {
                IFieldService fieldSer = Kernel.Instance.Get<IFieldService>();
                string displayName = fieldSer.GetDisplayName(fieldId, doctypeId);
                if (!string.IsNullOrEmpty(displayName))
                    fieldNameDict[fieldId] = displayName;
                else
                {
                    Field field = fieldSer.GetField(fieldId);
                    fieldNameDict[fieldId] = field.Name;
                }
            }
        }

        /// <summary>
        /// Parses "DisplayName=Value;DisplayName=Value" into field search containers, all or
        /// nothing. For example, "Supplier=4711;Amount=10" gives two containers when both names are
        /// known, while "Supplier=4711;abc" gives an empty list.
        /// </summary>
        private List<CustomSettingFormSearchContainer> GetSearchContainer(string text, int profileId)
        {
            List<CustomSettingFormSearchContainer> customContainer = new List<CustomSettingFormSearchContainer>();

            var fieldNameDict = this.CreateFieldNameDict(profileId);

            string[] searchVals = text.Split(new char[] { ';' });
            IFieldService fieldSrv = Kernel.Instance.Get<IFieldService>();
            foreach (String searchVal in searchVals)
            {
                // An '=' missing or at position 0 aborts the whole parse. The value is everything
                // after the first '=', so "Note=a=b" searches for "a=b".
                int index = searchVal.IndexOf("=");
                if (index < 1)
                    return new List<CustomSettingFormSearchContainer>();
                string field = searchVal.Substring(0, index);
                string searchText = searchVal.Substring(index + 1, searchVal.Length - (index + 1));
                int fieldId = -1;
                // Get Field ID
                foreach (KeyValuePair<int, string> fieldPair in fieldNameDict)
                {
                    if (fieldPair.Value == field)
                    {
                        fieldId = fieldPair.Key;
                        break;
                    }
                }
                if (fieldId == -1)
                    return new List<CustomSettingFormSearchContainer>();

                var formContainer = new CustomSettingFormSearchContainer(fieldId, searchText);

                // finally set fieldSearchContainer Field;
                Field foField = fieldSrv.GetField(fieldId);
                formContainer.SetField(foField);

                customContainer.Add(formContainer);
            }
            return customContainer;
        }

        /// <summary>
        /// Returns true only when every search container is matched (AND semantics): a container
        /// that is not found stops the loop, and the hit count must equal the container count. For
        /// example, a search for field 5 = "1001" matches a rule whose field-5 condition is EqualTo
        /// "1001", and fails for EqualTo "1002".
        /// </summary>
        private static bool AddRuleBySearchContainer(List<CustomSettingFormSearchContainer> searchValues, CustomSetting customSetting, Dictionary<string, ICustomSettingCondition> conditionsByTypeName, Dictionary<string, ICustomSettingAction> actionsByTypeName, bool addIfConditonNotExists = false)
        {
            int hits = 0;
            foreach (CustomSettingFormSearchContainer searchValue in searchValues)
            {
                bool found = false;
                bool foundFieldDefined = false;
                foreach (CustomSettingCondition ruleCondition in customSetting.Conditions)
                {
                    // A TypeName missing from the dictionary throws and is not caught in this
                    // method.
                    var condition = conditionsByTypeName[ruleCondition.TypeName];
                    if (condition is FieldCondition)
                    {
                        if (!string.IsNullOrEmpty(ruleCondition.Settings))
                        {
                            int fieldId = int.Parse(ruleCondition.Settings);
                            // The first condition on the searched field decides the result,
                            // because every branch below ends with break.
                            if (fieldId == searchValue.FieldId)
                            {
                                foundFieldDefined = true;
                                // EqualTo and NotEqualTo compare case-insensitively, while
                                // DoesNotContain and the fallback contains check compare
                                // case-sensitively.
                                if (ruleCondition.RuleName.Equals(CheckType.EqualTo.ToString()))
                                {
                                    if (string.Equals(ruleCondition.CheckValue, searchValue.Value, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        hits++;
                                        found = true;
                                    }
                                    break;
                                }
                                else
                                if (ruleCondition.RuleName.Equals(CheckType.NotEqualTo.ToString()))
                                {
                                    if (!string.Equals(ruleCondition.CheckValue, searchValue.Value, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        hits++;
                                        found = true;
                                    }
                                    break;
                                }
                                else
                                if (ruleCondition.RuleName.Equals(CheckType.DoesNotContain.ToString()))
                                {
                                    // A null CheckValue counts as not containing the value, so
                                    // DoesNotContain matches.
                                    if (ruleCondition.CheckValue == null || !ruleCondition.CheckValue.Contains(searchValue.Value))
                                    {
                                        hits++;
                                        found = true;
                                    }
                                    break;
                                }

                                // Any rule name not handled above is treated as a contains check.
                                if (ruleCondition.CheckValue != null && ruleCondition.CheckValue.Contains(searchValue.Value))
                                {
                                    hits++;
                                    found = true;
                                }
                                break;
                            }
                            else
                            {
                                // Wenn im Feld die Buchungsgruppe steht und die Anfrage auf nen Address-Feld geht durchsuchen wir das einfach mal
                                var sourceFieldId = int.Parse(ruleCondition.Settings);

                                // The cross-match between a SenderGroup condition and a
                                // SupplierRefId search (or the reverse) applies only when the
                                // condition's CheckValue parses as an integer.
                                if (int.TryParse(ruleCondition.CheckValue, out int senderGroupId))
                                {
                                    IFieldService fieldSrv = Kernel.Instance.Get<IFieldService>();
                                    var sourceField = fieldSrv.TryGetField(sourceFieldId);

                                    if (sourceField != null && sourceField.InternalName.Equals("SenderGroup"))
                                    {
                                        var desField = fieldSrv.TryGetField(searchValue.FieldId);
                                        if (desField != null && desField.InternalName.Equals("SupplierRefId"))
                                        {
                                            // A SenderGroup condition counts as defined for a
                                            // SupplierRefId search, so the fallback below cannot
                                            // accept it when no supplier in the group matches.
                                            foundFieldDefined = true;

                                            ISupplierService supplierSrv = Kernel.Instance.Get<ISupplierService>();

                                            if (senderGroupId > 0)
                                            {
                                                var listSuppliers = supplierSrv.GetSuppliersBySenderGroup(senderGroupId, true);
                                                if (listSuppliers != null && listSuppliers.Any(x => x.CustomerSupplierNumber.Equals(searchValue.Value)))
                                                {
                                                    found = true;
                                                    hits++;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    else if (sourceField != null && sourceField.InternalName.Equals("SupplierRefId"))
                                    {
                                        // In the reverse case, the search value is read as a
                                        // sender group id, or resolved by name when it is not
                                        // numeric. The rule's supplier number must then belong to
                                        // that group. foundFieldDefined is not set on this path.
                                        var desField = fieldSrv.GetField(searchValue.FieldId);
                                        if (desField != null && desField.InternalName.Equals("SenderGroup"))
                                        {
                                            ISupplierService supplierSrv = Kernel.Instance.Get<ISupplierService>();

                                            // A failed TryParse sets senderGroupId to 0, so
                                            // without a sender group found by name the check below
                                            // is skipped.
                                            if (!int.TryParse(searchValue.Value, out senderGroupId))
                                            {
                                                var senderGroupName = searchValue.Value;
                                                var senderGroupSupplier = supplierSrv.GetSenderGroupSupplierByName(senderGroupName);
                                                if (senderGroupSupplier != null)
                                                {
                                                    senderGroupId = senderGroupSupplier.Id;
                                                }
                                            }

                                            if (senderGroupId > 0)
                                            {
                                                var listSuppliers = supplierSrv.GetSuppliersBySenderGroup(senderGroupId, true);
                                                if (listSuppliers != null &&
                                                    listSuppliers.Any(x => x.CustomerSupplierNumber.Equals(ruleCondition.CheckValue)))
                                                {
                                                    found = true;
                                                    hits++;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // When no condition refers to the searched field, the container still counts as a
                // hit if the caller asked for it or the container has ShowIfConditionNotExists
                // set; RunClientFilter uses this to keep rules that do not mention the client
                // field.
                if (!foundFieldDefined)
                {
                    if (addIfConditonNotExists || searchValue.ShowIfConditionNotExists)
                    {
                        hits++;
                        found = true;
                    }
                }
                if (!found)
                    break;
            }
            if (hits == searchValues.Count)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Adds the rule to ret when every check value occurs in some condition or action
        /// CheckValue, after lowercasing that CheckValue. Conditions are searched first, and
        /// actions only when no condition matched.
        /// </summary>
        [Obsolete("Use AddRuleBySearchContainer or AddRuleBySearchValues")]
        private static void AddRuleByCheckVals(string[] checkVals, CustomSetting customSetting, List<CustomSetting> ret, Dictionary<string, ICustomSettingCondition> conditionsByTypeName, Dictionary<string, ICustomSettingAction> actionsByTypeName)
        {
            int hits = 0;
            foreach (String checkVal in checkVals)
            {
                bool found = false;
                foreach (CustomSettingCondition ruleCondition in customSetting.Conditions)
                {
                    if (ruleCondition.CheckValue != null)
                    {
                        if (ruleCondition.CheckValue.ToLower().Contains(checkVal))
                        {
                            hits++;
                            found = true;
                            break;
                        }
                    }
                }
                if (found)
                    continue;

                foreach (CustomSettingAction ruleAction in customSetting.Actions)
                {
                    if (ruleAction.CheckValue != null)
                    {
                        if (ruleAction.CheckValue.ToLower().Contains(checkVal))
                        {
                            hits++;
                            break;
                        }
                    }
                }
            }
            // A match in an action increments hits without setting found, and found is not read
            // after the action loop, so a value found in either place counts once.
            if (hits == checkVals.Length)
                ret.Add(customSetting);
        }
    }
}
