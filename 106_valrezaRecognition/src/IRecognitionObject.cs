namespace valreza.Recognition
{
	using System;
	using System.Collections.Generic;

	using valreza.AF.Common.PageOcr;
	using valreza.CaptureThis.Common.Classification;
	using valreza.CaptureThis.Common.Recognition;
	using valreza.Recognition.Configuration;
	using valreza.Recognition.Logging;

	/// <summary>
	/// Shared state of every recognition part: configuration, OCR input, results, paging and
	/// parent. Parts are linked through the Pre and Post set calls before analysis and freed with
	/// CleanUp.
	/// </summary>
	public interface IRecognitionObject
	{
		ScriptConfiguration Configuration { get; set; }

		TraceOptions TraceOptions { get; set; }

		Dictionary<string, KeywordAnalyzer> KeywordAnalyzer { get; set; }

		/// <summary>
		/// Analyzes one page, using the selected OCR items and adding to the given result.
		/// </summary>
		void Analyze(
			Dictionary<string, OcrItem> SelectedItems,
			ScriptAnalyzeResult AnalyzeResult,
			int Page);

		RecognitionObjectStateContainer StateContainer { get; set; }

		Dictionary<int, RecognitionObjectProcessingDetail> Details { get; set; }

		FieldConfigurationSet FieldConfiguration { get; set; }

		int LCID { get; set; }

		/// <summary>
		/// With SetPreRecognizedResults set, these results are used in place of fresh recognition.
		/// </summary>
		List<RecognitionResult[]> PreReconizedResults { get; set; }

		bool SetPreRecognizedResults { get; set; }

		MultiPageResultReader OcrResults { get; set; }

		RecognitionResultSet Results { get; set; }

		ImageDimension Dimension { get; set; }

		object[] DataConnections { get; set; }

		/// <summary>
		/// Gets or sets the page.
		/// </summary>
		/// <value>The page.</value>
		int Page { get; set; }

		/// <summary>
		/// Gets or sets the parent.
		/// </summary>
		/// <value>The parent.</value>
		IRecognitionObject Parent { get; set; }

		/// <summary>
		/// Hooks to wire a child to its parent before and after its objects are set; they return
		/// whether this succeeded.
		/// </summary>
		bool PreSetRecognitionObjects(IRecognitionObject parent);

		bool PostSetRecognitionObjects(IRecognitionObject parent);

		bool Testmode { get; set; }

		bool Trace { get; set; }

		/// <summary>
		/// Gets or sets the scriptpath.
		/// </summary>
		/// <value>The scriptpath.</value>
		string Scriptpath { get; set; }

		/// <summary>
		/// Gets or sets the identifier.
		/// </summary>
		/// <value>The identifier.</value>
		Guid Identifier { get; set; }

		/// <summary>
		/// Gets or sets the name of the ocr file.
		/// </summary>
		/// <value>The name of the ocr file.</value>
		string OcrFile { get; set; }

		IClassificationPageResult PageResult { get; set; }
		
		IClassificationResult ClassificationResult { get; set; }

		void CleanUp();

	}
}
