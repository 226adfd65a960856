using System;

namespace valreza.Learning.Domain.Entities.CustomObjects
{
    /// <summary>
    /// A named object stored serialized in the database.
    /// </summary>
    [Serializable]
    public class CustomObject : EntityBase
    {
        public virtual string Name { get; set; }
        public virtual object DataObject { get; set; }
    }
}
