/*
 * Turns OCR items, or plain text, into RecognitionResult objects, and offers small geometry
 * helpers for OCR items. Most ToRecognitionResult overloads fill in defaults (empty field name, 0
 * or 100 points, Guid.Empty, RecognitionType.Unknown) and forward to a fuller overload. Every
 * OcrItem-based full version copies the item's OriginalRegion into Region and its Region into
 * ScaledRegion. When an overload takes a RecognitionSource but forwards to a version that
 * constructs with Script, it writes the source afterwards. The other helpers measure a corner's
 * vector length, compute a bounding rectangle, split an item at separator characters, and decide
 * whether an item came from the document.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using System;
using System.Collections.Generic;
using System.Drawing;
using valreza.AF.Common.PageOcr;

namespace valreza.CaptureThis.Common.Extensions
{
	public static class OcrExtensions
	{
		/// <summary>
		/// Returns 0 for a null item or an empty region. Otherwise it takes the top-left corner
		/// (Default) or the bottom-right corner and hands it to VectorTools.GetVectorLenghtToZero.
		/// </summary>
		public static double GetVectorLenght(this OcrItem ocrItem, Corner corner = Corner.Default)
		{
			if (ocrItem == null || ocrItem.Region.IsEmpty)
			{
				return 0.0;
			}

			Point point;
			switch (corner)
			{
			case Corner.Default:
				point = ocrItem.Region.Location;
				break;
			case Corner.BottomRight:
				point = VectorTools.GetBottomRight(ocrItem.Region);
				break;
			// Any other Corner value falls back to the top-left corner and passes the corner's
			// name to DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce.
			default:
				point = ocrItem.Region.Location;
				DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Unexpected Corner: " + corner.ToString());
				break;
			}
			return VectorTools.GetVectorLenghtToZero(point);
		}

		public static RecognitionResult ToRecognitionResult(this OcrItem ocrItem, RecognitionType recognitionType)
		{
			// Uses an empty field name, 0 points and source Script.
			return valreza.CaptureThis.Common.Extensions.OcrExtensions.ToRecognitionResult(ocrItem, "", 0, recognitionType, RecognitionSource.Script);
		}

		public static RecognitionResult ToRecognitionResult(this OcrItem ocrItem, string fieldname, int confidence, RecognitionType recognitionType)
		{
			return valreza.CaptureThis.Common.Extensions.OcrExtensions.ToRecognitionResult(ocrItem, fieldname, confidence, recognitionType, RecognitionSource.Script);
		}

		/// <summary>
		/// Several shorter OcrItem overloads route to this version. Region takes the item's
		/// OriginalRegion and ScaledRegion takes its Region; Identifier, Validity, FieldId and the
		/// keyword are not set here.
		/// </summary>
		public static RecognitionResult ToRecognitionResult(this OcrItem ocrItem, string fieldname, int confidence, RecognitionType recognitionType, RecognitionSource source)
		{
			RecognitionResult recognitionResult = new RecognitionResult(source);
			recognitionResult.Region = ocrItem.OriginalRegion;
			recognitionResult.ScaledRegion = ocrItem.Region;
			recognitionResult.Page = ocrItem.Page;
			recognitionResult.LinkedOcrItem = ocrItem;
			recognitionResult.Points = confidence;
			recognitionResult.FieldName = fieldname;
			recognitionResult.RecognitionType = recognitionType;
			recognitionResult.Text = ocrItem.Text;
			return recognitionResult;
		}

		/// <summary>
		/// Builds a result from plain text with no region, no linked OCR item and no
		/// RecognitionType. InternalValue and ClientId are stored as given.
		/// </summary>
		public static RecognitionResult ToRecognitionResult(this string text, string fieldname, int fieldId, int page, RecognitionSource source, int clientId, object internalValue)
		{
			RecognitionResult recognitionResult = new RecognitionResult(source);
			recognitionResult.Text = text;
			recognitionResult.Page = page;
			recognitionResult.FieldId = fieldId;
			recognitionResult.FieldName = fieldname;
			recognitionResult.ClientId = clientId;
			recognitionResult.InternalValue = internalValue;
			return recognitionResult;
		}

		public static RecognitionResult ToRecognitionResult(this OcrItem ocrItem, string fieldname, int confidence)
		{
			// RecognitionType.Unknown and source Script are fixed here; only the field name and
			// the points vary.
			return valreza.CaptureThis.Common.Extensions.OcrExtensions.ToRecognitionResult(ocrItem, fieldname, confidence, RecognitionType.Unknown, RecognitionSource.Script);
		}

		public static RecognitionResult ToRecognitionResult(this OcrItem ocrItem, string fieldname, int confidence, RecognitionType recognitionType, Guid identifier, ValidityContainer valid, OcrItem keywordItem = null)
		{
			// Only null is rejected, so an empty field name passes. A null ocrItem fails with a
			// NullReferenceException at the first property read below.
			if (fieldname == null)
			{
				throw new ArgumentNullException("fieldname");
			}
			// The source is always Script here; overloads that need another source overwrite it
			// afterwards.
			RecognitionResult recognitionResult = new RecognitionResult(RecognitionSource.Script);
			recognitionResult.Region = ocrItem.OriginalRegion;
			recognitionResult.ScaledRegion = ocrItem.Region;
			recognitionResult.Text = ocrItem.Text;
			recognitionResult.Identifier = identifier;
			recognitionResult.Page = ocrItem.Page;
			recognitionResult.LinkedOcrItem = ocrItem;
			recognitionResult.Points = confidence;
			recognitionResult.Validity = valid;
			recognitionResult.FieldName = fieldname;
			recognitionResult.RecognitionType = recognitionType;
			SetKeyword2(recognitionResult, keywordItem);
			return recognitionResult;
		}

		/// <summary>
		/// Public entry to SetKeyword2; a null keywordItem leaves the result unchanged.
		/// </summary>
		public static void SetKeyword(this RecognitionResult result, OcrItem keywordItem)
		{
			SetKeyword2(result, keywordItem);
		}

		private static void SetKeyword2(RecognitionResult result, OcrItem keywordItem)
		{
			if (keywordItem != null)
			{
				// The keyword region is the keyword item's scaled Region, not its OriginalRegion,
				// unlike the result's own Region.
				result.LinkedKeywordItem = keywordItem;
				result.Keyword = keywordItem.Text;
				result.KeywordRegion = keywordItem.Region;
			}
		}

		/// <summary>
		/// Works like the overload above, but without Validity; the text, Identifier and keyword
		/// are set the same way.
		/// </summary>
		public static RecognitionResult ToRecognitionResult(this OcrItem ocrItem, string fieldname, int confidence, RecognitionType recognitionType, Guid identifier, OcrItem keywordItem = null)
		{
			if (fieldname == null)
			{
				throw new ArgumentNullException("please configure the fieldname");
			}
			RecognitionResult recognitionResult = new RecognitionResult(RecognitionSource.Script);
			recognitionResult.Region = ocrItem.OriginalRegion;
			recognitionResult.ScaledRegion = ocrItem.Region;
			recognitionResult.Text = ocrItem.Text;
			recognitionResult.Identifier = identifier;
			recognitionResult.Page = ocrItem.Page;
			recognitionResult.LinkedOcrItem = ocrItem;
			recognitionResult.Points = confidence;
			recognitionResult.FieldName = fieldname;
			recognitionResult.RecognitionType = recognitionType;
			SetKeyword2(recognitionResult, keywordItem);
			return recognitionResult;
		}

		/// <summary>
		/// alternativeText always replaces the OCR text, even when it is empty; only null throws.
		/// </summary>
		public static RecognitionResult ToRecognitionResult(this OcrItem ocrItem, string fieldname, int confidence, string alternativeText, RecognitionType recognitionType, Guid identifier, ValidityContainer valid, OcrItem keywordItem = null)
		{
			if (fieldname == null)
			{
				throw new ArgumentNullException("fieldname");
			}
			if (alternativeText == null)
			{
				throw new ArgumentNullException("alternativeText");
			}
			RecognitionResult recognitionResult = new RecognitionResult(RecognitionSource.Script);
			recognitionResult.Region = ocrItem.OriginalRegion;
			recognitionResult.ScaledRegion = ocrItem.Region;
			recognitionResult.LinkedOcrItem = ocrItem;
			recognitionResult.Points = confidence;
			recognitionResult.FieldName = fieldname;
			recognitionResult.Identifier = identifier;
			recognitionResult.Page = ocrItem.Page;
			recognitionResult.Text = alternativeText;
			recognitionResult.RecognitionType = recognitionType;
			recognitionResult.Validity = valid;
			SetKeyword2(recognitionResult, keywordItem);
			return recognitionResult;
		}

		/// <summary>
		/// Neither Validity nor the keyword is set here, and ocrItem.Text is never copied. A blank
		/// alternativeText therefore leaves Text at whatever the RecognitionResult constructor gave
		/// it.
		/// </summary>
		public static RecognitionResult ToRecognitionResult(this OcrItem ocrItem, string fieldname, int confidence, string alternativeText, RecognitionType recognitionType, Guid identifier)
		{
			if (fieldname == null)
			{
				throw new ArgumentNullException("fieldname");
			}
			if (alternativeText == null)
			{
				throw new ArgumentNullException("alternativeText");
			}
			RecognitionResult recognitionResult = new RecognitionResult(RecognitionSource.Script);
			recognitionResult.Region = ocrItem.OriginalRegion;
			recognitionResult.ScaledRegion = ocrItem.Region;
			recognitionResult.LinkedOcrItem = ocrItem;
			recognitionResult.Points = confidence;
			recognitionResult.FieldName = fieldname;
			recognitionResult.Identifier = identifier;
			recognitionResult.Page = ocrItem.Page;
			if (!string.IsNullOrWhiteSpace(alternativeText))
			{
				recognitionResult.Text = alternativeText;
			}
			recognitionResult.RecognitionType = recognitionType;
			return recognitionResult;
		}

		public static RecognitionResult ToRecognitionResult(this OcrItem ocrItem, string fieldname, RecognitionType recognitionType, ValidityContainer valid)
		{
			// Uses a fixed 100 points and Guid.Empty and forwards to the Validity overload, which
			// throws on a null field name.
			return valreza.CaptureThis.Common.Extensions.OcrExtensions.ToRecognitionResult(ocrItem, fieldname, 100, recognitionType, Guid.Empty, valid);
		}

		public static RecognitionResult ToRecognitionResult(this OcrItem ocrItem, string fieldname, RecognitionSource recognitionSource, ValidityContainer valid)
		{
			// The forwarded overload constructs with Script, so the given source is written
			// afterwards.
			RecognitionResult recognitionResult = valreza.CaptureThis.Common.Extensions.OcrExtensions.ToRecognitionResult(ocrItem, fieldname, 100, RecognitionType.Unknown, Guid.Empty, valid);
			recognitionResult.RecognitionSource = recognitionSource;
			return recognitionResult;
		}

		public static RecognitionResult ToRecognitionResult(this OcrItem ocrItem, string fieldname, string alternativeText, RecognitionType recognitionType, RecognitionSource source = RecognitionSource.Script)
		{
			// Goes through the overload without Validity, so null alternativeText throws and blank
			// alternativeText keeps the constructor's Text.
			RecognitionResult recognitionResult = valreza.CaptureThis.Common.Extensions.OcrExtensions.ToRecognitionResult(ocrItem, fieldname, 100, alternativeText, recognitionType, Guid.Empty);
			recognitionResult.RecognitionSource = source;
			return recognitionResult;
		}

		public static RecognitionResult ToRecognitionResult(this OcrItem ocrItem, string fieldname, string alternativeText, RecognitionType recognitionType, ValidityContainer valid)
		{
			// Goes through the Validity overload, where even an empty alternativeText replaces the
			// OCR text.
			return valreza.CaptureThis.Common.Extensions.OcrExtensions.ToRecognitionResult(ocrItem, fieldname, 100, alternativeText, recognitionType, Guid.Empty, valid);
		}

		public static RecognitionResult ToRecognitionResult(this OcrItem ocrItem, string fieldname, int confidence, string alternativeText, RecognitionType recognitionType)
		{
			return valreza.CaptureThis.Common.Extensions.OcrExtensions.ToRecognitionResult(ocrItem, fieldname, confidence, alternativeText, recognitionType, Guid.Empty);
		}

		/// <summary>
		/// As in the overload above, the source is assigned after construction.
		/// </summary>
		public static RecognitionResult ToRecognitionResult(this OcrItem ocrItem, string fieldname, int confidence, string alternativeText, RecognitionType recognitionType, ValidityContainer valid, RecognitionSource source = RecognitionSource.Script)
		{
			// Forwards to the Validity overload with Guid.Empty, so that overload's rules for the
			// text apply here too.
			RecognitionResult recognitionResult = valreza.CaptureThis.Common.Extensions.OcrExtensions.ToRecognitionResult(ocrItem, fieldname, confidence, alternativeText, recognitionType, Guid.Empty, valid);
			recognitionResult.RecognitionSource = source;
			return recognitionResult;
		}

		public static Rectangle GetRectangle(this IEnumerable<OcrItem> ocrItems)
		{
			// The start values int.MaxValue and 0 make the first item set left and top. The result
			// is the bounding box of all regions: items (10,20,30,5) and (50,15,10,10) give left
			// 10, top 15, right 60 and bottom 25, so Rectangle(10,15,50,10).
			int top = int.MaxValue;
			int left = int.MaxValue;
			int right = 0;
			int bottom = 0;
			foreach (OcrItem ocrItem in ocrItems)
			{
				if (ocrItem.Region.Bottom > bottom)
				{
					bottom = ocrItem.Region.Bottom;
				}
				if (ocrItem.Region.Right > right)
				{
					right = ocrItem.Region.Right;
				}
				if (ocrItem.Region.Left < left)
				{
					left = ocrItem.Region.Left;
				}
				if (ocrItem.Region.Top < top)
				{
					top = ocrItem.Region.Top;
				}
			}
			return new Rectangle(left, top, right - left, bottom - top);
		}

		public static OcrItem[] SplitByText(this OcrItem itemToSplit, char[] splitChars)
		{
			// String.Split keeps empty parts, so "a//b" split at '/' gives "a", "" and "b". When
			// no separator occurs, the original instance is returned in a one-element array.
			string[] splitParts = itemToSplit.Text.Split(splitChars);
			if (splitParts.Length == 1)
			{
				return new OcrItem[]
				{
				itemToSplit
				};
			}
			List<OcrItem> list = new List<OcrItem>();
			int offset = 0;
			string[] textParts = splitParts;
			for (int i = 0; i < textParts.Length; i++)
			{
				string textPart = textParts[i];
				// offset tracks the position in the original text: after adding a part's length it
				// points at the separator that follows.
				offset += textPart.Length;
				// Region, page and lines come from the first inner item whose untrimmed text
				// equals the part, or from the whole item when none matches.
				OcrItem ocrItem = itemToSplit.InnerItems.Find((OcrItem item) => item.Text.Equals(textPart));
				if (ocrItem == null)
				{
					ocrItem = itemToSplit;
				}
				// An empty part adds no item but still moves past its separator. "12/34" with no
				// matching inner item gives "12", "/" and "34", all with the whole item's region.
				// Parts are trimmed, but offset counts their untrimmed length.
				if (textPart != string.Empty)
				{
					OcrItem item2 = new OcrItem
					{
						Text = textPart.Trim(),
						Region = ocrItem.Region,
						Page = ocrItem.Page,
						BaseLine = ocrItem.BaseLine,
						Line = ocrItem.Line
					};
					list.Add(item2);
				}
				// The post-increment moves offset past the separator, so the next part starts after
				// it.
				if (offset < itemToSplit.Text.Length)
				{
					OcrItem item3 = new OcrItem
					{
						Text = itemToSplit.Text[offset++].ToString(),
						Region = ocrItem.Region,
						Page = ocrItem.Page,
						BaseLine = ocrItem.BaseLine,
						Line = ocrItem.Line
					};
					list.Add(item3);
				}
			}
			return list.ToArray();
		}

		public static bool IsFromDocument(this OcrItem ocrItem)
		{
			if (ocrItem == null)
			{
				return false;
			}
			if (ocrItem.IsFromDocument.HasValue)
			{
				return ocrItem.IsFromDocument.Value;
			}
			if (ocrItem.Page > 0)
			{
				if (ocrItem.Region != Rectangle.Empty)
				{
					return true;
				}
				if (ocrItem.Line > 0)
				{
					return true;
				}
			}
			return false;
		}
	}
}
