using System;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.Data;
using valreza.Learning.Core.IServices.Licensing;
using valreza.Workflow.Core;
using Ninject;

namespace valreza.Learning.Core.Services.Licensing
{
    /// <summary>
    /// The licence check and the document counter of <see cref="LicensingHelper"/> in the form that the stations,
    /// services and programs call them: with throwOnError false a failed licence or trial check is logged and reported
    /// instead of thrown, except before an action, which a failed check always ends.
    /// </summary>
    public static class LicensingCounterHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(LicensingCounterHelper));

        public static bool UseLicensing()
        {
            return LicensingHelper.UseLicensing();
        }

        /// <summary>
        /// A failed check ends the action whatever the flag; with throwOnError false it is logged here too.
        /// </summary>
        public static void CheckBeforeAction(DocumentContainer documentContainer, bool throwOnError)
        {
            try
            {
                LicensingHelper.CheckBeforeAction(documentContainer);
            }
            catch (Exception ex) when (!throwOnError)
            {
                _log.Error(ex);
                throw;
            }
        }

        public static void IncreaseAfterAction(DocumentContainer documentContainer, bool throwOnError)
        {
            Run(() => LicensingHelper.IncreaseAfterAction(documentContainer), throwOnError);
        }

        /// <summary>
        /// Without licensing only the build-date trial is checked.
        /// </summary>
        public static bool CheckLicense(bool throwOnError = true)
        {
            return Run(() =>
            {
                if (LicensingHelper.UseLicensing())
                    LicensingHelper.CheckLicense(Kernel.Instance.Get<ILicensingService>());
                else
                    LicensingHelper.UseNonLicense();
            }, throwOnError);
        }

        public static bool CheckForLicenseError()
        {
            return !CheckLicense(false);
        }

        /// <summary>
        /// A station without documents checks too, so an expired licence shows in its log before the next document.
        /// </summary>
        public static void CheckLicenseInIdleMode()
        {
            CheckLicense(false);
        }

        /// <summary>
        /// Documents counted for the licence carry a checksum in Documents.LicCounted; older databases get the column.
        /// </summary>
        public static void UpdateLicCountedColumnInDatabase()
        {
            var connection = Kernel.Instance.Get<IDBConnectionFactory>().Create();
            connection.OpenConnection();
            if (Database.TableColumnExists("dbo", "Documents", "LicCounted", connection.Connection))
            {
                return;
            }

            using (var command = Statics.GetCommand("ALTER TABLE Documents ADD LicCounted nvarchar(256) NULL", connection))
            {
                command.ExecuteNonQuery();
            }
            _log.Info("Documents.LicCounted added");
        }

        private static bool Run(Action action, bool throwOnError)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception ex) when (!throwOnError)
            {
                _log.Error(ex);
                return false;
            }
        }
    }
}
