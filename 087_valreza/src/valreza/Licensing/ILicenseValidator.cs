// ReSharper disable once CheckNamespace
namespace valreza.Licensing
{
    public interface ILicenseValidator
    {
        /// <summary>
        /// Passing licenseResult by ref lets an implementation replace the caller's LicenseResult
        /// instance, not just change it.
        /// </summary>
        bool ValidateLicense(string localComputerName, ref LicenseResult licenseResult,
            string activationKeyToValidate, string computerKeyToValidate);
    }
}
