/*
 * A cloneable parameter object with one property of its own, RemoveBackVectors.
 */
using System;

namespace valreza.CaptureThis.Common.Fingerprints
{
    public interface IDmsParameters : ICloneable
    {
        bool RemoveBackVectors { get; set; }
    }
}
