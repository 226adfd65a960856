/*
 * Remembers the files offered for import in an in-memory list held by each detector instance, and
 * tells whether the same file was already seen within the last 24 hours. A file counts as seen
 * again only when its full path, size in bytes and creation time all equal an earlier entry. Each
 * check first drops entries older than 24 hours and then records the checked entry, duplicate or
 * not. The window is therefore measured from the entry stamps, not from file dates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace valreza.ImportExport.Import
{
    public class DuplicateFileDetector
    {
        public class FileInfoHistoryEntry
        {
            /// <summary>
            /// EntryCreatedOn holds the local time at construction, and the 24-hour cleanup
            /// compares only against this stamp.
            /// </summary>
            public FileInfoHistoryEntry()
            {
                EntryCreatedOn = DateTime.Now;
            }

            public FileInfoHistoryEntry(string fullFileNamePath, long fileSizeInBytes, DateTime fileCreatedOn)
            : this()
            {
                FullFileNamePath = fullFileNamePath;
                FileSizeInBytes = fileSizeInBytes;
                FileCreatedOn = fileCreatedOn;
            }

            public string FullFileNamePath { get; set; }
            public long FileSizeInBytes { get; set; }
            public DateTime FileCreatedOn { get; set; }
            public DateTime EntryCreatedOn { get; set; }
            
            public override string ToString()
            {
                return String.Format(@"{0} - {1} Bytes created: {2} ({3})", FullFileNamePath, FileSizeInBytes, FileCreatedOn, EntryCreatedOn);
            }

        }

        /// <summary>
        /// Starts with room for 1000 entries but grows as needed; it is not persisted, so a new
        /// detector starts empty.
        /// </summary>
        private readonly List<FileInfoHistoryEntry> _history = new List<FileInfoHistoryEntry>(1000);

        /// <summary>
        /// Builds the entry from the file on disk; FileInfo.Length throws for a file that does not
        /// exist.
        /// </summary>
        public bool HasDuplicate(FileInfo selectedFileToImport)
        {
            var entry = Create(selectedFileToImport);
            var result = HasDuplicate(entry);
            return result;
        }

        private void CleanupOldEntries()
        {
            // Removes each entry stamped more than 24 hours before this call; at 10:00, everything
            // stamped before 10:00 the previous day goes.
            var maxDateTimeToRemove = DateTime.Now.Subtract(new TimeSpan(24, 0, 0));
            _history.RemoveAll(x => x.EntryCreatedOn < maxDateTimeToRemove);
        }

        public bool HasDuplicate(FileInfoHistoryEntry fileInfoHistoryEntry)
        {
            CleanupOldEntries();
            //start with full file name, then add file size and then creation date
            //existing
            var myHistory = _history.Where(x => x.FullFileNamePath == fileInfoHistoryEntry.FullFileNamePath);
            bool hasDuplicate = false;
            if (myHistory.Any())
            {
                myHistory = myHistory.Where(x => x.FileSizeInBytes == fileInfoHistoryEntry.FileSizeInBytes);
                if (myHistory.Any())
                {
                    myHistory = myHistory.Where(x => x.FileCreatedOn == fileInfoHistoryEntry.FileCreatedOn);
                    if (myHistory.Any())
                    {
                        hasDuplicate = true;
                    }
                }
            }
            
            // The entry is added even when it is a duplicate, so repeated offers of one file keep
            // getting fresh stamps and stay detectable as long as each comes within 24 hours of an
            // earlier one.
            _history.Add(fileInfoHistoryEntry);
            return hasDuplicate;
        }


        private FileInfoHistoryEntry Create(FileInfo fileInfo)
        {
            FileInfoHistoryEntry entry = new FileInfoHistoryEntry();

            entry.FullFileNamePath = fileInfo.FullName;
            entry.FileSizeInBytes = fileInfo.Length;
            // Creation time is taken in UTC, and times are compared exactly, so entries built with
            // the three-argument constructor only match these if they also use UTC.
            entry.FileCreatedOn = fileInfo.CreationTimeUtc;

            return entry;
        }
    }
}
