/*
 * Carries one row's serialized blob from read to write-back: the bytes, the primary-key values
 * that locate the row, and the table and column it came from.
 */
using System.Collections.Generic;


namespace valreza.SerializationUpdater
{
	internal class DataSerializationEntry
	{
		#region Local Variables
		private byte[] _data;
		private Dictionary<string, string> _pKeyValues;
		private string _parentTable;
		private string _dataColumn;
		#endregion

		/// <summary>
		/// Settable so the reserialized bytes can replace the originals on the same instance.
		/// </summary>
		internal byte[] Data
		{
			get => _data;
			set => _data = value;
		}
		internal Dictionary<string, string> PKeyValues => _pKeyValues;
		internal string ParentTable => _parentTable;
		internal string DataColumn => _dataColumn;

		internal DataSerializationEntry(byte[] data, Dictionary<string, string> pKeyValues, string dataColumn, string tablename)
		{
			_data = data;
			_pKeyValues = pKeyValues;
			_parentTable = tablename;
			_dataColumn = dataColumn;
		}
	}
}
