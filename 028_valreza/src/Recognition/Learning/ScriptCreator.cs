/*
 * Sorts the learned keywords of every non-group field into two kinds of bucket. Keywords whose
 * counter is below FixRegionTreshold go to a KeywordGroupManager chosen by quality span, and the
 * rest are collected per field name in FixedFieldContainer objects. CreateScript does the sorting;
 * FixRegionTreshold should be set first, since its default of 0 sends every keyword to the fixed
 * containers. The managers dictionary and FixedFields are never cleared, so a later call adds to
 * the earlier results.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace valreza.Recognition.Learning
    {
    public class ScriptCreator
        {
        private int fixRegionTreshold;
        private IDbConnection connection = null;
        private List<KeywordQualitySpan> spanList = new List<KeywordQualitySpan>();
        /// <summary>
        /// Keyed by the span id from GetSpanId; a manager is created the first time its id comes
        /// up, and -1 can appear as a key.
        /// </summary>
        private Dictionary<int, KeywordGroupManager> managers = new Dictionary<int, KeywordGroupManager>();
        private List<FixedFieldContainer> fixedFields = new List<FixedFieldContainer>();

        public ScriptCreator(IDbConnection connection)
            {
            this.connection = connection;

            // The four spans split 0.0 to 1.0 into quarters, so GetSpanId picks the span for the
            // quality's quarter and -1 outside that range.
            spanList.Add(new KeywordQualitySpan(1, 0.0, 0.25));
            spanList.Add(new KeywordQualitySpan(2, 0.25, 0.5));
            spanList.Add(new KeywordQualitySpan(3, 0.5, 0.75));
            spanList.Add(new KeywordQualitySpan(4, 0.75, 1.0));
            }

        public List<KeywordQualitySpan> SpanList
            {
            get { return spanList; }
            set { spanList = value; }
            }

        /// <summary>
        /// Both bounds count as inside and the first span in list order wins, so 0.25 gives 1, 0.5
        /// gives 2 and 1.0 gives 4. Values below 0 or above 1 give -1.
        /// </summary>
        private int GetSpanId(double keywordQuality)
            {
            KeywordQualitySpan span = spanList.FirstOrDefault(c => c.LowerValue <= keywordQuality && c.UpperValue >= keywordQuality);

            if (span != null) //Wenn Span gefunden wurde wird dessen ID zurückgegeben 
                {
                return span.Id;    
                }
            else
                return -1; //ansonsten wird -1 zurückgegeben
            }

        /// <summary>
        /// Compared with each keyword's Counter using strict less-than.
        /// </summary>
        public int FixRegionTreshold
            {
            get { return fixRegionTreshold; }
            set { fixRegionTreshold = value; }
            }

        public List<FixedFieldContainer> FixedFields
            {
            get { return fixedFields; }
            set { fixedFields = value; }
            }

        public void CreateScript()
            {
            //Alle Feldnamen holen
            List<string> fieldList = LearningDBAdapter.GetNonGroupFieldList(connection);

            // A null field list means nothing is sorted.
            if (fieldList != null)
                {
                //Für jedes Feld 
                foreach (string item in fieldList)
                    {
                    // A fresh container is made for each field name but joins FixedFields only
                    // when that field's first fixed keyword turns up.
                    var ffc = new FixedFieldContainer();
                    ffc.Fieldname = item;

                    //Alle Schlüsselwörter holen und durchgehen
                    using (IDataReader idrReader = LearningDBAdapter.GetLearningFields(item, connection))
                        {
                        LearningFieldInternal current = null;

                        if (idrReader != null)
                            {
                            while (idrReader.Read())
                                {
                                //Ein Schlüsselwort in ein LearningField-Objekt reinschreiben
                                current = new LearningFieldInternal();
                                // Fill's result is ignored, so a partly read keyword is still
                                // sorted.
                                current.Fill(idrReader);

                                //Überprüfen ob das Schlüsselwort vorhanden ist
                                if (!String.IsNullOrEmpty(current.Keywordvalue))
                                    {
                                    // With a threshold of 3, counters 1 and 2 go to a span manager
                                    // while 3 and above become fixed.
                                    if (current.Counter < fixRegionTreshold)
                                        {
                                        //Bekomme die SpanID um das Schlüsselwort in die richtige KeywordGroupManager zu tun
                                        int spanId = GetSpanId(current.Quality);

                                        if (!managers.ContainsKey(spanId))
                                            {
                                            managers.Add(spanId, new KeywordGroupManager());
                                            }

                                        //Hinzufügen eines Schlüsselwortes zum KeywordGroupManager
                                        managers[spanId].AddLearningField(current);
                                        }
                                    else
                                        {
                                        // The container is added only if no entry with this field
                                        // name exists yet.
                                        if ((from c in fixedFields where c.Fieldname == item select c).Count() == 0)
                                            {
                                            fixedFields.Add(ffc);
                                            }

                                        ffc.Fields.Add(current);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
