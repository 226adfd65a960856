using System;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Domain.Entities.QA
{
    /// <summary>
    /// Quality assurance level of a field: level 1 none, 2 a fixed document count, 3 a count or
    /// percentage of documents that must be correct.
    /// </summary>
    [Serializable]
    public class QALevel
    {
        public int FieldId { get; set; }

        public int ProfileId { get; set; }

        public DarkStatus StatusDark { get; set; }

        public int Level { get; set; }

        public int MinPercent { get; set; }

        public int QACount { get; set; }

        public int QaMustBeCorrectCount { get; set; }

        public int QACountLvl2 { get; set; }

        /// <summary>
        /// Whether the other level holds the same settings (the values that WriteDataTo copies).
        /// </summary>
        public bool CompareTo(QALevel other)
        {
            if (other == null)
                return false;
            return Level == other.Level && MinPercent == other.MinPercent && QACount == other.QACount &&
                   QaMustBeCorrectCount == other.QaMustBeCorrectCount && QACountLvl2 == other.QACountLvl2;
        }

        public void WriteDataTo(QALevel target)
        {
            target.Level = Level;
            target.MinPercent = MinPercent;
            target.QACount = QACount;
            target.QaMustBeCorrectCount = QaMustBeCorrectCount;
            target.QACountLvl2 = QACountLvl2;
        }

        /// <summary>A copy with every setting, field and profile included.</summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// In percent mode: how many documents must be checked so that a single wrong one still
        /// keeps MinPercent correct (97 % needs 34). 100 % or more can never be shown, so the
        /// count is int.MaxValue; no percentage needs none.
        /// </summary>
        public int GetDocumentsNeeded()
        {
            if (MinPercent <= 0)
                return 0;
            if (MinPercent >= 100)
                return int.MaxValue;
            return (int)Math.Ceiling(100m / (100 - MinPercent));
        }
    }
}
