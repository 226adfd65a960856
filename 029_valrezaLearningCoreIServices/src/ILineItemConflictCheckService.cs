/*
 * Declares one operation that checks a TrainedLineItem against a fingerprint, a line-item table,
 * an OCR plugin, a client and a profile, and reports the outcome as a LineItemConflictCheckResult.
 */
using valreza.AF.Common.PageOcr;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.LineItems;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition.LineItems;

namespace valreza.Learning.Core.IServices
{
    public interface ILineItemConflictCheckService : IService
    {
        LineItemConflictCheckResult CheckForConflict(TrainedLineItem trainedLineItemToCheck, int fingerprintId, LineItemTable lineItemTable, IOcrPlugin ocrPlugin, int clientId, Profile profile);
    }
}
