/*
 * Change state of a value-list element, with six base values from Unknown to Ignore (0–5); names
 * such as Added, Created and ToBeAdded are aliases equal to Insert (3).
 */
using System;

namespace valreza.CaptureThis.Common.Recognition.ValueLists
{
    [Serializable]
    public enum ValueListElementDataState
    {
        Unknown,
        None,
        Update,
        Insert,
        Delete,
        Ignore,
        New = Insert,
        Modified = Update,
        Deleted = Delete,
        Added = Insert,
        Inserted = Insert,
        Updated = Update,
        Changed = Update,
        Unchanged = None,
        NotModified = None,
        Cached,
        // used by the learning services (030)
        Created = Insert,
        Loaded = None,
        Original = None,
        Removed = Delete,
        Saved = None,
        ToBeAdded = Insert,
        UnChanged = None
    }
}
