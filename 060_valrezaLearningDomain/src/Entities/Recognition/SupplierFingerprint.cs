using System;

namespace valreza.Learning.Domain.Entities.Recognition
{
    [Serializable]
    public class SupplierFingerprint : EntityBase
    {
    }
}
