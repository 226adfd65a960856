/*
 * Contract that turns a document container into a DataTable, shaped by the CSV import/export
 * settings and the profile.
 */
using System.Data;
using valreza.AF.Common.CSVImportExport;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
	public interface IDataTableImportExportCreator
	{
		DataTable GetTable(DocumentContainer documentContainer, CSVImportExportSettings settings, Profile profile, bool createDummyRow);
	}
}
