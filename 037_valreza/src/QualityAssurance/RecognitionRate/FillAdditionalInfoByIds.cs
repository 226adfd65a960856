/*
 * Enriches each statistic row in place with a supplier name and a DMS name, using services taken
 * from the Ninject kernel, and stores them with four rule counts through SetAdditionalInfo. For
 * each row the learning field and the cloud field are fetched by their ids, and their fingerprint
 * ids lead to the names. A row tied to a trained line item gets an empty supplier name. The rule
 * counts are always passed as -1.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;

using valreza.CaptureThis.Common.Fingerprints;

using valreza.CaptureThis.Common.Recognition;

using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;

using Ninject;

using System.Collections.Generic;


namespace valreza.QualityAssurance.RecognitionRate
{
    public class FillAdditionalInfoByIds
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FillAdditionalInfoByIds));

        /// <summary>
        /// The services are resolved once before the loop and reused for each row. The items in the
        /// list are changed; the list itself is not.
        /// </summary>
        public void Execute(List<StatisticRowItem> totalResults)
        {
            var fieldService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ILearningFieldService>();
            var fpService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IFingerprintService>();
            var liSerice = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ILineItemService>();

            foreach (var t in totalResults)
            {
                LearningField learningField = null;
                // An id of zero or less skips the lookup and leaves the field null.
                if (t.LearningFieldId > 0)
                    learningField = fieldService.GetLearningField(t.LearningFieldId, FieldtableType.Learning);

                LearningField cloudField = null;
                if (t.FieldTableCloudId > 0)
                    cloudField = fieldService.GetLearningField(t.FieldTableCloudId, FieldtableType.Cloud);

                // "<NONE>" stays only when no fingerprint id above zero is found. With a null
                // field, the lifted comparison learningField?.FingerprintId > 0 is false, so no
                // lookup is tried.
                var supplierNo = "<NONE>";
                if (learningField?.FingerprintId > 0)
                    supplierNo = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IFingerprintService>().GetFingerprint(learningField.FingerprintId).Name;

                var dmsName = "<NONE>";
                if (cloudField?.FingerprintId > 0)
                    dmsName = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IFingerprintService>().GetFingerprint(cloudField.FingerprintId).Name;


                // This overwrites the name set just above. The variant fingerprint's Name wins,
                // and when it is null the fingerprint id is used as text, so id 42 gives "42".
                if (learningField?.FingerprintId > 0)
                {
                    VariantFingerprint fp = fpService.GetVfpForFingerprint(learningField.FingerprintId);
                    if (fp.Name != null)
                        supplierNo = fp.Name;
                    else
                        supplierNo = learningField.FingerprintId.ToString();
                }

                if (cloudField?.FingerprintId > 0)
                {
                    IFingerprint fp = fpService.GetFingerprint(cloudField.FingerprintId);
                    if (fp.Name != null)
                        dmsName = fp.Name;
                    else
                        dmsName = cloudField.FingerprintId.ToString();
                }

                // Any row with a trained line item id above zero ends with an empty supplier name,
                // whatever the steps above produced.
                if (t.TrainedLineItemId > 0)
                {
                    TrainedLineItem tli = liSerice.GetTrainedLineItem(t.TrainedLineItemId);
                    supplierNo = "";
                }

                var trainedFieldRulesForSupplier = -1;
                var trainedFieldRulesForDms = -1;
                var trainedLineItemRulesForSupplier = -1;
                var trainedLineItemRulesForDms = -1;

                t.SetAdditionalInfo(supplierNo, dmsName,
                    trainedFieldRulesForSupplier,
                    trainedFieldRulesForDms,
                    trainedLineItemRulesForSupplier,
                    trainedLineItemRulesForDms);

            }
        }
    }
}
