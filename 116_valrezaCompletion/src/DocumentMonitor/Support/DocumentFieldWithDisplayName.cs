/*
 * Wraps a DocumentField for display, doing all of its work in the constructor. It copies the
 * recognition values once, takes a display name from an IDisplayNameForFieldIdLoader found through
 * the IoC kernel, and sets MainCategory from the field definition. Category comes from
 * FieldCategoryNameSetter. The wrapped instance stays reachable through DocumentField, but the
 * copied properties are not refreshed from it afterwards.
 */
using System;
using System.Drawing;
using valreza.AF.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Presentation;
using valreza.FieldDefinitions;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;

namespace valreza.Completion.DocumentMonitor.Support
{
	public class DocumentFieldWithDisplayName
	{
		private string _displayName;
		private DocumentField _documentField;

		public DocumentFieldWithDisplayName(DocumentField documentField)
		{
			_documentField = documentField;

			FieldName = documentField.FieldName;

			// The loader is only asked when FieldId is positive. With no positive id, or with no
			// loader registered, FieldName is used instead.
			if (documentField.FieldId > 0)
			{
				var displayNameLoader = IoC_Kernel.Kernel.Instance.TryGet<IDisplayNameForFieldIdLoader>();
				if (displayNameLoader != null)
				{
					// The loader may return a blank name, which is stored as is; the DisplayName
					// getter then falls back to FieldName.
					var name = displayNameLoader.GetDisplayName(documentField.FieldId);
					DisplayName = name;
				}
				else
				{
					DisplayName = FieldName;
				}
			}
			else
			{
				DisplayName = FieldName;
			}

			FieldId = documentField.FieldId;
			InternalNameOfField = documentField.InternalNameOfField;
			Text = documentField.Text;
			InternalValue = documentField.InternalValue;
			Validity = documentField.Validity;
			RecognitionSource = documentField.RecognitionSource;
			Page = documentField.Page;
			Region = documentField.Region;
			OcrLine = documentField.OcrLine;
			RecognitionDate = documentField.RecognitionDate;

			// Exceptions from the definition lookup or the field service are caught, so
			// construction still finishes and MainCategory gets a fallback text.
			try
			{
				if (!string.IsNullOrWhiteSpace(documentField.InternalNameOfField))
				{
					FieldDefinition fieldDefinition = FieldDefinitionHelper.GetFieldDefinition(documentField.InternalNameOfField);
					if (fieldDefinition != null)
					{
						MainCategory = fieldDefinition.MainCategory.ToString();

						if (documentField.FieldId > 0)
						{
							if (!ApplicationExecutableHelper.IsSupportDataViewer)
							{
								var fieldService = IoC_Kernel.Kernel.Instance.TryGet<IFieldService>();
								if (fieldService != null)
								{
									var Feld = fieldService.GetField(documentField.FieldId);
									if (Feld.IsValueOnDocument)
									{
									}
								}
							}
						}
					}
					else
					{
						MainCategory = "FieldDefinition is null";
					}
				}
				else
				{
					// A blank internal name skips the definition lookup and uses
					// MainCategory.Unbekannt.
					MainCategory = valreza.FieldDefinitions.MainCategory.Unbekannt.ToString();
				}
			}
			catch (Exception e)
			{
				// In the support data viewer only the internal name is logged, otherwise the full
				// exception.
				if (ApplicationExecutableHelper.IsSupportDataViewer)
				{
					DebugCTTools.WriteLine4Debug("Keine MainCategory für " + documentField.InternalNameOfField);
				}
				else
				{
					DebugCTTools.WriteLine4Debug(e);
				}
				MainCategory = "Unbekannt";
			}

			var fcs = new FieldCategoryNameSetter();
			string category = "";
			// The internal name is tried first. A blank result or fcs.Sonstiges falls back to the
			// lookup by FieldName, for example an empty InternalNameOfField leaves category "" and
			// goes to GetCategoryByFieldName.
			if (!string.IsNullOrWhiteSpace(documentField.InternalNameOfField))
			{
				category = fcs.GetCategoryByInternalName(documentField.InternalNameOfField);
			}
			if (string.IsNullOrWhiteSpace(category) || category == fcs.Sonstiges)
			{
				category = fcs.GetCategoryByFieldName(documentField.FieldName);
			}

			Category = category;
		}

		public DocumentField DocumentField
		{
			get { return _documentField; }
		}

		public string FieldName { get; set; }
		public string DisplayName
		{
			get
			{
				// Null, empty or whitespace stored names all yield FieldName, so DisplayName is
				// blank only when FieldName is.
				if (string.IsNullOrWhiteSpace(_displayName))
					return FieldName;
				else
					return _displayName;
			}
			set { _displayName = value; }
		}
		public int FieldId { get; set; }
		public string InternalNameOfField { get; set; }
		public string MainCategory { get; set; }
		public string Category { get; set; }
		public string Text { get; set; }
		public object InternalValue { get; set; }
		public ValidityContainer Validity { get; set; }
		public RecognitionSource RecognitionSource { get; set; }
		public int Page { get; set; }
		public Rectangle Region { get; set; }
		public int OcrLine { get; set; }
		public DateTime RecognitionDate { get; set; }

		public override string ToString()
		{
			// Only FieldName and Text are included, e.g. "FieldName: Amount, Text: 12.50".
			return string.Format("FieldName: {0}, Text: {1}", FieldName, Text);
		}
	}
}
