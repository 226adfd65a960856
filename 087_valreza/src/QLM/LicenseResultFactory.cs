/*
 * Builds the feature template that licence results start from. Every feature gets a name, a set
 * index from 0 to 3 and a single-bit mask within that set, and callers then fill in activity and
 * validity. The CaptureThis variant returns the same template. XmlLicenseValidator starts from it
 * both when writing and when reading a licence file.
 */
using System;
using valreza.Licensing;

namespace QLM {
    public class LicenseResultFactory {
        public static LicenseResult CreateEmptyLicenseResult() {
            LicenseResult licResult = new LicenseResult();
            // Each set spans the eight masks 0x01 to 0x80, so a set holds at most eight features.
            // Set 0 holds only reserved bits, and set 2 reserves its upper four masks 0x10 to
            // 0x80.
            licResult.AddFeature("Bit1", 0, 0x01);  // Reserviert
            licResult.AddFeature("Bit2", 0, 0x02);  // Reserviert
            licResult.AddFeature("Bit3", 0, 0x04);  // Reserviert
            licResult.AddFeature("Bit4", 0, 0x08);  // Reserviert
            licResult.AddFeature("Bit5", 0, 0x10);  // Reserviert
            licResult.AddFeature("Bit6", 0, 0x20);  // Reserviert
            licResult.AddFeature("Bit7", 0, 0x40);  // Reserviert
            licResult.AddFeature("Bit8", 0, 0x80);  // Reserviert
            // Names such as "Kreditor-Training" (set 1, mask 0x01) carry the same text as
            // FeatureStrings constants, here SupplierTrainingLicense, so a rename must happen in
            // both places.
            licResult.AddFeature("Kreditor-Training", 1, 0x01);
            licResult.AddFeature("DMS-Training", 1, 0x02);
            licResult.AddFeature("Reports", 1, 0x04);
            licResult.AddFeature("Lookup-Training", 1, 0x08);
            licResult.AddFeature("Positionsdaten-Training", 1, 0x10);
            licResult.AddFeature("Vollversion", 1, 0x20);
            licResult.AddFeature("Upgrade", 1, 0x40);
            licResult.AddFeature("Downgrade", 1, 0x80);
            licResult.AddFeature("Erfassung", 2, 0x01);
            licResult.AddFeature("Erkennung", 2, 0x02);
            licResult.AddFeature("Dokumenttyp-Erkennung", 2, 0x04);
            licResult.AddFeature("Workflow", 2, 0x08);
            licResult.AddFeature("Bit9", 2, 0x10);          // Reserviert
            licResult.AddFeature("Bit10", 2, 0x20);         // Reserviert
            licResult.AddFeature("Bit11", 2, 0x40);         // Reserviert
            licResult.AddFeature("Bit12", 2, 0x80);         // Reserviert
            licResult.AddFeature("Demo", 3, 0x01);
            licResult.AddFeature("Expert-Version", 3, 0x02);
            licResult.AddFeature("Mandanten-Version", 3, 0x04);
            licResult.AddFeature("FileDirector-Version", 3, 0x08);
            licResult.AddFeature("SDK", 3, 0x10);
            licResult.AddFeature("Vorauszahlung", 3, 0x20);
            licResult.AddFeature("Monatlich", 3, 0x40);
            licResult.AddFeature("ProjektLizenz", 3, 0x80);
            // A new LicenseResult is built on every call, so one caller can mutate its copy
            // without affecting another's.
            return licResult;
        }

        /// <summary>
        /// The empty result of a CaptureThis licence check, under the name the licence dialogs use.
        /// </summary>
        public static LicenseResult CreateCaptureThisLicenseResult() {
            // The result is identical to CreateEmptyLicenseResult, including the reserved bit
            // entries.
            return CreateEmptyLicenseResult();
        }
    }
}
