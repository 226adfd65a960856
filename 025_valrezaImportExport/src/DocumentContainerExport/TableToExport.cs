/*
 * Plain enumeration of table property names, numbered from 0 in declaration order, with None as 0.
 */
namespace valreza.ImportExport.DocumentContainerExport
{
	public enum TableToExport
	{
		None,
		ChangedBy,
		CreatedBy,
		DisplayName,
		DisplayNameTranslationCSV,
		DisplayNameTranslationContainer,
		ExportName,
		FFSkriptName,
		Id,
		InternalName,
		IsVirtual,
		LastChangeOn,
		ObjectCreation,
		Revision,
		Types
	}
}
