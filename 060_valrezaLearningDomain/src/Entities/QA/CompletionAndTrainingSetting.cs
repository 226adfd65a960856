/*
 * Holds one Setting per recognition source plus a CompleteAlways flag, and supports copying and
 * value comparison. The constructor seeds the dictionary with a default Setting for Locating, Ocr
 * and Barcode. Clone builds a fresh instance and lets WriteDataTo overwrite it. CompareTo2 checks
 * the flag first and then each key's Setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Domain.Entities.QA
{
    [Serializable]
    public class CompletionAndTrainingSetting : ICloneable
    {
        private Dictionary<RecognitionSource, Setting> settings = new Dictionary<RecognitionSource, Setting>();

        public Dictionary<RecognitionSource, Setting> Settings
        {
            get { return settings; }
            set { settings = value; }
        }
        private bool completeAlways = false;

        public bool CompleteAlways
        {
            get { return completeAlways; }
            set { completeAlways = value; }
        }

        public CompletionAndTrainingSetting()
        {

            settings.Add(RecognitionSource.Locating, new Setting());
            settings.Add(RecognitionSource.Ocr, new Setting());
            settings.Add(RecognitionSource.Barcode, new Setting());
        }

        public object Clone()
        {
            CompletionAndTrainingSetting clone = new CompletionAndTrainingSetting();
            WriteDataTo(clone);
            return clone;
        }

        public void WriteDataTo(CompletionAndTrainingSetting other)
        {
            other.completeAlways = completeAlways;
            // The target's dictionary is replaced rather than merged, so the three defaults added
            // by the target's constructor are discarded and only this instance's keys remain.
            other.settings = new Dictionary<RecognitionSource, Setting>();
            foreach (KeyValuePair<RecognitionSource, Setting> pair in settings)
            {
                other.settings.Add(pair.Key, (Setting)pair.Value.Clone());
            }
        }

        internal bool CompareTo2(CompletionAndTrainingSetting other)
        {
            if (other == null) return false;
            if (completeAlways != other.completeAlways) return false;
            // A null dictionary and a non-null one differ, while two null dictionaries fall
            // through and count as equal.
            if (settings == null && other.settings != null) return false;
            if (settings != null && other.settings == null) return false;

            if (settings != null)
            {
                // Equal counts, together with every key of this dictionary being found in the
                // other, mean that both hold the same key set.
                if (settings.Count != other.settings.Count) return false;
                foreach (KeyValuePair<RecognitionSource, Setting> pair in settings)
                {
                    if (!other.settings.ContainsKey(pair.Key)) return false;

                    if (!other.settings[pair.Key].CompareTo2(pair.Value)) return false;
                }
            }

            return true;
        }
    }
}
