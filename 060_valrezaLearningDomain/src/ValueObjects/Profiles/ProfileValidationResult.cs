using System;

namespace valreza.Learning.Domain.ValueObjects.Profiles
{
    /// <summary>
    /// Result of checking a profile before it is used.
    /// </summary>
    [Serializable]
    public class ProfileValidationResult
    {
        public bool Valid { get; set; } = true;
        public SupplierConfigValidationResult SupplierConfigValidationResult { get; set; }
        public valreza.CaptureThis.Common.Profiles.HeaderConfigValidationResult HeaderConfigValidationResult { get; set; }

        // What ProfileService.Validate found missing; each also clears Valid.
        public bool NoRecognitionDataChosen { get; set; }
        public bool NoArchiveLinkChosen { get; set; }
        public bool ArchiveAssemblyMissing { get; set; }
        public bool NoOcrPluginChosen { get; set; }
    }
}
