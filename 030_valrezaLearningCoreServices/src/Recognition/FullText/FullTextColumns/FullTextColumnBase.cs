/*
 * Serializable base for the settings of one full-text search column: its name, search index, field
 * types, mandatory flag and text normalisation options. Subclasses can override IsRelevant, which
 * accepts every text here, and Initialize, which does nothing here.
 */
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.ValueObjects.Recognition.ValueLists;
using System;
using System.Collections.Generic;

namespace valreza.Learning.Core.Services.Recognition.FullText.FullTextColumns
{
	[Serializable]
	public abstract class FullTextColumnBase : IFullTextSearchColumnConfiguration, ITextNormalizationContainer
	{
		/// <summary>
		/// The three configuration objects start as empty instances, while FieldTypes starts as
		/// null until it is assigned.
		/// </summary>
		public ReplaceWordsConfiguration ReplaceWordsConfiguration { get; set; } = new ReplaceWordsConfiguration();

		public bool RemoveSpecialChars { get; set; }

		public IgnoreWordsConfiguration IgnoreWordsConfiguration { get; set; } = new IgnoreWordsConfiguration();

		public bool IgnoreWhitespace { get; set; }

		public RegexReplacementConfiguration RegexReplacementConfiguration { get; set; } = new RegexReplacementConfiguration();

		public int MinimumWordLength { get; set; }

		public List<FieldType> FieldTypes { get; set; }

		public int MaximumWordLength { get; set; }

		public bool Mandatory { get; set; }

		public int SearchIndex { get; set; }

		public string ColumnName { get; set; }

		/// <summary>
		/// The base accepts every OCR text; subclasses override this to reject items for their
		/// column.
		/// </summary>
		public virtual bool IsRelevant(string ocrItemText)
		{
			return true;
		}

		public virtual void Initialize()
		{
		}
	}
}
