/*
 * Holds the settings for one value list column: its owning list, column and display names,
 * nullable display and search flags, field type id, column type and an array of old names. It does
 * no work of its own; it only keeps what a constructor or the setters put in. The two constructors
 * fill it to different degrees, so a reader must treat null flags as possible.
 */
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.VersionUpdater.VersionUpdates
{
	public class AddOrUpdateValueListColumnSettings
	{
		private readonly IValueList _valueList;
		private bool? _showValueInText;
		private bool? _showInAdminConfig;
		private bool? _displayForSearch;
		/// <summary>
		/// Zero stays unless the long constructor or the setter passes another id.
		/// </summary>
		private int _fieldTypeId = 0;
		private bool? _includeNullValueInSearch;
		private ValueListColumnType _valueListColumnType = ValueListColumnType.SimpleDataColumn;
		private string[] _oldNamesForUpdate;

		/// <summary>
		/// Short form: the display name is the column name, the nullable flags stay null and
		/// FieldTypeId and column type keep their initial values. Calling it with no old names
		/// gives an empty array, not null.
		/// </summary>
		public AddOrUpdateValueListColumnSettings(IValueList valueList, string columnName, params string[] oldNamesForUpdate)
		{
			ColumnName = columnName;
			DisplayName = columnName;
			_valueList = valueList;
			OldNamesForUpdate = oldNamesForUpdate;
		}

		/// <summary>
		/// Long form: every flag gets a non-null value, using the listed defaults. Because the old
		/// names are a params array after the optional parameters, they can only be given once
		/// every optional argument before them is supplied.
		/// </summary>
		public AddOrUpdateValueListColumnSettings(IValueList valueList, string columnName, string displayName,
			bool showValueInText = false, bool showInAdminConfig = true, bool displayForSearch = true, ValueListColumnType valueListColumnType = ValueListColumnType.SimpleDataColumn,
			int fieldTypeId = 0, bool includeNullValueInSearch = false, params string[] oldNamesForUpdate)
		{
			_valueList = valueList;
			ColumnName = columnName;
			DisplayName = displayName;
			ShowValueInText = showValueInText;
			ShowInAdminConfig = showInAdminConfig;
			DisplayForSearch = displayForSearch;
			ValueListColumnType = valueListColumnType;
			FieldTypeId = fieldTypeId;
			IncludeNullValueInSearch = includeNullValueInSearch;
			OldNamesForUpdate = oldNamesForUpdate;
		}

		public string ColumnName { get; set; }

		public string DisplayName { get; set; }

		/// <summary>
		/// Starts as false rather than null, unlike the other flag properties, and neither
		/// constructor sets it.
		/// </summary>
		public bool? UseForRecognition { get; set; } = false;

		/// <summary>
		/// Writes the column to the export when set; null leaves it to the column type.
		/// </summary>
		public bool? WriteToExport { get; set; }

		public IValueList ValueList => _valueList;

		public bool? ShowValueInText
		{
			get => _showValueInText;
			set => _showValueInText = value;
		}

		public bool? ShowInAdminConfig
		{
			get => _showInAdminConfig;
			set => _showInAdminConfig = value;
		}

		public bool? DisplayForSearch
		{
			get => _displayForSearch;
			set => _displayForSearch = value;
		}

		public int FieldTypeId
		{
			get => _fieldTypeId;
			set => _fieldTypeId = value;
		}

		public bool? IncludeNullValueInSearch
		{
			get => _includeNullValueInSearch;
			set => _includeNullValueInSearch = value;
		}

		public ValueListColumnType ValueListColumnType
		{
			get => _valueListColumnType;
			set => _valueListColumnType = value;
		}

		public string[] OldNamesForUpdate
		{
			get => _oldNamesForUpdate;
			set => _oldNamesForUpdate = value;
		}
	}
}
