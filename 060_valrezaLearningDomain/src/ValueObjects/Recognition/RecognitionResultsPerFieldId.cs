/*
 * Keeps recognition results grouped by field id, with one list per id. CreateRecognitionResult
 * adds new results, RemoveDataForField empties a field's list but keeps its key, and the Get
 * methods flatten every list and filter it. Import merges another instance into this one, cloning
 * the results it copies.
 */
using System.Linq;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Domain.ValueObjects.Recognition
{
    public class RecognitionResultsPerFieldId : Dictionary<int, List<RecognitionResult>>
    {
        /// <summary>
        /// Lets the field build the result and then stores it under field.Id, creating the list
        /// when the key is missing or holds null, otherwise appending. The same instance that was
        /// stored is returned, so changes the caller makes to it show up in the dictionary.
        /// </summary>
        public RecognitionResult CreateRecognitionResult(Field field)
        {
            var recognitionResult = field.CreateRecognitionResult();

            if (!this.ContainsKey(field.Id))
            {
                this[field.Id] = new List<RecognitionResult> { recognitionResult };
                return recognitionResult;
            }

            var recognitionResults = this[field.Id];
            if (recognitionResults == null)
            {
                this[field.Id] = new List<RecognitionResult> { recognitionResult };
                return recognitionResult;
            }

            this[field.Id].Add(recognitionResult);

            return recognitionResult;
        }

        public void RemoveDataForField(Field field)
        {
            if (!this.ContainsKey(field.Id))
            {
                return;
            }

            List<RecognitionResult> recognitionResults = this[field.Id];
            if (recognitionResults == null)
            {
                return;
            }

            // Clearing instead of removing the key leaves an empty list, so later
            // CreateRecognitionResult calls append to it.
            recognitionResults.Clear();
        }

        public IEnumerable<RecognitionResult> GetAllRecognitionResults()
        {
            return this.SelectMany(items => items.Value.Select(x => x));
        }

        /// <summary>
        /// Filters on each result's own FieldId across all lists instead of looking up the key, so
        /// a result stored under another key is still found. A key holding a null list makes this
        /// and the other Get methods throw when they are enumerated.
        /// </summary>
        public IEnumerable<RecognitionResult> GetAllRecognitionResultsByFieldId(int fieldId)
        {
            return this.SelectMany(items => items.Value.Select(x => x).Where(recognitionResult => recognitionResult.FieldId == fieldId));
        }

        public IEnumerable<RecognitionResult> GetAllRecognitionResultsByName(string name)
        {
            // A result matches when either its display name or its internal name equals the given
            // name.
            return this.SelectMany(items => items.Value.Select(x => x).Where(recognitionResult => recognitionResult.FieldName == name || recognitionResult.InternalFieldName == name));
        }

        public RecognitionResult GetFirstOrDefaultRecognitionResultByInternalName(string internalName)
        {
            // Returns the first match in dictionary enumeration order, or null when none matches.
            return this.SelectMany(keyValuePair => keyValuePair.Value).FirstOrDefault(r => r.InternalFieldName == internalName);
        }

        public void Import(RecognitionResultsPerFieldId recognitionResultsPerField)
        {
            foreach (var recognitionResults in recognitionResultsPerField)
            {
                if (this.ContainsKey(recognitionResults.Key))
                {
                    foreach (var result in recognitionResults.Value)
                    {
                        // Only results that no existing entry reports as Equals are added, and
                        // each one that is added is cloned, so the two instances never share
                        // result objects.
                        if (!this[recognitionResults.Key].Any(existingResult => existingResult.Equals(result)))
                        {
                            this[recognitionResults.Key].Add((RecognitionResult)result.Clone());
                        }
                    }
                }
                else
                {
                    // A key that is new here gets a fresh list of clones instead of the source
                    // list itself.
                    this[recognitionResults.Key] = recognitionResults.Value.Select(r => (RecognitionResult)r.Clone()).ToList();
                }
            }
        }
    }
}
