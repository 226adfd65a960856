using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Extensions.StringExtension;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Workflow.Core.ValueObjects;

namespace valreza.Learning.Domain.ValueObjects.Addresses;

/// <summary>
/// Caches the searchable content of a value list like Supplier list in memory.
/// </summary>
public partial class InMemoryDatabaseSearchCache : DatabaseSearchCacheBase, IDatabaseSearchCache
{
	/// <summary>
	/// Holds the information about the columns of the underlying database table, how they should be presented to the user and
	/// if special needs are to be applied (like formatting etc.).
	/// </summary>
	private Dictionary<string, ColumnDisplaySettings> columnDisplaySettings;
	/// <summary>
	/// Holds the information about the column that contains the key of the contained data. Sce GlobalValueListSearchCache
	/// for more details.
	/// </summary>
	private string keyColumnName;
	/// <summary>
	/// Holds the information about the column that contains the client id of the contained data. This should be the user id
	/// of the instance that has entered the value in the database. Sce GlobalValueListSearchCache for more details.
	/// </summary>
	private string clientIdColumnName;
	/// <summary>
	/// Holds the information about the column that contains the id of the contained data. Sce GlobalValueListSearchCache for more details.
	/// </summary>
	private string idColumnName;
	/// <summary>
	/// Indicates that the values in the underlying database table are like texts or bool values (like Yes/No). This influences
	/// the checkbox control.
	/// </summary>
	private bool areAllValuesBooleanLike;
	/// <summary>
	/// Holds the name of the search list.
	/// </summary>
	private string _nameOfSearchList;
	/// <summary>
	/// Holds the date of the cache (last change in db).
	/// </summary>
	private DateTime dateOfCache;
	/// <summary>
	/// Holds the date and time of the last check in the db if the cache is obsolete.
	/// </summary>
	private DateTime lastDBCacheCheck;
	/// <summary>
	/// Holds the cooldown time in seconds since last check in the db if the cache is obsolete.
	/// </summary>
	private int dbCheckCoolDownInSeconds;
	/// <summary>
	/// Holds the status if the cool down was expired.
	/// </summary>
	private bool isDbCheckCooldDownExpired;
	/// <summary>
	/// Holds the datetime of the last change of this database search cache (last change in db)
	/// </summary>
	private DateTime lastChangeOn;
	/// <summary>
	/// Determines if only values of the column are allowed that are in the cache or also values that are not
	/// </summary>
	private bool allowNonListValues;
	/// <summary>
	/// Caches all available categories
	/// </summary>
	private List<string> categories;
	/// <summary>
	/// even initially loaded columnvaluelists need to be checked for updatefromrecognition additions:
	/// while development it has been observed, that CheckForUpdate did create a new AdressCache only containing the updated sender and stamp additions. the rest was missing, making the connected columnvaluelist crash on initial recognition.
	/// </summary>
	private bool checkedForUpdateFromRecognition;
	/// <summary>
	/// Table name of the corresponding table
	/// </summary>
	private string tableName;
	/// <summary>
	/// Load type: [SameClientId]; [SameClientIdAndTestClients]; [EntireTable]
	/// </summary>
	private ValueListRow.ValueListRowGroupLoadType valueListRowGroupLoadType;
	/// <summary>
	/// true i.e. when [ValueListRowGroupLoadType == EntireTable]
	/// </summary>
	private bool isGroupedValueList;
	/// <summary>
	/// true i.e. when [SameClientId == EntireTable] --> 30733-12
	/// </summary>
	private bool ignoreClientFilter;
	/// <summary>
	/// Count of all rows filtered in database
	/// </summary>
	private int numberOfValues;
	/// <summary>
	/// All column contents that will be used by CaptureThis.Server in the future --> 30733-11
	/// </summary>
	private ValuesPerColumnList _allColumnsContents;
	#region Initializer

	/// <summary>
	/// Initializes a new instance of the <see cref="InMemoryDatabaseSearchCache"/> class.
	/// </summary>
	public InMemoryDatabaseSearchCache(string nameOfSearchList)
	{
		// Only the list name is set here; all other state stays at its default until Initialize
		// supplies the column contents, so the row count methods must not run before Initialize.
		_nameOfSearchList = nameOfSearchList;
	}

	#endregion Initializer

	#region IDatabaseSearchCache Members

	/// <summary>
	/// Holds the information about the columns of the underlying database table, how they should be presented to the user and
	/// if special needs are to be applied (like formatting etc.).
	/// </summary>
	public Dictionary<string, ColumnDisplaySettings> ColumnDisplaySettings
	{
		// Holds the display settings passed to Initialize; null before Initialize.
		get { return columnDisplaySettings; }
	}

	/// <summary>
	/// Holds the information about the column that contains the key content.
	/// </summary>
	public string KeyColumnName
	{
		get { return keyColumnName; }
	}

	/// <summary>
	/// Holds the information about the column that contains the client id of the content.
	/// </summary>
	public string ClientIdColumnName
	{
		get { return clientIdColumnName; }
	}

	/// <summary>
	/// Holds the information about the column that contains the id.
	/// </summary>
	public string IdColumnName
	{
		get { return idColumnName; }
	}

	#endregion

	#region IValueListCache Members

	/// <summary>
	/// Indicates that the values are like boolean flags. Thus the value list manager presents just a 3-state checkbox for selecting one
	/// value lets then the manager select all the matching values.
	/// </summary>
	public bool AreAllValuesBooleanLike
	{
		get { return areAllValuesBooleanLike; }
	}

