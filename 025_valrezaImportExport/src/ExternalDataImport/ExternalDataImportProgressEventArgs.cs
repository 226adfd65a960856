/*
 * Carries one progress update for an import object. A null Progress is what the progress service
 * sends in place of 100.
 */
using System;

namespace valreza.ImportExport.ExternalDataImport
{
	public class ExternalDataImportProgressEventArgs : EventArgs
	{
		public ExternalDataImportProgressEventArgs(Guid objectId, int? progress)
		{
			Progress = progress;
			ObjectId = objectId;
		}
		public Guid ObjectId { get; set; }

		public int? Progress { get; set; }
	}
}
