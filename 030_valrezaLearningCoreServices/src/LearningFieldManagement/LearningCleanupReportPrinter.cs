/*
 * Builds a plain-text report of a learning cleanup: first the elapsed time, then one section per
 * supplier listing its deleted fingerprints, deleted doctype rules and deleted field rules, and
 * finally overall totals. Supplier, doctype and field display names come from services resolved
 * through the IoC kernel, and only when at least one supplier id exists. Without supplier ids the
 * report holds only the duration line, and the totals are left out.
 */
using System;
using System.Linq;
using System.Text;
using valreza.AF.Common;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Ninject;

namespace valreza.Learning.Core.Services.LearningFieldManagement
{
    public class LearningCleanupReportPrinter
    {
        public string CreateText(LearningCleanupReport learningCleanupReport)
        {
            if (learningCleanupReport == null)
            {
                throw new ArgumentNullException("learningCleanupReport");
            }

            var cacheText = new StringBuilder();

            // The TimeSpan default format is used, so a 90-second cleanup prints as 00:01:30.
            TimeSpan diff = learningCleanupReport.End - learningCleanupReport.Start;
            cacheText.AppendLine($"Cleanup in {diff}");
            cacheText.AppendLine();

            // Only suppliers returned here get a section, and they appear in the order this
            // sequence yields them.
            var supplierIds = learningCleanupReport.GetAllSupplierIds();

            if (supplierIds.Any())
            {
                // The services are resolved once here and reused for every supplier in the loop.
                var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                var doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
                var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();

                foreach (int supplierId in supplierIds)
                {
                    var supplier = supplierService.GetSupplier(supplierId, false);
                    cacheText.AppendLine("Cleanup for " + supplier.FullName + ":");
                    cacheText.AppendLine();

                    // ContainsKey guards the indexer below, which would throw KeyNotFoundException
                    // for a supplier that has no deleted fingerprints.
                    if (learningCleanupReport.DeletedSupplierFingerprints.Any() && learningCleanupReport.DeletedSupplierFingerprints.ContainsKey(supplierId))
                    {
                        var deletedSupplierFingerprints = learningCleanupReport.DeletedSupplierFingerprints[supplierId];
                        if (deletedSupplierFingerprints.Any())
                        {
                            cacheText.AppendLine("Senderrules:");
                            foreach (SupplierFingerprint supplierFingerprint in deletedSupplierFingerprints)
                            {
                                // Each fingerprint is written as its Id line, one line per
                                // combination keyword, and a blank separator line; a null keyword
                                // becomes an empty line.
                                var fp = supplierFingerprint.Data;
                                cacheText.AppendLine($"FingerprintId: {supplierFingerprint.Id}");
                                var combinations = fp.Combinations;
                                foreach (var combination in combinations)
                                {
                                    cacheText.AppendLine(combination.Keyword ?? "");
                                }
                                cacheText.AppendLine();
                            }
                        }
                    }

                    if (learningCleanupReport.DeletedFields.Any() && learningCleanupReport.DeletedFields.ContainsKey(supplierId))
                    {
                        // A supplier's deleted learning fields are split by IsDoctype: doctype
                        // rules are named through DoctypeId and the doctype service, and the
                        // remaining fields through FieldId and the field service.
                        var deletedDoctypes = learningCleanupReport.DeletedFields[supplierId].Where(x => x.IsDoctype).ToList();
                        if (deletedDoctypes.Any())
                        {
                            cacheText.AppendLine("DoctypeRules:");

                            foreach (LearningField learningField in deletedDoctypes)
                            {
                                cacheText.AppendLine($"LearningFieldId: {learningField.Id}");
                                var res = doctypeService.GetDoctype(learningField.DoctypeId);
                                cacheText.AppendLine(learningField.Keyword + " for " + res.DisplayName);
                            }
                            // Doctype and field blocks each end with one blank line, while
                            // fingerprints are separated individually.
                            cacheText.AppendLine();
                        }

                        var deletedFields = learningCleanupReport.DeletedFields[supplierId].Where(x => !x.IsDoctype).ToList();
                        if (deletedFields.Any())
                        {
                            cacheText.AppendLine("Felder:");

                            foreach (LearningField learningField in deletedFields)
                            {
                                cacheText.AppendLine($"LearningFieldId: {learningField.Id}");
                                var res = fieldService.GetField(learningField.FieldId);
                                cacheText.AppendLine(learningField.Keyword + " for " + res.DisplayName);
                            }
                            cacheText.AppendLine();
                        }
                    }


                    cacheText.AppendLine();
                }
                cacheText.AppendLine();
                // The totals add up every dictionary entry, not just the suppliers printed above;
                // for example, supplier A with 2 deleted fingerprints and supplier B with 1 yield
                // "Fingerprints: 3".
                cacheText.AppendLine($"Fingerprints: {learningCleanupReport.DeletedSupplierFingerprints.Values.Sum(supplierFingerprints => supplierFingerprints.Count)}");
                // Doctype and field totals use the same IsDoctype split as the per-supplier
                // sections, so together they cover every deleted learning field.
                cacheText.AppendLine($"Doctypes: {learningCleanupReport.DeletedFields.Values.Sum(x => x.Count(learningField => learningField.IsDoctype))}");
                cacheText.AppendLine($"Fields: {learningCleanupReport.DeletedFields.Values.Sum(x => x.Count(learningField => !learningField.IsDoctype))}");
            }


            return cacheText.ToString();
        }
    }
}
