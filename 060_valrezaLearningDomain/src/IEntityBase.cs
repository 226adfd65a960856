/*
 * Members shared by entities such as EntityBase; ObjectCreation is read-only through this
 * interface.
 */
using System;

namespace valreza.Learning.Domain
{
    public interface IEntityBase
    {
        int Id { get; set; }
        DateTime LastChangeOn { get; set; }
        int Revision { get; set; }
        DateTime ObjectCreation { get; }
    }
}
