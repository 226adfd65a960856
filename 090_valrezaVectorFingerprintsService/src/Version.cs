/*
 * Distinguishes the first and second fingerprint format versions.
 */
using System;

namespace valreza.VectorFingerprints.Services
{
    public enum Version
    {
        V1,
        V2,
    }
}
