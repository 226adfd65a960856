using System;
using valreza.AF.Common;

// ReSharper disable once CheckNamespace
namespace valreza.Licensing
{
    /// <summary>
    ///     List of <b>features</b> supported by the <b>valreza</b> product suite <br />
    ///     <br />
    ///     Feature enumeration was designed in a flag-like fashion for easy switch on/off of
    ///     multiple features at a time by using bitwise operators with Features class enumerations
    ///     Example: var myFeature = (Features.LineItemTraining | Features.SupplierTraining);
    ///     bool isSupplierTraining = myFeature.HasFlag(Features.SupplierTraining); //-> returns
    ///     true
    ///     bool isLookups = myFeature.HasFlag(Features.Lookups); //-> returns false
    /// </summary>
    [Flags]
    public enum Features
    {
        /// <summary>
        /// Zero means no flag is set, so HasFlag(NotAvailable) is true for every value; test for it
        /// with equality instead.
        /// </summary>
        NotAvailable = 0,
        /// <summary>
        /// Each member is a distinct power of two, so a new feature must take the next unused bit
        /// (262144) to stay combinable.
        /// </summary>
        Fullversion = 1,
        SupplierTraining = 2,
        Recognition = 4,
        DmsTraining = 8,
        Completion = 16,
        /// <summary>
        /// The completion client (LearningSettings.EnableCompletion).
        /// </summary>
        Lookups = 32,
        LineItemTraining = 64,
        Workflow = 128,
        DoctypeRecognition = 256,
        FileBasedAccounting = 512,
        DemoVersion = 1024,
        NornetixVersion = 2048,
        DeveloperVersion = 4096,
        DebugVersion = 8192,
        SDK = 16384,
        /// <summary>
        /// This is an ordinary bit, so it can be set together with granted features in the same
        /// value.
        /// </summary>
        NoValidLicense = 32768,
        Reports = 65536,
        Unlimited = 131072,
        /// <summary>
        /// Nornetix demo: both bits, so it is tested explicitly (LearningSettings.IsNornetixDemo).
        /// </summary>
        DebugFeatures = NornetixVersion | DemoVersion,
        /// <summary>
        /// Sales version ("FileDirector-Version" in the licence data).
        /// </summary>
        FileDirector = 262144,

        // the features of the unlicensed build-date trial (030's LicensingHelper.UseNonLicense)
        RunLearningService = 1 << 19,
        CloudCt = 1 << 20,
        UseSeparation = 1 << 21,
        WriteTimeValues = 1 << 22,
        PhysicalFileDeletion = 1 << 23,
        CommunicationPlatform = 1 << 24,
        ContoRobot = 1 << 25,
        OutlookIntegration = 1 << 26,
        GdPictureOnline = 1 << 27,
        EnterpriseQueryMaximumNumberOfHidsExceeded = 1 << 28,
        DocumentClassifier = 1 << 29,
        ImportExport = 1 << 30,
        OrderRobot = 1 << 31,

    }

    public enum LicenseVersionEnum
    {
        /// <summary>
        /// Numeric values go in release order from zero, so new versions should be appended with
        /// the next number.
        /// </summary>
        CaptureThis_2_1 = 0,
        CaptureThis_3_8 = 1,
        CaptureThis_4_6 = 2,
        /// <summary>
        /// CaptureThis Pro, licensed through the 3.8 product definition.
        /// </summary>
    }

    public enum LicenseType
    {
        ProjektPostPayment = 0,
        MonthlyPayment = 1,
        FullPrePaynemt = 2,
        Trial = 3,
        Expert_License = 4,
        // the licence type of the unlicensed trial (030's LicensingHelper.UseNonLicense)
        Complete = 5
    }
}
