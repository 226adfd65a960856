/*
 * Wraps an IDataReader so that reading a column by name can give null when the result set has no
 * such column, instead of going to the inner reader. Every other member forwards straight to the
 * wrapped reader. The name check scans the field names case-insensitively on each name lookup, and
 * MakeExtended wraps a reader only once.
 */
using System;
using System.Data;

namespace valreza.Data
{
    /// <summary>
    /// Wraps an IDataReader and reads columns by name; with blnReturnNull a column the query does not select reads as null.
    /// DBNull values are handed on unchanged.
    /// </summary>
    public class IDataReaderExtender : IDataReader
    {
        /// <summary>
        /// Every member except HasColumn and the name indexer forwards to this reader.
        /// </summary>
        private readonly IDataReader _reader;
        private readonly bool _blnReturnNull;

        /// <summary>
        /// The one-argument form leaves blnReturnNull false, so a missing name goes to the inner
        /// reader's indexer unchanged.
        /// </summary>
        public IDataReaderExtender(IDataReader reader) : this(reader, false)
        {
        }

        public IDataReaderExtender(IDataReader reader, bool blnReturnNull)
        {
            _reader = reader;
            _blnReturnNull = blnReturnNull;
        }

        public bool HasColumn(string columnName)
        {
            // Linear scan over FieldCount on every call. The ordinal case-insensitive compare lets
            // "NAME" match a field "Name". With FieldCount 0 the loop is skipped and the result is
            // false.
            for (int i = 0; i < _reader.FieldCount; i++)
            {
                if (string.Equals(_reader.GetName(i), columnName, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// HasColumn is consulted only when blnReturnNull is true. A present column, or any name
        /// while the flag is false, is read from the inner reader, so a DBNull value comes back as
        /// DBNull and not as null.
        /// </summary>
        public object this[string name] => _blnReturnNull && !HasColumn(name) ? null : _reader[name];

        /// <summary>
        /// The ordinal indexer never maps to null. An out-of-range index goes to the inner reader
        /// as is.
        /// </summary>
        public object this[int i] => _reader[i];
        public int Depth => _reader.Depth;
        public bool IsClosed => _reader.IsClosed;
        public int RecordsAffected => _reader.RecordsAffected;
        public int FieldCount => _reader.FieldCount;
        public void Close() => _reader.Close();
        /// <summary>
        /// Disposing the wrapper disposes the wrapped reader too, so whoever owns the wrapper owns
        /// the inner reader.
        /// </summary>
        public void Dispose() => _reader.Dispose();
        public DataTable GetSchemaTable() => _reader.GetSchemaTable();
        public bool NextResult() => _reader.NextResult();
        public bool Read() => _reader.Read();
        public bool GetBoolean(int i) => _reader.GetBoolean(i);
        public byte GetByte(int i) => _reader.GetByte(i);
        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) => _reader.GetBytes(i, fieldOffset, buffer, bufferoffset, length);
        public char GetChar(int i) => _reader.GetChar(i);
        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) => _reader.GetChars(i, fieldoffset, buffer, bufferoffset, length);
        public IDataReader GetData(int i) => _reader.GetData(i);
        public string GetDataTypeName(int i) => _reader.GetDataTypeName(i);
        public DateTime GetDateTime(int i) => _reader.GetDateTime(i);
        public decimal GetDecimal(int i) => _reader.GetDecimal(i);
        public double GetDouble(int i) => _reader.GetDouble(i);
        public Type GetFieldType(int i) => _reader.GetFieldType(i);
        public float GetFloat(int i) => _reader.GetFloat(i);
        public Guid GetGuid(int i) => _reader.GetGuid(i);
        public short GetInt16(int i) => _reader.GetInt16(i);
        public int GetInt32(int i) => _reader.GetInt32(i);
        public long GetInt64(int i) => _reader.GetInt64(i);
        public string GetName(int i) => _reader.GetName(i);
        public int GetOrdinal(string name) => _reader.GetOrdinal(name);
        public string GetString(int i) => _reader.GetString(i);
        public object GetValue(int i) => _reader.GetValue(i);
        public int GetValues(object[] values) => _reader.GetValues(values);
        public bool IsDBNull(int i) => _reader.IsDBNull(i);
    }
}

namespace valreza.Data
{
    public static class DataReaderExtensions
    {
        /// <summary>The reader wrapped so that columns are read by name through IDataReaderExtender.</summary>
        public static IDataReader MakeExtended(this IDataReader reader)
        {
            // An existing IDataReaderExtender comes back unchanged and keeps its own blnReturnNull
            // setting. Any other reader is wrapped with blnReturnNull false.
            return reader as IDataReaderExtender ?? new IDataReaderExtender(reader);
        }
    }
}
