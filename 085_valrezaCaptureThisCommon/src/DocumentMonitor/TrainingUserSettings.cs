/*
 * Holds per-user settings of the training view: the operating-system user name taken at
 * construction, nullable switches, the last training-list search text, and splitter positions
 * keyed by splitter name.
 */
using System;
using System.Collections.Generic;

namespace valreza.CaptureThis.Common.DocumentMonitor
{
    [Serializable]
    public class TrainingUserSettings
    {
        private Dictionary<string, Int32> _splitterDistances;

        public TrainingUserSettings()
        {
            UserName = Environment.UserName;
        }

        public string UserName { get; set; }
        /// <summary>
        /// These are nullable, so each switch has a third state, null, besides true and false.
        /// </summary>
        public bool? ShowCompletedValueColumn { get; set; }
        public bool? ShowRuleFields { get; set; }
        public bool? DisableRecognitionOnTrainingAction { get; set; }
        public bool? RecognizeOnlyCurrentSelectedFile { get; set; }

        /// <summary>
        /// Suchwert in der Trainingsliste
        /// </summary>
        public string LastTrainingListSearch { get; set; }

        /// <summary>
        /// Key = Name des Splitters
        /// Value = Splitterposition
        /// </summary>
        public Dictionary<string, Int32> SplitterDistances
        {
            get
            {
                // The dictionary is created on first read, so the getter never returns null; there
                // is no setter, so callers change entries in place.
                if (_splitterDistances == null) _splitterDistances = new Dictionary<string, Int32>();
                return _splitterDistances;
            }
        }
    }
}
