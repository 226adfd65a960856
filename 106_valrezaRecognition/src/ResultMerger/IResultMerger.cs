/*
 * Describes a cloneable merger that holds results, field configurations, document pages, a
 * classification result and a script configuration; MergeResults returns nothing, so its effect
 * must show in that state.
 */
using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Classification;
using valreza.Recognition.Configuration;

namespace valreza.Recognition.ResultMerger
{
	public interface IResultMerger : ICloneable
	{
		void MergeResults();
		RecognitionResultSet Results { get; set; }
		FieldConfigurationSet FieldConfigurationSet { get; set; }
		List<int> DocumentPages { get; set; }
		IClassificationResult ClassificationResult { get; set; }
		ScriptConfiguration Configuration { get; set; }
	}
}
