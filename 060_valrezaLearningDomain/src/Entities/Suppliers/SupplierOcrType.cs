using System;

namespace valreza.Learning.Domain.Entities.Suppliers
{
    [Serializable]
    public class SupplierOcrType : EntityBase
    {
    }
}
