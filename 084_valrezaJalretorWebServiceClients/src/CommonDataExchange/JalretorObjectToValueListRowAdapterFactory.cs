/*
 * Turns records returned by the web-service clients into value-list rows: tax codes, cost centers,
 * general ledger accounts, payment conditions, cost objects, projects and users. The public Create
 * over an object sequence takes a context from the first object and loads that context's
 * value-mapping entries through the IoC kernel. It then sends each object, by runtime type, to a
 * private Create overload that fills one ValueListRowAdapter. A failure on one object is logged
 * and added to the report, and the loop goes on. Caller-supplied ignore flags are applied last,
 * and the DataTable overload is not supported.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Tools;
using valreza.ImportExport.Import;
using valreza.ImportExport.Import.ValueListHelper;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.ValueMapping;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;
using valreza.Jalretor.WebServiceClients.JalretorTaxCode;
using valreza.Jalretor.WebServiceClients.JalretorCostCenter;
using valreza.Jalretor.WebServiceClients.JalretorGenLedgAccount;
using valreza.Jalretor.WebServiceClients.JalretorPaymentCondition;
using valreza.Jalretor.WebServiceClients.JalretorCostObject;
using valreza.Jalretor.WebServiceClients.JalretorProject;
using valreza.Jalretor.WebServiceClients.JalretorUser;

namespace valreza.Jalretor.WebServiceClients.CommonDataExchange
{
    /// <summary>
    /// Has no instance fields; the only field is the static logger, so each Create call depends
    /// only on its arguments and on the mapping service it resolves.
    /// </summary>
    public class JalretorObjectToValueListRowAdapterFactory : ValueListRowAdapterFactoryBase, IValueListRowAdapterFactory
    {
        #region Create

        /// <summary>
        /// The external client number goes into the "CompanyOrganizationalUnit3" column; it is null
        /// when the caller passes no client.
        /// </summary>
        private ValueListRowAdapter Create(TaxCode obj, string externalClientNumber)
        {
            var returnValue = new ValueListRowAdapter(obj.Key, obj.Text, obj.Percentage);
            returnValue.ColumnValuePairs.Add("CompanyOrganizationalUnit3", externalClientNumber);
            return returnValue;
        }

        /// <summary>
        /// The synonym text joins Designation and Designation2 with a space only when Designation2
        /// has visible content: "Sales" and "North" give "Sales North", while "Sales" and "  " give
        /// "Sales". Mapped added fields are appended after the fixed columns.
        /// </summary>
        private ValueListRowAdapter Create(CostCenter obj, List<ValueMappingEntry> valueMappingEntries, string externalClientNumber)
        {
            var synonyms = obj.Designation;
            if (!string.IsNullOrWhiteSpace(obj.Designation2))
            {
                synonyms += " " + obj.Designation2;
            }
            var returnValue = new ValueListRowAdapter(obj.Key, obj.Designation);
            returnValue.ColumnValuePairs.Add("Suchtexte", synonyms);
            returnValue.ColumnValuePairs.Add("CompanyOrganizationalUnit3", externalClientNumber);
            AddMappedFields(obj, valueMappingEntries, returnValue);
            return returnValue;
        }

        /// <summary>
        /// For each added field, the first mapping entry whose InputValue equals the field name,
        /// ignoring case, supplies the output column name; fields with no matching entry are
        /// skipped. Any exception is logged and swallowed, so the row is still added with the pairs
        /// it got before the failure. With no mapping entries at all, the added fields are never
        /// examined.
        /// </summary>
        private static void AddMappedFields(CostCenter obj, List<ValueMappingEntry> valueMappingEntries, ValueListRowAdapter valueListRowAdapter)
        {
            if (valueMappingEntries.Any())
            {
                try
                {
                    if (obj.AddedFieldTab?.Length > 0)
                    {
                        // Sorting by Name puts mapped columns in the same order for every cost
                        // center, whatever order the service returned them in.
                        foreach (var addedField in obj.AddedFieldTab.OrderBy(x => x.Name))
                        {
                            var valueMappingEntry = valueMappingEntries.FirstOrDefault(x => string.Equals(x.InputValue, addedField.Name, StringComparison.InvariantCultureIgnoreCase));
                            if (valueMappingEntry == null)
                            {
                                continue;
                            }
                            var outputColumnName = valueMappingEntry.OutputValue;
                            // IntValueSpecified decides between the two values: with the flag set
                            // and IntValue 7, a boxed 7 is used even if StringValue is filled. The
                            // cast to object gives both branches a common type.
                            var usedValue = addedField.IntValueSpecified ? (object)addedField.IntValue : addedField.StringValue;
                            // The console trace is written only when the process runs
                            // interactively.
                            if (Environment.UserInteractive)
                            {
                                Console.WriteLine($"Kostenstelle: {obj.Key} Name:{addedField.Name} Text:{addedField.Text} String:{addedField.StringValue} Type:{addedField.Type} UsedValue:{usedValue}");
                            }
                            valueListRowAdapter.ColumnValuePairs.Add(outputColumnName, usedValue);
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }
        }


        /// <summary>
        /// Unlike the other types, the combined synonym text is passed as the row text, and Key is
        /// passed as the third constructor argument and stored again under "Value" and
        /// "ExportWert".
        /// </summary>
        private ValueListRowAdapter Create(GenLedgAccount obj, string externalClientNumber)
        {
            var synonyms = obj.Designation;
            if (!string.IsNullOrWhiteSpace(obj.Designation2))
            {
                synonyms += " " + obj.Designation2;
            }
            var returnValue = new ValueListRowAdapter(obj.Key, synonyms, obj.Key);
            returnValue.ColumnValuePairs.Add("CostCenter", obj.CostCenter);
            returnValue.ColumnValuePairs.Add("CostElement", obj.CostElement);
            returnValue.ColumnValuePairs.Add("CostType", obj.CostType);
            returnValue.ColumnValuePairs.Add("Value", obj.Key);
            // A tax code of zero or less is stored as null, so 0 becomes null and 19 becomes 19m.
            returnValue.ColumnValuePairs.Add("TaxCode", obj.TaxCode > 0 ? (decimal?)obj.TaxCode : null);
            returnValue.ColumnValuePairs.Add("ExportWert", obj.Key);
            returnValue.ColumnValuePairs.Add("Suchtexte", synonyms);
            returnValue.ColumnValuePairs.Add("CompanyOrganizationalUnit3", externalClientNumber);
            return returnValue;
        }

        /// <summary>
        /// Each optional number from the service carries a Specified flag; an unset value becomes
        /// null rather than the type's default of 0, so a missing discount is not stored as a
        /// zero-day or zero-percent discount.
        /// </summary>
        private ValueListRowAdapter Create(PaymentCondition obj, string externalClientNumber)
        {
            int? discountDays1 = obj.DiscountDays1Specified ? (int?)obj.DiscountDays1 : null;
            decimal? discountPercent1 = obj.DiscountPercent1Specified ? (decimal?)obj.DiscountPercent1 : null;

            int? discountDays2 = obj.DiscountDays2Specified ? (int?)obj.DiscountDays2 : null;
            decimal? discountPercent2 = obj.DiscountPercent2Specified ? (decimal?)obj.DiscountPercent2 : null;

            int? dueDays = obj.DueDaysSpecified ? (int?)obj.DueDays : null;

            var returnValue = new ValueListRowAdapter(obj.Key, obj.Designation);
            returnValue.ColumnValuePairs.Add("Designation", obj.Designation);
            returnValue.ColumnValuePairs.Add("DiscountDays1", discountDays1);
            returnValue.ColumnValuePairs.Add("DiscountPercent1", discountPercent1);
            returnValue.ColumnValuePairs.Add("DiscountDays2", discountDays2);
            returnValue.ColumnValuePairs.Add("DiscountPercent2", discountPercent2);
            returnValue.ColumnValuePairs.Add("DueDays", dueDays);
            returnValue.ColumnValuePairs.Add("CompanyOrganizationalUnit3", externalClientNumber);
            return returnValue;
        }

        /// <summary>
        /// Produces the same columns as a project row, but adds the client number before the
        /// synonym text, so the column order differs.
        /// </summary>
        private ValueListRowAdapter Create(CostObject obj, string externalClientNumber)
        {
            var returnValue = new ValueListRowAdapter(obj.Key, obj.Designation);
            returnValue.ColumnValuePairs.Add("CompanyOrganizationalUnit3", externalClientNumber);
            var synonyms = obj.Designation;
            if (!string.IsNullOrWhiteSpace(obj.Designation2))
            {
                synonyms += " " + obj.Designation2;
            }
            returnValue.ColumnValuePairs.Add("Suchtexte", synonyms);
            return returnValue;
        }

        private ValueListRowAdapter Create(Project obj, string externalClientNumber)
        {
            var synonyms = obj.Designation;
            if (!string.IsNullOrWhiteSpace(obj.Designation2))
            {
                synonyms += " " + obj.Designation2;
            }
            var returnValue = new ValueListRowAdapter(obj.Key, obj.Designation);
            returnValue.ColumnValuePairs.Add("Suchtexte", synonyms);
            returnValue.ColumnValuePairs.Add("CompanyOrganizationalUnit3", externalClientNumber);
            return returnValue;
        }

        /// <summary>
        /// Description falls back to Key when Name is blank. No client-number column is added, and
        /// the constructor gets only the key.
        /// </summary>
        private ValueListRowAdapter Create(User obj)
        {
            var name = obj.Name;
            if (string.IsNullOrWhiteSpace(name))
            {
                name = obj.Key;
            }
            var returnValue = new ValueListRowAdapter(obj.Key);
            returnValue.ColumnValuePairs.Add("Number", obj.Key);
            returnValue.ColumnValuePairs.Add("Description", name);
            returnValue.ColumnValuePairs.Add("DescriptionSynonyms", CreateSynonymsForName(obj));
            returnValue.ColumnValuePairs.Add("Email", obj.MailAddress);
            return returnValue;
        }

        /// <summary>
        /// Builds a comma-separated list of quoted names: the full name whenever it is not blank,
        /// plus the second part when a split on single spaces gives exactly two parts. "A B" gives
        /// "A B","B", "A B C" gives only "A B C", "A  B" splits into three parts and gives only the
        /// full name, and a blank name gives an empty string.
        /// </summary>
        private static string CreateSynonymsForName(User obj)
        {
            var names = new List<string>();
            if (!string.IsNullOrWhiteSpace(obj.Name))
            {
                var nameSplitted = obj.Name.Split(' ');
                names.Add("\"" + obj.Name + "\"");
                if (nameSplitted.Length == 2)
                {
                    names.Add("\"" + nameSplitted[1] + "\"");
                }
            }
            var returnValue = string.Join(",", names);
            return returnValue;
        }
        #endregion

        /// <summary>
        /// objs is enumerated more than once (FirstOrDefault, foreach, Any), so a lazy sequence is
        /// evaluated again each time. The context and the mapping entries come from the first
        /// object only, so every row in a mixed sequence shares that context. An empty sequence, or
        /// one whose first element is null, returns an empty list with no context and no flags set.
        /// </summary>
        public ValueListRowAdapterList Create(Client client, CommonDataExchangeReport report, string internalNameOfField, IEnumerable<object> objs, Profile profile, bool? ignoreText = null, bool? ignoreValue = null, bool? ignoreSynonyms = null)
        {
            var valueListRowAdapterList = new ValueListRowAdapterList();

            var firstObj = objs.FirstOrDefault();
            if (firstObj != null)
            {
                var context = GetContext(firstObj);
                var valueMappingService = IoC_Kernel.Kernel.Instance.Get<IValueMappingService>();
                // Entries are fetched under the fixed mapping key plus the context; of the
                // overloads, only the cost-center one reads them.
                var valueMappingEntries = !string.IsNullOrWhiteSpace(context) ? valueMappingService.GetAllForContext("Jalretor.WebService.mapping", context) : new List<ValueMappingEntry>();
                valueListRowAdapterList.Context = context;
                // With a null client, every row gets a null client number.
                var externalClientNumber = client?.ExternalNumber;

                var rowNo = 0;
                foreach (var obj in objs)
                {
                    rowNo++;
                    try
                    {
                        ValueListRowAdapter valueListRowAdapter;
                        // A ValueListRowAdapter passes through unchanged. Any other unknown type
                        // throws NotSupportedException, which the catch below turns into a report
                        // entry instead of stopping the loop.
                        if (obj is TaxCode)
                        {
                            valueListRowAdapter = Create((TaxCode)obj, externalClientNumber);
                        }
                        else if (obj is CostCenter)
                        {
                            valueListRowAdapter = Create((CostCenter)obj, valueMappingEntries, externalClientNumber);
                        }
                        else if (obj is GenLedgAccount)
                        {
                            valueListRowAdapter = Create((GenLedgAccount)obj, externalClientNumber);
                            // These flags apply to the whole list as soon as one object of the
                            // type is seen; the optional parameters can override them at the end.
                            valueListRowAdapterList.IgnoreValue = true;
                        }
                        else if (obj is PaymentCondition)
                        {
                            valueListRowAdapter = Create((PaymentCondition)obj, externalClientNumber);
                            valueListRowAdapterList.IgnoreText = true;
                            valueListRowAdapterList.IgnoreValue = true;
                        }
                        else if (obj is CostObject)
                        {
                            valueListRowAdapter = Create((CostObject)obj, externalClientNumber);
                        }
                        else if (obj is Project)
                        {
                            valueListRowAdapter = Create((Project)obj, externalClientNumber);
                        }
                        else if (obj is User)
                        {
                            valueListRowAdapter = Create((User)obj);
                        }
                        else if (obj is ValueListRowAdapter)
                        {
                            valueListRowAdapter = (obj as ValueListRowAdapter);
                        }
                        else
                        {
                            throw new NotSupportedException(obj.GetType().Name);
                        }

                        valueListRowAdapterList.Add(valueListRowAdapter);
                    }
                    catch (Exception ex)
                    {
                        // rowNo is already incremented before the try and the message adds one
                        // more, so a failure on the first object is reported as ROW 2.
                        var errorMessage = $"{context} ROW {(rowNo + 1)}: { ex }";
                        _log.ErrorFormat(errorMessage);
                        report.ReportEntries.Add(new ReportEntry("", errorMessage, ReportEntryType.OperationError, ex));
                    }
                }
                // Consistency check: if the list holds rows with data but has no column names, the
                // mismatch is logged, a developer PC beeps and counts down 15 seconds, and then
                // every row's Data and the list's ColumnNames are cleared.
                if (valueListRowAdapterList.Data != null && valueListRowAdapterList.Data.Any())
                {
                    if (objs.Any())
                    {
                        if (valueListRowAdapterList.ColumnNames == null || !valueListRowAdapterList.ColumnNames.Any())
                        {
                            if (valueListRowAdapterList.Data.Any(x => x.Data.Any()))
                            {
                                var type = firstObj.GetType();
                                _log.ErrorFormat($@"Data vs ColumnNames does not match! {type}");
                                if (valreza.AF.Common.Tools.DebugTools.IsDeveloperPC())
                                {
                                    ConsoleTools.BeepError();
                                    ConsoleTools.Countdown(15);
                                }
                                foreach (var valueListRowAdapter in valueListRowAdapterList.Data)
                                {
                                    valueListRowAdapter.Data = null;
                                }
                                valueListRowAdapterList.ColumnNames = null;
                            }
                        }
                    }
                }
                // Applied after the loop, so a value the caller gives here wins over the per-type
                // flags, and null keeps whatever the loop set.
                if (ignoreText.HasValue) valueListRowAdapterList.IgnoreText = ignoreText.Value;
                if (ignoreValue.HasValue) valueListRowAdapterList.IgnoreValue = ignoreValue.Value;
                if (ignoreSynonyms.HasValue) valueListRowAdapterList.IgnoreSynonyms = ignoreSynonyms.Value;
            }

            return valueListRowAdapterList;
        }

        /// <summary>
        /// Maps each supported type to its TableViewOrFileNames constant. Any other type gives its
        /// runtime type name, so a ValueListRowAdapter gives "ValueListRowAdapter", and null gives
        /// an empty string.
        /// </summary>
        private string GetContext(object obj)
        {
            if (obj == null) return string.Empty;

            string context;

            if (obj is TaxCode)
            {
                context = TableViewOrFileNames.STEUERSCHLUESSEL;
            }
            else if (obj is CostCenter)
            {
                context = TableViewOrFileNames.KOSTENSTELLEN;
            }
            else if (obj is GenLedgAccount)
            {
                context = TableViewOrFileNames.SACHKONTEN;
            }
            else if (obj is PaymentCondition)
            {
                context = TableViewOrFileNames.ZAHLUNGSKONDITIONEN;
            }
            else if (obj is CostObject)
            {
                context = TableViewOrFileNames.KOSTENTRAEGER;
            }
            else if (obj is Project)
            {
                context = TableViewOrFileNames.PROJEKTE;
            }
            else if (obj is User)
            {
                context = TableViewOrFileNames.ANSPRECHPARTNER;
            }
            else
            {
                context = (obj?.GetType()?.Name ?? "");
            }

            return context;
        }

        /// <summary>
        /// DataTable input always throws NotSupportedException; this factory handles object
        /// sequences only.
        /// </summary>
        public ValueListRowAdapterList Create(Client client, CommonDataExchangeReport report, string internalNameOfField, DataTable objects, Profile profile, bool? ignoreText = null, bool? ignoreValue = null, bool? ignoreSynonyms = null)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Shared by every instance and by the static AddMappedFields; used for per-row errors,
        /// swallowed mapping errors and the column mismatch.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(JalretorObjectToValueListRowAdapterFactory));
        
    }
}
