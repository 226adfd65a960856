/*
 * Per-field settings inside a profile: which level a field applies to, whether it is mandatory or
 * exported, which nodes its value is written to, and its display position. Clone builds a fresh
 * instance and fills it through WriteDataTo. CompareTo checks the same eleven properties that
 * WriteDataTo copies, so a fresh clone compares equal to its source.
 */
using System;
using valreza.Learning.Domain.Entities;

namespace valreza.SplitThis.Configuration
{
	[Serializable()]
    public class SplitThisFieldSetting : EntityBase, ICloneable
    {

        public int FieldId { get; set; }
        
        public FieldValidity FieldValidity { get; set; }

        public bool UseForExport { get; set; }

        public string TextChangedEventTypeName { get; set; }

        public bool Mandatory { get;  set; }

        public object Clone()
        {
            SplitThisFieldSetting newObj = new SplitThisFieldSetting();
            this.WriteDataTo(newObj);
            return newObj;
        }

        /// <summary>
        /// Copies every setting, including Id and LastChangeOn, onto an existing target; a null
        /// target is ignored silently rather than rejected.
        /// </summary>
        public void WriteDataTo(SplitThisFieldSetting target)
        {
            if (target == null) return;

            target.Id = Id;
            target.LastChangeOn = LastChangeOn;
            target.FieldId = FieldId;
            target.FieldValidity = FieldValidity;
            target.TextChangedEventTypeName = this.TextChangedEventTypeName;
            target.UseForExport = this.UseForExport;
            target.Mandatory = this.Mandatory;
            target.WriteToDocNode = this.WriteToDocNode;
            target.WriteToNextDocument = this.WriteToNextDocument;
            target.WriteToPageNode = this.WriteToPageNode;
            target.ViewIndex = ViewIndex;
        }

        /// <summary>
        /// Value equality over all eleven copied properties, checked one by one and returning false
        /// at the first mismatch; a null argument yields false. The string property is compared by
        /// value, so two nulls or two identical names match.
        /// </summary>
        public bool CompareTo(SplitThisFieldSetting other)
        {

            if (other == null)
                return false;
            if (other.Id != Id)
                return false;
            if (other.LastChangeOn != LastChangeOn)
                return false;
            if (other.FieldId != FieldId)
                return false;
            if (other.FieldValidity != FieldValidity)
                return false;
            if (other.TextChangedEventTypeName != TextChangedEventTypeName)
                return false;
            if (other.UseForExport != UseForExport)
                return false;
            if (other.Mandatory != Mandatory)
                return false;
            if (other.WriteToDocNode != WriteToDocNode)
                return false;
            if (other.WriteToNextDocument != WriteToNextDocument)
                return false;
            if (other.WriteToPageNode != WriteToPageNode)
                return false;
            if (other.ViewIndex != ViewIndex)
                return false;
            return true;
            
        }
       
        public bool WriteToPageNode { get; set; }

        public bool WriteToNextDocument { get; set; }

       
        public bool WriteToDocNode { get; set; }

        
        public int ViewIndex { get; set; }

        /// <summary>
        /// Debug text listing the flags and the event type name; Id, FieldId and LastChangeOn are
        /// left out.
        /// </summary>
        public override string ToString()
        {
            return string.Format("FieldValidity: {0}, UseForExport: {1}, Mandatory: {2}, WriteToPageNode: {3}, WriteToNextDocument: {4}, WriteToDocNode: {5}, ViewIndex: {6}, TextChangedEventTypeName: {7}",
                                 FieldValidity, UseForExport, Mandatory, WriteToPageNode, WriteToNextDocument, WriteToDocNode, ViewIndex, TextChangedEventTypeName);
        }
    }
}
