using System;

namespace valreza.Learning.Domain.Entities.Doctypes
{
    [Serializable]
    public class Doctype : EntityBase
    {
    }
}
