using System;
using valreza.Import.Programmability;


namespace valreza.Converter.Programmability
{
	/// <summary>
	/// Interface um eine Exportweiterverarbeitung zu implementieren
	/// </summary>
	public interface IAdditionalExportProcessor
	{
		/// <summary>
		/// Hook called after an export with the exported packages and their target folder.
		/// </summary>
		void RunAdditionalExport(FilePackageCollection packages, String targetDir);
	}
}