	/// <summary>
	/// Gets the name of the value list.
	/// </summary>
	/// <value></value>
	public string InternalNameOfValueList
	{
		get { return _nameOfSearchList; }
	}

	/// <summary>
	/// Gets the date of this cache.
	/// </summary>
	public DateTime DateOfCache
	{
		get { return dateOfCache; }
	}

	/// <summary>
	/// Gets or sets the date and time of the last check in the db if the cache is obsolete.
	/// </summary>
	public DateTime LastDBCacheCheck
	{
		get { return lastDBCacheCheck; }
		set { lastDBCacheCheck = value; }
	}
	/// <summary>
	/// Gets or sets the [DbCheckCoolDownInSeconds].
	/// </summary>
	public int DbCheckCoolDownInSeconds
	{
		get { return dbCheckCoolDownInSeconds; }
		set { dbCheckCoolDownInSeconds = value; }
	}
	/// <summary>
	/// Gets [IsDbCheckCooldDownExpired].
	/// </summary>
	public bool IsDbCheckCooldDownExpired
	{
		// Only readable here; nothing in this class sets it, so it reports false unless set
		// elsewhere.
		get { return isDbCheckCooldDownExpired; }
	}

	/// <summary>
	/// Gets the last change on.
	/// </summary>
	/// <value>The last change on.</value>
	public DateTime LastChangeOn
	{
		get
		{
			return lastChangeOn;
		}
	}

	public ValuesPerColumnList EmptyCopy { get; set; }

	/// <summary>
	/// Gets or sets the [AllowNonListValues].
	/// </summary>
	public bool AllowNonListValues
	{
		get { return allowNonListValues; }
		set { allowNonListValues = value; }
	}

	/// <summary>
	/// Gets the [NumberOfValues].
	/// </summary>
	public int NumberOfValues
	{
		get { return numberOfValues; }
	}

	/// <summary>
	/// Gets the categories.
	/// </summary>
	/// <value>The categories.</value>
	public List<string> Categories
	{
		// Stays null unless assigned elsewhere; callers should expect null rather than an empty
		// list.
		get { return categories; }
	}

	/// <summary>
	/// Refreshes the indices.
	/// </summary>
	public void RefreshIndices()
	{
	}

	/// <summary>
	/// Gets the number of rows.
	/// </summary>
	/// <param name="clientIds"></param>
	/// <param name="filter">The additional filter that has to match.</param>
	/// <returns>number of rows of the value list</returns>
	public int RowCount(List<int> clientIds, DatabaseSearchCacheFilter filter = null)
	{
		// Both parameters are ignored: the count always covers every cached row, with no client or
		// filter narrowing.
		return _allColumnsContents.NumberOfRows;
	}

	/// <inheritdoc />
	public int RowCountForColumn(List<int> clientIds, string columnToCheck, DatabaseSearchCacheFilter filter = null)
	{
		// The column name is used directly as an index into the contents, so an unknown column is
		// not turned into zero here; clientIds and filter are ignored.
		return _allColumnsContents[columnToCheck].Count;
	}

	/// <summary>
	/// Gets or sets the [CheckedForUpdateFromRecognition].
	/// </summary>
	public bool CheckedForUpdateFromRecognition
	{
		get { return checkedForUpdateFromRecognition; }
		set { checkedForUpdateFromRecognition = value; }
	}

	/// <summary>
	/// Gets the [tableName]
	/// </summary>
	public string TableName
	{
		get { return tableName; }
	}

	#endregion

	#region IDatabaseSearchLayout

	/// <summary>
	/// Gets or sets the [ValueListRowGroupLoadType]
	/// </summary>
	public ValueListRow.ValueListRowGroupLoadType ValueListRowGroupLoadType
	{
		get { return valueListRowGroupLoadType; }
		set { valueListRowGroupLoadType = value; }
	}

	/// <summary>
	/// Gets or sets the [IsGroupedValueList]
	/// </summary>
	public bool IsGroupedValueList
	{
		get { return isGroupedValueList; }
		set { isGroupedValueList = value; }
	}

	/// <summary>
	/// Gets or sets the [IgnoreClientFilter]
	/// </summary>
	public bool IgnoreClientFilter
	{
		get { return ignoreClientFilter; }
		set { ignoreClientFilter = value; }
	}
	#endregion

	#region IValueListCache

	/// <summary>
	/// Gets or sets the NumberOfMaxValuesToSelect (if value is bigger than 0, this value overwrite the value got from the configuration)
	/// </summary>
	/// <value>The GetNumberOfMaxValuesToSelect.</value>
	public int NumberOfMaxValuesToSelect
	{
		get { return _numberOfMaxValuesToSelect; }
		set { _numberOfMaxValuesToSelect = value; }
	}

	/// <summary>
	/// Gets or sets the client external numbers used to create this cache
	/// </summary>
	public List<string> ClientExternalNumbers { get; set; }

	/// <summary>
	/// Always returns null, so callers never get a unique row from this cache and must handle the
	/// null result.
	/// </summary>
	public ValueRow GetValueRowIfUnique(int clientId, DatabaseSearchCacheFilter filter = null, bool ignoreClientId = false)
	{
		return null;
	}
	#endregion
	private int _numberOfMaxValuesToSelect;

	/// <summary>
	/// Only the column contents and the display settings are kept; the object argument and the
	/// document-type string are accepted for signature compatibility but not stored.
	/// </summary>
	public void Initialize(ValuesPerColumnList allColumnsContents, Dictionary<string, ColumnDisplaySettings> columnDisplaySettingses, object o, string vDoctypes)
	{
		_allColumnsContents = allColumnsContents;
		columnDisplaySettings = columnDisplaySettingses;
	}
}
