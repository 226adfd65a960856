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
    }
}
