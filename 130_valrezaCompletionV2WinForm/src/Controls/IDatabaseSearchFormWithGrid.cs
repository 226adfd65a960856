/*
 * Describes a database search form that holds a search cache, a key with its client id, the
 * selected internal value and value-list row, and raises an event when list entries are deleted.
 */
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Addresses;
using System.Collections.Generic;

namespace valreza.CompletionV2.WinForm.Controls;

public interface IDatabaseSearchFormWithGrid
{
    IDatabaseSearchCacheList DatabaseSearchCache { get; }

    string Key { get; }

    int ClientIdForKey { get; }

    object InternalValue { get; }

    List<string> DeletedNumbers { get; set; }

    Field Field { get; set; }

    string SearchText { get; set; }

    /// <summary>
    /// Uses the CaptureThis IValueRow, not the ValueRow type that ILookupCellDataUI uses.
    /// </summary>
    CaptureThis.Common.Recognition.IValueRow ValueListItem { get; set; }

    bool ClosedWithTab { get; }

    event Events.ListEntryDeletedEventHandler ListEntryDeleted;
}
