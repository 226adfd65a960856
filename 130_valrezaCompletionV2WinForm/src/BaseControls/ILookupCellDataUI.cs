/*
 * A disposable search form that also holds a settable value-list row.
 */
using valreza.Learning.Domain.ValueObjects.ValueLists;
using System;

namespace valreza.CompletionV2.WinForm.BaseControls;

public interface ILookupCellDataUI : ISearchForm, IDisposable
{
    ValueRow ValueListItem { get; set; }
}
