/*
 * Defines the bit-flag enums that describe licence state and granted features, and the feature
 * name strings used in licence results. Features values are tested bit by bit in
 * Extensions.FeatureAvailable. Many FeatureStrings values carry the same text as the names
 * registered in LicenseResultFactory, such as "Workflow" or "SDK".
 */
using System;

namespace valreza.Licensing {
    /// <summary>
    /// Here all features/licensing options are encoded as bit wise enum.
    /// the properties below return a string representation of this enum for all components.
    /// </summary>
    [Flags]
    public enum LicenseStateEnum {
        /// <summary>
        /// Valid is zero, so it means no flag is set and cannot be tested with a bitwise AND.
        /// States combine: UpgradeRequired | ExpiredMonthly is 0x05.
        /// </summary>
        Valid = 0x00,
        UpgradeRequired = 0x01,
        ExpiredYearly = 0x02,
        ExpiredMonthly = 0x04,
        ExpiredDocs = 0x08
    }

    [Flags]
    public enum Features {
        /// <summary>
        /// NotAvailable is zero, the empty set. Fullversion through Reports are successive single
        /// bits from 0x01 to 0x8000 and combine, e.g. Fullversion | Reports is 0x8001.
        /// </summary>
        NotAvailable = 0x00,
        Fullversion = 0x01,
        SupplierTraining = 0x02,
        Recognition = 0x04,
        DmsTraining = 0x08,
        Completion = 0x10,
        Lookups = 0x20,
        LineItemTraining = 0x40,
        Workflow = 0x80,
        DoctypeRecognition = 0x100,
        FileBasedAccounting = 0x200,
        NornetixVersion = 0x400,
        DeveloperVersion = 0x800,
        DebugVersion = 0x1000,
        SDK = 0x2000,
        NoValidLicense = 0x4000,
        Reports = 0x8000,
        DemoVersion = 0x16000
    }

    public static class FeatureStrings {
        /// <summary>
        /// Several of these strings carry the same text as feature names in LicenseResultFactory;
        /// for example, WorkflowLicense is the name at set 2, mask 0x08. A change here must be
        /// repeated there.
        /// </summary>
        public const string IPMovingFeature = "IPChange";
        public const string NornetixVersion = "Nornetix";

        public const string DocumentFeature = "Dokumente:"; //Paket M/Quick-Paket
        public const string UpgradeLicense = "Upgrade"; //Paket M/Quick-Paket
        public const string DowngradeLicense = "Downgrade"; //Paket M/Quick-Paket
        public const string DummyDocumentFeature = "DummyDokumente:"; //Licheck im Dummy-Modus
        public const string DummyDocumentPersistentFeature = "DummyDokumentePersistent:";  //Licheck im Dummy-Modus
        public const string DummyUnlimitedFeature = "DummyUnlimitiert";  //Licheck im Dummy-Modus
        public const string BinaryDocumentLicense = "Bit"; //Paket L
        public const string DocumentUnlimitedFeature = "Unlimitiert"; //Paket L
        public const string PrePaidUnlimitedFeature = "PrePaidUnlimitiert"; //Paket L
        public const string ValidatingFeature = "Validierungsdaten"; //Paket L
        /// <summary>
        /// These two values match the set 3 names at masks 0x20 and 0x40 in LicenseResultFactory.
        /// </summary>
        public const string OneYearSubscriptionFeature = "Vorauszahlung";
        public const string OneMonthSubscriptionFeature = "Monatlich";
        public const string ProjectSubscriptionFeature = "Projeklizenz";
        public const string SupplierTrainingLicense = "Kreditor-Training"; //Paket S
        public const string DmsTrainingLicense = "DMS-Training"; //Paket S
        public const string LookupTrainingLicense = "Lookup-Training"; //Paket S
        public const string LineItemTrainingLicense = "Positionsdaten-Training"; //Paket S
        public const string ReportsLicense = "Reports"; //Paket S
        public const string FullVersionLicense = "Vollversion"; //Paket S
        public const string CompletionLicense = "Erfassung"; //Paket S
        public const string RecognitionLicense = "Erkennung"; //Paket S
        public const string DoctypeRecognitionLicense = "Dokumenttyp-Erkennung"; //Paket S
        public const string WorkflowLicense = "Workflow"; //Paket S
        public const string DemoLicense = "Demo"; //Paket S

        /// <summary>
        /// FileBasedAccounting and DevideDocumentCountBy10 hold the names registered at set 3,
        /// masks 0x02 and 0x04.
        /// </summary>
        public const string FileBasedAccounting = "Expert-Version"; //Paket X (ex-FE)
        public const string DevideDocumentCountBy10 = "Mandanten-Version";

        //Benamung fuer Paket M und S
        public const string SalesLicense = "FileDirector-Version";  //Paket M (und CATRUN)

        public const string SalesVersionFeature = "SalesVersion"; //Nur noch für die alte FE

        public const string SDKLicense = "SDK"; //Paket SDK
    }
}
