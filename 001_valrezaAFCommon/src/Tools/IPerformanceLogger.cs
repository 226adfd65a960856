using System;
using System.Xml.Serialization;

namespace valreza.AF.Common.Tools
{
    public interface IPerformanceLogger
    {
        string Name { get; }

        string Prefix { get; set; }

        /// <summary>
        /// Gets or sets the archive ID.
        /// </summary>
        /// <value>
        /// The archive ID.
        /// </value>
        string ArchiveId { get; set; }
        DateTime Created { get; set; }

        /// <summary>
        /// Returns the same logger so calls can be chained; timeIsTotal marks milliseconds as a
        /// total time, not a single measurement.
        /// </summary>
        IPerformanceLogger CreateEntry(string parentCategory, string category, string text, long milliseconds, bool timeIsTotal = false);

        IPerformanceLogger SaveToDisk(string path, bool append);

        IPerformanceLogger Clear();
    }
}
