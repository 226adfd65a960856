using System;
using System.Collections.Generic;
using System.Linq;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;

namespace valreza.Learning.Domain.Entities.FieldBehaviour
{
    /// <summary>
    /// The display settings of a head or table field per doctype.
    /// </summary>
    [Serializable]
    public class DoctypeDisplaySettingContainer : EntityBase
    {
        public virtual int FieldId { get; set; }
        public virtual int? TableId { get; set; }
        public virtual List<DoctypeDisplaySetting> DoctypeSettings { get; set; } = new List<DoctypeDisplaySetting>();
        public virtual DoctypeDisplaySetting this[int doctypeId] => DoctypeSettings.FirstOrDefault(s => s.DoctypeId == doctypeId);
        public virtual List<int> DoctypeIds => DoctypeSettings.Select(s => s.DoctypeId).ToList();

        /// <summary>
        /// Puts the setting in place of the one for the same doctype, or adds it.
        /// </summary>
        public virtual void Set(DoctypeDisplaySetting setting)
        {
            Remove(setting.DoctypeId);
            DoctypeSettings.Add(setting);
        }

        /// <summary>
        /// Removes the settings of the doctype.
        /// </summary>
        public virtual void Remove(int doctypeId)
        {
            DoctypeSettings.RemoveAll(s => s.DoctypeId == doctypeId);
        }
    }
}
