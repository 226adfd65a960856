/*
 * Compares sender numbers read from a document with those held in order or delivery reference
 * data. Primary numbers are compared first, then secondary numbers. Two numbers count as equal
 * when they are identical or share the same non-empty digit sequence. The out values report which
 * pair was compared last. A separate check accepts a document sender whose supplier belongs to a
 * sender group when any group member's supplier number, or its address mapping's second external
 * number, matches the reference.
 */
using System;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Extensions;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Domain.Entities.Addresses;
using AddressConnections = valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Validation;
using valreza.Learning.Domain.Validation.FactualCheck;
using Ninject;

namespace valreza.Validation.Core.Validations
{
    public static class SenderNoEqualityCheck
    {
        /// <summary>
        /// Records exceptions swallowed by the sender-group check.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(SenderNoEqualityCheck));

        /// <summary>
        /// Takes both document numbers from the container fields and both reference numbers from
        /// the order/delivery data, then runs the string overload.
        /// </summary>
        public static bool IsSenderEqual(ValidationInputContainer container, IOrderDeliveryData orderDeliveryData,
                                         out String usedSenderNoFromDocument, out String usedSenderNoFromReference)
        {
            var senderNoFromDocument = container.SenderNo.Value;
            var senderNoFromReference = orderDeliveryData.SenderNumber;
            var senderNo2FromDocument = container.SenderNo2.Value;
            var senderNo2FromReference = orderDeliveryData.SenderNumber2;
            return IsSenderEqual(senderNoFromDocument, senderNoFromReference,
                                 senderNo2FromDocument, senderNo2FromReference,
                                 out usedSenderNoFromDocument, out usedSenderNoFromReference);
        }

        /// <summary>
        /// A missing first document number always fails, whatever the second numbers hold. Example
        /// with trimmed values doc1 "100", ref1 "200", doc2 blank, ref2 "55": the first pair
        /// differs; only ref2 is non-blank, so the outs become blank and "55" and the result is
        /// false.
        /// </summary>
        public static bool IsSenderEqual(string senderNo1FromDocument, string senderNo1FromReference,
                                         string senderNo2FromDocument, string senderNo2FromReference,
                                         out String usedSenderNoFromDocument, out String usedSenderNoFromReference)
        {
            // Outs default to the trimmed primary pair, so they are set even when the method
            // returns false early.
            usedSenderNoFromDocument = AddressConnections.SenderType.TrimSenderType(senderNo1FromDocument);
            usedSenderNoFromReference = AddressConnections.SenderType.TrimSenderType(senderNo1FromReference);

            if (!string.IsNullOrWhiteSpace(usedSenderNoFromDocument) )
            {
                if (!string.IsNullOrWhiteSpace(usedSenderNoFromReference) && AreSenderEqual(usedSenderNoFromDocument, usedSenderNoFromReference))
                {
                    return true;
                }
                // The secondary pair is only consulted after the primary pair fails to match.
                var tmpSenderNoFromDocument = AddressConnections.SenderType.TrimSenderType(senderNo2FromDocument);
                var tmpSenderNoFromReference = AddressConnections.SenderType.TrimSenderType(senderNo2FromReference);
                if (!string.IsNullOrWhiteSpace(tmpSenderNoFromDocument) || !string.IsNullOrWhiteSpace(tmpSenderNoFromReference))
                {
                    if (!string.IsNullOrWhiteSpace(tmpSenderNoFromDocument) && !string.IsNullOrWhiteSpace(tmpSenderNoFromReference) && AreSenderEqual(tmpSenderNoFromDocument, tmpSenderNoFromReference))
                    {
                        usedSenderNoFromDocument = tmpSenderNoFromDocument;
                        usedSenderNoFromReference = tmpSenderNoFromReference;
                        return true;
                    }
                    else
                    {
                        // On a failed secondary comparison, the outs move to the secondary pair
                        // only when the reference has a secondary number; otherwise they keep the
                        // primary pair.
                        if (!string.IsNullOrWhiteSpace(tmpSenderNoFromReference))
                        {
                            usedSenderNoFromDocument = tmpSenderNoFromDocument;
                            usedSenderNoFromReference = tmpSenderNoFromReference;
                        }
                    }
                }

            }
            return false;
        }

        /// <summary>
        /// Exact equality wins first. Otherwise both sides are reduced to digits, so "DE-123" and
        /// "123" match, while "ABC" and "XYZ" do not, because empty digit strings never count as
        /// equal.
        /// </summary>
        private static bool AreSenderEqual(string dataFromDocument, string dataFromERP)
        {
            if (dataFromDocument == dataFromERP) return true;
            var documentDigits = dataFromDocument.RemoveNonNumberChars();
            var erpDigits = dataFromERP.RemoveNonNumberChars();
            return !string.IsNullOrEmpty(documentDigits) && documentDigits == erpDigits;
        }

        /// <summary>
        /// Only numbers from group members are compared with the reference; the document number
        /// itself is used solely to find the supplier and its group.
        /// </summary>
        public static bool CheckIfSenderIsInSameSenderGroup(string senderNumberFromDocument,
                                                            string senderNumber1FromReference, string senderNumber2FromReference,
                                                            Profile profile, int clientId)
        {
            // A blank document number is rejected before any service lookup.
            if (string.IsNullOrWhiteSpace(senderNumberFromDocument))
                return false;
            var senderNoEqual = false;
            try
            {
                var supplierService = Kernel.Instance.Get<ISupplierService>();
                var supplier =
                    supplierService.GetSupplier(senderNumberFromDocument, clientId, AddressConnections.AddressType.Sender);
                if (supplier != null && supplier.IsInSenderGroup)
                {
                    var addressService = Kernel.Instance.Get<IAddressService>();
                    // Lists every supplier under the found supplier's parent sender group; the
                    // group is only searched when the supplier is flagged as a group member.
                    var relatedSupplier = supplierService.GetSuppliersInGroup(supplier.ParentSendergroupId);
                    foreach (var rs in relatedSupplier)
                    {
                        // The member's supplier number is trimmed but the reference number is
                        // passed as given. The first match ends the search.
                        if (!string.IsNullOrWhiteSpace(rs.CustomerSupplierNumber) &&
                            AreSenderEqual(AddressConnections.SenderType.TrimSenderType(rs.CustomerSupplierNumber), senderNumber1FromReference)
                            )
                        {
                            senderNoEqual = true;
                            break;
                        }
                        // The mapping is looked up per member for this client, profile and sender
                        // type. Only its ExternalNumber2 is compared, and only against the second
                        // reference number.
                        var addressMapping = addressService.GetAddressMappingsByClientAndType(rs.CustomerSupplierNumber, clientId,
                                                     profile.Id, AddressConnections.AddressType.Sender);
                        if (addressMapping != null && !string.IsNullOrWhiteSpace(addressMapping.ExternalNumber2))
                        {
                            if (AreSenderEqual(AddressConnections.SenderType.TrimSenderType(addressMapping.ExternalNumber2), senderNumber2FromReference)
                                )
                            {
                                senderNoEqual = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the lookups is logged and the result stays false, since the flag
                // is only set right before leaving the loop.
                _log.Error(ex);
            }
            return senderNoEqual;
        }
    }
}
