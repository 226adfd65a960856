/*
 * Describes export table columns and turns them into SQL Server column types and names.
 * DataTypeColumTypeMapper maps a CLR type plus length and decimal digits to a type string.
 * SqlColumn keeps a column's name, type, length, digits and nullability and converts the name
 * through SqlColumnNameHelper whenever it is set. SqlColumnNameHelper rewrites names into
 * identifier or parameter form and brackets them for use in statements.
 */
using valreza.CaptureThis.Common.Recognition;
using System;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
    public class DataTypeColumTypeMapper
    {
        /// <summary>
        /// Length and decimalDigits only matter for strings and for the decimal, double and float
        /// types; int, bool, DateTime, Guid and IValueRow types get fixed types.
        /// </summary>
        public static string GetColumnType(
       Type dataType,
       int length,
       int? decimalDigits)
        {
            if (dataType == typeof(string))
            {
                // A length of 0 or less means NVARCHAR(1000); otherwise the given length is used
                // as is.
                if (!(length > 0)) length = 1000;
                return "NVARCHAR(" + length.ToString() + ")";
            }
            else if (dataType == typeof(int))
                return "INT";
            else if (dataType == typeof(bool))
                return "NVARCHAR(5)";
            else if (dataType == typeof(DateTime))
                return "DATETIME";
            else
            {
                // Defaults for numeric types: (decimal, -1, null) gives DECIMAL(18,2), and
                // (double, 12, 0) gives DECIMAL(12,2) because 0 digits are also replaced by 2.
                if (!(length > 0)) length = 18;
                if (decimalDigits == null || decimalDigits <= 0) decimalDigits = 2;

                // decimal, double and float all map to the same DECIMAL type; types not listed,
                // including long, throw NotSupportedException.
                if (dataType == typeof(decimal))
                    return "DECIMAL(" + length.ToString() + "," + (decimalDigits ?? 2).ToString() + ")";
                else if (dataType == typeof(double))
                    return "DECIMAL(" + length.ToString() + "," + (decimalDigits ?? 2).ToString() + ")";
                else if (dataType == typeof(float))
                    return "DECIMAL(" + length.ToString() + "," + (decimalDigits ?? 2).ToString() + ")";
                else if (dataType == typeof(Guid))
                    return "UNIQUEIDENTIFIER";
                else if (typeof(IValueRow).IsAssignableFrom(dataType))
                    return "NVARCHAR(" + 50 + ")";
                else
                    throw new NotSupportedException(dataType.ToString());
            }
        }
    }

    /// <summary>
    /// The name is kept in SQL-friendly form but without brackets; Length -1 and null DecimalDigits
    /// mean unknown, and the mapper's defaults then apply.
    /// </summary>
    public class SqlColumn
    {
        public SqlColumn(string name, Type type, string whitespaceReplaceString, int length = -1, int? decimalDigits = null)
        {
            // Must be set before ColumnName, because the ColumnName setter uses it for the
            // conversion.
            _whitespaceReplaceString = whitespaceReplaceString;

            ColumnName = name;
            DataType = type;
            Length = length;
            DecimalDigits = decimalDigits; // null => unbekannt (keine Änderung)
            IsNullable = true;
        }

        public int? DecimalDigits { get; set; }

        private string _columnName;
        private string _whitespaceReplaceString;
        public string ColumnName
        {
            get { return _columnName; }
            set
            {
                // Setting a name converts it with the non-parameter form, e.g. "Rabatt %" with "_"
                // becomes Rabatt_Percent.
                if (_columnName != value)
                {
                    _columnName = SqlColumnNameHelper.GetSqlFriendlyName(value, _whitespaceReplaceString, false);
                }
            }
        }

        public Type DataType { get; set; }

        public int Length { get; set; }

        //https://docs.microsoft.com/en-us/sql/t-sql/language-elements/null-and-not-null-transact-sql?view=sql-server-ver16
        public bool IsNullable { get; set; } // If a table cell in a SQL table is empty, then it is NULL.

        public override string ToString()
        {
            return $"ColumnName: {ColumnName}, DataType: {DataType}, Length: {Length}";
        }

        /// <summary>
        /// The copy keeps name, type, whitespace string, length and digits, but IsNullable is reset
        /// to true by the constructor.
        /// </summary>
        public SqlColumn Clone()
        {
            SqlColumn sc = new SqlColumn(ColumnName, DataType, _whitespaceReplaceString, Length, DecimalDigits);
            return sc;
        }
    }

    public static class SqlColumnNameHelper
    {
        /// <summary>
        /// Wandelt einen Namen in einen für SQL verwendbaren Namen um: Leerzeichen, Umlaute und Sonderzeichen werden ersetzt.
        /// Für Parametervariablen werden weitere Zeichen entfernt und das Präfix "val" vorangestellt.
        /// </summary>
        public static string GetSqlFriendlyName(this string columnName, string whiteSpaceReplaceString, bool forParameterVariable)
        {
            // Null or blank names give an empty string.
            if (!string.IsNullOrWhiteSpace(columnName))
            {
                var tmpColumnName = columnName;

                if (!string.IsNullOrWhiteSpace(whiteSpaceReplaceString))
                {
                    // Spaces are replaced only when a non-blank replacement string is given;
                    // otherwise they stay.
                    tmpColumnName = columnName.Replace(" ", whiteSpaceReplaceString);
                }

                // Example: "Netto-Betrag €" with "_" becomes Netto_Betrag_Amount.
                tmpColumnName = tmpColumnName.Replace('-', '_')
                    .Replace("[", "").Replace("]", "")
                    .Replace("?", "")
                    .Replace("ß", "ss")
                    .Replace("ä", "ae").Replace("Ä", "Ae")
                    .Replace("ü", "ue").Replace("Ü", "Ue")
                    .Replace("ö", "oe").Replace("Ö", "Oe")
                    .Replace("€", "Amount")
                    .Replace("%", "Percent");
                if (forParameterVariable)
                {
                    tmpColumnName = tmpColumnName.Replace("!", "").Replace(")", "").Replace("(", "").Replace("+", "").Replace("/", "").Replace("*", "");
                    // The check is case-sensitive, so "value" stays as it is while "Value" becomes
                    // valValue.
                    if (!tmpColumnName.StartsWith("val"))
                    {
                        tmpColumnName = "val" + tmpColumnName;
                    }
                }

                return tmpColumnName;
            }
            return "";
        }

        /// <summary>
        /// Exsample: Adds '[' before and ']' after the name.
        /// </summary>
        public static string EscapeColumnForSql(this string columnName)
        {
            // Only a leading bracket is checked; a name that already starts with "[" is returned
            // unchanged, and an empty name becomes "[]".
            if (!columnName.StartsWith("["))
            {
                columnName = "[" + columnName + "]";
            }
            return columnName;
        }
    }
}
