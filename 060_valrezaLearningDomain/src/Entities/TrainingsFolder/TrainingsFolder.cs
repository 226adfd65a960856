using System;
using valreza.Learning.Domain.ValueObjects.TrainingsFolder;

namespace valreza.Learning.Domain.Entities.TrainingsFolder
{
    /// <summary>
    /// A folder that documents for training are taken from.
    /// </summary>
    [Serializable]
    public class TrainingsFolder : EntityBase
    {
        public virtual string Name { get; set; }
        public virtual string Type { get; set; }
        public virtual CaptureThisConfig XmlFilter { get; set; }
    }
}
