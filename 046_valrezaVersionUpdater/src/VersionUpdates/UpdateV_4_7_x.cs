/*
 * Defines a chain of database version updates, each tagged with a version number and a German
 * description, and each reporting the module "CaptureThis.Core". Most steps run embedded SQL
 * script resources and return a successful result. Some steps also chain earlier updates or rerun
 * earlier scripts, so their work is applied again. The 4.8.6 step does the most work. It assigns
 * document types to stored recognition results, rebuilds the global and per-supplier statistic
 * ignore entries from the default profile's relevant fields, and makes sure a currency field
 * exists. Services come partly from the passed factory and partly from the global Ninject kernel.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.ProcessStatus;
using valreza.AF.Common.Tools;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Tasks;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;
using valreza.VersionUpdater.VersionUpdates;
using Ninject;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 7, 5)]
    [VersionDescription("Erweiterung der Absendergruppen um Mandantenunabhängiges Training")]
    public class UpdateV_4_7_5 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_7_5));

        #region Override from VersionUpdaterBase
        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            // The script text comes from the project resources; ignoreErrors: false requests that
            // script errors are not skipped.
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_7_5,ignoreErrors:false);
            return new StandardVersionUpdateResult {Success = true};
        }

        /// <summary>
        /// Module name under which this update is filed; every update in this file returns the same
        /// value.
        /// </summary>
        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }
        #endregion Override from VersionUpdaterBase
    }

    [Version(4, 8, 2)]
    [VersionDescription("Empfängertraining + Dokumentmonitorfilter + Geschäftsregeln optimiert")]
    public class UpdateV_4_8_2 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_8_2));

        #region Override from VersionUpdaterBase

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            // Order matters here: the script resource runs first, then the chained updates run one
            // after another in ascending version order.
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_7_13, ignoreErrors: false);

            ExecuteUpdate(serviceFactory, new UpdateV_4_7_11());     
            ExecuteUpdate(serviceFactory, new UpdateV_4_7_12());
            ExecuteUpdate(serviceFactory, new UpdateV_4_7_13());
            ExecuteUpdate(serviceFactory, new UpdateV_4_7_14());            

            return new StandardVersionUpdateResult { Success = true };
        }

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }

        #endregion Override from VersionUpdaterBase
    }

    [Version(4, 8, 3)]
    [VersionDescription("Dokumentmonitorfilter + Geschäftsregeln optimiert")]
    public class UpdateV_4_8_3 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_8_3));

        #region Override from VersionUpdaterBase

        /// <summary>
        /// Performs no work of its own and only returns a successful result.
        /// </summary>
        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            return new StandardVersionUpdateResult { Success = true };            
        }

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }

        #endregion Override from VersionUpdaterBase
    }

    [Version(4, 8, 4)]
    [VersionDescription("Workflow Kommentare, Status + Buchungstext Kategorie (Achtung kann bis zu 20 Minuten z.T. sogar noch länger dauern)")]
    public class UpdateV_4_8_4 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_8_4));

        #region Override from VersionUpdaterBase

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_8_4, ignoreErrors: false);            
            return new StandardVersionUpdateResult { Success = true };
        }

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }

        #endregion Override from VersionUpdaterBase
    }

    [Version(4, 8, 5)]
    [VersionDescription("Übersetzung erweitert + Performance optimiert")]
    public class UpdateV_4_8_5 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_8_5));

        #region Override from VersionUpdaterBase

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            // Reapplies the 4.7.14 update and the 4.8.4 script before the 4.8.5 script, so this
            // step repeats work from earlier versions.
            ExecuteUpdate(serviceFactory, new UpdateV_4_7_14());
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_8_4, ignoreErrors: false);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_8_5, ignoreErrors: false);
            
            var sService = serviceFactory.Get<IFieldService>();
            var vService = serviceFactory.Get<IValueListService>();
            
            // Activates cached value-list data for the field named "SenderGroup", using the field
            // and value-list services fetched just above.
            ValueListHelper.ActivateCacheData(sService, vService, true, true, "SenderGroup");
            return new StandardVersionUpdateResult { Success = true };
        }

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }

        #endregion Override from VersionUpdaterBase
    }

    [Version(4, 8, 6)]
    [VersionDescription("Statistik pro Dokumenttyp ausführen + Centdifferenzen in Validierung berücksichtigen")]
    public class UpdateV_4_8_6 : VersionUpdaterBase
    {
        /// <summary>
        /// Static, so one printer instance is shared across calls; it decides through
        /// WriteIfRequired when to emit remaining-time messages.
        /// </summary>
        private static readonly RemainingTimeCalculatorPrinter RemainingTimeCalculatorPrinter = new RemainingTimeCalculatorPrinter();
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_8_5));

        #region Override from VersionUpdaterBase
        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_8_6, ignoreErrors: false);
            
            // These services come from the global Ninject kernel, while the field type service
            // below comes from the passed factory, so both sources must be configured before this
            // step runs.
            var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
            var statisticService = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();
            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var fieldTypeService = serviceFactory.Get<IFieldTypeService>();
            // Looked up here but used only at the end, as the type for the NoDecimalPlaceDiffValue
            // field.
            var currencyFieldType = fieldTypeService.GetFieldTypeByInternalName("Currency");
            var defaultProfile = profileService.GetDefaultProfile();
            // Every statistic decision below is based on the default profile's relevant fields;
            // fields outside this list count as no longer relevant.
            var relevantFields = profileService.GetRelevantFieldsForProfile(defaultProfile);

            WriteInfoToUI("Dokumenttypen für Statistik setzen");
            // Runs before the field statistics, so stored recognition results whose value matches
            // a document type name receive its id.
            SetDoctypes();

            WriteInfoToUI("Statistik für Felder setzen");
            var fields = fieldService.GetFields();
            foreach (var field in fields)//Die Felder, die nichtmehr relevant sind, löschen
            {
                // All(x => x.Id != field.Id) is true only when the id is absent from the relevant
                // list, so each check scans the whole list.
                if (relevantFields.All(x => x.Id != field.Id))
                {
                    statisticService.RemoveIgnoringFieldWithoutStatistic(field.Id);
                }
            }

            foreach (var field in relevantFields)
            {                
                // Only fields that are not yet ignored are reconsidered, and an ignored field
                // stays ignored. Example: a virtual field with false becomes true and is saved,
                // while a visible, non-virtual field stays false and is not written.
                if (!field.IgnoreForStatistic)
                {
                    field.IgnoreForStatistic = (field.DoNotShowInTraining || field.IsVirtual);
                    if (field.IgnoreForStatistic)
                    {
                        fieldService.Update(field);
                    }
                }
            }
            

            // Customer work mode depends only on the default profile's display name matching a
            // fixed string. In that mode the per-supplier rebuild is skipped and supplier rows are
            // pruned by SQL instead.
            bool isCustomerWorkMode = (defaultProfile.DisplayName == "Landetia");
           

            if (!isCustomerWorkMode)
            {
                // The list's Count sizes the remaining-time calculator, so the progress math below
                // depends on it.
                var supplierList = supplierService.GetSuppliers(true, true);

                WriteInfoToUI($"Statistik für {supplierList.Count} Absender setzen");
                using (var calculation = new RemainingTimeCalculator(supplierList.Count))
                {
                    var sw = new Stopwatch();
                    sw.Start();
                    foreach (var supplier in supplierList)
                    {
                        if (supplier.IsInSenderGroup) //Daten der Absendergruppe werden beim zentralen Mandanten vorgehalten
                        {
                            // Sender-group members keep no supplier-specific entries; their
                            // entries are only cleared.
                            statisticService.DeleteIgnoredFieldsForSupplier(supplier.Id);
                        }
                        else
                        {
                            // Only suppliers that are actually processed start a task, but
                            // TaskFinished runs for every supplier, sender-group members included.
                            calculation.NewTaskStarted();

                            // The decimal casts keep the fraction: task 25 of 200 gives 12.5,
                            // which is logged as 12.50%.
                            var percentage = ((decimal) calculation.CurrentTaskIndex / (decimal) calculation.CountOfTasks) * 100M;
                            _log.InfoFormat("Verarbeite Absender: {0} {1}/{2} {3:0.00}% (Running: {4})", supplier.FullName, calculation.CurrentTaskIndex, calculation.CountOfTasks, percentage, HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed));
                            // Reads the ids this supplier had flagged before the delete below
                            // wipes them.
                            var fieldIdList = statisticService.GetStatisticIgnoredFieldsForSupplier(supplier.Id);
                            var defaultProfileFields = new List<Field>();
                            var fieldsToActivate = new List<Field>();
                            // Splits the relevant fields into two lists. Fields that are hidden
                            // from training, virtual or previously flagged go to fieldsToActivate;
                            // all the rest go to defaultProfileFields.
                            foreach (var field in relevantFields)
                            {
                                if (field.DoNotShowInTraining || field.IsVirtual)
                                {
                                    fieldsToActivate.Add(field);
                                    continue;
                                }
                                if (fieldIdList.Contains(field.Id))
                                {
                                    fieldsToActivate.Add(field);
                                }
                                else
                                {
                                    defaultProfileFields.Add(field);
                                }
                            }

                            statisticService.DeleteIgnoredFieldsForSupplier(supplier.Id);//Alle Einträge für Absender löschen

                            // After the wipe, rows are written only where the supplier differs
                            // from the field's global flag. Globally ignored default fields get a
                            // row with false.
                            foreach (var field in defaultProfileFields)
                            {
                                if (field.IgnoreForStatistic)
                                {
                                    statisticService.AddIgnoringField(field.Id, supplier.Id, -1, false);
                                }
                            }
                            
                            // Fields hidden from training or virtual were set to
                            // IgnoreForStatistic true in the earlier loop, so they never pass this
                            // check. Only previously flagged fields that are not globally ignored
                            // get a row with true.
                            foreach (var field in fieldsToActivate)
                            {
                                if (!field.IgnoreForStatistic)
                                {
                                    statisticService.AddIgnoringField(field.Id, supplier.Id, -1, true);
                                }
                            }
                        }

                        calculation.TaskFinished();
                        // Progress text is passed to the UI callback and to the log.
                        RemainingTimeCalculatorPrinter.WriteIfRequired(calculation, message => { WriteInfoToUI(message); }, _log);
                    }

                    sw.Stop();
                    _log.InfoFormat("Aktualisierung der Statistik in {0}", HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed));
                }
            }

            // Writes a global row, with -1 as the supplier, for every field from GetFields,
            // including fields outside the relevant list. Each row carries the IgnoreForStatistic
            // value held on that field object.
            foreach (var field in fields)
            {
                statisticService.AddIgnoringField(field.Id, -1, -1, field.IgnoreForStatistic);
            }

            if (isCustomerWorkMode) //Die ungenutzten Einträge löschen
            {
                WriteInfoToUI("alte Einträge löschen");
                // A literal SQL statement rather than a resource: it removes supplier-bound rows
                // whose Ignored value is 0 and keeps the ignored ones.
                SqlScriptRunner.RunScriptFile(@"DELETE FROM [dbo].[IgnoredFieldsForStatistic] WHERE Ignored = 0 AND SupplierId IS NOT NULL");
            }



            // Gets or creates a currency-typed field with internal name NoDecimalPlaceDiffValue,
            // hidden from training but not ignored in statistics.
            CreateFieldHelper.GetOrCreateFieldByInternalName(
                currencyFieldType,
                fieldService,
                "NoDecimalPlaceDiffValue",
                "NoDecimalPlaceDiffValue",
                "NoDecimalPlaceDiffValue",
                ignoreInStatistic: false,
                doNotShowInTraining: true);

            var versionUpdateResult = new StandardVersionUpdateResult {Success = true};
            return versionUpdateResult;
        }

        /// <summary>
        /// Reads every recognition result whose field name is 'Dokumenttyp' and sets that archive's
        /// document type id by matching the recognized value against doctype names.
        /// </summary>
        private static void SetDoctypes()
        {
            var dbc = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();
            using (var con = dbc.LastSetupDbConnection)
            {
                var resultService = IoC_Kernel.Kernel.Instance.Get<IResultService>();
                var doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
                var doctypes = doctypeService.GetDoctypes();
                // Keyed by exact name: ToDictionary throws if two doctypes share a name, and
                // lookups are case-sensitive under the default comparer.
                var doctypeDict = doctypes.ToDictionary(c => c.Name, a => a);
                con.OpenConnection();

                using (var cmdForRulesVariables = Statics.GetCommand($"SELECT [ArchiveId],[RecognizedValue] FROM [RecognitionResults] WHERE Fieldname = 'Dokumenttyp'", con))
                using (var readerForRulesVariables = cmdForRulesVariables.ExecuteReaderWithRetry())
                {
                    while (readerForRulesVariables.Read())
                    {
                        var id = readerForRulesVariables["ArchiveId"].ToString();
                        // Rows without an archive id are skipped because there is no result to
                        // update.
                        if (string.IsNullOrEmpty(id)) continue;

                        // Database nulls arrive as DBNull rather than null, so both are checked
                        // before the value is turned into a name.
                        if (readerForRulesVariables["RecognizedValue"] != null && readerForRulesVariables["RecognizedValue"].GetType() != typeof(DBNull))
                        {
                            var name = readerForRulesVariables["RecognizedValue"].ToString();
                            // Recognized values that match no doctype name leave the result
                            // unchanged.
                            if (doctypeDict.ContainsKey(name))
                            {
                                resultService.SetDoctype(id, doctypeDict[name].Id, false);
                            }
                        }
                    }
                }

                con.Close();
            }
        }

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }

        #endregion Override from VersionUpdaterBase     
    }

}
