/*
 * Resolves the Supplier behind an OverviewRuleData, pulling services from the Ninject kernel on
 * every call. GetSupplierForRuleData first loads a missing LearningField from its id, then picks
 * one path: through the supplier fingerprint id when no learning field exists, or through the
 * learning field's fingerprint id. Both paths map a fingerprint id to a supplier id and load that
 * supplier.
 */
using System;

using Ninject;

using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.UIClasses;

namespace valreza.LearningTool.UI
{
    public class OverviewHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(OverviewHelper));

        public static Supplier GetSupplierForRuleData(OverviewRuleData ruleData)
        {
            // The loaded field is written back into ruleData, so the caller's object changes and
            // later calls skip this lookup.
            if (ruleData.LearningField == null && ruleData.LearningFieldId > 0)
            {
                var learningFieldService = IoC_Kernel.Kernel.Instance.Get<ILearningFieldService>();
                ruleData.LearningField = learningFieldService.GetLearningField(ruleData.LearningFieldId, ruleData.TableType);
            }

            // The check runs after the lookup above, so the supplier fingerprint path is taken
            // only when the field is still null. A field whose FingerprintId is 0 goes to the
            // error branch even when SupplierFingerprintId is positive.
            if (ruleData.LearningField == null && ruleData.SupplierFingerprintId > 0)
            {
                // Can return null when the fingerprint record is not found, unlike the error
                // branch below.
                return GetSupplierForSupplierFingerprintId(ruleData);
            }
            else if (ruleData.LearningField != null && ruleData.LearningField.FingerprintId > 0)
            {
                var supplier = GetSupplierForFingerprintId(ruleData.LearningField.FingerprintId);
                return supplier;
            }
            else
            {
                _log.Error($"Can not finde Supplier for {ruleData}");

                // Only on machines where IsValrezaPC is true does a missing supplier throw;
                // elsewhere an empty Supplier is returned.
                if (DebugTools.IsValrezaPC())
                    throw new NotSupportedException(ruleData?.ToString() ?? "");
                else
                    return new Supplier();
            }
        }

        /// <summary>
        /// Returns null when the id is not positive or no fingerprint record exists; the warning is
        /// logged only in the second case.
        /// </summary>
        private static Supplier GetSupplierForSupplierFingerprintId(OverviewRuleData ruleData)
        {
            Supplier supplier = null;
            if (ruleData.SupplierFingerprintId > 0)
            {
                var fingerprintService = IoC_Kernel.Kernel.Instance.Get<IFingerprintService>();
                SupplierFingerprint sFingerprint = fingerprintService.GetSupplierFingerprint(ruleData.SupplierFingerprintId);
                if (sFingerprint == null)
                {
                    _log.WarnFormat("SupplierFingerprint with Id: {0} not fount!", ruleData.SupplierFingerprintId);
                }
                else
                {
                    var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
                    // The supplier is looked up by the record's FingerprintId, not by
                    // SupplierFingerprintId itself.
                    int sid = fingerprintService.GetSupplierIdByFingerprintId(sFingerprint.FingerprintId);
                    supplier = supplierService.GetSupplier(sid, false);
                }
            }

            return supplier;
        }

        /// <summary>
        /// The supplier id is not checked here; whatever GetSupplier returns for it is passed
        /// straight back.
        /// </summary>
        private static Supplier GetSupplierForFingerprintId(int fingerprintId)
        {
            var fingerprintService = IoC_Kernel.Kernel.Instance.Get<IFingerprintService>();

            int supplierId = fingerprintService.GetSupplierIdByFingerprintId(fingerprintId);
            var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();

            return supplierService.GetSupplier(supplierId, true);
        }
    }
}
