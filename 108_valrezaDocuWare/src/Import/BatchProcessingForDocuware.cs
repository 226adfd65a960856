/*
 * Imports documents from a given directory for a profile by pointing the shared kernel's
 * IImportService binding at the DocuWare importer and then running that importer.
 */
namespace            valreza.DocuWare.Import
{
    using AF.Common;
    using valreza.CaptureThis.Common.Assemblies;
    using DocuWare.Services;
    using Learning.Core.IServices.Programmability;
    using Learning.Domain.Entities.Profiles;
    using Ninject;

    [                           ProgrammabilityAttribute("Dokumente aus Docuware importieren"
                           , 999999)]
    public class BatchProcessingForDocuware : IPreInputBatchProcessing
    {
        public void Process(string directoryName, Profile profile)
        {
            // The rebinding must happen before the Get below, and it stays in effect for later
            // resolutions from the same kernel.
            IoC_Kernel.Kernel.Instance
                .Rebind<IImportService>()
                .To<ImportDocuWareDocuments>();
            IoC_Kernel.Kernel.Instance.Get<IImportService>()
                  .Import(profile, false, directoryName);
        }
    }
}
