using System.Linq;
using System.Text.RegularExpressions;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Workflow.Core;

namespace valreza.Recognition.LearningSolution
{
    /// <summary>
    /// Whether a document may run through dark by its barcode: the barcode matches one of the
    /// regular expressions of the profile setting BARCODE_RUN_THROUGH_PATTERNS. A document
    /// without a barcode, or a profile without patterns, never runs through this way.
    /// </summary>
    public class BarcodeProcessingHelper
    {
        public bool CanBarcodeRunThrough(RecognitionDocument recognitionDocument, Profile profile)
        {
            return CanBarcodeRunThrough(recognitionDocument.GetBarcode(), profile);
        }

        public bool CanBarcodeRunThrough(DocumentContainer documentContainer, Profile profile)
        {
            return CanBarcodeRunThrough(documentContainer.Barcode, profile);
        }

        private static bool CanBarcodeRunThrough(string barcode, Profile profile)
        {
            if (string.IsNullOrWhiteSpace(barcode) || profile == null)
                return false;

            return profile.GetCustomSettingValues(ProfileCustomSettingConstants.BARCODE_RUN_THROUGH_PATTERNS)
                .Any(pattern => Regex.IsMatch(barcode, pattern));
        }
    }
}
