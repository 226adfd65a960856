using System;

namespace valreza.CompletionV2.WinForm.Events;

/// <summary>
/// Arguments of <see cref="ListEntryDeletedEventHandler"/>: the entry deleted from a search list.
/// </summary>
public class ListEntryDeletedEventArgs : EventArgs
{
    public ListEntryDeletedEventArgs(object deletedObject)
    {
        DeletedObject = deletedObject;
    }

    public object DeletedObject { get; private set; }
}
