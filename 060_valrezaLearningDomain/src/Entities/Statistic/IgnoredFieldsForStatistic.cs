using System;

namespace valreza.Learning.Domain.Entities.Statistic
{
    /// <summary>
    /// Marks a field of a supplier and doctype as ignored by the statistic.
    /// </summary>
    [Serializable]
    public class IgnoredFieldsForStatistic : EntityBase
    {
        public IgnoredFieldsForStatistic()
        {
        }

        public IgnoredFieldsForStatistic(int supplierId, int fieldId, int doctypeId, bool ignored)
        {
            SupplierId = supplierId;
            FieldId = fieldId;
            DoctypeId = doctypeId;
            Ignored = ignored;
        }

        public virtual int SupplierId { get; set; }
        public virtual int FieldId { get; set; }
        public virtual int DoctypeId { get; set; }
        public virtual bool Ignored { get; set; }
    }
}
