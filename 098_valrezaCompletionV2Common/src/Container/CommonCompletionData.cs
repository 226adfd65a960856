/*
 * A serializable bundle of reference data for completion: profiles, doctypes, fields, field types,
 * QA levels, line item tables, line item fields grouped under int keys, named lookup caches and
 * linked fields with columns. Every collection starts empty, so a fresh instance never returns
 * null from its getters. Each setter, however, accepts any value, including null. The class holds
 * no logic; callers fill and read the collections directly.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.QA;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;

namespace valreza.CompletionV2.Common.Container
{
    [Serializable]
    [CLSCompliant(true)]
    public class CommonCompletionData
    {
        private List<Doctype> _doctypes = new List<Doctype>();
        private List<Field> _fields = new List<Field>();
        private List<FieldType> _fieldTypes = new List<FieldType>();
        private List<LineItemTable> _lineItemTables = new List<LineItemTable>();
        private List<Profile> _profiles = new List<Profile>();
        private List<QALevel> _qaLevels = new List<QALevel>();
        /// <summary>
        /// Maps each int key to its own list of line item fields.
        /// </summary>
        private Dictionary<int, List<Field>> _lineItemFields = new Dictionary<int, List<Field>>();
        /// <summary>
        /// Keyed by string with the default Dictionary comparer, so lookup names are case-sensitive
        /// unless the setter replaces this with a dictionary that compares keys differently.
        /// </summary>
        private IDictionary<string, IDatabaseSearchCacheList> _lookups = new Dictionary<string, IDatabaseSearchCacheList>();
        private LinkedFieldsContainerModel _linkedFieldsAndColumns = new LinkedFieldsContainerModel();

        public LinkedFieldsContainerModel LinkedFieldsAndColumns
        {
            get { return _linkedFieldsAndColumns; }
            set { _linkedFieldsAndColumns = value; }
        }

        public List<Profile> Profiles
        {
            get { return _profiles; }
            set { _profiles = value; }
        }

        public List<Doctype> Doctypes
        {
            get { return _doctypes; }
            set { _doctypes = value; }
        }

        public List<Field> Fields
        {
            get { return _fields; }
            set { _fields = value; }
        }

        public Dictionary<int, List<Field>> LineItemFields
        {
            get { return _lineItemFields; }
            set { _lineItemFields = value; }
        }

        public List<FieldType> FieldTypes
        {
            get { return _fieldTypes; }
            set { _fieldTypes = value; }
        }

        public List<QALevel> QALevels
        {
            get { return _qaLevels; }
            set { _qaLevels = value; }
        }

        public List<LineItemTable> LineItemTables
        {
            get { return _lineItemTables; }
            set { _lineItemTables = value; }
        }

        /// <summary>
        /// Marked Obsolete, so any use causes a compiler warning; nothing in this class changes it
        /// when the collections change.
        /// </summary>
        [Obsolete("Funktioniert noch nicht!")]
        public bool HasDataChanged { get; set; }


        public IDictionary<string, IDatabaseSearchCacheList> Lookups
        {
            get { return _lookups; }
            set { _lookups = value; }
        }
    }
}
