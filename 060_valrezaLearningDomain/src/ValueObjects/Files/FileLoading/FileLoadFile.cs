/*
 * Holds a serializable, immutable record of an archive id, a creation time and a client id,
 * checked when constructed. Equality and hashing use only the archive id with ordinal,
 * case-sensitive comparison. So two instances with different client ids or creation times are
 * still equal when their archive ids match.
 */
using System;

namespace valreza.Learning.Domain.ValueObjects.Files.FileLoading
{
    [Serializable]
    public class FileLoadFile : IEquatable<FileLoadFile> {
        private readonly string _archiveId;
        private readonly DateTime _creationTime;
        private readonly int _clientId;

        public int ClientId => _clientId;

        public string ArchiveId => _archiveId;

        public DateTime CreationTime => _creationTime;

        public FileLoadFile(string archiveId, DateTime creationTime, int clientId) {
            if (string.IsNullOrEmpty(archiveId)) {
                throw new ArgumentNullException("archiveId");
            }

            // The lower bound is 1 Jan 2000 and the upper bound is one day past the local current
            // time, so a value two days ahead throws.
            if (creationTime < new DateTime(2000, 1, 1) || creationTime > DateTime.Now.AddDays(1)) {
                throw new ArgumentOutOfRangeException("creationTime");
            }

            _clientId = clientId;
            _archiveId = archiveId;
            _creationTime = creationTime;
        }

        /// <summary>
        /// Client id and creation time are ignored here, as in the object overload below.
        /// </summary>
        public bool Equals(FileLoadFile other) {
            if (other == null) return false;
            if (_archiveId.Equals(other._archiveId, StringComparison.Ordinal)) return true;
            return false;
        }

        public override bool Equals(object obj) {
            if (obj == null) return false;
            var objAsFileLoadFile = obj as FileLoadFile;
            if (objAsFileLoadFile == null) return false;
            if (_archiveId.Equals(objAsFileLoadFile._archiveId, StringComparison.Ordinal)) return true;
            return false;
        }

        public override int GetHashCode() {
            // Uses the same ordinal comparison as Equals, so instances that compare equal also
            // hash alike.
            return _archiveId != null ? StringComparer.Ordinal.GetHashCode(_archiveId) : 0;
        }

        public override string ToString() {
            return $"ClientId: {ClientId}, ArchiveId: {ArchiveId}, CreationTime: {CreationTime}";
        }
    }
}
