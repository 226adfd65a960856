using System;
using System.IO;
using System.Linq;
using QLM;
using valreza.Licensing;
using Xunit;

namespace valreza.Licensing.Tests
{
    public class LicensingTests
    {
        [Fact]
        public void QlmValidatorRefusesTheKeyThroughTheLicenceServerStandIn()
        {
            // As the IP-moving control does: empty result, validator for CTPRO, entered keys.
            LicenseResult result = LicenseResultFactory.CreateEmptyLicenseResult();
            var validator = valreza.Licensing.LicenseValidatorFactory.CreateCaptureThisValidator(LicenseVersionEnum.CaptureThis_3_8) as QLM.LicenseValidator;

            Assert.NotNull(validator);
            Assert.False(validator.ValidateLicense(Environment.MachineName, ref result, "ANY-ENTERED-KEY", ""));
            Assert.False(result.LicenseValid);
            Assert.False(result.LicenseActivationSuccessfull);
            Assert.DoesNotContain(result.Features.Values, f => f.IsActive);
        }

        [Fact]
        public void ValidatorWithoutKeyAndUnknownVersionFail()
        {
            LicenseResult result = LicenseResultFactory.CreateEmptyLicenseResult();
            Assert.False(QLM.LicenseValidatorFactory.CreateCaptureThisValidator().ValidateLicense("PC", ref result, "", ""));
            Assert.Equal("Es wurde kein Lizenzschlüssel eingegeben.", result.ErrorMessage);
            Assert.Throws<ArgumentOutOfRangeException>(() => valreza.Licensing.LicenseValidatorFactory.CreateCaptureThisValidator((LicenseVersionEnum)99));
        }

        [Fact]
        public void LicenceFileIsRequiredAndTheEmptyKeyMaterialReadsNone()
        {
            var validator = new XmlLicenseValidator { FileName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".lic") };
            LicenseResult result = new LicenseResult();
            var ex = Assert.Throws<OperationCanceledException>(() => validator.ValidateLicense("PC", ref result, "", ""));
            Assert.Contains("nicht gefunden", ex.Message);

            File.WriteAllText(validator.FileName, "AAAA");
            Assert.ThrowsAny<System.Security.Cryptography.CryptographicException>(() => validator.ValidateLicense("PC", ref result, "", ""));
        }

        [Fact]
        public void DocumentCounterIsSetIntoTheBitFeatures()
        {
            LicenseResult result = LicenseResultFactory.CreateEmptyLicenseResult();
            result.SetCounter(2500); // 2048 + 256 + 128 + 64 + 4

            var active = result.Features.Values.Where(f => f.IsActive).Select(f => f.Name).OrderBy(n => n);
            Assert.Equal(new[] { "Bit12", "Bit3", "Bit7", "Bit8", "Bit9" }, active);
        }

        [Fact]
        public void FeatureAvailableFollowsTheLicenceKind()
        {
            Assert.True(Features.Fullversion.FeatureAvailable(Features.SupplierTraining));
            Assert.False(Features.Lookups.FeatureAvailable(Features.SupplierTraining));
            Assert.False(Features.DemoVersion.FeatureAvailable(Features.Fullversion));
            Assert.True(Features.DemoVersion.FeatureAvailable(Features.Completion));
            Assert.False(Features.DebugVersion.FeatureAvailable(Features.NornetixVersion));
            Assert.True((Features.NornetixVersion | Features.DemoVersion).FeatureAvailable(Features.DebugFeatures, true));
            Assert.False(Features.NornetixVersion.FeatureAvailable(Features.DebugFeatures, true));
        }
    }
}
