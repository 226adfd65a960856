/*
 * Kinds of rule category with fixed numbers; Unknown = 0 is the default value.
 */
using System;


namespace valreza.Learning.Domain.Entities.Rules
{
    [Serializable]
    public enum CategoryTypes
    {
        Unknown = 0,
        Capturing = 1,
        Checking = 2,
        Distributing = 3,
        Accounting = 4
    }
}
