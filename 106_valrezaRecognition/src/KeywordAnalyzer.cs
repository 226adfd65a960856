/*
 * Filters arrays of OCR items against a keyword container using four kinds of matching: exact
 * equality of normalized text, soundex codes, a fuzzy Levenshtein score, and substring
 * containment. The container supplies keyword and soundex lists split into positive, negative and
 * combined sets, and the type argument picks which set a query tests. The two-argument constructor
 * copies the container's lists into a new FuzzySearch with ToArray. Later changes to the container
 * therefore do not reach the Levenshtein queries. Each query returns a new list in input order.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Fuzzy;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Static;
using valreza.CaptureThis.Common.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
namespace valreza.Recognition
{
	/// <summary>
	/// ToString returns the analyzer's name, or the type name when the name is null or empty.
	/// </summary>
	[Serializable]
	public class KeywordAnalyzer
	{
		/// <summary>
		/// Holds the word arrays used for Levenshtein scoring; both QueryLevensthein overloads
		/// overwrite its KeywordType, so the last query's type stays set on this shared instance.
		/// </summary>
		private FuzzySearch fuzzySearch;
		private string name;

		public override string ToString()
		{
			if (!string.IsNullOrEmpty(name))
			{
				return name;
			}
			return base.ToString();
		}

		private KeywordContainer container = null;			

		/// <summary>
		/// Leaves container and fuzzySearch null, so Container and FuzzySearch must be assigned
		/// before running a query, or the query throws NullReferenceException.
		/// </summary>
		public KeywordAnalyzer(string name)
		{
			this.name = name;
		}
		public FuzzySearch FuzzySearch
		{
			get { return fuzzySearch; }
			set { fuzzySearch = value; }
		}

		public string Name
		{
			get { return name; }
		}		

		public KeywordAnalyzer(KeywordContainer keywordContainer, string name)
		{
			if (keywordContainer == null) throw new ArgumentNullException("keywordContainer");
			container = keywordContainer;
			this.name = name;
			
			fuzzySearch = new FuzzySearch();
			fuzzySearch.Filename = container.Filename;
			fuzzySearch.AllWords = container.AllKeywords.ToArray();
			fuzzySearch.SafeWords = container.SafeKeywords.ToArray();
			fuzzySearch.UnsafeWords = container.UnsafeKeywords.ToArray();
			fuzzySearch.Words = fuzzySearch.AllWords;
		}

		public KeywordContainer Container
		{
			get{ return container;                 }
			set{ container= value;}
		}

		/// <summary>
		/// Returns only items whose text equals a keyword of the given type
		/// </summary>
		/// <param name="ocrItems"></param>
		/// <returns></returns>
		public List<OcrItem> QuerySafe(OcrItem[] ocrItems, IPreCorrectionProvider preCorrection = null, KeywordType type = KeywordType.Positive)
		{
			if (ocrItems == null) throw new ArgumentNullException("ocrItems");
			List<OcrItem> ret = new List<OcrItem>();
			string text = null;

			// The item text is corrected first, then upper-cased and stripped of the
			// Statics.SoundexReplacement pattern. The container applies the same stripping to
			// keywords, so an exact List.Contains test compares like with like. A type other than
			// Positive, Negative or Mixed matches no branch and yields an empty list.
			if (preCorrection != null)
			{
				if (type == KeywordType.Positive) 
				{ 
					foreach (OcrItem item in ocrItems)
					{
						text = preCorrection.Correct(item.Text).ToUpper();
						text = System.Text.RegularExpressions.Regex.Replace(text, Statics.SoundexReplacement, "");
						if (container.SafeKeywords.Contains(text)) ret.Add(item);
					}
				}
				else if (type == KeywordType.Negative)
				{ 
					foreach (OcrItem item in ocrItems)
					{
						text = preCorrection.Correct(item.Text).ToUpper();
						text = System.Text.RegularExpressions.Regex.Replace(text, Statics.SoundexReplacement, "");
						if (container.UnsafeKeywords.Contains(text)) ret.Add(item);
					}
				}
				else if (type == KeywordType.Mixed) 
				{ 
					foreach (OcrItem item in ocrItems)
					{
						text = preCorrection.Correct(item.Text).ToUpper();
						text = System.Text.RegularExpressions.Regex.Replace(text, Statics.SoundexReplacement, "");
						if (container.UnsafeKeywords.Contains(text) ||
							container.SafeKeywords.Contains(text)) ret.Add(item);
					}
				}

			}
			else
			{
				// Without a corrector, the raw item text is normalized the same way; a null
				// item.Text throws at ToUpper.
				if (type == KeywordType.Positive)
				{
					foreach (OcrItem item in ocrItems)
					{
						text = System.Text.RegularExpressions.Regex.Replace(item.Text.ToUpper(), Statics.SoundexReplacement, "");
						if (container.SafeKeywords.Contains(text)) ret.Add(item);
					}
				}
				else if (type == KeywordType.Negative)
				{
					foreach (OcrItem item in ocrItems)
					{
						text = System.Text.RegularExpressions.Regex.Replace(item.Text.ToUpper(), Statics.SoundexReplacement, "");
						if (container.UnsafeKeywords.Contains(text)) ret.Add(item);
					}
				}
				else if (type == KeywordType.Mixed)
				{
					foreach (OcrItem item in ocrItems)
					{
						text = System.Text.RegularExpressions.Regex.Replace(item.Text.ToUpper(), Statics.SoundexReplacement, "");
						if (container.UnsafeKeywords.Contains(text) ||
							container.SafeKeywords.Contains(text)) ret.Add(item);
					}
				}

			}
			return ret;
		}

		/// <summary>
		/// Returns only items whose original soundex matches a safe keyword
		/// </summary>
		/// <param name="Items"></param>
		/// <returns></returns>
		public List<OcrItem> QueryOriginalSoundex(OcrItem[] Items)
		{
			if (Items == null) throw new ArgumentNullException("Items");
			List<OcrItem> ret = new List<OcrItem>();
			foreach (OcrItem item in Items)
			{
				// Only the safe soundex list is tested, against the item's OriginalSoundex.
				if (container.SafeSoundexStrings.Contains(item.OriginalSoundex ))
				{
					ret.Add(item);
				}
			}
		
			return ret;
		}

		public List<OcrItem> QuerySoundex(OcrItem[] items, KeywordType type)
		{
			if (items == null) throw new ArgumentNullException("items");
			List<OcrItem> ret = new List<OcrItem>();
			// An item qualifies if any one of its three OCR soundex variants is in the chosen
			// list. Any type other than Positive or Negative, Mixed included, tests the combined
			// soundex list.
			if (type == KeywordType.Positive)
			{
				foreach (OcrItem ocrItem in items)
				{				
					if (container.SafeSoundexStrings.Contains(ocrItem.OcrSoundex ) || 
						container.SafeSoundexStrings.Contains(ocrItem.OcrSoundex2) ||
						container.SafeSoundexStrings.Contains(ocrItem.OcrSoundex3))
					{
						ret.Add(ocrItem);
					}
				}
			}
			else if (type == KeywordType.Negative)
			{
				foreach (OcrItem ocrItem in items)
				{					
					if (container.UnsafeSoundexStrings.Contains(ocrItem.OcrSoundex) ||
						container.UnsafeSoundexStrings.Contains(ocrItem.OcrSoundex2) ||
						container.UnsafeSoundexStrings.Contains(ocrItem.OcrSoundex3))
					{
						ret.Add(ocrItem);
					}
				}
			}
			else 
			{
				foreach (OcrItem ocrItem in items)
				{					
					if (container.AllSoundexes.Contains(ocrItem.OcrSoundex) ||
						container.AllSoundexes.Contains(ocrItem.OcrSoundex2) ||
						container.AllSoundexes.Contains(ocrItem.OcrSoundex3))
					{
						ret.Add(ocrItem);
					}
				}
			}
			return ret;
		}

		public List<OcrItem> QuerySoundexLevensthein(OcrItem[] Items, KeywordType type = KeywordType.Positive)
		{
			if (Items == null) throw new ArgumentNullException("Items");
			// Soundex matching narrows the candidates first, and only those candidates are scored
			// by the fixed-threshold Levenshtein overload. The same type is passed to both stages.
			OcrItem[] items = QuerySoundex(Items, type).ToArray();

			List<OcrItem> ret = QueryLevensthein(items, type);
			return ret;
		}

		public List<OcrItem> QueryLevensthein(OcrItem[] Items, KeywordType type, int minPoints)
		{
			if (Items == null) throw new ArgumentNullException("Items");
			fuzzySearch.KeywordType = type;
			List<OcrItem> ret = new List<OcrItem>();
			foreach (OcrItem item in Items)
			{
				// The text is stripped but neither upper-cased nor pre-corrected before scoring.
				string tmp = System.Text.RegularExpressions.Regex.Replace(item.Text, Statics.SoundexReplacement, "");
				long res = fuzzySearch.RunLevenshtein(tmp, 0);
				// The score must be strictly greater than minPoints: with minPoints 80, a score of
				// 80 is dropped and 81 is kept.
				if (res > minPoints)
				{
					ret.Add(item);
				}
			}

			return ret;
		}

		public List<OcrItem> QueryLevensthein(OcrItem[] ocrItems, KeywordType type)
		{
			if (ocrItems == null) throw new ArgumentNullException("Items");
			fuzzySearch.KeywordType = type;
			List<OcrItem> ret = new List<OcrItem>();
			foreach (OcrItem item in ocrItems)
			{
				string tmp = System.Text.RegularExpressions.Regex.Replace(item.Text, Statics.SoundexReplacement, "");
				long res = fuzzySearch.RunLevenshtein(tmp, 0);
				// Same as the minPoints overload with the threshold fixed at 74: a score of 75 is
				// kept and 74 is dropped.
				if (res > 74)
				{
					ret.Add(item);
				}
			}
			return ret;
		}

		public List<OcrItem> QueryLike(OcrItem[] Items, KeywordType type)
		{
			if (Items == null) throw new ArgumentNullException("Items");

			List<OcrItem> ret = new List<OcrItem>();
			// An item is kept when its upper-cased CleanText contains any like keyword as a
			// substring. For example, the keyword TOTAL matches CleanText subtotal, which
			// upper-cases to SUBTOTAL. IndexOf with a string argument compares
			// culture-sensitively, and an empty keyword matches every item.
			if (type == KeywordType.Positive)
			{
				foreach (OcrItem item in Items)
				{
					var q = container.SafeLikeKeywords.Where(v => item.CleanText.ToUpper().IndexOf(v) > -1);
					if (q.Count() != 0) ret.Add(item);
					
				}
			}
			else if (type == KeywordType.Negative)
			{
				foreach (OcrItem item in Items)
				{
					var q = container.UnsafeLikeKeywords.Where(v => item.CleanText.ToUpper().IndexOf(v) > -1);
					if (q.Count() != 0) ret.Add(item);
				}
			}
			else if (type == KeywordType.Mixed)
			{
				foreach (OcrItem item in Items)
				{
					var q = container.AllLikeKeywords.Where(v => item.CleanText.ToUpper().IndexOf(v) > -1);
					if (q.Count() != 0)
					{
						ret.Add(item);
					}
				}
			}
			return ret;
		}
	}
}
