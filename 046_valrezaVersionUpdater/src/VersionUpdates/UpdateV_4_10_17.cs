/*
 * Applies 4.10.17 on top of a fresh run of the 4.10.16 step. A nested UpdateV_4_10_16 that shares
 * this instance's script runner and connection executes first, then the 4.10.17 script runs, and
 * then InitFormalCheckStatesHelper sets up the formal-check status, text and check fields. Last,
 * the operator is told that master-data reconciliation has to be run again, and success is
 * returned.
 */
using System;
using System.Collections.Generic;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Translation.Service;

using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;



namespace valreza.VersionUpdater.VersionUpdates
{
    /// <summary>
    /// Revision 4.10.17
    /// </summary>
    [Version(4, 10, 17, 0, 0, false, false)]
    [VersionDescription("Überarbeitung Sachliche Prüfung (Auftragsabgleich, Bestellabgleich, Lieferabgleich), Update Formale Prüfung v0.1")]
    public class UpdateV_4_10_17 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_10_17));

        public override IVersionUpdateResult ExecuteUpdate(valreza.AF.Core.Services.IServiceFactory serviceFactory)
        {
            // A freshly built updater holds only what is assigned here, so the nested run reuses
            // this instance's runner and connection.
            UpdateV_4_10_16 lastModule = new UpdateV_4_10_16() { 
                SqlScriptRunner = this.SqlScriptRunner, 
                DbConnection = this.DbConnection 
            };

            lastModule.ExecuteUpdate(serviceFactory);
            // This runs after the nested 4.10.16 work has completed.
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_10_17);


            Field formalCheckStatusField = null;
            Field formalCheckTextField = null;
            List<Field> formalCheckFields = null;

            // init formal check fields after sql update
            var helper = new InitFormalCheckStatesHelper();
            formalCheckStatusField = helper.InitStatusField(serviceFactory);
            formalCheckTextField = helper.InitTextField(serviceFactory);

            // Only InitFormalCheckFields takes the translation service; the status and text fields
            // need just the factory.
            ITranslationService translationService = Kernel.Instance.Get<ITranslationService>();
            formalCheckFields = helper.InitFormalCheckFields(serviceFactory, translationService);




            // Shown through WriteInfoToUI after all changes, telling the operator that the
            // master-data reconciliation must be run again.
            WriteInfoToUI("ACHTUNG: Der Stammdatenabgleich muss neu ausgeführt werden");

            IVersionUpdateResult result = new StandardVersionUpdateResult()
            {
                Success = true
            };

            return result;
        }

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }
    }
}
