/*
 * Answers field lookups from a caller-supplied dictionary keyed by field name. It plugs into
 * GetFieldTextAdapterBase.GetText, which resolves and formats the name before calling GetObject or
 * GetTextInternal here. A missing key gives a null object or empty text.
 */
using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Core.IServices.Programmability
{
    public class DictionaryGetFieldTextAdapter : GetFieldTextAdapterBase, IGetFieldText
    {
        private readonly IDictionary<string, object> _dictionary;

        public DictionaryGetFieldTextAdapter(IDictionary<string, object> dictionary)
          : base()
        {
            // Only the reference is stored, so later changes the caller makes to the dictionary
            // show up in lookups.
            _dictionary = dictionary;
        }

        public string ArchiveId
        {
            get
            {
                return GetTextInternal("ArchiveId");
            }
        }

        public string Barcode
        {
            get
            {
                return GetTextInternal("Barcode");
            }
        }

        public DateTime CreationDate
        {
            get
            {
                // No creation date is held, so MinValue is the fixed answer.
                return DateTime.MinValue;
            }
        }

        public override object GetObject(
          string fieldNameOrInternalFieldName,
          ISimpleRecognitionRowResult row = null)
        {
            object obj;
            if (_dictionary.TryGetValue(fieldNameOrInternalFieldName, out obj))
                return obj;
            return null;
        }

        protected override string GetTextInternal(
          string fieldNameOrInternalFieldName,
          ISimpleRecognitionRowResult row = null)
        {
            object obj;
            // A key present with a null value gives the same empty string as a missing key.
            if (_dictionary.TryGetValue(fieldNameOrInternalFieldName, out obj))
                return obj?.ToString() ?? "";
            return string.Empty;
        }

        /// <summary>
        /// Hides the base FieldName with a separate property, so the name the base GetText stores
        /// is not visible through this one.
        /// </summary>
        public new string FieldName { get; set; }

        public ManagerMode Mode => ManagerMode.Capture;
    }
}
