/*
 * Runs a fixed sequence of SQL scripts that correct supplier data, change the schema and create
 * stored procedures, then asks the supplier service to create suppliers for address mappings.
 * Fingerprints are corrected between the main script and the script whose resource names the
 * SupplierId column drop. The lookup reads SupplierFingerprints.SupplierId, so this order matters.
 * Procedures are dropped first only where DebugTools.IsValrezaPC() is true. On other machines each
 * create script runs against whatever procedure is already there. The helpers get their database
 * connection and services from the IoC kernel, not from the serviceFactory argument.
 */
#nullable enable
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Training;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;
using System;
using System.Data.SqlClient;
using System.Text;
using System.Collections.Generic;
using valreza.Learning.Core.Services.Training;
using Ninject;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 10, 6)]
    [VersionDescription("Verhalten Training verbessert")]
    public class UpdateV_4_10_6 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_10_6));

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_6_CorrectSuppliers, false);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_6_CorrectSuppliers2, false, true);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_6);

            // Must run before the next script because the supplier lookup queries the SupplierId
            // column of SupplierFingerprints.
            CorrectSupplierFingerprintsWithMissingVariant();
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_6__DropSupplierIdColumn);

            //SP: MoveTrainingToSupplier
            DropProcedureForValrezaPCs("MoveTrainingToSupplier");
            // Off Valreza PCs the drop above does nothing, so this script runs with the old
            // procedure still in place.
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_6_Sp_MoveTrainingToSupplier);

            //SP: MoveTrainingForFileToSupplier
            DropProcedureForValrezaPCs("MoveTrainingForFileToSupplier");
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_6_Sp_MoveTrainingForFileToSupplier);
            
            // No drop is attempted before this script or the next three.
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_6_SP_GetDocumentCountEarlyTrainingForExternalNumber);

            //sP: GetDocumentCountToTrainForExternalNumber
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_6_SP_GetDocumentCountToTrainForExternalNumber);

            //SP; GetDcoumentsEarlyTrainingForExternalNumber
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_6_SP_GetDocumentsEarlyTrainingForExternalNumber);


            //SP: GetDocumentsForSupplierStatistic

            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_6_SP_GetDocumentsForSupplierStatistic);

            //SP: GetTotalDocumentCount
            DropProcedureForValrezaPCs("GetTotalDocumentCount");
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_6_SP_GetTotalDocumentCount);

            //SP: GetTrainedDocumentsForSupplierId
            DropProcedureForValrezaPCs("GetTrainedDocumentsForSupplierId");
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_6_SP_GetTrainedDocumentsForSupplierId);

            //SP: CreateSuppliers
            DropProcedureForValrezaPCs("CreateSuppliers");
            // Like several scripts below, this one is run with the two extra boolean arguments
            // used for the second supplier correction script.
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_6_SP_CreateSuppliers, false, true);

            //SP: MoveDocumentsToRecognition
            DropProcedureForValrezaPCs("MoveDocumentsToRecognition");
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_6_Sp_MoveDocumentsToRecognition, false, true);

            //SP: CorrectTrainedInDocuments
            DropProcedureForValrezaPCs("CorrectTrainedInDocuments");
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_6_SP_CorrectTrainedInDocuments, false, true);

            DropProcedureForValrezaPCs("MoveRulesFromGroupMembersToSendergroup");
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_6_sp_MoveRulesFromGroupMembersToSendergroup, false, true);

            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_6_SP_SenderGroup, false, true);

            var suppService = serviceFactory.Get<ISupplierService>();
            // Runs last, after all procedure scripts, with null and false as its arguments.
            suppService.CreateSuppliersForAddressMappings(null, false);
         

            return new StandardVersionUpdateResult { Success = true };
        }

        #region Supp-Variant-Fingerprints

        /// <summary>
        /// Drops a dbo procedure by name, but only when DebugTools.IsValrezaPC() is true; on any
        /// other machine this does nothing.
        /// </summary>
        private void DropProcedureForValrezaPCs(string procedureToDrop)
        {
            // The check comes first, so on other machines no connection is opened and nothing is
            // logged.
            if (!DebugTools.IsValrezaPC())
                return;

            _log.Info("Prozedur " + procedureToDrop + " wird neu angelegt");

            var sqlSB = new StringBuilder();
            var factory = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();

            // The connection from LastSetupDbConnection is disposed when this block ends.
            using (var db = factory.LastSetupDbConnection)
            {
                // DROP PROCEDURE cannot take the object name as a parameter, so the name is bound
                // as @procedureName and wrapped with QUOTENAME inside dynamic SQL. The existence
                // check matches sys.objects by name alone, with no filter on type or schema, while
                // the drop always targets the dbo schema.
                sqlSB.Append(
                    @"IF EXISTS (SELECT * FROM sys.objects o WHERE o.name=@procedureName) BEGIN DECLARE @sql nvarchar(max) = N'DROP PROCEDURE [dbo].' + QUOTENAME(@procedureName); EXEC(@sql) END");

                db.Open();
                using (var command = new SqlCommand(sqlSB.ToString(), (SqlConnection)db.Connection))
                {
                    command.Parameters.AddWithValue("@procedureName", procedureToDrop);
                    var rows = command.ExecuteNonQuery();
                }
            }
        }


        /// <summary>
        /// Gives each supplier that has supplier fingerprints but no variant fingerprint a dummy
        /// variant through DummyVariantChecker. The checker is called in LearnAndContinue mode,
        /// with the default profile and no learning file.
        /// </summary>
        private void CorrectSupplierFingerprintsWithMissingVariant()
        {
            var suppliersWithMissingVariantFingerprints = this.GetSupplierIdsWithoutVariantFingerprint();

            // An empty list returns before any service is resolved.
            if(suppliersWithMissingVariantFingerprints.Count == 0)
                return;

            //Variant-Fingerprint erzeugen, wenn kein Lieferanten Fingerprint erzeugt wird
            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
            // One default profile is fetched once and shared by every supplier in the loop.
            var prof = profileService.GetDefaultProfile();

            foreach (var supplierId in suppliersWithMissingVariantFingerprints)
            {
                var supp = supplierService.GetSupplier(supplierId);

                // A new checker and a counter starting at zero are created for each supplier.
                var dummyVariantChecker = new DummyVariantChecker();
                var numFingerprificationsCreated = 0;
                dummyVariantChecker.CheckAndCreateDummyVariant(true, TrainControlMode.LearnAndContinue, supp, prof, (LearningFile)null, ref numFingerprificationsCreated);
            }
        }

        /// <summary>
        /// Works in two steps. First it checks whether SupplierFingerprints still has a SupplierId
        /// column. Only if it does, it reads the distinct supplier ids that have no row in
        /// VariantFingerprints.
        /// </summary>
        private List<int> GetSupplierIdsWithoutVariantFingerprint()
        {
            var result = new List<int>();
            var factory = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();
            var connection = factory.LastSetupDbConnection;

            using (var db = connection)
            {
                var sql = "SELECT count(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'SupplierFingerprints' AND COLUMN_NAME = 'SupplierId'";
                db.Open();

                using (var sqlCommand = new SqlCommand(sql, (SqlConnection) db.Connection))
                {
                    var resultTester = sqlCommand.ExecuteScalar();
                    // count(*) comes back as an int. Zero means the column is gone, so on a rerun
                    // after the column drop this returns an empty list and nothing is corrected.
                    if ((resultTester is int res) && (res == 0))
                    {
                        return result;
                    }
                }
            }

            using (var db = connection)
            {
                // By SQL NOT IN rules, a single NULL supplierid in VariantFingerprints makes this
                // query return no rows.
                var sql = "select distinct supplierid from Supplierfingerprints where supplierid not in (select supplierid from variantfingerprints)";
                db.Open();

                using (var sqlCommand = new SqlCommand(sql, (SqlConnection)db.Connection))
                using (var reader = sqlCommand.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Each id is cast straight to int, so the column value must be a non-null
                        // integer.
                        result.Add((int) reader[0]);
                    }
                }
            }

            return result;
        }

        #endregion

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }
    }
}
