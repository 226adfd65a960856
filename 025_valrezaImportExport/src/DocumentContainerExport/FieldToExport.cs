/*
 * Plain enumeration of field property names, numbered from 0 in declaration order.
 */
namespace valreza.ImportExport.DocumentContainerExport
{
	public enum FieldToExport
	{
		/// <summary>
		/// None is 0, the default of an unset FieldToExport. Inserting a member above any entry
		/// shifts the numbers of all later entries.
		/// </summary>
		None,
		Addition,
		AllowMultiLine,
		AllowOcrSelect,
		AllowedForInFieldSearch,
		CanBeMultiLine,
		ChangedBy,
		CreatedBy,
		CustomValidator,
		DoNotShowInTraining,
		DoctypeId,
		FieldTypeIds,
		FieldTypes,
		GroupingAction,
		Id,
		IgnoreForStatistic,
		InFieldSearchFieldIds,
		InternalName,
		IsAmountTypeInternalForLineItemPerformance,
		IsDoctypeField,
		IsFullTextKeywordSearchEnabled,
		IsFullTextSearchEnabled,
		IsGroupingField,
		IsInFieldSearchEnabled,
		IsInvisible,
		IsVirtual,
		LastValueListLoad,
		MaxValueLength,
		Name,
		NormalizationContainerId,
		QaLevelForAdminTool,
		Revision,
		TrainingSettingsNull,
		UseForCustomSettings,
		ValueListIds,
		ValueLists,
		ValueType
	}
}
