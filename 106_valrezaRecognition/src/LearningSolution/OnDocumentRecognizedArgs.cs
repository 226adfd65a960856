using System;

namespace valreza.Recognition.LearningSolution
{
	/// <summary>
	/// Arguments of DocumentRecognized: the archive id of the document that the background worker
	/// has recognized.
	/// </summary>
	public class OnDocumentRecognizedArgs : EventArgs
	{
		public OnDocumentRecognizedArgs(string archiveId)
		{
			ArchiveId = archiveId;
		}

		public string ArchiveId { get; }
	}
}
