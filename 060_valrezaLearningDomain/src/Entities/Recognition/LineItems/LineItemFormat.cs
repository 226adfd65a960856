/*
 * Serializable record of one learned format: the column (field) it belongs to, the line item type,
 * the raw format text and a file id. FormatRegex turns FormatText into a regex string through the
 * ToRegex extension. It returns null for null or empty text, which
 * LineItemFormatContainer.AddNewFormat(LineItemFormat) uses to reject empty formats.
 */
using System;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;

namespace valreza.Learning.Domain.Entities.Recognition.LineItems
{
    /// <summary>
    /// LineItemFormat
    /// </summary>
    [Serializable()]
    public class LineItemFormat
    {
        private int columnId;
        private int lineItemTypeId;
        private string formatText = null;
        private int fileId;

        /// <summary>
        /// Default-Konstruktor
        /// </summary>
        public LineItemFormat()
        {
        }

        public int ColumnId
        {
            get
            {
                return columnId;
            }
            set
            {
                columnId = value;
            }
        }
        /// <summary>
        /// FieldId is an alias of ColumnId; both read and write the same field.
        /// </summary>
        public int FieldId
        {
            get
            {
                return ColumnId;
            }
            set
            {
                ColumnId = value;
            }
        }
        public int LineItemTypeId
        {
            get
            {
                return lineItemTypeId;
            }
            set
            {
                lineItemTypeId = value;
            }
        }
        public string FormatText
        {
            get
            {
                return formatText;
            }
            set
            {
                formatText = value;
            }
        }
        public int FileId
        {
            get
            {
                return fileId;
            }
            set
            {
                fileId = value;
            }
        }

        public string FormatRegex
        {
            get
            {
                if (string.IsNullOrEmpty(formatText)) return null;

                // The conversion runs again on every read; nothing is cached.
                var regex = formatText.ToRegex();
                return regex;
            }
        }

        public override string ToString()
        {
            // Prints the raw FormatText, not the converted regex.
            return string.Format("ColumnId: {0}, LineItemTypeId: {1}, FormatText: {2}, FileId: {3}", columnId, lineItemTypeId, formatText, fileId);
        }
    }
}
