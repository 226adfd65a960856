/*
 * Holds what learning found for one line-item cell: the matched OCR item, its intersection
 * distance, whether a regex matched, the target field's id and internal names, fixed-value,
 * undefined and mandatory flags, and the region computed on the image. The type is serializable,
 * so every field except the NonSerialized build stack is carried along when it is serialized. Copy
 * builds a new instance by assigning each settable property, and the OCR item is the only member
 * it clones.
 */
using System;
using System.Drawing;
using valreza.AF.Common.PageOcr;

namespace valreza.CaptureThis.Common.Recognition.LineItems
{
    [Serializable]
    public class LearningCellResult2
    {
        [NonSerialized] private readonly string _buildStack;
        private string _internalNameOfField;
        private string _internalNameOfFieldtype;
        private bool isStatic;
        private OcrItem item;
        private int intersectionDisctance;
        private bool regexMatched;
        private int _fieldId;
        private bool _isMandatory;

        public LearningCellResult2()
        {
        }

        public string BuildStack => _buildStack;


        public bool IsValueListField { get; set; }

        public string InternalNameOfField {
            get => _internalNameOfField;
            set => _internalNameOfField = value;
        }

        public string InternalNameOfFieldtype
        {
            get => _internalNameOfFieldtype;
            set => _internalNameOfFieldtype = value;
        }

        public bool IsFixedValue {
            get => isStatic;
            set => isStatic = value;
        }

        /// <summary>
        /// The Obsolete attribute has its error flag set to true, so any code that still uses Item
        /// fails to compile; the property only forwards to OcrItem.
        /// </summary>
        [Obsolete("Use OcrItem", true)]
        public OcrItem Item {
            get => OcrItem;
            set => OcrItem = value;
        }

        public OcrItem OcrItem {
            get => item;
            set => item = value;
        }

        public int IntersectionDistance {
            get => intersectionDisctance;
            set => intersectionDisctance = value;
        }

        public bool RegexMatched {
            get => regexMatched;
            set => regexMatched = value;
        }

        public string ColumnName { get; set; }

        public Rectangle ComputedRegionOnImage { get; set; }

        public int StaticTextId { get; set; }

        public int UndefinedId { get; set; }

        public bool IsUndefined { get; set; }

        public bool IsMandatory {
            get => _isMandatory;
            set => _isMandatory = value;
        }

        public int FieldId {
            get => _fieldId;
            set => _fieldId = value;
        }

        public object TrainedLineItemCellData { get; set; }

        public string NormalizedText { get; set; }

        /// <summary>
        /// Produces the column name and the OCR text, and writes an empty text when no OCR item is
        /// attached.
        /// </summary>
        public override string ToString()
        {
            return string.Format("ColumnName: {0}, Text: {1}", ColumnName, item != null ? item.Text : "");
        }

        /// <summary>
        /// Everything except the OCR item is copied by plain assignment, so value types are
        /// duplicated and reference-typed properties are shared. BuildStack has no setter and is
        /// not carried over.
        /// </summary>
        public LearningCellResult2 Copy()
        {
            var r = new LearningCellResult2();

            r.ColumnName = ColumnName;
            r.ComputedRegionOnImage = ComputedRegionOnImage;
            r.FieldId = FieldId;
            r.InternalNameOfField = InternalNameOfField;
            r.InternalNameOfFieldtype = InternalNameOfFieldtype;
            r.IntersectionDistance = IntersectionDistance;
            r.IsFixedValue = IsFixedValue;
            r.IsMandatory = IsMandatory;
            r.IsUndefined = IsUndefined;
            r.IsUndefined = IsUndefined;
            r.IsValueListField = IsValueListField;
            // OcrItem stays null on the copy when the source has no OCR item.
            r.OcrItem = OcrItem?.Clone(false);
            r.RegexMatched = RegexMatched;
            r.StaticTextId = StaticTextId;
            // This object reference is shared between the source and the copy, so a change made
            // through one is visible through the other.
            r.TrainedLineItemCellData = TrainedLineItemCellData;
            r.UndefinedId = UndefinedId;
            r.NormalizedText = NormalizedText;

            return r;
        }
    }
}
