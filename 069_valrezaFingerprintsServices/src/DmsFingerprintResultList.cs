/*
 * Holds the DmsFingerprintResult entries found for one page check; the list starts empty and the
 * setter can replace it.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Fingerprints.Services
{
public class DmsFingerprintResultList
{
    private List<DmsFingerprintResult> _fingerprintIds = new List<DmsFingerprintResult>();

    public List<DmsFingerprintResult> FingerprintIds
    {
        get { return _fingerprintIds; }
        set { _fingerprintIds = value; }
    }
}
}
