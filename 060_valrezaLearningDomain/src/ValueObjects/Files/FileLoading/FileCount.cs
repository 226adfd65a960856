/*
 * Serializable pair of a file count and a client id that cannot change after construction; the
 * constructor takes the count first and the client id second, and ToString prints both.
 */
namespace valreza.Learning.Domain.ValueObjects.Files.FileLoading {
	using System;

	[Serializable]
	public class FileCount {

		private readonly int _clientId;
		private readonly int _fileCount;

		public int ClientId {
			get {
				return _clientId;
			}
		}

		public int Count {
			get {
				return _fileCount;
			}
		}

		public FileCount(int count, int clientId) {
			_clientId = clientId;
			_fileCount = count;
		}

		public override string ToString() {
			return string.Format("ClientId: {0}, Count: {1}", ClientId, Count);
		}
	}
}
