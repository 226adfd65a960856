/*
 * Carries one field's state during processing: recognition results from supplier, cloud, script
 * and export sources, the completion value for the field, and OCR proposals. The two equality
 * properties compare the completion against recognition, using InternalValue for format fields and
 * Text otherwise, while GetExportedOrScriptResult picks which recognition result stands for the
 * field. Only the supplier and cloud lists start non-null.
 */
namespace valreza.CaptureThis.Common.Files
{
	using System.Collections.Generic;
	using System.Linq;
	using Recognition;

	public class FieldProcessingData
	{
		private bool doQA;
		public bool DoQA
		{
			get { return doQA; }
			set { doQA = value; }
		}

		private bool relevant;
		public bool Relevant
		{
			get { return relevant; }
			set { relevant = value; }
		}

		private int fieldId;
		public int FieldId
		{
			get { return fieldId; }
			set { fieldId = value; }
		}

		private string completionValue;

		public string CompletionValue
		{
			get { return completionValue; }
			set { completionValue = value; }
		}

		private List<RecognitionResult> fieldResultsSupplier;

		public List<RecognitionResult> FieldResultsSupplier
		{
			get { return fieldResultsSupplier; }
			set { fieldResultsSupplier = value; }
		}

		private List<RecognitionResult> fieldResultsCloud;

		public List<RecognitionResult> FieldResultsCloud
		{
			get { return fieldResultsCloud; }
			set { fieldResultsCloud = value; }
		}

		private RecognitionResult scriptResult;

		public RecognitionResult ScriptResult
		{
			get { return scriptResult; }
			set { scriptResult = value; }
		}

		private List<RecognitionResult> _scriptResults;

		public List<RecognitionResult> ScriptResults
		{
			get { return _scriptResults; }
			set { _scriptResults = value; }
		}

		private RecognitionResult exportedResult;

		public RecognitionResult ExportedResult
		{
			get { return exportedResult; }
			set { exportedResult = value; }
		}

		/// <summary>
		/// Prefers the exported result when its Text is not blank, then the script result; if both
		/// are blank it still returns ExportedResult, which may be null.
		/// </summary>
		public RecognitionResult GetExportedOrScriptResult()
		{
			if (ExportedResult != null && !string.IsNullOrWhiteSpace(ExportedResult.Text))
			{
				return ExportedResult;
			}
			else if (ScriptResult != null && !string.IsNullOrWhiteSpace(ScriptResult.Text))
			{
				return ScriptResult;
			}
			else return ExportedResult;
		}


		private object _internalValueFromCompletion;

		public object InternalValueFromCompletion
		{
			get { return _internalValueFromCompletion; }
			set { _internalValueFromCompletion = value; }
		}

		public string InternalFieldName
		{
			get
			{
				return ExportedResult?.InternalFieldName;
			}
		}


		private bool isFormatField;

		public bool IsFormatField
		{
			get { return isFormatField; }
			set { isFormatField = value; }
		}


		/// <summary>
		/// True when any cloud result matches the completion; a null or empty cloud list, or a
		/// format field without a completion internal value, gives false.
		/// </summary>
		public bool CloudRecognitionAndCompletionEqual
		{
			get
			{
				if (fieldResultsCloud == null) return false;
				else if (fieldResultsCloud.Count == 0) return false;
				else
				{
					if (isFormatField)
					{
						if (_internalValueFromCompletion == null)
						{
							return false;
						}

						// Equals on object also requires matching runtime types, so a boxed 5m
						// does not equal a boxed int 5.
						if (fieldResultsCloud.Any(c => (c.InternalValue != null && c.InternalValue.Equals(_internalValueFromCompletion))))
						{
							return true;
						}
					}
					else
					{
						// Plain string equality, so a null completion matches a cloud result whose
						// Text is also null.
						if (fieldResultsCloud.Any(c => c.Text == completionValue))
						{
							return true;
						}
					}

					return false;
				}
			}
		}


		public bool RecognitionAndCompletionEqual
		{
			get
			{
				// Without an exported result the field never matches, and with QA off it always
				// counts as matching.
				if (exportedResult == null) return false;

				else if (!doQA) return true;
				else if (string.IsNullOrEmpty(exportedResult.Text) && completionValue == null)
				{
					// An empty or null exported Text with no completion value counts as agreement;
					// an empty-string completion falls through to the comparison below instead.
					return true;
				}
				else
				{
					if (isFormatField)
					{
						// Format fields need both internal values present and equal by Equals;
						// anything else is false.
						if (_internalValueFromCompletion == null) return false;
						if (exportedResult.InternalValue == null) return false;
						if (_internalValueFromCompletion.Equals(exportedResult.InternalValue)) return true;
					}

					else if (completionValue == exportedResult.Text)
					{
						return true;
					}

					return false;
				}
			}
		}

		/// <summary>
		/// Script, exported and OCR proposal members stay null until assigned.
		/// </summary>
		public FieldProcessingData()
		{
			this.FieldResultsSupplier = new List<RecognitionResult>();
			this.FieldResultsCloud = new List<RecognitionResult>();
		}

		public override string ToString()
		{
			return string.Format("FieldId: {0}, CompletionValue: {1}, ExportedResult: {2}", fieldId,
				completionValue, exportedResult);
		}

		/// <summary>
		/// OCR-based proposals for suppliers.
		/// </summary>
		public List<AF.Common.PageOcr.OcrItem> FreeformProposalsForSupplier { get; set; }

		/// <summary>
		/// OCR-based proposals for DMS.
		/// </summary>
		public List<AF.Common.PageOcr.OcrItem> FreeformProposalsForDms { get; set; }
	}
}
