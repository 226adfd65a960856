using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.Learning.Domain.Entities.Recognition.ValueLists
{
    public interface IValueList : IEntityBase, ICloneable
    {
        /// <summary>
        /// columns object holding all columns that are defined for this list
        /// </summary>
        List<ValueListColumn> Columns { get; set; }

        /// <summary>
        /// Name of the list, readable and displayable
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// internal name of the list, used as id to other lists and class instances
        /// cannot be changed once created
        /// </summary>
        string InternalName { get; set; }

        /// <summary>
        /// type of list see <see cref="ValueListType"/>
        /// </summary>
        ValueListType.Value ListType { get; set; }

        /// <summary>
        /// With silent set to true, a missing column is meant to be reported through the return
        /// value rather than an exception.
        /// </summary>
        int GetColumnIndex(string columnName, bool silent = true);
        int GetColumnIndex(ValueListColumnType valueListColumnType);

        /// <summary>
        /// description of the list, used for display in UI
        /// </summary>
        ValueListDescription ValueListDescription { get; set; }

        /// <summary>
        /// actual name for dislpay
        /// </summary>
        string Displayname { get; set; }

        /// <summary>
        /// used for grouped value list, where this value list is the subordinate list
        /// </summary>
        int RelatedValueListId { get; set; }

        /// <summary>
        /// indicate whether list is grouped or not
        /// </summary>
        bool IsGroupedValueList { get; set; }

        /// <summary>
        /// whether non-existing values are discarded (or inserted) during training
        /// </summary>
        bool AllowNonListValues { get; set; }

        /// <summary>
        /// for intelligent caching
        /// </summary>
        DateTime DateOfLocalCache { get; set; }

        /// <summary>
        /// Keeps track of the actual rows to write in the database in the training process.
        /// Has to be seperated from the values, because of the RowState.
        /// </summary>
        List<ValueListRow> RowsForDb { get; set; }

        /// <summary>
        /// the amount of rows which where loaded from the database.
        /// Not alle rows from the valuelist get loaded.
        /// Ajusted manually due to resestting some lists beforehand.
        /// Since the value is only a statistical idea, it is not expceted that is hurts.
        /// </summary>
        int RowCount { get; set; }

        /// <summary>
        /// name of the key column of the list
        /// </summary>
        string GetKeyColumnName();

        /// <summary>
        /// column with the given name
        /// </summary>
        ValueListColumn GetColumnByName(string columnName);

        /// <summary>
        /// column at the given index
        /// </summary>
        ValueListColumn GetColumnByColumnIndex(int columnIndex);
    }
}
