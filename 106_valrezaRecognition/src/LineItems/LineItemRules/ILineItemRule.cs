using System;
using System.Collections.Generic;
using System.Drawing;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Recognition.Logging;

namespace valreza.Recognition.LineItems.LineItemRules
{
	/// <summary>
	/// This enumeration indicates the type of search rule: horizontal or vertical
	/// </summary>
	[Serializable]
	public enum LineItemRuleType
	{
		Horizontal = 0x01,
		Vertical = 0x02
	}

	public interface ILineItemRule : IRecognitionObject, IDisposable
	{

		RecognitionResult BottomResult { get; set; }

		LineItemRuleType RuleType { get; set; }
		bool IsFinalizationRule { get; set; }

		/// <summary>
		/// Method for row validation based results of rule extended classes
		/// </summary>
		/// <returns>Column index of the not woring column</returns>
		RowColumnResult Validate(IEnumerable<OcrItem> items, LineItemDataRow row, SinglePageResultReader reader);

		LineItemHeaderFinder HeaderFinder { get; set; }

		/// <summary>
		/// One configuration per column. FindColumn takes one of these and returns the matching OCR
		/// items.
		/// </summary>
		LineItemConfiguration[] LineItemConfiguration { get; set; }

		string MainField { get; set; }

		IEnumerable<OcrItem> FindColumn(LineItemConfiguration configuration);

		/// <summary>
		/// Keyed by int, with several candidate header results per key.
		/// </summary>
		Dictionary<int, RecognitionResult[]> HeaderFields { get; set; }

		Rectangle Region { get; set; }

		LineItemRegionConfiguration[] RegionConfigs { get; set; }

		MultiPageResultReader MultiPage { get; set; }
	}
}
