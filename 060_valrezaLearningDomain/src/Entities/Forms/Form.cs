using System;
using valreza.CaptureThis.Common.Forms;

namespace valreza.Learning.Domain.Entities.Forms
{
    /// <summary>
    /// A form with its data; its templates refer to it by FormId.
    /// </summary>
    [Serializable]
    public class Form : EntityBase
    {
        public virtual string Name { get; set; }
        public virtual FormData Data { get; set; }
    }
}
