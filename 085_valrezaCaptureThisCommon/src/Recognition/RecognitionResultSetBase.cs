/*
 * Holds recognition results for a document at two levels: per-page candidates keyed by page number
 * and then field name, and a single final set keyed by field name, plus the line-item tables.
 * AddResult is the entry point that fills the per-page level and, on request, copies a result into
 * the final level. Lookups, renames and removals work on one level or both. Most lookups treat a
 * null or empty name, a null dictionary or a missing page as "not found" and return null or false
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Recognition.LineItems;
using System.Runtime.Serialization;
using valreza.AF.Common.PageOcr;
using System.Xml.Serialization;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Recognition;

namespace valreza.CaptureThis.Common.Recognition
{
	[Serializable]
	public class RecognitionResultSetBase
	{
        /// <summary>
        /// Page first, Fieldname second
        /// </summary>
        private Dictionary<int, Dictionary<string, RecognitionResult>>_pageResults = new Dictionary<int, Dictionary<string, RecognitionResult>>();
        //DefaultResults
		private Dictionary<string, RecognitionResult> _fields =new Dictionary<string, RecognitionResult>();
        private List<LineItemDataTable> _dataTables = new List<LineItemDataTable>();

        public Dictionary<int, Dictionary<string, RecognitionResult>> PageResults
        {
            get { return _pageResults; }
            set { _pageResults = value; }
        }

		[DataMember()]
        public Dictionary<string, RecognitionResult> Fields
		{
			get { return _fields; }
			set { _fields = value; }
		}
		[XmlIgnore]
		[DataMember()]
        public List<LineItemDataTable> DataTables
		{
			get { return _dataTables; }
			set { _dataTables = value; }
		}
        /// <summary>
        /// Rückgabe des Ergebnisses aus dem DefaultResult nach Feldname
        /// </summary>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public RecognitionResult GetResult(string fieldName)
        {
            if (string.IsNullOrEmpty(fieldName)) return null;
            if (Fields == null) return null;
            if (!Fields.ContainsKey(fieldName)) return null;

            return Fields[fieldName];
        }
        protected RecognitionResultSetBase(SerializationInfo info, StreamingContext context)
		{
		}
		public RecognitionResultSetBase()
		{
		}
		/// <summary>
		/// Searches one page's results for the entry with this array name and index. For example,
		/// arrayName "Pos" with Index 2 on page 0 returns the first result on page 0 whose
		/// ArrayName is "Pos" and whose ArrayIndex is 2, or null if there is none.
		/// </summary>
		public RecognitionResult GetMultiResult(string arrayName, int Index, int Page)
		{
			if (String.IsNullOrEmpty(arrayName))
				return null;
            	if (PageResults == null)
                return null;
            	if (!PageResults.ContainsKey(Page))
                return null;
            foreach (RecognitionResult r in PageResults[Page].Values)
            {
                if (r.ArrayName == arrayName && r.ArrayIndex == Index)
                    return r;
            }
            return null;
		}

        #region RenameResult
        /// <summary>
        /// Renames a final result by moving it to the new key and overwriting any entry already
        /// stored there. If no final result has oldName, oldName is treated as an array name: each
        /// matching per-page result is passed back through this method with newFieldName plus its
        /// index, and its ArrayName is then updated. That path always returns null.
        /// </summary>
        public virtual RecognitionResult RenameResult(string oldName, string newFieldName)
        {
            RecognitionResult ri = GetResult(oldName);
            if (ri != null)
            {
                // normal RecognitionResult
                ri.FieldName = newFieldName;
                Fields.Remove(oldName);
                if (Fields.ContainsKey(newFieldName))
                {
                    Fields[newFieldName] = ri;
                }
                else
                {
                    Fields.Add(newFieldName, ri);
                }
                return ri;
            }
            else
            {
                List<RecognitionResult> riList = GetMultiResults(oldName);
                if (riList != null)
                {
                    foreach (RecognitionResult tmpRi in riList)
                    {
                        RenameResult(tmpRi.FieldName, newFieldName + tmpRi.ArrayIndex);
                        tmpRi.ArrayName = newFieldName;
                    }
                }
                return null;
            }
        }
        #endregion

        public RecognitionResult GetResult(string fieldName, int page)
        {
            if (String.IsNullOrEmpty(fieldName))
                return null;

            if (PageResults == null)
                return null;
            if (!PageResults.ContainsKey(page))
                return null;

            Dictionary<string, RecognitionResult> fieldsPerPage = PageResults[page];
            if (!fieldsPerPage.ContainsKey(fieldName))
                return null;

            return fieldsPerPage[fieldName];
		}
		/// <summary>
		/// Collects results with this array name from every page. It returns an empty list when
		/// nothing matches, but returns null for an empty name or a null PageResults.
		/// </summary>
		public List<RecognitionResult> GetMultiResults(string arrayName)
		{
			if (String.IsNullOrEmpty(arrayName))
				return null;

            if (PageResults == null)
                return null;
            List<RecognitionResult> returnL = new List<RecognitionResult>();
            foreach (Dictionary<string, RecognitionResult> pageRes in PageResults.Values)
            {
                foreach (RecognitionResult r in pageRes.Values)
                {
                    if (r.ArrayName == arrayName)
                        returnL.Add(r);
                }
            }
            return returnL;
		}

        public List<RecognitionResult> GetMultiResults(string arrayName, int page)
        {
            if (String.IsNullOrEmpty(arrayName))
                return null;

            if (PageResults == null)
                return null;
            if (!PageResults.ContainsKey(page))
                return null;
            List<RecognitionResult> returnL = new List<RecognitionResult>();
            foreach (RecognitionResult r in PageResults[page].Values)
            {
                if (r.ArrayName == arrayName)
                    returnL.Add(r);
            }
            return returnL;
        }

        public bool ContainsField(string name)
        {
            if (string.IsNullOrEmpty(name))
                return false;
            if (Fields == null)
                return false;
            if (!Fields.ContainsKey(name))
                return false;
            return true;
        }

        public bool ContainsField(string name, int page)
        {
            if (string.IsNullOrEmpty(name))
                return false;
            if (PageResults == null)
                return false;
            if (!PageResults.ContainsKey(page))
                return false;
            if (!PageResults[page].ContainsKey(name))
                return false;
            return true;
        }

		public void RemoveResult(RecognitionResult result)
		{
			if (result == null)
				return;

            if (Fields == null)
                return;
            // Checked first so that the linear search for the key below runs only when the value
            // is present.
            if (!Fields.ContainsValue(result)) //Performancesicherer, falls man zuvor schon den Name des Keys geholt hat/kennt
                return;

            string key = "";
            foreach (KeyValuePair<string,RecognitionResult> pair in Fields )
            {
                if (pair.Value == result)
                {
                    key = pair.Key;
                    break;
                }
            }

            // Only a non-blank key is removed, and only the first matching pair is removed.
            if (!string.IsNullOrWhiteSpace(key))
            {
                Fields.Remove(key);
            }
		}
        //DefaultResult Remove
        public bool RemoveResult(string name)
		{
			if (string.IsNullOrEmpty(name))
				return false;
            if (Fields == null)
                return false;
            if (!Fields.ContainsKey(name))
                return false;
            
            var result = Fields.Remove(name);
            if (PageResults != null)
            {
                foreach (KeyValuePair<int, Dictionary<string, RecognitionResult>> page in PageResults)
                {
                    Dictionary<string, RecognitionResult> perPage = page.Value;
                    if (perPage != null && perPage.ContainsKey(name))
                    {
                        perPage[name].Recognized = false;
                        if (perPage.Remove(name))
                        {
                            result = true;
                        }
                    }
                }
            }
            return result;
		}

        //Page Remove
		public bool RemoveResult(string name, int page)
		{
			if (string.IsNullOrEmpty(name))
				return false;
            if (PageResults == null)
                return false;
            if (!PageResults.ContainsKey(page))
                return false;

            Dictionary<string, RecognitionResult> fieldsPerPage = PageResults[page];
            if (!fieldsPerPage.ContainsKey(name))
                return false;

            fieldsPerPage[name].Recognized = false;
            return fieldsPerPage.Remove(name);
		}

		/// <summary>
		/// Builds a Script-sourced result with -1 as its second constructor argument, links it to
		/// the given OCR item, and registers it through AddResult without adding it to the final
		/// results.
		/// </summary>
		public RecognitionResult CreateRecognitionResult(string text, string fieldname, RecognitionType recognitiontype, OcrItem innerItem, int page, Guid identifier = default(Guid))
		{
			RecognitionResult result = new RecognitionResult(RecognitionSource.Script, -1, fieldname, null);
			result.LinkedOcrItem = innerItem;
			result.RecognitionType = recognitiontype;
			result.Page = page;
			result.Identifier = identifier;
			result.Text = text;
			result.InternalNameOfField = null;
			AddResult(result);
			return result;
		}

        //DefaultResult Add
        public void AddResult(RecognitionResult result, bool addToFinal = false)
        {
			if (result == null)
				return;

			if (string.IsNullOrEmpty(result.FieldName))
				return;

            if (!PageResults.ContainsKey(result.Page))
            {
                PageResults.Add(result.Page, new Dictionary<string, RecognitionResult>());
            }
            
            var resultDictionary = PageResults[result.Page];
            if (resultDictionary.ContainsKey(result.FieldName))
            {
                var inDictResult = resultDictionary[result.FieldName];
                if (inDictResult.RecognitionType == RecognitionType.Learning)
                {
                    return;
                }
                else if (inDictResult.Validity.State != ValidityState.Valid && !inDictResult.Valid)
                {
                    //vorheriggen markierten OcrItem wieder in Ursprungszustand zurückversetzen
                    if (inDictResult.LinkedOcrItem != null)
                    {
                        inDictResult.LinkedOcrItem.Recognized = false;
                    }

                    resultDictionary[result.FieldName] = result;
                }
            }
            else
            {
                resultDictionary.Add(result.FieldName, result);
            }

            // Runs even when an existing valid result was kept, so the incoming result's
            // Recognized flag is still set. It becomes true only when SetToRecognized is set and
            // an OCR item is linked.
            if (result.SetToRecognized && result.LinkedOcrItem != null)
            {
                result.Recognized = true;
            }
            else if (result.LinkedOcrItem != null)
            {
                result.Recognized = false;
            }

            // Copies into the final results even when the per-page entry above kept an older
            // result. An existing final entry with the same name is overwritten.
            if (addToFinal)
            {
                _fields[result.FieldName] = result;
            }
        }

        public RecognitionResult GetResultAndCheckOriginalName(string name, int page)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            if (PageResults == null)
                return null;
            if (!PageResults.ContainsKey(page))
                return null;

            if (PageResults[page].ContainsKey(name))
            {
                return PageResults[page][name];
            }
            else if (_pageResults[page].Count > 0)
            {
                return _pageResults[page].Values.FirstOrDefault((recognitionResult) => { return recognitionResult.OriginalName == name; });
            }

            return null;
        }

        public virtual int CalculationPage
        {
            get
            {
                return _calculationPage;
            }
            set
            {
                _calculationPage = value;
            }
        }
        /// <summary>
        /// -1 is the starting value until a caller assigns a page.
        /// </summary>
        private int _calculationPage = -1;

        /// <summary>
        /// Löscht Seitenergebnisse, Felder und Tabellen
        /// </summary>
        public void Clear()
        {
            if (PageResults != null) PageResults.Clear();
            if (Fields != null) Fields.Clear();
            if (DataTables != null) DataTables.Clear();
        }
    }
}
