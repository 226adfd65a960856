/*
 * Decides whether a licensed Features combination grants one requested feature. With explicitly
 * set, it is a plain bit test. Otherwise the licence's edition bits are checked in a fixed order
 * (Debug, Developer, Demo, Nornetix, then the normal rules), and the first one present decides, so
 * a licence with both Debug and Demo bits follows the Debug rules. In the demo, Nornetix and
 * normal branches, featureToCheck must be one named member; any other value, including
 * combinations, throws ArgumentOutOfRangeException.
 */
using System;
using valreza.Licensing.Properties;

namespace valreza.Licensing {
    public static class Extensions {
        /// <summary>
        /// Defaults to the edition-aware rules, not the plain bit test.
        /// </summary>
        public static bool FeatureAvailable(this Features availableFeatures, Features featureToCheck) {
            return FeatureAvailable(availableFeatures, featureToCheck, false);
        }

        public static bool FeatureAvailable(this Features availableFeatures, Features featureToCheck, bool explicitly) {
            if (explicitly) {
                // Plain subset test: Fullversion (0x01) checked for Workflow (0x80) gives 0x01 &
                // 0x80 = 0, so false. A NotAvailable request is always true here because x & 0 is
                // 0.
                if ((availableFeatures & featureToCheck) == featureToCheck) return true;
            } else {
                // Debug and Developer licences grant every feature, even values outside the enum,
                // except NornetixVersion, which still needs its own bit.
                if ((availableFeatures & Features.DebugVersion) == Features.DebugVersion) {
                    if (featureToCheck == Features.NornetixVersion) return (availableFeatures & featureToCheck) == featureToCheck;
                    return true;
                } else if ((availableFeatures & Features.DeveloperVersion) == Features.DeveloperVersion) {
                    if (featureToCheck == Features.NornetixVersion) return (availableFeatures & featureToCheck) == featureToCheck;
                    return true;
                } else if ((availableFeatures & Features.DemoVersion) == Features.DemoVersion) {
                    // Applies when every bit of DemoVersion is present. The grant list is fixed
                    // regardless of other bits: the training, recognition, completion, lookup,
                    // workflow, doctype, report and demo features, but never Fullversion, SDK,
                    // FileBasedAccounting or the other edition flags.
                    switch (featureToCheck) {
                        case Features.NotAvailable:
                            return false;
                        case Features.Fullversion:
                            return false;
                        case Features.SupplierTraining:
                            return true;
                        case Features.Recognition:
                            return true;
                        case Features.DmsTraining:
                            return true;
                        case Features.Completion:
                            return true;
                        case Features.Lookups:
                            return true;
                        case Features.LineItemTraining:
                            return true;
                        case Features.Workflow:
                            return true;
                        case Features.DoctypeRecognition:
                            return true;
                        case Features.FileBasedAccounting:
                            return false;
                        case Features.NornetixVersion:
                            return false;
                        case Features.DeveloperVersion:
                            return false;
                        case Features.DebugVersion:
                            return false;
                        case Features.SDK:
                            return false;
                        case Features.NoValidLicense:
                            return false;
                        case Features.Reports:
                            return true;
                        case Features.DemoVersion:
                            return true;
                        default:
                            throw new ArgumentOutOfRangeException("featureToCheck");
                    }
                } else if ((availableFeatures & Features.NornetixVersion) == Features.NornetixVersion) {
                    // A Nornetix licence also grants a fixed list: the demo list without
                    // DemoVersion, plus Fullversion and NornetixVersion itself. SDK and
                    // FileBasedAccounting stay off.
                    switch (featureToCheck) {
                        case Features.NotAvailable:
                            return false;
                        case Features.Fullversion:
                            return true;
                        case Features.SupplierTraining:
                            return true;
                        case Features.Recognition:
                            return true;
                        case Features.DmsTraining:
                            return true;
                        case Features.Completion:
                            return true;
                        case Features.Lookups:
                            return true;
                        case Features.LineItemTraining:
                            return true;
                        case Features.Workflow:
                            return true;
                        case Features.DoctypeRecognition:
                            return true;
                        case Features.FileBasedAccounting:
                            return false;
                        case Features.NornetixVersion:
                            return true;
                        case Features.DeveloperVersion:
                            return false;
                        case Features.DebugVersion:
                            return false;
                        case Features.SDK:
                            return false;
                        case Features.NoValidLicense:
                            return false;
                        case Features.Reports:
                            return true;
                        case Features.DemoVersion:
                            return false;
                        default:
                            throw new ArgumentOutOfRangeException("featureToCheck");
                    }
                } else {
                    // Normal licences: Fullversion implies every training, recognition,
                    // completion, lookup, workflow and doctype feature. SDK, NoValidLicense,
                    // Reports and FileBasedAccounting need their own bit, and the edition flags
                    // are never granted here. Example: with only Fullversion available, Workflow
                    // is true, while Reports is false unless 0x8000 is also set.
                    switch (featureToCheck) {
                        case Features.NotAvailable:
                            // x & 0 is always 0, so asking for NotAvailable is true for any
                            // licence in this branch.
                            if ((availableFeatures & Features.NotAvailable) == 0) return true;
                            break;
                        case Features.Fullversion:
                            if ((availableFeatures & Features.Fullversion) == Features.Fullversion) return true;
                            break;
                        case Features.SupplierTraining:
                            if ((availableFeatures & Features.Fullversion) == Features.Fullversion || (availableFeatures & Features.SupplierTraining) == Features.SupplierTraining) return true;
                            break;
                        case Features.Recognition:
                            if ((availableFeatures & Features.Fullversion) == Features.Fullversion || (availableFeatures & Features.Recognition) == Features.Recognition) return true;
                            break;
                        case Features.DmsTraining:
                            if ((availableFeatures & Features.Fullversion) == Features.Fullversion || (availableFeatures & Features.DmsTraining) == Features.DmsTraining) return true;
                            break;
                        case Features.Completion:
                            if ((availableFeatures & Features.Fullversion) == Features.Fullversion || (availableFeatures & Features.Completion) == Features.Completion) return true;
                            break;
                        case Features.Lookups:
                            if ((availableFeatures & Features.Fullversion) == Features.Fullversion || (availableFeatures & Features.Lookups) == Features.Lookups) return true;
                            break;
                        case Features.LineItemTraining:
                            if ((availableFeatures & Features.Fullversion) == Features.Fullversion || (availableFeatures & Features.LineItemTraining) == Features.LineItemTraining) return true;
                            break;
                        case Features.Workflow:
                            if ((availableFeatures & Features.Fullversion) == Features.Fullversion || (availableFeatures & Features.Workflow) == Features.Workflow) return true;
                            break;
                        case Features.DoctypeRecognition:
                            if ((availableFeatures & Features.Fullversion) == Features.Fullversion || (availableFeatures & Features.DoctypeRecognition) == Features.DoctypeRecognition) return true;
                            break;
                        case Features.SDK:
                            if ((availableFeatures & Features.SDK) == Features.SDK) return true;
                            break;
                        case Features.NoValidLicense:
                            if ((availableFeatures & Features.NoValidLicense) == Features.NoValidLicense) return true;
                            break;
                        case Features.Reports:
                            if ((availableFeatures & Features.Reports) == Features.Reports) return true;
                            break;
                        case Features.FileBasedAccounting:
                            if ((availableFeatures & Features.FileBasedAccounting) == Features.FileBasedAccounting) return true;
                            break;
                        case Features.DemoVersion:
                            return false;
                        case Features.NornetixVersion:
                            return false;
                        case Features.DeveloperVersion:
                            return false;
                        case Features.DebugVersion:
                            return false;
                        default:
                            throw new ArgumentOutOfRangeException("featureToCheck");
                    }
                }
            }
            // Every break above lands here, so a missing bit gives false rather than an exception.
            return false;
        }
    }
}
