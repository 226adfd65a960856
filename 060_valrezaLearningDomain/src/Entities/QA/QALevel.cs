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

        public void WriteDataTo(QALevel target)
        {
            target.Level = Level;
            target.MinPercent = MinPercent;
            target.QACount = QACount;
            target.QaMustBeCorrectCount = QaMustBeCorrectCount;
            target.QACountLvl2 = QACountLvl2;
        }
    }
}
