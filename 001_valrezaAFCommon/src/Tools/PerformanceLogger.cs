/*
 * Collects timing entries in memory as rows of eight text fields and writes them to a CSV file on
 * request. Adding, saving and clearing each lock the list, so entries can come from several
 * threads, and every method returns the logger for chaining.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace valreza.AF.Common.Tools
{
    /// <summary>
    /// Sammelt Zeitmessungen und schreibt sie als CSV (Trennzeichen ';'). Ein inaktiver Logger nimmt keine Einträge an.
    /// </summary>
    public class PerformanceLogger : IPerformanceLogger
    {
        private readonly List<string[]> _entries = new List<string[]>();
        private readonly bool _isActive;

        public PerformanceLogger(string name, bool isActive)
        {
            Name = name;
            _isActive = isActive;
            Created = DateTime.Now;
        }

        public string Name { get; }

        public string Prefix { get; set; }

        public string ArchiveId { get; set; }

        public DateTime Created { get; set; }

        public IPerformanceLogger CreateEntry(string parentCategory, string category, string text, long milliseconds, bool timeIsTotal = false)
        {
            if (_isActive)
            {
                lock (_entries)
                {
                    // Fields follow the header order. The time uses a fixed pattern with
                    // milliseconds, and timeIsTotal is written as True or False.
                    _entries.Add(new[] { DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), Prefix, ArchiveId, parentCategory, category, text, milliseconds.ToString(), timeIsTotal.ToString() });
                }
            }
            return this;
        }

        /// <summary>
        /// Die Kopfzeile wird nur in eine neue Datei geschrieben.
        /// </summary>
        public IPerformanceLogger SaveToDisk(string path, bool append)
        {
            var lines = new List<string>();
            // Appending to an existing file adds rows only; every other case starts with the
            // header.
            if (!append || !File.Exists(path))
            {
                lines.Add("Time;Prefix;ArchiveId;ParentCategory;Category;Text;Milliseconds;TimeIsTotal");
            }
            lock (_entries)
            {
                // Each field has ';' turned into ',' and null turned into an empty string, so the
                // text "a;b" is written as "a,b" and every row keeps eight columns.
                lines.AddRange(_entries.Select(e => string.Join(";", e.Select(v => (v ?? "").Replace(";", ",")))));
            }
            if (append)
            {
                File.AppendAllLines(path, lines);
            }
            else
            {
                // Saving does not clear the entries, so a later save writes them again unless
                // Clear runs first.
                File.WriteAllLines(path, lines);
            }
            return this;
        }

        public IPerformanceLogger Clear()
        {
            lock (_entries)
            {
                _entries.Clear();
            }
            return this;
        }
    }
}
