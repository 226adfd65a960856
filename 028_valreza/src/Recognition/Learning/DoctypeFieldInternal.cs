/*
 * Keeps one learned document-type marker: a text value expected inside a page rectangle, with a
 * document type id, a hit counter, a start position and a database id. AddDocTypeField writes a
 * new marker through LearningDBAdapter. GetField looks for a stored marker among the rows of a
 * DataTable: it fills a temporary instance from each row and calls Compare against a probe built
 * from its inputs. Compare accepts a pair when the type ids are equal, the texts fuzzy-match at 60
 * or better, and the regions overlap enough or have a similar size. IsDocType checks the same
 * value against the OCR words of a page.
 */
using System;
using System.Linq;
using valreza.AF.Common.PageOcr;
using System.Drawing;
using System.Data;
using valreza.AF.Common.Fuzzy;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Recognition;
using valreza.Learning.Data;
using valreza.Learning.Domain;
using valreza.Learning.Data.Repositories;
using Ninject;
using valreza.Learning.Core.IServices;
using Ninject.Parameters;

namespace valreza.Recognition.Learning
{
	public class DoctypeFieldInternal
	{
		private string docTypevalue, docTypeId, id;
		private Rectangle region;
		private int counter, startPosition;

		public int StartPosition
		{
			get { return startPosition; }
			set { startPosition = value; }
		}

		public string Id
		{
			get { return id; }
			set { id = value; }
		}

		public int Counter
		{
			get { return counter; }
			set { counter = value; }
		}

		public string DocTypeValue
		{
			get { return docTypevalue; }
			set { docTypevalue = value; }
		}

		public Rectangle Region
		{
			get { return region; }
			set { region = value; }
		}

		public string DocTypeId
		{
			get { return docTypeId; }
			set { docTypeId = value; }
		}

		/// <summary>
		/// Column names shared by both Fill overloads; they must match the columns of the readers
		/// and tables passed in.
		/// </summary>
		private const string docTypeIdColumn = "DoctypeId";
		private const string valueColumn = "Value";
		private const string regionColumn = "Region";
		private const string counterColumn = "Counter";
		private const string startPositionColumn = "Startposition";
		private const string idColumn = "Id";

		public static void AddDocTypeField(string docType, string value, Rectangle region, int startPosition,
			IDbConnection connection)
		{
			LearningDBAdapter.CreateNewDocTypeField(docType, value, region, startPosition, connection);
		}

		public static DoctypeFieldInternal GetField(string docType, string value, Rectangle region, int startPosition,
			DataTable table)
		{
			// Probe holding only the values Compare looks at; counter, id and start position keep
			// their defaults while rows are tested.
			var field = new DoctypeFieldInternal
				{
					docTypeId = docType, region = region, docTypevalue = value
				};
			foreach (DataRow row in table.Rows)
			{
				var f = new DoctypeFieldInternal();
				f.Fill(row);
				// The stored row is the receiver, so the first matching row in table order wins
				// and comes back with its stored id and counter.
				if (f.Compare(field))
					return f;
			}
			// No row matched, so the probe becomes a new field with one hit and a null id, which
			// marks it as not yet stored.
			field.counter = 1;
			field.id = null;
			field.startPosition = startPosition;
			return field;
		}

