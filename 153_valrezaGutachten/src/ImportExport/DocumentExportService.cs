/*
 * Passes an identifier, barcode and file bytes to the IDocumentExportRepository obtained for an
 * in-memory unit of work, which is disposed afterwards; no Commit is called here.
 */
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Core.Services;
using valreza.Learning.Data.IRepositories;

namespace valreza.Gutachten.ImportExport
{
	public class DocumentExportService : ServiceBase, IDocumentExportService
	{
        public void Export(string identifier, string barcode, byte[] file)
        {
            using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.InMemory))
            {
                var repo = RepositoryFactory.Get<IDocumentExportRepository>(unitOfWork);
                repo.Export(identifier, barcode, file);
            }
        }
	}
}
