/*
 * Holds one cache slot of lookup data: a list of field entries, one doctype entry and a list of
 * custom check entries. Each is created with the object and handed out by reference. A LastInit
 * timestamp starts at DateTime.MinValue until a caller sets it.
 */
using System;
using System.Collections.Generic;

namespace valreza.Learning.WinForms.Lookups.V2
{
    public class LookupControlCacheEntry
    {
        DateTime _lastInit = DateTime.MinValue;
        readonly List<FieldEntry> _fieldEntries = new List<FieldEntry>();
        readonly DoctypeEntry _doctypeEntries = new DoctypeEntry();
        readonly List<CustomCheckEntry> _customCheckEntries = new List<CustomCheckEntry>();

        public List<FieldEntry> FieldEntries => _fieldEntries;

        public DoctypeEntry DoctypeEntries => _doctypeEntries;

        public List<CustomCheckEntry> CustomCheckEntries => _customCheckEntries;

        public DateTime LastInit
        {
            get => _lastInit;
            set => _lastInit = value;
        }
    }
}