		public bool Compare(DoctypeFieldInternal other)
		{
			if (other == null)
				return false;
			// A field without a region never matches, not even against an equal field.
			if (this.region == Rectangle.Empty || other.region == Rectangle.Empty)
				return false;
			if (this.docTypeId != other.docTypeId)
				return false;
			int quotient = 60;
			var fuzzy = new FuzzySearch();
			// The fuzzy score is tested against the same quotient of 60 that serves below as the
			// overlap threshold.
			int fpercentage = fuzzy.GetMatchingQuoteForWordsGeneral(docTypevalue, other.docTypevalue, quotient, FieldType.Text);
			if (fpercentage < quotient)
				return false;
			// Half the smaller height; for heights 20 and 30 this gives 10, and the height check
			// below uses 5.
			int toleranceMargin = Math.Min(this.region.Height, other.Region.Height) / 2;
			int percentage = region.GetIntersectionPercentage(other.Region);
			// With an overlap of 1 to 59 percent, the pair is rejected only when IsSimilar fails
			// for the widths with the margin and also fails for the heights with half the margin,
			// so one similar dimension keeps the match; at 60 percent or more, no size check is
			// made.
			if (percentage == 0)
			{
				return false;
			}
			else if (percentage < quotient)
			{
				if (!this.region.Width.IsSimilar(other.Region.Width, toleranceMargin) &&
					 !this.region.Height.IsSimilar(other.Region.Height, toleranceMargin / 2)){
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// True when the words of the page that overlap the region fuzzy-match the value with the
		/// same 60 quotient as Compare. A field without region or value is on no page.
		/// </summary>
		public bool IsDocType(SinglePageResultReader page)
		{
			if (page == null || this.region == Rectangle.Empty || string.IsNullOrEmpty(docTypevalue))
				return false;
			OcrItem[] items = page.GetItemsIntersect(this.region);
			if (items == null)
				return false;
			int quotient = 60;
			// The OCR texts are joined with single spaces, so items "A" and "B" become "A B",
			// which is then fuzzy-matched as one phrase.
			string text = string.Join(" ", items.Select(i => i.Text));
			return new FuzzySearch().GetMatchingQuoteForWordsGeneral(docTypevalue, text, quotient, FieldType.Text) >= quotient;
		}

		/// <summary>
		/// Reads the current record without advancing the reader. DBNull gives Rectangle.Empty,
		/// null strings, counter 0 and start position -1, and Counter and Startposition must hold
		/// boxed ints for the casts to succeed.
		/// </summary>
		public void Fill(IDataReader reader)
		{
			object value = reader[regionColumn];
			// The region is stored as text and parsed back by ToRectangle.
			this.region = (null == value || value.GetType() == typeof(DBNull)) ? Rectangle.Empty : value.ToString().ToRectangle();
			value = reader[valueColumn];
			this.docTypevalue = (null == value || value.GetType() == typeof(DBNull)) ? null : value.ToString();

			value = reader[counterColumn];
			this.counter = (null == value || value.GetType() == typeof(DBNull)) ? 0 : (int)value;

			value = reader[docTypeIdColumn];
			this.docTypeId = (null == value || value.GetType() == typeof(DBNull)) ? null : value.ToString();

			value = reader[idColumn];
			this.id = (null == value || value.GetType() == typeof(DBNull)) ? null : value.ToString();

			value = reader[startPositionColumn];
			this.startPosition = (null == value || value.GetType() == typeof(DBNull)) ? -1 : (int)value;

			value = null;
		}

		/// <summary>
		/// Same mapping as the reader overload; GetField uses it on DataTable rows.
		/// </summary>
		public void Fill(DataRow row)
		{
			object value = row[regionColumn];
			this.region = (null == value || value.GetType() == typeof(DBNull)) ? Rectangle.Empty : value.ToString().ToRectangle();
			value = row[valueColumn];
			this.docTypevalue = (null == value || value.GetType() == typeof(DBNull)) ? null : value.ToString();

			value = row[counterColumn];
			this.counter = (null == value || value.GetType() == typeof(DBNull)) ? 0 : (int)value;

			value = row[docTypeIdColumn];
			this.docTypeId = (null == value || value.GetType() == typeof(DBNull)) ? null : value.ToString();

			value = row[idColumn];
			this.id = (null == value || value.GetType() == typeof(DBNull)) ? null : value.ToString();

			value = row[startPositionColumn];
			this.startPosition = (null == value || value.GetType() == typeof(DBNull)) ? -1 : (int)value;

			value = null;
		}
	}
}
