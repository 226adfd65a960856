/*
 * Describes one field to look for: a label regex and label text, the target field name and an
 * optional amount label text, plus the OCR items found for the label and the field. Clear drops
 * only the found items and keeps the definition, so the instance can be reused for another page.
 */
using valreza.AF.Common.PageOcr;
using System;

namespace valreza.Recognition.Analyzer
{
	[Serializable()]
	public class AmountDefinitionContainer
	{
		String labelText;
		String labelRegex; 

		OcrItem labelItem;
		OcrItem fieldItem;

		String fieldName;

		public AmountDefinitionContainer(String labelRegex, string fieldName, String labelText, String amountLabelText)
		{
			this.labelRegex = labelRegex;
			this.fieldName = fieldName;
			this.labelText = labelText;
			this.AmountLabelText = amountLabelText;
		}

		/// <summary>
		/// Leaves AmountLabelText as an empty string rather than null.
		/// </summary>
		public AmountDefinitionContainer(String labelRegex, string fieldName, String labelText) : this(labelRegex, fieldName, labelText, String.Empty)
		{
		}


		public string AmountLabelText { get; set; }

		public string LabelText { get => labelText; set => labelText = value; }
		public string LabelRegex { get => labelRegex; set => labelRegex = value; }
		public OcrItem LabelItem { get => labelItem; set => labelItem = value; }
		public OcrItem FieldItem { get => fieldItem; set => fieldItem = value; }
		public string Fieldname { get => fieldName; set => fieldName = value; }

		public void Clear()
		{
			fieldItem = null;
			labelItem = null;
		}
	}
}
