/*
 * Stores learned regex formats for one fingerprint and one line item table in a FormatData, keyed
 * first by column id and then by line item type id. Both AddNewFormat overloads store each format
 * twice: under the given type id and under type id 0. Key 0 therefore collects the formats of
 * every type for a column. GetRegexFormatsForColumnAndType reads one of these buckets. Only the
 * overload that takes a LineItemFormat also records the format object in Formats.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Domain.Entities.Recognition.LineItems
{
    [Serializable()]
    public class LineItemFormatContainer : EntityBase
    {
        private int fingerprintId;
        private int tableId;

        private FormatData data = new FormatData();

        public LineItemFormatContainer()
        {
        }

        /// <summary>
        /// Fingerprint-ID
        /// </summary>
        public int FingerprintId
        {
            get { return fingerprintId; }
            set { fingerprintId = value; }
        }

        /// <summary>
        /// LineItemTable-ID
        /// </summary>
        public int TableId
        {
            get { return tableId; }
            set { tableId = value; }
        }
        
        public FormatData Data
        {
            get { return data; }
            set { data = value; }
        }

        /// <summary>
        /// Returns null, not an empty array, when the column or the type is unknown. Patterns come
        /// back sorted by length, shortest first, so a 3-character pattern precedes a 10-character
        /// one. Passing typeId 0 returns the combined formats of all types for the column.
        /// </summary>
        public string[] GetRegexFormatsForColumnAndType(int columnId, int typeId)
        {
            if (data.FormatDict.ContainsKey(columnId))
            {
                if (data.FormatDict[columnId].ContainsKey(typeId))
                {
                    return data.FormatDict[columnId][typeId].OrderBy(x => x.Length).ToArray();
                }
            }

            return null;
        }

        /// <summary>
        /// The strings are stored as given, without ToRegex, and duplicates are removed with
        /// Distinct. newFormats must not be null, because AddRange throws on null.
        /// </summary>
        public void AddNewFormat(List<string> newFormats, int columnId, int lineItemTypeId)
        {

            if (!data.FormatDict.ContainsKey(columnId))
            {
                data.FormatDict.Add(columnId, new Dictionary<int, string[]>());
            }

            // The 0 bucket is created first. When lineItemTypeId is itself 0, the second check
            // finds that bucket, both merges target the same array, and Distinct keeps it free of
            // duplicates.
            if (!data.FormatDict[columnId].ContainsKey(0))
            {
                data.FormatDict[columnId].Add(0, new string[0]);
            }
            if (!data.FormatDict[columnId].ContainsKey(lineItemTypeId))
            {
                data.FormatDict[columnId].Add(lineItemTypeId, new string[0]);
            }

            var existingFormats = data.FormatDict[columnId][0].ToList();
            existingFormats.AddRange(newFormats);
            data.FormatDict[columnId][0] = existingFormats.Distinct().ToArray();

            existingFormats = data.FormatDict[columnId][lineItemTypeId].ToList();
            existingFormats.AddRange(newFormats);
            data.FormatDict[columnId][lineItemTypeId] = existingFormats.Distinct().ToArray();
        }
        
        public void AddNewFormat(LineItemFormat format)
        {
            if (format == null) throw new ArgumentNullException("format");

            // LineItemFormat overrides only ToString, so Contains compares references, and an
            // equal but separate format object is added again.
            if (!data.Formats.Contains(format))
            {
                data.Formats.Add(format);
            }

            string formatRegex = format.FormatRegex;
            // Null or empty FormatText makes FormatRegex return null, and the call ends with
            // InvalidOperationException.
            if (string.IsNullOrEmpty(formatRegex)) throw new InvalidOperationException("Es darf kein leeres Format hinzugefügt werden.");

            if (!data.FormatDict.ContainsKey(format.ColumnId))
            {
                data.FormatDict.Add(format.ColumnId, new Dictionary<int, string[]>());
            }

            if (!data.FormatDict[format.ColumnId].ContainsKey(0))
            {
                data.FormatDict[format.ColumnId].Add(0, new string[0]);
            }
            if (!data.FormatDict[format.ColumnId].ContainsKey(format.LineItemTypeId))
            {
                data.FormatDict[format.ColumnId].Add(format.LineItemTypeId, new string[0]);
            }

            // Duplicates are prevented by Contains before appending, so insertion order is kept;
            // sorting by length happens only when formats are read.
            if (!data.FormatDict[format.ColumnId][0].Contains(formatRegex))
            {
                var existingFormats = data.FormatDict[format.ColumnId][0].ToList();
                existingFormats.Add(formatRegex);
                data.FormatDict[format.ColumnId][0] = existingFormats.ToArray();
            }

            if (!data.FormatDict[format.ColumnId][format.LineItemTypeId].Contains(formatRegex))
            {
                var existingFormats = data.FormatDict[format.ColumnId][format.LineItemTypeId].ToList();
                existingFormats.Add(formatRegex);
                data.FormatDict[format.ColumnId][format.LineItemTypeId] = existingFormats.ToArray();
            }
        }
    }
}
