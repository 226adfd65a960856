/*
 * Runs the database steps that are repeated on every update, split into a pre-update step and a
 * post-update step. Both steps use one SqlScriptRunner, built over the connection passed to the
 * constructor. The pre-update step does cleanup when UpdaterSession reports an empty database,
 * runs scripts gated by the stored database version, then runs the common pre-update script,
 * value-list cleanup, pre-update default settings and the licensing column update. The post-update
 * step inserts default settings, builds user groups and value-list indexes, refreshes translations
 * and runs the post-update script. Some failures are only logged, while others abort the step by
 * rethrowing.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.SQL;
using valreza.FieldDefinitions;
using valreza.Learning.Core.IServices;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.VersionUpdates;
using System;
using System.Data;

namespace valreza.VersionUpdater {
    public class PermanentUpdates {
        private static readonly ILog _log = LogManager.GetLogger(typeof(PermanentUpdates));

        private readonly SqlScriptRunner _sqlScriptRunner;
        /// <summary>
        /// Exposes the same runner instance as the field; the methods below use both names.
        /// </summary>
        protected SqlScriptRunner SqlScriptRunner => _sqlScriptRunner;

        public PermanentUpdates(IDbConnection dbConnection) {
            _sqlScriptRunner = new SqlScriptRunner(dbConnection);
        }

        /// <summary>
        /// Steps that are not wrapped in their own try block abort the whole method. The outer
        /// catch writes the full exception to writeLog and the logger, then rethrows to the caller.
        /// </summary>
        public void RunPreUpdateSteps(Version databaseVersion, IServiceFactory serviceFactory, WriteLog writeLog) {
            if (Environment.UserInteractive) {
                Console.WriteLine("Execute Permanent PRE-Updates!");
            }

            try {
                writeLog.Invoke("SQL-Vorbereitungen werden durchgeführt");

                // Cleanup done only for a database that the session reports as empty.
                if (UpdaterSession.Instance.IsDatabaseEmpty) {

                    // If any of these calls throws, the remaining statements in this block are
                    // skipped and only the exception message reaches writeLog. The pre-update then
                    // goes on.
                    try {
                        SqlScriptRunner.TryRunScriptFile("UPDATE [dbo].[LookupRule] SET [ChangedBy] = 'valreza'", false, false);
                        SqlScriptRunner.TryRunScriptFile("UPDATE [dbo].[CustomSettings] SET [ChangedBy] = 'valreza'", false, false);
                        SqlScriptRunner.TryRunScriptFile("DELETE FIELDS WHERE InternalName = 'DeliveryNoteNumberOK'", false, false);
                        SqlScriptRunner.TryRunScriptFile("DELETE FIELDS WHERE InternalName = 'OrderNoOK'", false, false);
                        SqlScriptRunner.TryRunScriptFile("DELETE FIELDS WHERE InternalName = 'Sentence'", false, false);
                        SqlScriptRunner.TryRunScriptFile("DELETE FIELDS WHERE InternalName = 'SupplierGLN'", false, false);
                        SqlScriptRunner.TryRunScriptFile("DELETE FIELDS WHERE InternalName = 'UStG14'", false, false);
                        SqlScriptRunner.TryRunScriptFile("DELETE FIELDS WHERE InternalName = 'UStG14_Text'", false, false);
                        SqlScriptRunner.TryRunScriptFile("DELETE FIELDS WHERE InternalName = 'JalretorWorkflowStep1User'", false, false);
                        SqlScriptRunner.TryRunScriptFile("DELETE FIELDS WHERE InternalName = 'JalretorWorkflowStep2User'", false, false);
                        SqlScriptRunner.TryRunScriptFile("DELETE FIELDS WHERE InternalName = 'JalretorWorkflowStep3User'", false, false);
                        SqlScriptRunner.TryRunScriptFile("DELETE FIELDS WHERE InternalName = 'FormalCheckSenderExistsStatus'", false, false);
                        SqlScriptRunner.TryRunScriptFile("DELETE FIELDS WHERE InternalName = 'FormalCheckSenderExistsText'", false, false);
                        SqlScriptRunner.TryRunScriptFile("DELETE FIELDS WHERE InternalName = 'FormalCheckReceiverExistsStatus'", false, false);
                        SqlScriptRunner.TryRunScriptFile("DELETE FIELDS WHERE InternalName = 'FormalCheckReceiverExistsText'", false, false);
                        SqlScriptRunner.TryRunScriptFile("DELETE FIELDS WHERE InternalName = 'FormalCheckInvoiceNumberExistsStatus'", false, false);
                        SqlScriptRunner.TryRunScriptFile("DELETE FIELDS WHERE InternalName = 'FormalCheckInvoiceNumberExistsText'", false, false);
                        SqlScriptRunner.TryRunScriptFile("DELETE FIELDS WHERE InternalName = 'FormalCheckInvoiceDateExistsStatus'", false, false);
                        SqlScriptRunner.TryRunScriptFile("DELETE FIELDS WHERE InternalName = 'FormalCheckInvoiceDateExistsText'", false, false);
                        SqlScriptRunner.TryRunScriptFile("DELETE FIELDS WHERE InternalName = 'FormalCheckGrossTotalExistsStatus'", false, false);
                        SqlScriptRunner.TryRunScriptFile("DELETE FIELDS WHERE InternalName = 'FormalCheckGrossTotalExistsText'", false, false);
                        SqlScriptRunner.TryRunScriptFile("DELETE FIELDS WHERE InternalName = 'FormalCheckServiceDateExistsStatus'", false, false);
                        SqlScriptRunner.TryRunScriptFile("DELETE FIELDS WHERE InternalName = 'FormalCheckServiceDateExistsText'", false, false);
                        SqlScriptRunner.TryRunScriptFile("DELETE FIELDS WHERE InternalName = 'FormalCheckTaxRateExistsStatus'", false, false);
                        SqlScriptRunner.TryRunScriptFile("DELETE FIELDS WHERE InternalName = 'FormalCheckTaxRateExistsText'", false, false);
                        SqlScriptRunner.TryRunScriptFile("DELETE FIELDS WHERE InternalName = 'FormalCheckTaxValueExistsStatus'", false, false);
                        SqlScriptRunner.TryRunScriptFile("DELETE FIELDS WHERE InternalName = 'FormalCheckTaxValueExistsText'", false, false);
                        SqlScriptRunner.TryRunScriptFile("DELETE FIELDS WHERE InternalName = 'FormalCheckVatIdOrTaxNoExistsStatus'", false, false);
                        SqlScriptRunner.TryRunScriptFile("DELETE FIELDS WHERE InternalName = 'FormalCheckVatIdOrTaxNoExistsText'", false, false);
                        SqlScriptRunner.TryRunScriptFile("DROP VIEW [dbo].[V_CIM_STEUERSCHLUESSEL_0]", false, true);
                        SqlScriptRunner.TryRunScriptFile("DROP VIEW [dbo].[V_CIM_STEUERSCHLUESSEL_19]", false, true);
                        SqlScriptRunner.TryRunScriptFile("DROP VIEW [dbo].[V_CIM_STEUERSCHLUESSEL_7]", false, true);

                    } catch (Exception e) {
                        writeLog(e.Message);
                    }
                }
                try {
                    // A failure here is only logged; it does not stop the version-gated scripts
                    // that follow.
                    SqlScriptRunner.RunScriptFile(Properties.Resources._CreateInternalViewForValuelist, false, false);
                } catch (Exception e) {
                    _log.Error(e);
                }

                //Update < 4.11
                if (databaseVersion < new Version(4, 11, 0)) {
                    SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_11_03_AlterRegexListElements, false, false);
                    SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_11_03_UpdateSpecialFormats, false, false);
                    SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_11_00, false, false);
                    SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_11_01, false, false);
                    SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_11_01_AlterFields, false, false);
                    SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_11_02_NewTables, false, false);
                }

                //Update <= 4.12
                if (databaseVersion <= new Version(4, 12, 0)) {
                    try {
                        // The Order update below runs only after this script and the
                        // table-deletion script succeed. An exception in either skips the
                        // remaining statements, and the error is only logged.
                        _sqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_12_00_Add_Order_To_LineItemTypeFields, false, false);
                        _sqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_12_00_DeleteOldTables, false, true);
                        _sqlScriptRunner.RunScriptFile("UPDATE LineItemTypes_Fields SET [Order] = Id", false, false);
                    } catch (Exception e) {
                        _log.Error(e);
                    }
                }

                // Inclusive gate: version 5.0.9 and anything older get the doctype-synonym script;
                // any failure is logged and ignored.
                if (databaseVersion <= new Version(5, 0, 9)) {
                    try {
                        _sqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_5_00_09_AddDoctypeSynonyms, false, false);
                    } catch (Exception e) {
                        _log.Error(e);
                    }

                }

                // Inclusive gate for 5.0.10 and older; an older database such as 5.0.8 passes both
                // this gate and the one above.
                if (databaseVersion <= new Version(5, 0, 10)) {
                    try {
                        _sqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_5_00_10_Lookups, false, false);
                    } catch (Exception e) {
                        _log.Error(e);
                    }
                }
                // Runs for every database version with no local catch, so a failure aborts the
                // pre-update.
                _sqlScriptRunner.RunScriptFile(Properties.Resources.PreUpdateScript, false, false);

                if (UpdaterSession.Instance.IsDatabaseEmpty) {
                    // Runs after all scripts above, so lookup rules in an empty database end up
                    // marked with this ChangedBy value and the current time. Those scripts may
                    // have touched the rules, and this update sets the marker again.
                    _sqlScriptRunner.RunScriptFile("UPDATE [dbo].[LookupRule] SET [ChangedBy] = 'valreza', LastChangeOn = GETDATE()", false, false);
                }

                // Removes every value list whose Id is not referenced as a ValueListId in
                // FieldValueLists.
                SqlScriptRunner.TryRunScriptFile("DELETE FROM ValueLists WHERE ID NOT IN (SELECT [ValueListId] FROM [FieldValueLists])", false, false);

                DefaultSettingForProductService defaultSettingService = new DefaultSettingForProductService();
                // The same service runs again in RunPostUpdateSteps with UpdateStep.PostUpdate;
                // the step value selects which defaults are applied.
                defaultSettingService.Run(serviceFactory, writeLog, UpdateStep.PreUpdate, null);

                Learning.Core.Services.Licensing.LicensingCounterHelper.UpdateLicCountedColumnInDatabase();

                writeLog.Invoke("SQL-Vorbereitungen eingerichtet");
            } catch (Exception e) {
                writeLog.Invoke(e.ToString());
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Errors are logged and rethrown, but unlike RunPreUpdateSteps they are not written to
        /// writeLog.
        /// </summary>
        public void RunPostUpdateSteps(Version databaseVersion, IServiceFactory serviceFactory, WriteLog writeLog) {
            if (Environment.UserInteractive) {
                // The start message goes to writeLog only in interactive mode; in non-interactive
                // runs it is not recorded at all.
                string message = $"Execute Permanent POST-Updates!";
                Console.WriteLine(message);
                writeLog.Invoke(message);
            }

            try {
                //--------------- INSERT NEW DEFAULT DATA ---------------

                DefaultSettingForProductService defaultSettingService = new DefaultSettingForProductService();
                defaultSettingService.Run(serviceFactory, writeLog, UpdateStep.PostUpdate, null);


                _log.InfoFormatOrConsole("CreateDefaultAdminGroup");
                Helper.CreateDefaultUserGroupHelper.CreateDefaultAdminGroup();
                _log.InfoFormatOrConsole("CreateDefaultUserGroups");
                // Read once so that creating the default groups and deleting old groups both see
                // the same empty-database flag.
                bool isDatabaseEmpty = UpdaterSession.Instance.IsDatabaseEmpty;
                Helper.CreateDefaultUserGroupHelper.CreateDefaultUserGroups(isDatabaseEmpty);
                Helper.CreateDefaultUserGroupHelper.DeleteOldUserGroups(isDatabaseEmpty);

                writeLog.Invoke("CreateIndexForValueLists");

                ValueListColumnIndexCreator valueListColumnIndexCreator = new ValueListColumnIndexCreator();
                // Receives the shared runner, so the index statements run on the connection given
                // to the constructor.
                valueListColumnIndexCreator.CreateIndexForValueLists(SqlScriptRunner);

                //--------------- Refresh Translations ---------------
                writeLog.Invoke("RefreshTranslation");

                var fieldService = serviceFactory.Get<IFieldService>();
                // Gets both the field service from the factory and the shared runner; it runs
                // after the groups and indexes are in place.
                TranslationUpdater.RefreshTranslation(fieldService, _sqlScriptRunner);

                // Runs last, after defaults, groups, indexes and translations; a failure here is
                // logged and rethrown.
                _sqlScriptRunner.RunScriptFile(Properties.Resources.PostUpdateScript, false, false);

                writeLog.Invoke("Finished PostUpdateSteps");

            } catch (Exception e) {
                _log.Error(e);
                throw;
            }
        }
    }
}
