/*
 * Holds the recognized data of one document for validation: amounts and tax, dates and reference
 * numbers, vehicle data, sender and receiver tax, VAT and bank ids, and line item tables, each
 * value wrapped in a field object that carries its own validity and change flags. The constructor
 * creates the field objects with null values and creates the lists empty, and most methods here
 * dereference them without null checks. On top of that data the class offers value equality with a
 * matching hash, a deep copy, counts of fields whose validity reports safe, per-group resets of
 * change flags and validity states, and lookups by property name or field name through reflection.
 * The field-name lookup reads a lazily built cache that keeps the field objects present when it
 * was built, so it must be reset after a property is given a new field object. Tax-rate helpers
 * map a rate, via a configuration, onto the per-slot net and VAT fields.
 */
namespace valreza.Learning.Domain.Validation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using valreza.AF.Common;
    using valreza.AF.Common.Logging;
    using valreza.CaptureThis.Common;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.CaptureThis.Common.Tools;
    using valreza.Licensing;
   
    /// <summary>
    /// Container class for VIC data.
    /// </summary>
    public class ValidationInputContainer : IEquatable<ValidationInputContainer>
    {
        /// <summary>
        /// Shared logger for the class. Only the two name lookups below write to it, and each logs
        /// a warning only when a non-blank name matches nothing.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ValidationInputContainer));

        /// <summary>
        /// Cache filled lazily by GetAllFields with the field objects the properties held at that
        /// moment. Assigning a new field object to a property later does not refresh it, so it
        /// keeps the replaced object until ResetValidationInputFieldList sets it back to null. An
        /// empty list counts as not built and is rebuilt on the next call.
        /// </summary>
        private List<ISimpleValidationInputField> _simpleValidationInputFieldList;

        /// <summary>
        /// Backing store of SafeFieldCount. No method in this class computes it; it only changes
        /// through the public setter, and DeepCopy does not carry it over, so a clone starts at 0.
        /// </summary>
        private int _safeFieldCount;

        /// <summary>
        /// Backing store of SafeAmountFieldCount. GetSafeFieldCountForAmount overwrites it with
        /// every count it returns, so the property shows the most recent amount count unless a
        /// caller has set it since.
        /// </summary>
        private int _safeAmountFieldCount;

        private object _totalAvisGrossBeforeCashDiscount;

        /// <summary>
        /// Three-state flag behind IsFinal. Equals tells null and false apart, while GetHashCode
        /// maps both to 0, because it hashes only a present value and a false bool hashes to 0.
        /// </summary>
        private bool? _isFinal;

        /// <summary>
        /// This field and the four below hold the document's identity. Equals compares client id,
        /// document id, barcode and creation date but not the mode, GetHashCode uses none of the
        /// five, and DeepCopy copies all five.
        /// </summary>
        private int _clientId;
        private Guid _documentId;
        private string _barcode;
        private DateTime _creationDate;
        private ManagerMode _mode;

        public override string ToString()
        {
            // Shows only the recognition source, so two containers with different values can print
            // the same text. A new container prints "VIC-FieldSource: None", because the
            // constructor sets FieldSource to None and an enum prints its member name.
            return string.Format("VIC-FieldSource: {0}", FieldSource);
        }

        /// <summary>
        /// Value equality over the identity data, most of the field objects, the line item tables
        /// and the id lists. Each check calls the static object.Equals, which counts two nulls as
        /// equal and one null as unequal, and otherwise defers to the left operand's Equals. The
        /// first mismatch returns false, so later members are never looked at. Members absent from
        /// this list, such as Mode, HouseholdServiceAmount, CurrencyUnitCalculated, the
        /// MainJobNumber and JobReference fields and the receiver name and address fields, have no
        /// effect on the result.
        /// </summary>
        public bool Equals(ValidationInputContainer other)
        {
            // A null argument is never equal, and returning here keeps every check below from
            // dereferencing it.
            if (other == null)
            {
                return false;
            }

            // The same instance is equal to itself, which skips the long walk over all compared
            // members.
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Identity values come first. DocumentId is a Guid and CreationDate a DateTime, so
            // after boxing they compare by value; Barcode compares by string content.
            if (!Equals(other.DocumentId, DocumentId)) return false;
            if (!Equals(other.Barcode, Barcode)) return false;
            if (!Equals(other.CreationDate, CreationDate)) return false;
            if (!Equals(other.ClientId, ClientId)) return false;
            // IsFinal is a bool?. Boxing turns a null into a null reference, so null against null
            // is equal and null against false is not.
            if (!Equals(other.IsFinal, IsFinal)) return false;
            // From here on the operands are field objects, so the result depends on how the field
            // type implements Equals. A type that does not override it would make two separately
            // built but identical fields unequal.
            if (!Equals(other.NetTotal, NetTotal)) return false;
            if (!Equals(other.VatTotal, VatTotal)) return false;
            if (!Equals(other.Net1, Net1)) return false;
            if (!Equals(other.Net2, Net2)) return false;
            if (!Equals(other.Net3, Net3)) return false;
            if (!Equals(other.GrossTotal, GrossTotal)) return false;
            if (!Equals(other.TaxRate1, TaxRate1)) return false;
            if (!Equals(other.TaxRate2, TaxRate2)) return false;
            if (!Equals(other.TaxRate3, TaxRate3)) return false;
            if (!Equals(other.Vat1, Vat1)) return false;
            if (!Equals(other.Vat2, Vat2)) return false;
            if (!Equals(other.CostOfGoodsNet, CostOfGoodsNet)) return false;
            if (!Equals(other.PackagingAndDeliveryNet, PackagingAndDeliveryNet)) return false;
            if (!Equals(other.DeliveryNet, DeliveryNet)) return false;
            if (!Equals(other.PackagingNet, PackagingNet)) return false;
            if (!Equals(other.UsedPartTax, UsedPartTax)) return false;
            if (!Equals(other.OldPartsTaxBaseAmount, OldPartsTaxBaseAmount)) return false;
            if (!Equals(other.OldPartsTaxBaseAmountTenth, OldPartsTaxBaseAmountTenth)) return false;
            if (!Equals(other.NoDecimalPlaceDiffValue, NoDecimalPlaceDiffValue)) return false;
            if (!Equals(other.GrossEqualsNet, GrossEqualsNet)) return false;
            // The amount-check status texts are string fields and compare like the other fields,
            // through the field object's Equals.
            if (!Equals(other.AmountCheckDocumentStatus, AmountCheckDocumentStatus)) return false;
            if (!Equals(other.AmountCheckHeadStatus, AmountCheckHeadStatus)) return false;
            if (!Equals(other.AmountCheckAccountingTableStatus, AmountCheckAccountingTableStatus)) return false;
            if (!Equals(other.AmountCheckPositionTableStatus, AmountCheckPositionTableStatus)) return false;
            if (!Equals(other.SumWages, SumWages)) return false;
            if (!Equals(other.WageSumWages, WageSumWages)) return false;
            if (!Equals(other.SumParts, SumParts)) return false;
            if (!Equals(other.WageSumParts, WageSumParts)) return false;
            if (!Equals(other.SumPaint, SumPaint)) return false;
            if (!Equals(other.WageSumPaint, WageSumPaint)) return false;
            if (!Equals(other.SumAdditionalCosts, SumAdditionalCosts)) return false;
            if (!Equals(other.WageSumAdditionalCosts, WageSumAdditionalCosts)) return false;
            if (!Equals(other.SumGoodwill, SumGoodwill)) return false;
            if (!Equals(other.SumDiscount, SumDiscount)) return false;
            if (!Equals(other.SumAdditionalCharge, SumAdditionalCharge)) return false;
            // TimeBase and TimeBasePaint hold int? values; the comparison is on the field objects,
            // not on the raw numbers.
            if (!Equals(other.TimeBase, TimeBase)) return false;
            if (!Equals(other.TimeBasePaint, TimeBasePaint)) return false;
            if (!Equals(other.NFANetTotal, NFANetTotal)) return false;
            if (!Equals(other.NFAVatTotal, NFAVatTotal)) return false;
            if (!Equals(other.NFAGross, NFAGross)) return false;
            if (!Equals(other.UPE, UPE)) return false;
            if (!Equals(other.CalculatedUPE, CalculatedUPE)) return false;
            // Dates and reference numbers follow. The order, delivery and job references hold
            // IValueRow values, and their equality also goes through the field objects.
            if (!Equals(other.InvoiceDate, InvoiceDate)) return false;
            if (!Equals(other.PerformanceDate, PerformanceDate)) return false;
            if (!Equals(other.PerformanceDateEnd, PerformanceDateEnd)) return false;
            if (!Equals(other.ReceiptDate, ReceiptDate)) return false;
            if (!Equals(other.InvoiceNumber, InvoiceNumber)) return false;
            // The ERP check containers are compared in the same way as the plain fields, by
            // calling object.Equals on the container objects.
            if (!Equals(other.ArticleCheckStatus, ArticleCheckStatus)) return false;
            if (!Equals(other.ArticleCheck, ArticleCheck)) return false;
            if (!Equals(other.OrderNo, OrderNo)) return false;
            if (!Equals(other.OrderCheckStatus, OrderCheckStatus)) return false;
            if (!Equals(other.OrderCheck, OrderCheck)) return false;
            if (!Equals(other.DeliveryNoteNumber, DeliveryNoteNumber)) return false;
            if (!Equals(other.DeliveryCheck, DeliveryCheck)) return false;
            if (!Equals(other.JobNumberCheckStatus, JobNumberCheckStatus)) return false;
            if (!Equals(other.JobNumber, JobNumber)) return false;
            if (!Equals(other.JobNumberCheckStatus, JobNumberCheckStatus)) return false;
            if (!Equals(other.JobNumberCheck, JobNumberCheck)) return false;
            // Sender and receiver numbers, then the vehicle block from FirstLicenseDate to
            // BasicType, are each compared one by one.
            if (!Equals(other.SenderNo, SenderNo)) return false;
            if (!Equals(other.SenderNo2, SenderNo2)) return false;
            if (!Equals(other.ReceiverNo, ReceiverNo)) return false;
            if (!Equals(other.FirstLicenseDate, FirstLicenseDate)) return false;
            if (!Equals(other.Manufacturer, Manufacturer)) return false;
            if (!Equals(other.DATECode, DATECode)) return false;
            if (!Equals(other.AudatexTypecode, AudatexTypecode)) return false;
            if (!Equals(other.ManufacturerKeyNo, ManufacturerKeyNo)) return false;
            if (!Equals(other.TypeKeyNo, TypeKeyNo)) return false;
            if (!Equals(other.LicensePlateNo, LicensePlateNo)) return false;
            if (!Equals(other.MainType, MainType)) return false;
            if (!Equals(other.SubType, SubType)) return false;
            if (!Equals(other.EnginePerformance, EnginePerformance)) return false;
            if (!Equals(other.EngineDisplacement, EngineDisplacement)) return false;
            if (!Equals(other.BodyType, BodyType)) return false;
            if (!Equals(other.EngineType, EngineType)) return false;
            if (!Equals(other.FuelType, FuelType)) return false;
            if (!Equals(other.VIN, VIN)) return false;
            if (!Equals(other.Mileage, Mileage)) return false;
            if (!Equals(other.Color, Color)) return false;
            if (!Equals(other.PaintingType, PaintingType)) return false;
            if (!Equals(other.ReleaseNumber, ReleaseNumber)) return false;
            if (!Equals(other.Doors, Doors)) return false;
            if (!Equals(other.BasicType, BasicType)) return false;
            // FieldSource is an enum, so after boxing it compares by its numeric value.
            if (!Equals(other.FieldSource, FieldSource)) return false;
            // The payment, Avis and weight fields come next, then the twelve organization fields
            // for company and receiver.
            if (!Equals(other.AmountForPaymentGross, AmountForPaymentGross)) return false;
            if (!Equals(other.AmountForPaymentNet, AmountForPaymentNet)) return false;
            if (!Equals(other.AmountForPaymentModification1, AmountForPaymentModification1)) return false;
            if (!Equals(other.AmountForPaymentModification2, AmountForPaymentModification2)) return false;
            if (!Equals(other.AmountForPaymentModification3, AmountForPaymentModification3)) return false;
            if (!Equals(other.AmountForPaymentModification4, AmountForPaymentModification4)) return false;
            if (!Equals(other.TotalAvisGrossBeforeCashDiscount, TotalAvisGrossBeforeCashDiscount)) return false;
            if (!Equals(other.TotalAvisPositionCashDiscount, TotalAvisPositionCashDiscount)) return false;
            if (!Equals(other.TotalAvisGrossAfterCashDiscount, TotalAvisGrossAfterCashDiscount)) return false;
            if (!Equals(other.CalculatedPaintMaterial, CalculatedPaintMaterial)) return false;
            if (!Equals(other.NetTotalWeight, NetTotalWeight)) return false;
            if (!Equals(other.GrossTotalWeight, GrossTotalWeight)) return false;
            if (!Equals(other.ReceiverOrganizationvalreZa2, ReceiverOrganizationvalreZa2)) return false;
            if (!Equals(other.ReceiverOrganizationvalreZa3, ReceiverOrganizationvalreZa3)) return false;
            if (!Equals(other.ReceiverOrganizationvalreZa4, ReceiverOrganizationvalreZa4)) return false;
            if (!Equals(other.ReceiverOrganizationvalreZa5, ReceiverOrganizationvalreZa5)) return false;
            if (!Equals(other.ReceiverOrganizationvalreZa6, ReceiverOrganizationvalreZa6)) return false;
            if (!Equals(other.ReceiverOrganizationvalreZa7, ReceiverOrganizationvalreZa7)) return false;
            if (!Equals(other.CompanyOrganizationvalreZa2, CompanyOrganizationvalreZa2)) return false;
            if (!Equals(other.CompanyOrganizationvalreZa3, CompanyOrganizationvalreZa3)) return false;
            if (!Equals(other.CompanyOrganizationvalreZa4, CompanyOrganizationvalreZa4)) return false;
            if (!Equals(other.CompanyOrganizationvalreZa5, CompanyOrganizationvalreZa5)) return false;
            if (!Equals(other.CompanyOrganizationvalreZa6, CompanyOrganizationvalreZa6)) return false;
            if (!Equals(other.CompanyOrganizationvalreZa7, CompanyOrganizationvalreZa7)) return false;

            // The two table lists must be both null or both set. If only one side is null, the
            // containers are unequal before any table is looked at.
            if (((other.LineItemTables == null) && (LineItemTables != null)) || ((other.LineItemTables != null) && (LineItemTables == null)))
            {
                return false;
            }

            if ((other.LineItemTables != null) && (LineItemTables != null))
            {
                // Tables are paired by index, so the same tables in another order count as
                // unequal. Example: lists [A, B] and [B, A] with A unlike B pass the count check
                // of 2 and fail at index 0.
                if (!Equals(other.LineItemTables.Count, LineItemTables.Count)) return false;
                for (int i = 0; i < other.LineItemTables.Count; i++)
                {
                    if (!Equals(other.LineItemTables[i], LineItemTables[i])) return false;
                }
            }

            // Sender and receiver tax, VAT and bank-data fields, plus the bank-data check status
            // and text, compared like the other single fields.
            if (!Equals(other.SenderTaxIdFromDatabase, SenderTaxIdFromDatabase)) return false;
            if (!Equals(other.SenderVatIdFromDatabase, SenderVatIdFromDatabase)) return false;
            if (!Equals(other.SenderTaxIdFromDbFoundOnDocument, SenderTaxIdFromDbFoundOnDocument)) return false;
            if (!Equals(other.SenderVatIdFromDbFoundOnDocument, SenderVatIdFromDbFoundOnDocument)) return false;
            if (!Equals(other.SenderBankDataFromDbFoundOnDocument, SenderBankDataFromDbFoundOnDocument)) return false;
            if (!Equals(other.BankDataCheckStatus, BankDataCheckStatus)) return false;
            if (!Equals(other.BankDataCheckText, BankDataCheckText)) return false;
            if (!Equals(other.ReceiverVatIdFromDatabase, ReceiverVatIdFromDatabase)) return false;
            if (!Equals(other.ReceiverVatIdFromDbFoundOnDocument, ReceiverVatIdFromDbFoundOnDocument)) return false;

            // The seven id lists go through CompareList, which applies the same null rules as the
            // table check and then compares the lists element by element, in order.
            if (!CompareList(other.SenderIbansFromDatabase, SenderIbansFromDatabase)) return false;

            if (!CompareList(other.SenderBankAccountsFromDatabase, SenderBankAccountsFromDatabase)) return false;


            if (!CompareList(other.IbansFromDocument, IbansFromDocument)) return false;

            if (!CompareList(other.BankAccountsFromDocument, BankAccountsFromDocument)) return false;

            if (!CompareList(other.TaxIdsFromDocument, TaxIdsFromDocument)) return false;

            if (!CompareList(other.VatIdsFromDocument, VatIdsFromDocument)) return false;

            if (!CompareList(other.SenderBankDataFoundOnDocument, SenderBankDataFoundOnDocument)) return false;

            // Document type, sub-type, currency and exchange rate come last, so they only decide
            // the result once everything above has matched.
            if (!Equals(other.Doctype, Doctype)) return false;
            if (!Equals(other.SubDoctype, SubDoctype)) return false;
            if (!Equals(other.Currency, Currency)) return false;
            if (!Equals(other.ExchangeRate, ExchangeRate)) return false;

            // Reached only when every compared member matched.
            return true;

        }

        /// <summary>
        /// Order-sensitive list comparison used by Equals. Two null lists are equal, one null list
        /// is not, and lists of different length are not. Elements are paired by index: two null
        /// elements at the same index match, a null against a non-null element does not, and two
        /// non-null elements use the field's own Equals. Example: [x, null] against [x, null] gives
        /// true, against [null, x] gives false at index 0.
        /// </summary>
        private bool CompareList(List<ValidationInputField<string>> list1, List<ValidationInputField<string>> list2)
        {
            if ((list1 == null) && (list2 == null))
            {
                return true;
            }

            if (list1 == null)
            {
                return false;
            }

            if (list2 == null)
            {
                return false;
            }

            // The length check runs before the loop so that indexing into list2 with list1's
            // indexes stays in range.
            if (list1.Count != list2.Count)
            {
                return false;
            }

            for (int i = 0; i < list1.Count; i++)
            {
                ValidationInputField<string> o1 = list1[i];

                ValidationInputField<string> o2 = list2[i];

                if ((o1 == null) && (o2 == null))
                {
                    continue;
                }

                if (o1 == null)
                {
                    return false;
                }

                if (o2 == null)
                {
                    return false;
                }

                // o1 is known to be non-null here, so calling its Equals cannot throw for a null
                // receiver.
                if (!o1.Equals(o2))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Object overload. It requires the exact runtime type, so an instance of a derived type is
        /// never equal to a ValidationInputContainer, even with identical members. Anything that
        /// passes is handed to the typed Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != typeof(ValidationInputContainer))
            {
                return false;
            }

            return Equals((ValidationInputContainer)obj);
        }

        /// <summary>
        /// Combines member hashes in the multiply-by-397-and-xor pattern: each step multiplies the
        /// running value by 397 and xors in the next hash, with 0 for a null member. The order of
        /// the lines matters, since moving one changes the result. Example: IsFinal true hashes to
        /// 1; if NetTotal hashed to 5, the second step gives 1 * 397 = 397, and 397 ^ 5 = 392. The
        /// identity values DocumentId, Barcode, CreationDate and ClientId are not mixed in.
        /// </summary>
        public override int GetHashCode()
        {
            // IsFinal starts the chain. Null gives 0 through the HasValue check, and false also
            // gives 0 because a false bool hashes to 0, so the hash cannot tell those two apart.
            int hashCode = IsFinal.HasValue ? IsFinal.GetHashCode() : 0;
            // The constructor creates these field objects, so a null guard only comes into play
            // when a caller has assigned null to the property afterwards.
            hashCode = (hashCode * 397) ^ (NetTotal != null ? NetTotal.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (VatTotal != null ? VatTotal.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (Net1 != null ? Net1.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (Net2 != null ? Net2.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (Net3 != null ? Net3.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (GrossTotal != null ? GrossTotal.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (TaxRate1 != null ? TaxRate1.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (TaxRate2 != null ? TaxRate2.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (TaxRate3 != null ? TaxRate3.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (Vat1 != null ? Vat1.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (Vat2 != null ? Vat2.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (CostOfGoodsNet != null ? CostOfGoodsNet.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (PackagingAndDeliveryNet != null ? PackagingAndDeliveryNet.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (PackagingNet != null ? PackagingNet.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (DeliveryNet != null ? DeliveryNet.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (UsedPartTax != null ? UsedPartTax.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (OldPartsTaxBaseAmount != null ? OldPartsTaxBaseAmount.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (OldPartsTaxBaseAmountTenth != null ? OldPartsTaxBaseAmountTenth.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (NoDecimalPlaceDiffValue != null ? NoDecimalPlaceDiffValue.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (GrossEqualsNet != null ? GrossEqualsNet.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (AmountCheckDocumentStatus != null ? AmountCheckDocumentStatus.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (AmountCheckHeadStatus != null ? AmountCheckHeadStatus.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (AmountCheckAccountingTableStatus != null ? AmountCheckAccountingTableStatus.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (AmountCheckPositionTableStatus != null ? AmountCheckPositionTableStatus.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (SumWages != null ? SumWages.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (WageSumWages != null ? WageSumWages.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (SumParts != null ? SumParts.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (WageSumParts != null ? WageSumParts.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (SumPaint != null ? SumPaint.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (WageSumPaint != null ? WageSumPaint.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (SumAdditionalCosts != null ? SumAdditionalCosts.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (WageSumAdditionalCosts != null ? WageSumAdditionalCosts.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (SumGoodwill != null ? SumGoodwill.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (SumDiscount != null ? SumDiscount.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (SumAdditionalCharge != null ? SumAdditionalCharge.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (TimeBase != null ? TimeBase.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (TimeBasePaint != null ? TimeBasePaint.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (NFANetTotal != null ? NFANetTotal.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (NFAVatTotal != null ? NFAVatTotal.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (NFAGross != null ? NFAGross.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (UPE != null ? UPE.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (CalculatedUPE != null ? CalculatedUPE.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (InvoiceDate != null ? InvoiceDate.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (PerformanceDate != null ? PerformanceDate.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (PerformanceDateEnd != null ? PerformanceDateEnd.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (ReceiptDate != null ? ReceiptDate.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (InvoiceNumber != null ? InvoiceNumber.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (ArticleCheck != null ? ArticleCheck.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (ArticleCheckStatus != null ? ArticleCheckStatus.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (OrderNo != null ? OrderNo.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (DeliveryNoteNumber != null ? DeliveryNoteNumber.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (JobNumber != null ? JobNumber.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (JobNumberCheckStatus != null ? JobNumberCheckStatus.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (OrderCheckStatus != null ? OrderCheckStatus.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (DeliveryCheckStatus != null ? DeliveryCheckStatus.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (JobNumberCheck != null ? JobNumberCheck.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (OrderCheck != null ? OrderCheck.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (DeliveryCheck != null ? DeliveryCheck.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (SenderNo != null ? SenderNo.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (SenderNo2 != null ? SenderNo2.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (ReceiverNo != null ? ReceiverNo.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (FirstLicenseDate != null ? FirstLicenseDate.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (Manufacturer != null ? Manufacturer.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (DATECode != null ? DATECode.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (AudatexTypecode != null ? AudatexTypecode.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (ManufacturerKeyNo != null ? ManufacturerKeyNo.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (TypeKeyNo != null ? TypeKeyNo.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (LicensePlateNo != null ? LicensePlateNo.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (MainType != null ? MainType.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (SubType != null ? SubType.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (EnginePerformance != null ? EnginePerformance.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (EngineDisplacement != null ? EngineDisplacement.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (BodyType != null ? BodyType.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (EngineType != null ? EngineType.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (FuelType != null ? FuelType.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (VIN != null ? VIN.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (Mileage != null ? Mileage.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (Color != null ? Color.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (PaintingType != null ? PaintingType.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (ReleaseNumber != null ? ReleaseNumber.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (Doors != null ? Doors.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (BasicType != null ? BasicType.GetHashCode() : 0);
            // FieldSource is an enum value type, so it needs no null guard.
            hashCode = (hashCode * 397) ^ FieldSource.GetHashCode();
            // LineItemTables and the id lists further down are List objects, so the hash mixed in
            // here is the one the List object itself provides, not a combination of its elements.
            hashCode = (hashCode * 397) ^ (LineItemTables != null ? LineItemTables.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (AmountForPaymentGross != null ? AmountForPaymentGross.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (AmountForPaymentNet != null ? AmountForPaymentNet.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (AmountForPaymentModification1 != null ? AmountForPaymentModification1.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (AmountForPaymentModification2 != null ? AmountForPaymentModification2.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (AmountForPaymentModification3 != null ? AmountForPaymentModification3.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (AmountForPaymentModification4 != null ? AmountForPaymentModification4.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (TotalAvisGrossBeforeCashDiscount != null ? TotalAvisGrossBeforeCashDiscount.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (TotalAvisPositionCashDiscount != null ? TotalAvisPositionCashDiscount.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (TotalAvisGrossAfterCashDiscount != null ? TotalAvisGrossAfterCashDiscount.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (CalculatedPaintMaterial != null ? CalculatedPaintMaterial.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (NetTotalWeight != null ? NetTotalWeight.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (GrossTotalWeight != null ? GrossTotalWeight.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (SenderTaxIdFromDatabase != null ? SenderTaxIdFromDatabase.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (SenderVatIdFromDatabase != null ? SenderVatIdFromDatabase.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (SenderIbansFromDatabase != null ? SenderIbansFromDatabase.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (SenderBankAccountsFromDatabase != null ? SenderBankAccountsFromDatabase.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (SenderBankDataFromDbFoundOnDocument != null ? SenderBankDataFromDbFoundOnDocument.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (SenderTaxIdFromDbFoundOnDocument != null ? SenderTaxIdFromDbFoundOnDocument.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (SenderVatIdFromDbFoundOnDocument != null ? SenderVatIdFromDbFoundOnDocument.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (IbansFromDocument != null ? IbansFromDocument.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (VatIdsFromDocument != null ? VatIdsFromDocument.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (TaxIdsFromDocument != null ? TaxIdsFromDocument.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (BankAccountsFromDocument != null ? BankAccountsFromDocument.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (BankDataCheckStatus != null ? BankDataCheckStatus.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (BankDataCheckText != null ? BankDataCheckText.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (ReceiverVatIdFromDatabase != null ? ReceiverVatIdFromDatabase.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (ReceiverVatIdFromDbFoundOnDocument != null ? ReceiverVatIdFromDbFoundOnDocument.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (Doctype != null ? Doctype.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (SubDoctype != null ? SubDoctype.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (Currency != null ? Currency.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (ExchangeRate != null ? ExchangeRate.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (ReceiverOrganizationvalreZa2 != null ? ReceiverOrganizationvalreZa2.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (ReceiverOrganizationvalreZa3 != null ? ReceiverOrganizationvalreZa3.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (ReceiverOrganizationvalreZa4 != null ? ReceiverOrganizationvalreZa4.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (ReceiverOrganizationvalreZa5 != null ? ReceiverOrganizationvalreZa5.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (ReceiverOrganizationvalreZa6 != null ? ReceiverOrganizationvalreZa6.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (ReceiverOrganizationvalreZa7 != null ? ReceiverOrganizationvalreZa7.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (CompanyOrganizationvalreZa2 != null ? CompanyOrganizationvalreZa2.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (CompanyOrganizationvalreZa3 != null ? CompanyOrganizationvalreZa3.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (CompanyOrganizationvalreZa4 != null ? CompanyOrganizationvalreZa4.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (CompanyOrganizationvalreZa5 != null ? CompanyOrganizationvalreZa5.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (CompanyOrganizationvalreZa6 != null ? CompanyOrganizationvalreZa6.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (CompanyOrganizationvalreZa7 != null ? CompanyOrganizationvalreZa7.GetHashCode() : 0);
            return hashCode;
        }

        /// <summary>
        /// Document type, compared in Equals and hashed. The amount group of ResetChangeStates and
        /// ResetAmountValidityStates also cover it, together with SubDoctype, Currency and
        /// ExchangeRate.
        /// </summary>
        public ValidationInputField<string> Doctype { get; set; }

        public ValidationInputField<string> SubDoctype { get; set; }

        /// <summary>
        /// Currency code e.g. CHF EUR.
        /// </summary>
        public ValidationInputField<string> Currency { get; set; }

        /// <summary>
        /// not to be put in ERP
        /// </summary>
        public ValidationInputField<string> CurrencyUnitCalculated { get; set; }

        /// <summary>
        /// Exchange rate as a nullable decimal. Like Currency it is compared, hashed, copied and
        /// reset with the amount fields.
        /// </summary>
        public ValidationInputField<decimal?> ExchangeRate { get; set; }

        /// <summary>
        /// Total net amount. Besides its recognized Value the field carries a CalculatedValue, and
        /// NetDifference reports the gap between the two.
        /// </summary>
        public ValidationInputField<decimal?> NetTotal { get; set; }

        /// <summary>
        /// gets only set if recognition rate was low and calculation of sum parts differs from GTL segment or avis
        /// </summary>
        public ValidationInputField<decimal?> HouseholdServiceAmount { get; set; }

        /// <summary>
        /// set/get the DB
        /// </summary>
        public ValidationInputField<decimal?> VatTotal { get; set; }

        /// <summary>
        /// Net amount of the first tax-rate slot. GetNetFieldForTaxRate returns Net1, Net2 or Net3
        /// when a rate matches the first, second or third configured base rate. The constructor
        /// creates this field with the name "Net", not "Net1".
        /// </summary>
        public ValidationInputField<decimal?> Net1 { get; set; }

        public ValidationInputField<decimal?> Net2 { get; set; }

        public ValidationInputField<decimal?> Net3 { get; set; }

        /// <summary>
        /// Gross total, created with the name "Gross". GetByPropName finds it under "GrossTotal"
        /// and under the obsolete alias "Gross".
        /// </summary>
        public ValidationInputField<decimal?> GrossTotal { get; set; }

        /// <summary>
        /// Alias of GrossTotal. Both properties read and write the same field object, so setting
        /// either one replaces the field seen through both. The reflection-based field lists see
        /// that object under both names.
        /// </summary>
        [Obsolete("Use GrossTotal")]
        public ValidationInputField<decimal?> Gross
        {
            get
            {
                return this.GrossTotal;
            }
            set
            {
                this.GrossTotal = value;
            }
        }

        /// <summary>
        /// Tax rate of the first slot. The three rates take part in the safe amount count and the
        /// validity reset, but SetAmountValidityStatesToWrongIfNotSet never forces them to wrong.
        /// </summary>
        public ValidationInputField<decimal?> TaxRate1 { get; set; }


        public ValidationInputField<decimal?> TaxRate2 { get; set; }


        public ValidationInputField<decimal?> TaxRate3 { get; set; }


        /// <summary>
        /// VAT amounts exist only for the first two slots, so GetVatFieldForTaxRate has no field to
        /// return for the third base rate. The constructor names this field "VAT".
        /// </summary>
        public ValidationInputField<decimal?> Vat1 { get; set; }

        public ValidationInputField<decimal?> Vat2 { get; set; }

        /// <summary>
        /// The cost-of-goods, packaging and delivery nets are created with the names
        /// "InvoiceValueOfGoods", "PackagingAndShipping", "Packaging" and "Shipping". They take
        /// part in the validity reset and in the forced-wrong pass, but GetSafeFieldCountForAmount
        /// does not count them and GetAmountFields does not list them.
        /// </summary>
        public ValidationInputField<decimal?> CostOfGoodsNet { get; set; }

        public ValidationInputField<decimal?> PackagingAndDeliveryNet { get; set; }

        public ValidationInputField<decimal?> PackagingNet { get; set; }

        public ValidationInputField<decimal?> DeliveryNet { get; set; }

        /// <summary>
        /// Created under the name "UsedPartsTax", which differs from the property name.
        /// </summary>
        public ValidationInputField<decimal?> UsedPartTax { get; set; }

        public ValidationInputField<decimal?> OldPartsTaxBaseAmount { get; set; }

        public ValidationInputField<decimal?> OldPartsTaxBaseAmountTenth { get; set; }

        public ValidationInputField<decimal?> NoDecimalPlaceDiffValue { get; set; }

        /// <summary>
        /// Status texts of the amount checks, held as string fields. They are compared, hashed,
        /// copied and reset with the amounts; of them, only GrossEqualsNet is counted by
        /// GetSafeFieldCountForAmount.
        /// </summary>
        public ValidationInputField<string> GrossEqualsNet { get; set; }

        public ValidationInputField<string> AmountCheckDocumentStatus { get; set; }

        public ValidationInputField<string> AmountCheckHeadStatus { get; set; }

        public ValidationInputField<string> AmountCheckAccountingTableStatus { get; set; }

        public ValidationInputField<string> AmountCheckPositionTableStatus { get; set; }

        /// <summary>
        /// GTL share
        /// </summary>
        public ValidationInputField<decimal?> SumWages { get; set; }


        /// <summary>
        /// Prinstine: "IncomingInvoice.WageSumWages"
        /// </summary>
        public ValidationInputField<decimal?> WageSumWages { get; set; }

        /// <summary>
        /// realy "Parts"?
        /// </summary>
        public ValidationInputField<decimal?> SumParts { get; set; }

        /// <summary>
        /// Prinstine: "IncomingInvoice.WageSumParts"
        /// </summary>
        public ValidationInputField<decimal?> WageSumParts { get; set; }

        /// <summary>
        /// GTL share: Paint is called "Material" in GTL
        /// </summary>
        public ValidationInputField<decimal?> SumPaint { get; set; }

        /// <summary>
        /// Prinstine: "IncomingInvoice.WageSumPaint"
        /// </summary>
        public ValidationInputField<decimal?> WageSumPaint { get; set; }

        /// <summary>
        /// GTL share
        /// </summary>
        public ValidationInputField<decimal?> SumAdditionalCosts { get; set; }

        /// <summary>
        /// Prinstine:"IncomingInvoice.WageSumAdditionalCosts"
        /// </summary>
        public ValidationInputField<decimal?> WageSumAdditionalCosts { get; set; }

        /// <summary>
        /// GTL share: "Goodwill" in GTL
        /// </summary>
        public ValidationInputField<decimal?> SumGoodwill { get; set; }

        /// <summary>
        /// GTL share
        /// </summary>
        public ValidationInputField<decimal?> SumDiscount { get; set; }

        /// <summary>
        /// GTL share
        /// </summary>
        public ValidationInputField<decimal?> SumAdditionalCharge { get; set; }

        /// <summary>
        /// Non-obsolete alias of SumAdditionalCharge that reads and writes the same field object.
        /// </summary>
        public ValidationInputField<decimal?> AdditionalChargeTotal
        {
            get
            {
                return SumAdditionalCharge;
            }
            set
            {
                SumAdditionalCharge = value;
            }
        }

        /// <summary>
        /// Time base as an int? rather than a decimal amount. It is compared, hashed and copied,
        /// but no safe count and no reset method in this class touches it.
        /// </summary>
        public ValidationInputField<int?> TimeBase { get; set; }

        /// <summary>
        /// GTL share
        /// </summary>
        public ValidationInputField<int?> TimeBasePaint { get; set; }

        /// <summary>
        /// GTL share
        /// </summary>
        public ValidationInputField<decimal?> NFANetTotal { get; set; }

        /// <summary>
        /// GTL share
        /// </summary>
        public ValidationInputField<decimal?> NFAVatTotal { get; set; }


        /// <summary>
        /// GTL share
        /// </summary>
        public ValidationInputField<decimal?> NFAGross { get; set; }


        /// <summary>
        /// Total for materials - is not baed on the materials in list - it´s based on SumParts
        /// GTL share
        /// </summary>
        public ValidationInputField<decimal?> UPE { get; set; }

        /// <summary>
        /// Calculated amount for materials - is not baed on the materials in list. Formula: SumParts * (100 - LaborRate% if set in configuration) / 100
        /// </summary>
        public ValidationInputField<decimal?> CalculatedUPE { get; set; }

        /// <summary>
        /// GTL share
        /// </summary>
        public ValidationInputField<decimal?> CalculatedPaintMaterial { get; set; }

        /// <summary>
        /// InvoiceDate and ReceiptDate hold a non-nullable DateTime, while the performance dates
        /// use DateTime?. All four are counted by GetSafeFieldCountForInvoice, together with
        /// InvoiceNumber.
        /// </summary>
        public ValidationInputField<DateTime> InvoiceDate { get; set; }

        /// <summary>
        /// The two performance dates are created with the names "ServiceDate" and "ServiceDateEnd",
        /// not their property names.
        /// </summary>
        public ValidationInputField<DateTime?> PerformanceDate { get; set; }

        public ValidationInputField<DateTime?> PerformanceDateEnd { get; set; }


        public ValidationInputField<DateTime> ReceiptDate { get; set; }

        public ValidationInputField<string> InvoiceNumber { get; set; }

        /// <summary>
        /// Order number held as an IValueRow rather than a string. It is compared, hashed, copied
        /// and reset with the invoice flags; OrderNumber below is an obsolete alias for the same
        /// object.
        /// </summary>
        public ValidationInputField<IValueRow> OrderNo { get; set; }
        [Obsolete("use OrderNo")]
        public ValidationInputField<IValueRow> OrderNumber
        {
            get
            {
                return OrderNo;
            }
            set
            {
                OrderNo = value;
            }
        }

        public ValidationInputField<IValueRow> DeliveryNoteNumber { get; set; }

        public ValidationInputField<IValueRow> JobNumber { get; set; }

        /// <summary>
        /// The MainJobNumber and JobReference fields are created by the constructor and copied by
        /// DeepCopy, but Equals, GetHashCode and the reset methods leave them out.
        /// </summary>
        public ValidationInputField<IValueRow> MainJobNumber1 { get; set; }

        public ValidationInputField<IValueRow> MainJobNumber2 { get; set; }

        public ValidationInputField<IValueRow> MainJobNumber3 { get; set; }

        public ValidationInputField<IValueRow> JobReference1 { get; set; }

        public ValidationInputField<IValueRow> JobReference2 { get; set; }

        public ValidationInputField<IValueRow> JobReference3 { get; set; }

        /// <summary>
        /// Each ERP check has a status string field and a separate
        /// ERPCheckStatusValidationContainer. The constructor names the article container
        /// "ArticleRowCheck" and the other three after their properties.
        /// </summary>
        public ValidationInputField<string> ArticleCheckStatus { get; set; }

        public ERPCheckStatusValidationContainer ArticleCheck { get; set; }

        public ValidationInputField<string> OrderCheckStatus { get; set; }

        public ERPCheckStatusValidationContainer OrderCheck { get; set; }

        public ValidationInputField<string> DeliveryCheckStatus { get; set; }

        public ERPCheckStatusValidationContainer DeliveryCheck { get; set; }

        public ValidationInputField<string> JobNumberCheckStatus { get; set; }

        public ERPCheckStatusValidationContainer JobNumberCheck { get; set; }

        /// <summary>
        /// Not a checkable field. For processing status only.
        /// </summary>
        public ValidationInputField<string> BankDataCheckStatus { get; set; }

        /// <summary>
        /// Text that goes with BankDataCheckStatus. Both are compared, hashed and copied, but
        /// ResetChangeStates does not clear their flags.
        /// </summary>
        public ValidationInputField<string> BankDataCheckText { get; set; }

        /// <summary>
        /// Obsolete alias of SenderNo, reading and writing the same field object. SenderNo itself
        /// is created with the name "SupplierRefId".
        /// </summary>
        [Obsolete("Use SenderNo")]
        public ValidationInputField<string> SenderNumber
        {
            get
            {
                return SenderNo;
            }
            set
            {
                SenderNo = value;
            }
        }

        public ValidationInputField<string> SenderNo { get; set; }

        /// <summary>
        /// Obsolete alias of SenderNo2. SenderNo2 is created with the name "SenderNumber2", which
        /// equals this alias's property name.
        /// </summary>
        [Obsolete("Use SenderNo2")]
        public ValidationInputField<string> SenderNumber2
        {
            get
            {
                return SenderNo2;
            }
            set
            {
                SenderNo2 = value;
            }
        }

        public ValidationInputField<string> SenderNo2 { get; set; }

        /// <summary>
        /// Receiver number. ExternalClientNumber below is a second name for the same field object.
        /// </summary>
        public ValidationInputField<string> ReceiverNo { get; set; }

        /// <summary>
        /// Only for address form try to find receiver.
        ///
        /// Note: Values for ExternalClientNumber and ExternalAgentNumber are set in international sales company range.
        /// </summary>
        public ValidationInputField<string> ReceiverCompany { get; set; }

        /// <summary>
        /// Only for address form try to find receiver.
        ///
        /// Note: Values for ExternalClientNumber and ExternalAgentNumber are set in international sales company range.
        /// </summary>
        public ValidationInputField<string> ReceiverSalutation { get; set; }

        /// <summary>
        /// Only for address form try to find receiver.
        ///
        /// Note: Values for ExternalClientNumber and ExternalAgentNumber are set in international sales company range.
        /// </summary>
        public ValidationInputField<string> ReceiverTitle { get; set; }

        /// <summary>
        /// Only for address form try to find receiver.
        ///
        /// Note: Values for ExternalClientNumber and ExternalAgentNumber are set in international sales company range.
        /// </summary>
        public ValidationInputField<string> ReceiverFirstName { get; set; }

        /// <summary>
        /// Only for address form try to find receiver.
        ///
        /// Note: Values for ExternalClientNumber and ExternalAgentNumber are set in international sales company range.
        /// </summary>
        public ValidationInputField<string> ReceiverSurname { get; set; }

        /// <summary>
        /// Only for address form try to find receiver.
        ///
        /// Note: Values for ExternalClientNumber and ExternalAgentNumber are set in international sales company range.
        /// </summary>
        public ValidationInputField<string> ReceiverDepartment { get; set; }

        /// <summary>
        /// Non-obsolete alias of ReceiverNo, so setting ExternalClientNumber replaces ReceiverNo as
        /// well.
        /// </summary>
        public ValidationInputField<string> ExternalClientNumber
        {
            get
            {
                return this.ReceiverNo;
            }
            set
            {
                this.ReceiverNo = value;
            }
        }

        /// <summary>
        /// GTL share
        /// </summary>
        public ValidationInputField<string> CompanyOrganizationvalreZa2 { get; set; }

        /// <summary>
        /// GTL share
        /// </summary>
        public ValidationInputField<string> CompanyOrganizationvalreZa3 { get; set; }
        /// <summary>
        /// GTL share
        /// </summary>
        public ValidationInputField<string> CompanyOrganizationvalreZa4 { get; set; }
        /// <summary>
        /// GTL share
        /// </summary>
        public ValidationInputField<string> CompanyOrganizationvalreZa5 { get; set; }
        /// <summary>
        /// GTL share
        /// </summary>
        public ValidationInputField<string> CompanyOrganizationvalreZa6 { get; set; }
        /// <summary>
        /// GTL share
        /// </summary>
        public ValidationInputField<string> CompanyOrganizationvalreZa7 { get; set; }
        /// <summary>
        /// GTL share
        /// </summary>
        public ValidationInputField<string> ReceiverOrganizationvalreZa2 { get; set; }
        /// <summary>
        /// GTL share
        /// </summary>
        public ValidationInputField<string> ReceiverOrganizationvalreZa3 { get; set; }
        /// <summary>
        /// GTL share
        /// </summary>
        public ValidationInputField<string> ReceiverOrganizationvalreZa4 { get; set; }
        /// <summary>
        /// GTL share
        /// </summary>
        public ValidationInputField<string> ReceiverOrganizationvalreZa5 { get; set; }
        /// <summary>
        /// GTL share
        /// </summary>
        public ValidationInputField<string> ReceiverOrganizationvalreZa6 { get; set; }
        /// <summary>
        /// GTL share
        /// </summary>
        public ValidationInputField<string> ReceiverOrganizationvalreZa7 { get; set; }

        /// <summary>
        /// Receiver name and address fields. The constructor creates them, but Equals, GetHashCode,
        /// DeepCopy and the change-state resets leave them out, so a clone holds new empty fields
        /// here.
        /// </summary>
        public ValidationInputField<string> ReceiverName { get; set; }

        public ValidationInputField<string> ReceiverStreet { get; set; }

        public ValidationInputField<string> ReceiverCity { get; set; }

        public ValidationInputField<string> ReceiverZip { get; set; }

        public ValidationInputField<string> ReceiverCountry { get; set; }

        public ValidationInputField<string> ReceiverDescription { get; set; }

        /// <summary>
        /// A list with document manager IBANs.
        /// </summary>
        public List<ValidationInputField<string>> IbansFromDocument { get; set; }

        /// <summary>
        /// A list with bank accounts.
        /// </summary>
        public List<ValidationInputField<string>> BankAccountsFromDocument { get; set; }

        /// <summary>
        /// A list with vat ids.
        /// </summary>
        public List<ValidationInputField<string>> VatIdsFromDocument { get; set; }

        /// <summary>
        /// A list with tax ids.
        /// </summary>
        public List<ValidationInputField<string>> TaxIdsFromDocument { get; set; }

        /// <summary>
        /// Sender IBAN and bank-account lists. The constructor creates them empty, Equals compares
        /// them with CompareList, and DeepCopy copies them element by element through CopyList.
        /// </summary>
        public List<ValidationInputField<string>> SenderIbansFromDatabase { get; set; }

        public List<ValidationInputField<string>> SenderBankAccountsFromDatabase { get; set; }

        public ValidationInputField<string> SenderTaxIdFromDatabase { get; set; }

        public ValidationInputField<string> SenderVatIdFromDatabase { get; set; }

        /// <summary>
        /// Marked obsolete with the error flag set, so any code that names this property fails to
        /// compile. The constructor leaves it null and DeepCopy does not copy it; the reflection
        /// lookups still see the property and skip it while it is null.
        /// </summary>
        [Obsolete("Use SenderBankDataFromDbFoundOnDocument", true)]
        public ValidationInputField<string> SenderIbanFromDbFoundOnDocument { get; set; }

        public ValidationInputField<string> SenderVatIdFromDbFoundOnDocument { get; set; }

        public ValidationInputField<string> SenderTaxIdFromDbFoundOnDocument { get; set; }

        /// <summary>
        /// Single bank-data field, separate from the SenderBankDataFoundOnDocument list further
        /// down.
        /// </summary>
        public ValidationInputField<string> SenderBankDataFromDbFoundOnDocument { get; set; }

        /// <summary>
        /// Contains Iban OR BankAccount found on document. Be careful if used for automix queue settings.
        /// </summary>
        public List<ValidationInputField<string>> SenderBankDataFoundOnDocument { get; set; }


        public ValidationInputField<string> ReceiverVatIdFromDatabase { get; set; }

        public ValidationInputField<string> ReceiverVatIdFromDbFoundOnDocument { get; set; }

        /// <summary>
        /// The vehicle block runs from here to BasicType. GetSafeFieldCountForVehicle counts these
        /// fields and ResetVehicleChangeStates clears their flags.
        /// </summary>
        public ValidationInputField<DateTime> FirstLicenseDate { get; set; }

        public ValidationInputField<string> Manufacturer { get; set; }

        /// <summary>
        /// Created with the name "Dat-E-Code", not the property name.
        /// </summary>
        public ValidationInputField<string> DATECode { get; set; }

        public ValidationInputField<string> AudatexTypecode { get; set; }

        public ValidationInputField<string> ManufacturerKeyNo { get; set; }

        public ValidationInputField<string> TypeKeyNo { get; set; }

        public ValidationInputField<string> LicensePlateNo { get; set; }

        public ValidationInputField<string> MainType { get; set; }

        public ValidationInputField<string> SubType { get; set; }

        public ValidationInputField<decimal?> EnginePerformance { get; set; }

        public ValidationInputField<decimal?> EngineDisplacement { get; set; }

        public ValidationInputField<string> BodyType { get; set; }

        public ValidationInputField<string> EngineType { get; set; }

        public ValidationInputField<string> FuelType { get; set; }

        public ValidationInputField<string> VIN { get; set; }

        public ValidationInputField<decimal?> Mileage { get; set; }

        public ValidationInputField<string> Color { get; set; }

        public ValidationInputField<string> PaintingType { get; set; }

        public ValidationInputField<string> ReleaseNumber { get; set; }

        /// <summary>
        /// Doors holds an int?, unlike the decimal? engine and mileage values.
        /// </summary>
        public ValidationInputField<int?> Doors { get; set; }

        public ValidationInputField<string> BasicType { get; set; }

        /// <summary>
        /// AvisBelgium
        /// </summary>
        public ValidationInputField<decimal?> AmountForPaymentGross { get; set; }

        /// <summary>
        /// AvisBelgium
        /// </summary>
        public ValidationInputField<decimal?> AmountForPaymentNet { get; set; }

        /// <summary>
        /// AvisBelgium
        /// </summary>
        public ValidationInputField<decimal?> AmountForPaymentModification1 { get; set; }

        /// <summary>
        /// AvisBelgium
        /// </summary>
        public ValidationInputField<decimal?> AmountForPaymentModification2 { get; set; }

        /// <summary>
        /// AvisBelgium
        /// </summary>
        public ValidationInputField<decimal?> AmountForPaymentModification3 { get; set; }

        /// <summary>
        /// AvisBelgium
        /// </summary>
        public ValidationInputField<decimal?> AmountForPaymentModification4 { get; set; }

        /// <summary>
        /// AvisBelgium
        /// </summary>
        public ValidationInputField<decimal?> TotalAvisGrossBeforeCashDiscount { get; set; }

        /// <summary>
        /// AvisBelgium
        /// </summary>
        public ValidationInputField<decimal?> TotalAvisPositionCashDiscount { get; set; }

        /// <summary>
        /// AvisBelgium
        /// </summary>
        public ValidationInputField<decimal?> TotalAvisGrossAfterCashDiscount { get; set; }

        /// <summary>
        /// NewVehiclesFrance
        /// </summary>
        public ValidationInputField<decimal?> NetTotalWeight { get; set; }

        /// <summary>
        /// NewVehiclesFrance
        /// </summary>
        public ValidationInputField<decimal?> GrossTotalWeight { get; set; }

        /// <summary>
        /// Indicates from which source the recognition results are. By default set to <see cref="RecognitionSource.None"/>
        /// </summary>
        public RecognitionSource FieldSource { get; set; }

        /// <summary>
        /// Prefers the table named "Invoice Line Items" from any recognition source, falls back to
        /// the first table in the list, and returns ValidationInputTable.Empty when the list is
        /// empty. Example: tables "Costs" and "Invoice Line Items" give the second one; tables
        /// "Costs" and "Parts" give "Costs".
        /// </summary>
        [Obsolete("Use GetLineItemTable(string name)")]
        public ValidationInputTable LineItems
        {
            get
            {
                if (this.LineItemTables.Count > 0)
                {
                    ValidationInputTable linePositionsTable = this.GetLineItemTable("Invoice Line Items");
                    // GetLineItemTable reports a miss with the Empty sentinel instead of null,
                    // which is why the result is compared against Empty before falling back.
                    return linePositionsTable != ValidationInputTable.Empty ? linePositionsTable : this.LineItemTables.FirstOrDefault();
                }

                return ValidationInputTable.Empty;
            }
        }

        /// <summary>
        /// Line item tables in insertion order. The constructor creates an empty list, and
        /// GetLineItemTable, ContainsTable, LineItems, ResetLineItemChangeStates and DeepCopy all
        /// dereference it, so they expect a non-null list; only Equals handles null here.
        /// </summary>
        public List<ValidationInputTable> LineItemTables { get; set; }

        /// <summary>
        /// Absolute gap between the recognized and the calculated net total. Nullable arithmetic
        /// yields null when either side is null, and the property then returns null. Example: Value
        /// 100.00 and CalculatedValue 102.50 give -2.50, returned as 2.50.
        /// </summary>
        public decimal? NetDifference
        {
            get
            {
                var value = this.NetTotal.Value - this.NetTotal.CalculatedValue;
                if (value.HasValue)
                {
                    return Math.Abs(value.Value);
                }

                return null;
            }
        }

        /// <summary>
        /// Retruns all property fields that are of type
        /// </summary>
        /// <returns></returns>
        public IList<ISimpleValidationInputField> AllValidationInputFields()
        {
            // Builds a new, uncached list on every call, unlike GetAllFields. Every public
            // instance getter runs, including computed ones such as LineItems and NetDifference,
            // and only values that are ISimpleValidationInputField are kept, so null properties
            // and the id lists drop out. An alias and its target, such as Gross and GrossTotal,
            // add the same field object twice.
            var allFields = new List<ISimpleValidationInputField>();
            Type thisType = this.GetType();
            // The order of the returned fields follows GetProperties, which the runtime does not
            // guarantee to be declaration order, so callers should not rely on positions.
            var allProperties = thisType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (var propertyInfo in allProperties)
            {
                var field = propertyInfo.GetValue(this, null) as ISimpleValidationInputField;
                if (field != null)
                    allFields.Add(field);
            }

            return allFields;
        }

        /// <summary>
        /// Returns the first table whose Name equals the given name under ordinal, case-sensitive
        /// comparison and whose source matches. RecognitionSource.None as the filter matches any
        /// source. A null or blank name, or no match, yields ValidationInputTable.Empty instead of
        /// null. Example: given two tables named "Positions" from a first and a second source,
        /// asking for "Positions" returns the first table, and asking with the second source
        /// returns the second table.
        /// </summary>
        public ValidationInputTable GetLineItemTable(string name, RecognitionSource recognitionSource = RecognitionSource.None)
        {
            if (!string.IsNullOrWhiteSpace(name))
            {
                // Tables with a null Name are skipped before Equals is called on it, so they can
                // never match.
                var lineItemTable = this.LineItemTables.FirstOrDefault(v => v.Name != null && v.Name.Equals(name, StringComparison.Ordinal) && (recognitionSource == RecognitionSource.None || v.RecognitionSource == recognitionSource));
                return lineItemTable ?? ValidationInputTable.Empty;
            }

            return ValidationInputTable.Empty;
        }

        /// <summary>
        /// Builds a new container, copies the identity values and FieldSource, and sets each listed
        /// field to the result of that field's own DeepCopy. The constructor of the clone runs
        /// first, so any property not named in the initializer, for example the receiver name and
        /// address fields, SafeFieldCount and SafeAmountFieldCount, keeps the default the
        /// constructor gives it. The clone's GetAllFields cache starts unbuilt.
        /// </summary>
        public ValidationInputContainer DeepCopy()
        {
            var clone = new ValidationInputContainer
            {
                Mode = this.Mode,
                DocumentId = this.DocumentId,
                Barcode = this.Barcode,
                CreationDate = this.CreationDate,
                ClientId = this.ClientId,
                IsFinal = this.IsFinal,
                NetTotal = this.NetTotal.DeepCopy(),
                Net1 = this.Net1.DeepCopy(),
                Net2 = this.Net2.DeepCopy(),
                Net3 = this.Net3.DeepCopy(),
                GrossTotal = this.GrossTotal.DeepCopy(),
                HouseholdServiceAmount = this.HouseholdServiceAmount.DeepCopy(),
                TaxRate1 = this.TaxRate1.DeepCopy(),
                TaxRate2 = this.TaxRate2.DeepCopy(),
                TaxRate3 = this.TaxRate3.DeepCopy(),
                Vat1 = this.Vat1.DeepCopy(),
                Vat2 = this.Vat2.DeepCopy(),
                VatTotal = this.VatTotal.DeepCopy(),
                UsedPartTax = this.UsedPartTax.DeepCopy(),
                OldPartsTaxBaseAmount = this.OldPartsTaxBaseAmount.DeepCopy(),
                OldPartsTaxBaseAmountTenth = this.OldPartsTaxBaseAmountTenth.DeepCopy(),
                NoDecimalPlaceDiffValue = this.NoDecimalPlaceDiffValue.DeepCopy(),
                GrossEqualsNet = this.GrossEqualsNet.DeepCopy(),
                AmountCheckDocumentStatus = this.AmountCheckDocumentStatus.DeepCopy(),
                AmountCheckHeadStatus = this.AmountCheckHeadStatus.DeepCopy(),
                AmountCheckAccountingTableStatus = this.AmountCheckAccountingTableStatus.DeepCopy(),
                AmountCheckPositionTableStatus = this.AmountCheckPositionTableStatus.DeepCopy(),
                PackagingAndDeliveryNet = this.PackagingAndDeliveryNet.DeepCopy(),
                PackagingNet = this.PackagingNet.DeepCopy(),
                DeliveryNet = this.DeliveryNet.DeepCopy(),
                CostOfGoodsNet = this.CostOfGoodsNet.DeepCopy(),
                SumWages = this.SumWages.DeepCopy(),
                SumParts = this.SumParts.DeepCopy(),
                SumPaint = this.SumPaint.DeepCopy(),
                SumAdditionalCosts = this.SumAdditionalCosts.DeepCopy(),
                SumGoodwill = this.SumGoodwill.DeepCopy(),
                SumDiscount = this.SumDiscount.DeepCopy(),
                SumAdditionalCharge = this.SumAdditionalCharge.DeepCopy(),
                FieldSource = this.FieldSource,
                Mileage = this.Mileage.DeepCopy(),
                VIN = this.VIN.DeepCopy(),
                WageSumAdditionalCosts = this.WageSumAdditionalCosts.DeepCopy(),
                WageSumPaint = this.WageSumPaint.DeepCopy(),
                WageSumParts = this.WageSumParts.DeepCopy(),
                WageSumWages = this.WageSumWages.DeepCopy(),
                AudatexTypecode = this.AudatexTypecode.DeepCopy(),
                BodyType = this.BodyType.DeepCopy(),
                Color = this.Color.DeepCopy(),
                DATECode = this.DATECode.DeepCopy(),
                EngineDisplacement = this.EngineDisplacement.DeepCopy(),
                EnginePerformance = this.EnginePerformance.DeepCopy(),
                EngineType = this.EngineType.DeepCopy(),
                FirstLicenseDate = this.FirstLicenseDate.DeepCopy(),
                FuelType = this.FuelType.DeepCopy(),
                InvoiceDate = this.InvoiceDate.DeepCopy(),
                InvoiceNumber = this.InvoiceNumber.DeepCopy(),
                LicensePlateNo = this.LicensePlateNo.DeepCopy(),
                MainType = this.MainType.DeepCopy(),
                Manufacturer = this.Manufacturer.DeepCopy(),
                ManufacturerKeyNo = this.ManufacturerKeyNo.DeepCopy(),
                PaintingType = this.PaintingType.DeepCopy(),
                PerformanceDate = this.PerformanceDate.DeepCopy(),
                PerformanceDateEnd = this.PerformanceDateEnd.DeepCopy(),
                ReceiptDate = this.ReceiptDate.DeepCopy(),
                SubType = this.SubType.DeepCopy(),
                TypeKeyNo = this.TypeKeyNo.DeepCopy(),
                ReleaseNumber = this.ReleaseNumber.DeepCopy(),
                Doors = this.Doors.DeepCopy(),
                BasicType = this.BasicType.DeepCopy(),
                SenderNo = this.SenderNo.DeepCopy(),
                SenderNo2 = this.SenderNo2.DeepCopy(),
                ReceiverNo = this.ReceiverNo.DeepCopy(),
                ArticleCheck = this.ArticleCheck.DeepCopy(),
                ArticleCheckStatus = this.ArticleCheckStatus.DeepCopy(),
                OrderNo = this.OrderNo.DeepCopy(),
                DeliveryNoteNumber = this.DeliveryNoteNumber.DeepCopy(),
                JobNumber = this.JobNumber.DeepCopy(),
                JobReference1 = this.JobReference1.DeepCopy(),
                JobReference2 = this.JobReference2.DeepCopy(),
                JobReference3 = this.JobReference3.DeepCopy(),
                MainJobNumber1 = this.MainJobNumber1.DeepCopy(),
                MainJobNumber2 = this.MainJobNumber2.DeepCopy(),
                MainJobNumber3 = this.MainJobNumber3.DeepCopy(),
                OrderCheckStatus = this.OrderCheckStatus.DeepCopy(),
                DeliveryCheckStatus = this.DeliveryCheckStatus.DeepCopy(),
                JobNumberCheckStatus = this.JobNumberCheckStatus.DeepCopy(),
                OrderCheck = this.OrderCheck.DeepCopy(),
                DeliveryCheck = this.DeliveryCheck.DeepCopy(),
                JobNumberCheck = this.JobNumberCheck.DeepCopy(),
                TimeBase = this.TimeBase.DeepCopy(),
                TimeBasePaint = this.TimeBasePaint.DeepCopy(),
                NFAGross = this.NFAGross.DeepCopy(),
                NFANetTotal = this.NFANetTotal.DeepCopy(),
                NFAVatTotal = this.NFAVatTotal.DeepCopy(),
                UPE = this.UPE.DeepCopy(),
                CalculatedUPE = this.CalculatedUPE.DeepCopy(),
                CalculatedPaintMaterial = this.CalculatedPaintMaterial.DeepCopy(),
                AmountForPaymentGross = this.AmountForPaymentGross.DeepCopy(),
                AmountForPaymentNet = this.AmountForPaymentNet.DeepCopy(),
                AmountForPaymentModification1 = this.AmountForPaymentModification1.DeepCopy(),
                AmountForPaymentModification2 = this.AmountForPaymentModification2.DeepCopy(),
                AmountForPaymentModification3 = this.AmountForPaymentModification3.DeepCopy(),
                AmountForPaymentModification4 = this.AmountForPaymentModification4.DeepCopy(),
                TotalAvisGrossBeforeCashDiscount = TotalAvisGrossBeforeCashDiscount.DeepCopy(),
                TotalAvisPositionCashDiscount = TotalAvisPositionCashDiscount.DeepCopy(),
                TotalAvisGrossAfterCashDiscount = TotalAvisGrossAfterCashDiscount.DeepCopy(),
                NetTotalWeight = NetTotalWeight.DeepCopy(),
                GrossTotalWeight = GrossTotalWeight.DeepCopy(),
                BankDataCheckStatus = this.BankDataCheckStatus.DeepCopy(),
                BankDataCheckText = this.BankDataCheckText.DeepCopy(),
                SenderBankDataFromDbFoundOnDocument = this.SenderBankDataFromDbFoundOnDocument.DeepCopy(),
                SenderTaxIdFromDatabase = this.SenderTaxIdFromDatabase.DeepCopy(),
                SenderVatIdFromDatabase = this.SenderVatIdFromDatabase.DeepCopy(),
                SenderTaxIdFromDbFoundOnDocument = this.SenderTaxIdFromDbFoundOnDocument.DeepCopy(),
                SenderVatIdFromDbFoundOnDocument = this.SenderVatIdFromDbFoundOnDocument.DeepCopy(),
                ReceiverVatIdFromDatabase = this.ReceiverVatIdFromDatabase.DeepCopy(),
                ReceiverVatIdFromDbFoundOnDocument = this.ReceiverVatIdFromDbFoundOnDocument.DeepCopy(),
                Doctype = this.Doctype.DeepCopy(),
                SubDoctype = this.SubDoctype.DeepCopy(),
                Currency = this.Currency.DeepCopy(),
                CurrencyUnitCalculated = this.CurrencyUnitCalculated.DeepCopy(),
                ExchangeRate = this.ExchangeRate.DeepCopy(),
                ReceiverOrganizationvalreZa2=this.ReceiverOrganizationvalreZa2.DeepCopy(),
                ReceiverOrganizationvalreZa3 = this.ReceiverOrganizationvalreZa3.DeepCopy(),
                ReceiverOrganizationvalreZa4 = this.ReceiverOrganizationvalreZa4.DeepCopy(),
                ReceiverOrganizationvalreZa5 = this.ReceiverOrganizationvalreZa5.DeepCopy(),
                ReceiverOrganizationvalreZa6 = this.ReceiverOrganizationvalreZa6.DeepCopy(),
                ReceiverOrganizationvalreZa7 = this.ReceiverOrganizationvalreZa7.DeepCopy(),
                CompanyOrganizationvalreZa2 = this.CompanyOrganizationvalreZa2.DeepCopy(),
                CompanyOrganizationvalreZa3 = this.CompanyOrganizationvalreZa3.DeepCopy(),
                CompanyOrganizationvalreZa4 = this.CompanyOrganizationvalreZa4.DeepCopy(),
                CompanyOrganizationvalreZa5 = this.CompanyOrganizationvalreZa5.DeepCopy(),
                CompanyOrganizationvalreZa6 = this.CompanyOrganizationvalreZa6.DeepCopy(),
                CompanyOrganizationvalreZa7 = this.CompanyOrganizationvalreZa7.DeepCopy(),

            };

            // The clone's constructor already created an empty list, and Clear keeps it empty
            // before the tables go in. Each table is copied through its own DeepCopy, in the
            // original order, so Equals pairs the copied tables with the originals index by index.
            clone.LineItemTables.Clear();
            foreach (ValidationInputTable validationInputTable in this.LineItemTables)
            {
                clone.LineItemTables.Add(validationInputTable.DeepCopy());
            }
            // The seven id lists are copied after the initializer through CopyList, which keeps a
            // null source list null in the clone instead of leaving the constructor's empty list.
            clone.SenderBankDataFoundOnDocument = CopyList(SenderBankDataFoundOnDocument);
            clone.SenderBankAccountsFromDatabase = CopyList(SenderBankAccountsFromDatabase);
            clone.BankAccountsFromDocument = CopyList(BankAccountsFromDocument);
            clone.SenderIbansFromDatabase = CopyList(SenderIbansFromDatabase);
            clone.IbansFromDocument = CopyList(IbansFromDocument);
            clone.TaxIdsFromDocument = CopyList(TaxIdsFromDocument);
            clone.VatIdsFromDocument = CopyList(VatIdsFromDocument);

            return clone;
        }

        /// <summary>
        /// Returns null for a null source; otherwise a new list holding each element's DeepCopy
        /// result, in the same order, so CompareList pairs original and copy up index by index.
        /// </summary>
        private List<ValidationInputField<string>> CopyList(List<ValidationInputField<string>> source)
        {
            if (source == null)
            {
                return null;
            }
            var retVal = new List<ValidationInputField<string>>();
            foreach (ValidationInputField<string> item in source)
            {
                retVal.Add(item.DeepCopy());
            }
            return retVal;
        }

        /// <summary>
        /// Creates the field objects, each with a name, a null value, false and
        /// RecognitionSource.None, and creates the line item list and the id lists empty, so that
        /// most properties are non-null right after construction. Several names differ from the
        /// property names: Net1 is "Net", Vat1 is "VAT", GrossTotal is "Gross", PerformanceDate is
        /// "ServiceDate" and SenderNo is "SupplierRefId". SenderIbanFromDbFoundOnDocument is not
        /// created and stays null.
        /// </summary>
        public ValidationInputContainer()
        {
            this.Net1 = new ValidationInputField<decimal?>("Net", null, false, RecognitionSource.None, null);
            this.Net2 = new ValidationInputField<decimal?>("Net2", null, false, RecognitionSource.None, null);
            this.Net3 = new ValidationInputField<decimal?>("Net3", null, false, RecognitionSource.None, null);
            this.NetTotal = new ValidationInputField<decimal?>("NetTotal", null, false, RecognitionSource.None, null);
            this.GrossTotal = new ValidationInputField<decimal?>("Gross", null, false, RecognitionSource.None, null);
            this.HouseholdServiceAmount = new ValidationInputField<decimal?>("HouseholdServiceAmount", null, false, RecognitionSource.None, null);
            this.TaxRate1 = new ValidationInputField<decimal?>("TaxRate1", null, false, RecognitionSource.None, null);
            this.TaxRate2 = new ValidationInputField<decimal?>("TaxRate2", null, false, RecognitionSource.None, null);
            this.TaxRate3 = new ValidationInputField<decimal?>("TaxRate3", null, false, RecognitionSource.None, null);
            this.Vat1 = new ValidationInputField<decimal?>("VAT", null, false, RecognitionSource.None, null);
            this.Vat2 = new ValidationInputField<decimal?>("VAT2", null, false, RecognitionSource.None, null);
            this.UsedPartTax = new ValidationInputField<decimal?>("UsedPartsTax", null, false, RecognitionSource.None, null);
            this.OldPartsTaxBaseAmount = new ValidationInputField<decimal?>("OldPartsTaxBaseAmount", null, false, RecognitionSource.None, null);
            this.OldPartsTaxBaseAmountTenth = new ValidationInputField<decimal?>("OldPartsTaxBaseAmountTenth", null, false, RecognitionSource.None, null);
            this.NoDecimalPlaceDiffValue = new ValidationInputField<decimal?>("NoDecimalPlaceDiffValue", null, false, RecognitionSource.None, null);
            this.VatTotal = new ValidationInputField<decimal?>("VatTotal", null, false, RecognitionSource.None, null);
            this.GrossEqualsNet = new ValidationInputField<string>("GrossEqualsNet", null, false, RecognitionSource.None, null);
            this.AmountCheckDocumentStatus = new ValidationInputField<string>("AmountCheckDocumentStatus", null, false, RecognitionSource.None, null);
            this.AmountCheckHeadStatus = new ValidationInputField<string>("AmountCheckHeadStatus", null, false, RecognitionSource.None, null);
            this.AmountCheckAccountingTableStatus = new ValidationInputField<string>("AmountCheckAccountingTableStatus", null, false, RecognitionSource.None, null);
            this.AmountCheckPositionTableStatus = new ValidationInputField<string>("AmountCheckPositionTableStatus", null, false, RecognitionSource.None, null);
            this.PackagingAndDeliveryNet = new ValidationInputField<decimal?>("PackagingAndShipping", null, false, RecognitionSource.None, null);
            this.PackagingNet = new ValidationInputField<decimal?>("Packaging", null, false, RecognitionSource.None, null);
            this.DeliveryNet = new ValidationInputField<decimal?>("Shipping", null, false, RecognitionSource.None, null);
            this.CostOfGoodsNet = new ValidationInputField<decimal?>("InvoiceValueOfGoods", null, false, RecognitionSource.None, null);
            this.SumParts = new ValidationInputField<decimal?>("SumParts", null, false, RecognitionSource.None, null);
            this.SumWages = new ValidationInputField<decimal?>("SumWages", null, false, RecognitionSource.None, null);
            this.SumPaint = new ValidationInputField<decimal?>("SumPaint", null, false, RecognitionSource.None, null);
            this.SumAdditionalCosts = new ValidationInputField<decimal?>("SumAdditionalCosts", null, false, RecognitionSource.None, null);
            this.WageSumAdditionalCosts = new ValidationInputField<decimal?>("WageSumAdditionalCosts", null, false, RecognitionSource.None, null);
            this.WageSumPaint = new ValidationInputField<decimal?>("WageSumPaint", null, false, RecognitionSource.None, null);
            this.WageSumParts = new ValidationInputField<decimal?>("WageSumParts", null, false, RecognitionSource.None, null);
            this.WageSumWages = new ValidationInputField<decimal?>("WageSumWages", null, false, RecognitionSource.None, null);
            this.SumGoodwill = new ValidationInputField<decimal?>("SumGoodwill", null, false, RecognitionSource.None, null);
            this.SumDiscount = new ValidationInputField<decimal?>("SumDiscount", null, false, RecognitionSource.None, null);
            this.SumAdditionalCharge = new ValidationInputField<decimal?>("SumAdditionalCharge", null, false, RecognitionSource.None, null);
            this.TimeBase = new ValidationInputField<int?>("TimeBase", null, false, RecognitionSource.None, null);
            this.TimeBasePaint = new ValidationInputField<int?>("TimeBasePaint", null, false, RecognitionSource.None, null);
            this.InvoiceDate = new ValidationInputField<DateTime>("InvoiceDate", null, false, RecognitionSource.None, null);
            this.PerformanceDate = new ValidationInputField<DateTime?>("ServiceDate", null, false, RecognitionSource.None, null);
            this.PerformanceDateEnd = new ValidationInputField<DateTime?>("ServiceDateEnd", null, false, RecognitionSource.None, null);
            this.ReceiptDate = new ValidationInputField<DateTime>("ReceiptDate", null, false, RecognitionSource.None, null);
            this.InvoiceNumber = new ValidationInputField<string>("InvoiceNumber", null, false, RecognitionSource.None, null);
            this.OrderNo = new ValidationInputField<IValueRow>("OrderNo", null, false, RecognitionSource.None, null);
            this.DeliveryNoteNumber = new ValidationInputField<IValueRow>("DeliveryNoteNumber", null, false, RecognitionSource.None, null);
            this.JobNumber = new ValidationInputField<IValueRow>("JobNumber", null, false, RecognitionSource.None, null);
            this.MainJobNumber1 = new ValidationInputField<IValueRow>("MainJobNumber1", null, false, RecognitionSource.None, null);
            this.MainJobNumber2 = new ValidationInputField<IValueRow>("MainJobNumber2", null, false, RecognitionSource.None, null);
            this.MainJobNumber3 = new ValidationInputField<IValueRow>("MainJobNumber3", null, false, RecognitionSource.None, null);
            this.JobReference1 = new ValidationInputField<IValueRow>("JobReference1", null, false, RecognitionSource.None, null);
            this.JobReference2 = new ValidationInputField<IValueRow>("JobReference2", null, false, RecognitionSource.None, null);
            this.JobReference3 = new ValidationInputField<IValueRow>("JobReference3", null, false, RecognitionSource.None, null);
            this.ArticleCheckStatus = new ValidationInputField<string>("ArticleCheckStatus", null, false, RecognitionSource.None, null);
            this.OrderCheckStatus = new ValidationInputField<string>("OrderCheckStatus", null, false, RecognitionSource.None, null);
            this.DeliveryCheckStatus = new ValidationInputField<string>("DeliveryCheckStatus", null, false, RecognitionSource.None, null);
            this.JobNumberCheckStatus = new ValidationInputField<string>("JobNumberCheckStatus", null, false, RecognitionSource.None, null);
            this.BankDataCheckStatus = new ValidationInputField<string>("BankDataCheckStatus", null, false, RecognitionSource.None, null);
            this.BankDataCheckText = new ValidationInputField<string>("BankDataCheckText", null, false, RecognitionSource.None, null);
            // The ERP check containers take only a name. ArticleCheck gets "ArticleRowCheck"
            // instead of its property name.
            this.ArticleCheck = new ERPCheckStatusValidationContainer("ArticleRowCheck");
            this.OrderCheck = new ERPCheckStatusValidationContainer("OrderCheck");
            this.DeliveryCheck = new ERPCheckStatusValidationContainer("DeliveryCheck");
            this.JobNumberCheck = new ERPCheckStatusValidationContainer("JobNumberCheck");
            this.Manufacturer = new ValidationInputField<string>("Manufacturer", null, false, RecognitionSource.None, null);
            this.DATECode = new ValidationInputField<string>("Dat-E-Code", null, false, RecognitionSource.None, null);
            this.AudatexTypecode = new ValidationInputField<string>("AudatexTypecode", null, false, RecognitionSource.None, null);
            this.ManufacturerKeyNo = new ValidationInputField<string>("ManufacturerKeyNo", null, false, RecognitionSource.None, null);
            this.TypeKeyNo = new ValidationInputField<string>("TypeKeyNo", null, false, RecognitionSource.None, null);
            this.LicensePlateNo = new ValidationInputField<string>("LicensePlateNo", null, false, RecognitionSource.None, null);
            this.MainType = new ValidationInputField<string>("MainType", null, false, RecognitionSource.None, null);
            this.SubType = new ValidationInputField<string>("SubType", null, false, RecognitionSource.None, null);
            this.Color = new ValidationInputField<string>("Color", null, false, RecognitionSource.None, null);
            this.PaintingType = new ValidationInputField<string>("PaintingType", null, false, RecognitionSource.None, null);
            this.VIN = new ValidationInputField<string>("VIN", null, false, RecognitionSource.None, null);
            this.EngineType = new ValidationInputField<string>("EngineType", null, false, RecognitionSource.None, null);
            this.FuelType = new ValidationInputField<string>("FuelType", null, false, RecognitionSource.None, null);
            this.BodyType = new ValidationInputField<string>("BodyType", null, false, RecognitionSource.None, null);
            this.EngineDisplacement = new ValidationInputField<decimal?>("EngineDisplacement", null, false, RecognitionSource.None, null);
            this.EnginePerformance = new ValidationInputField<decimal?>("EnginePerformance", null, false, RecognitionSource.None, null);
            this.Mileage = new ValidationInputField<decimal?>("Mileage", null, false, RecognitionSource.None, null);
            this.FirstLicenseDate = new ValidationInputField<DateTime>("FirstLicenseDate", null, false, RecognitionSource.None, null);
            this.ReleaseNumber = new ValidationInputField<string>("ReleaseNumber", null, false, RecognitionSource.None, null);
            this.BasicType = new ValidationInputField<string>("BasicType", null, false, RecognitionSource.None, null);
            this.Doors = new ValidationInputField<int?>("Doors", null, false, RecognitionSource.None, null);

            // SenderNo is created as "SupplierRefId" and SenderNo2 as "SenderNumber2", the name of
            // SenderNo2's obsolete alias.
            this.SenderNo = new ValidationInputField<string>("SupplierRefId", null, false, RecognitionSource.None, null);
            this.SenderNo2 = new ValidationInputField<string>("SenderNumber2", null, false, RecognitionSource.None, null);
            this.ReceiverNo = new ValidationInputField<string>("ReceiverNo", null, false, RecognitionSource.None, null);
            this.CompanyOrganizationvalreZa2 = new ValidationInputField<string>("CompanyOrganizationvalreZa2", null, false, RecognitionSource.None, null);
            this.CompanyOrganizationvalreZa3 = new ValidationInputField<string>("CompanyOrganizationvalreZa3", null, false, RecognitionSource.None, null);
            this.CompanyOrganizationvalreZa4 = new ValidationInputField<string>("CompanyOrganizationvalreZa4", null, false, RecognitionSource.None, null);
            this.CompanyOrganizationvalreZa5 = new ValidationInputField<string>("CompanyOrganizationvalreZa5", null, false, RecognitionSource.None, null);
            this.CompanyOrganizationvalreZa6 = new ValidationInputField<string>("CompanyOrganizationvalreZa6", null, false, RecognitionSource.None, null);
            this.CompanyOrganizationvalreZa7 = new ValidationInputField<string>("CompanyOrganizationvalreZa7", null, false, RecognitionSource.None, null);
            this.ReceiverOrganizationvalreZa2 = new ValidationInputField<string>("ReceiverOrganizationvalreZa2", null, false, RecognitionSource.None, null);
            this.ReceiverOrganizationvalreZa3 = new ValidationInputField<string>("ReceiverOrganizationvalreZa3", null, false, RecognitionSource.None, null);
            this.ReceiverOrganizationvalreZa4 = new ValidationInputField<string>("ReceiverOrganizationvalreZa4", null, false, RecognitionSource.None, null);
            this.ReceiverOrganizationvalreZa5 = new ValidationInputField<string>("ReceiverOrganizationvalreZa5", null, false, RecognitionSource.None, null);
            this.ReceiverOrganizationvalreZa6 = new ValidationInputField<string>("ReceiverOrganizationvalreZa6", null, false, RecognitionSource.None, null);
            this.ReceiverOrganizationvalreZa7 = new ValidationInputField<string>("ReceiverOrganizationvalreZa7", null, false, RecognitionSource.None, null);
            this.ReceiverName = new ValidationInputField<string>("ReceiverName", null, false, RecognitionSource.None, null);
            this.ReceiverStreet = new ValidationInputField<string>("ReceiverStreet", null, false, RecognitionSource.None, null);
            this.ReceiverCity = new ValidationInputField<string>("ReceiverCity", null, false, RecognitionSource.None, null);
            this.ReceiverZip = new ValidationInputField<string>("ReceiverZip", null, false, RecognitionSource.None, null);
            this.ReceiverCountry = new ValidationInputField<string>("ReceiverCountry", null, false, RecognitionSource.None, null);
            this.ReceiverCompany = new ValidationInputField<string>("ReceiverCompany", null, false, RecognitionSource.None, null);
            this.ReceiverDepartment = new ValidationInputField<string>("ReceiverDepartment", null, false, RecognitionSource.None, null);
            this.ReceiverSalutation = new ValidationInputField<string>("ReceiverSalutation", null, false, RecognitionSource.None, null);
            this.ReceiverFirstName = new ValidationInputField<string>("ReceiverFirstName", null, false, RecognitionSource.None, null);
            this.ReceiverSurname = new ValidationInputField<string>("ReceiverSurname", null, false, RecognitionSource.None, null);
            this.ReceiverTitle = new ValidationInputField<string>("ReceiverTitle", null, false, RecognitionSource.None, null);
            this.ReceiverDescription = new ValidationInputField<string>("ReceiverDescription", null, false, RecognitionSource.None, null);
            // The line item list starts empty; DeepCopy relies on this when it clears and refills
            // the clone's list.
            this.LineItemTables = new List<ValidationInputTable>();

            this.NFAGross = new ValidationInputField<decimal?>("NFAGross", null, false, RecognitionSource.None, null);
            this.NFANetTotal = new ValidationInputField<decimal?>("NFANetTotal", null, false, RecognitionSource.None, null);
            this.NFAVatTotal = new ValidationInputField<decimal?>("NFAVatTotal", null, false, RecognitionSource.None, null);
            this.UPE = new ValidationInputField<decimal?>("UPE", null, false, RecognitionSource.None, null);
            this.CalculatedUPE = new ValidationInputField<decimal?>("CalculatedUPE", null, false, RecognitionSource.None, null);
            this.CalculatedPaintMaterial = new ValidationInputField<decimal?>("CalculatedPaintMaterial", null, false, RecognitionSource.None, null);

            this.AmountForPaymentGross = new ValidationInputField<decimal?>("AmountForPaymentGross", null, false, RecognitionSource.None, null);
            this.AmountForPaymentNet = new ValidationInputField<decimal?>("AmountForPaymentNet", null, false, RecognitionSource.None, null);
            this.AmountForPaymentModification1 = new ValidationInputField<decimal?>("AmountForPaymentModification1", null, false, RecognitionSource.None, null);
            this.AmountForPaymentModification2 = new ValidationInputField<decimal?>("AmountForPaymentModification2", null, false, RecognitionSource.None, null);
            this.AmountForPaymentModification3 = new ValidationInputField<decimal?>("AmountForPaymentModification3", null, false, RecognitionSource.None, null);
            this.AmountForPaymentModification4 = new ValidationInputField<decimal?>("AmountForPaymentModification4", null, false, RecognitionSource.None, null);

            this.TotalAvisGrossBeforeCashDiscount = new ValidationInputField<decimal?>("TotalAvisGrossBeforeCashDiscount", null, false, RecognitionSource.None, null);
            this.TotalAvisPositionCashDiscount = new ValidationInputField<decimal?>("TotalAvisPositionCashDiscount", null, false, RecognitionSource.None, null);
            this.TotalAvisGrossAfterCashDiscount = new ValidationInputField<decimal?>("TotalAvisGrossAfterCashDiscount", null, false, RecognitionSource.None, null);

            this.NetTotalWeight = new ValidationInputField<decimal?>("NetTotalWeight", null, false, RecognitionSource.None, null);
            this.GrossTotalWeight = new ValidationInputField<decimal?>("GrossTotalWeight", null, false, RecognitionSource.None, null);

            // The id lists start empty rather than null, so CompareList sees two empty lists on
            // fresh containers and counts them as equal.
            this.SenderIbansFromDatabase = new List<ValidationInputField<string>>();

            this.SenderBankAccountsFromDatabase = new List<ValidationInputField<string>>();

            this.IbansFromDocument = new List<ValidationInputField<string>>();

            this.VatIdsFromDocument = new List<ValidationInputField<string>>();

            this.TaxIdsFromDocument = new List<ValidationInputField<string>>();

            this.BankAccountsFromDocument = new List<ValidationInputField<string>>();

            this.SenderTaxIdFromDatabase = new ValidationInputField<string>("SenderTaxIdFromDatabase", null, false, RecognitionSource.None, null);
            this.SenderVatIdFromDatabase = new ValidationInputField<string>("SenderVatIdFromDatabase", null, false, RecognitionSource.None, null);
            this.SenderTaxIdFromDbFoundOnDocument = new ValidationInputField<string>("SenderTaxIdFromDbFoundOnDocument", null, false, RecognitionSource.None, null);
            this.SenderVatIdFromDbFoundOnDocument = new ValidationInputField<string>("SenderVatIdFromDbFoundOnDocument", null, false, RecognitionSource.None, null);
            this.SenderBankDataFoundOnDocument = new List<ValidationInputField<string>>();
            this.SenderBankDataFromDbFoundOnDocument = new ValidationInputField<string>("SenderBankDataFromDbFoundOnDocument", null, false, RecognitionSource.None, null);


            this.ReceiverVatIdFromDatabase = new ValidationInputField<string>("ReceiverVatIdFromDatabase", null, false, RecognitionSource.None, null);
            this.ReceiverVatIdFromDbFoundOnDocument = new ValidationInputField<string>("ReceiverVatIdFromDbFoundOnDocument", null, false, RecognitionSource.None, null);

            this.Doctype = new ValidationInputField<string>("Doctype", null, false, RecognitionSource.None, null);
            this.SubDoctype = new ValidationInputField<string>("SubDoctype", null, false, RecognitionSource.None, null);
            this.Currency = new ValidationInputField<string>("Currency", null, false, RecognitionSource.None, null);
            this.CurrencyUnitCalculated = new ValidationInputField<string>("CurrencyUnitCalculated", null, false, RecognitionSource.None, null);
            this.ExchangeRate = new ValidationInputField<decimal?>("ExchangeRate", null, false, RecognitionSource.None, null);
            // FieldSource starts at None, the same value GetLineItemTable treats as matching any
            // source.
            this.FieldSource = RecognitionSource.None;

        }

        /// <summary>
        /// Gets undefined values count of inner objects.
        /// Must be implemented in a class or domain object at a higher level. Normally in somethink like a job object.
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        public int GetSafeFieldCountFor(ValidationCategory category)
        {
            // Buchhaltung adds the amount and invoice counts, so the result lies between 0 and 42
            // (37 amount fields plus 5 invoice fields). Postverteiler always yields 0. Any other
            // category throws NotSupportedException carrying the category's name. A Buchhaltung
            // call also refreshes SafeAmountFieldCount, because GetSafeFieldCountForAmount stores
            // its result.
            int count;
            switch (category)
            {
                case ValidationCategory.Buchhaltung:
                    count = GetSafeFieldCountForAmount() + GetSafeFieldCountForInvoice();
                    break;
                case ValidationCategory.Postverteiler:
                    count = 0;
                    break;
                default:
                    throw new NotSupportedException(category.ToString());
            }
            return count;
        }

        public int GetSafeFieldCountForAmount()
        {
            // Adds 1 for each amount field whose Validity reports safe. 37 fields are checked, so
            // the result lies between 0 and 37. Example: with only GrossTotal, NetTotal and Vat1
            // safe, the count is 3.
            int count = 0;
            // 1st the pure raw data (lowest score...)
            count += GrossTotal.Validity.IsSafe() ? 1 : 0;
            count += NetTotal.Validity.IsSafe() ? 1 : 0;
            count += Net1.Validity.IsSafe() ? 1 : 0;
            count += Net2.Validity.IsSafe() ? 1 : 0;
            count += Net3.Validity.IsSafe() ? 1 : 0;
            count += TaxRate1.Validity.IsSafe() ? 1 : 0;
            count += TaxRate2.Validity.IsSafe() ? 1 : 0;
            count += TaxRate3.Validity.IsSafe() ? 1 : 0;
            count += Vat2.Validity.IsSafe() ? 1 : 0;
            count += Vat1.Validity.IsSafe() ? 1 : 0;
            count += VatTotal.Validity.IsSafe() ? 1 : 0;
            count += SumWages.Validity.IsSafe() ? 1 : 0;
            count += SumAdditionalCosts.Validity.IsSafe() ? 1 : 0;
            count += SumPaint.Validity.IsSafe() ? 1 : 0;
            count += SumParts.Validity.IsSafe() ? 1 : 0;
            count += WageSumAdditionalCosts.Validity.IsSafe() ? 1 : 0;
            count += WageSumPaint.Validity.IsSafe() ? 1 : 0;
            count += WageSumParts.Validity.IsSafe() ? 1 : 0;
            count += WageSumWages.Validity.IsSafe() ? 1 : 0;
            count += UsedPartTax.Validity.IsSafe() ? 1 : 0;
            count += OldPartsTaxBaseAmount.Validity.IsSafe() ? 1 : 0;
            count += OldPartsTaxBaseAmountTenth.Validity.IsSafe() ? 1 : 0;
            count += NoDecimalPlaceDiffValue.Validity.IsSafe() ? 1 : 0;
            count += GrossEqualsNet.Validity.IsSafe() ? 1 : 0;
            count += SumDiscount.Validity.IsSafe() ? 1 : 0;
            count += SumAdditionalCharge.Validity.IsSafe() ? 1 : 0;
            count += SumGoodwill.Validity.IsSafe() ? 1 : 0;
            count += AmountForPaymentGross.Validity.IsSafe() ? 1 : 0;
            count += AmountForPaymentNet.Validity.IsSafe() ? 1 : 0;
            count += AmountForPaymentModification1.Validity.IsSafe() ? 1 : 0;
            count += AmountForPaymentModification2.Validity.IsSafe() ? 1 : 0;
            count += AmountForPaymentModification3.Validity.IsSafe() ? 1 : 0;
            count += AmountForPaymentModification4.Validity.IsSafe() ? 1 : 0;
            count += TotalAvisGrossBeforeCashDiscount.Validity.IsSafe() ? 1 : 0;
            count += TotalAvisPositionCashDiscount.Validity.IsSafe() ? 1 : 0;
            count += TotalAvisGrossAfterCashDiscount.Validity.IsSafe() ? 1 : 0;
            // after this, the calculated values...
            count += CalculatedPaintMaterial.Validity.IsSafe() ? 1 : 0;
            // Stores the count before returning it, so SafeAmountFieldCount matches the last
            // computed amount count until a caller sets it again.
            _safeAmountFieldCount = count;
            return count;
        }

        /// <summary>
        /// By using this method you get all the ISimpleValidationInputField objects which are important for the invoice parts ;) .
        /// </summary>
        /// <returns></returns>
        public List<ISimpleValidationInputField> GetAmountFields()
        {
            // Lists the amount fields in the order GetSafeFieldCountForAmount checks them, but
            // without GrossEqualsNet and CalculatedPaintMaterial, which gives 35 entries. The list
            // is new on each call, but its entries are the container's live field objects, so
            // changes through it reach the container.
            var list = new List<ISimpleValidationInputField>();
            list.Add(GrossTotal);
            list.Add(NetTotal);
            list.Add(Net1);
            list.Add(Net2);
            list.Add(Net3);
            list.Add(TaxRate1);
            list.Add(TaxRate2);
            list.Add(TaxRate3);
            list.Add(Vat2);
            list.Add(Vat1);
            list.Add(VatTotal);
            list.Add(SumWages);
            list.Add(SumAdditionalCosts);
            list.Add(SumPaint);
            list.Add(SumParts);
            list.Add(WageSumAdditionalCosts);
            list.Add(WageSumPaint);
            list.Add(WageSumParts);
            list.Add(WageSumWages);
            list.Add(UsedPartTax);
            list.Add(OldPartsTaxBaseAmount);
            list.Add(OldPartsTaxBaseAmountTenth);
            list.Add(NoDecimalPlaceDiffValue);
            list.Add(SumDiscount);
            list.Add(SumAdditionalCharge);
            list.Add(SumGoodwill);
            list.Add(AmountForPaymentGross);
            list.Add(AmountForPaymentNet);
            list.Add(AmountForPaymentModification1);
            list.Add(AmountForPaymentModification2);
            list.Add(AmountForPaymentModification3);
            list.Add(AmountForPaymentModification4);
            list.Add(TotalAvisGrossBeforeCashDiscount);
            list.Add(TotalAvisPositionCashDiscount);
            list.Add(TotalAvisGrossAfterCashDiscount);
            return list;

        }


        public int GetSafeFieldCountForVehicle()
        {
            // Counts vehicle fields whose Validity reports safe. No category in
            // GetSafeFieldCountFor includes this count.
            int count = 0;
            count += Manufacturer.Validity.IsSafe() ? 1 : 0;
            count += DATECode.Validity.IsSafe() ? 1 : 0;
            count += AudatexTypecode.Validity.IsSafe() ? 1 : 0;
            count += ManufacturerKeyNo.Validity.IsSafe() ? 1 : 0;
            count += TypeKeyNo.Validity.IsSafe() ? 1 : 0;
            count += LicensePlateNo.Validity.IsSafe() ? 1 : 0;
            count += MainType.Validity.IsSafe() ? 1 : 0;
            count += SubType.Validity.IsSafe() ? 1 : 0;
            count += Color.Validity.IsSafe() ? 1 : 0;
            count += PaintingType.Validity.IsSafe() ? 1 : 0;
            count += VIN.Validity.IsSafe() ? 1 : 0;
            count += EngineType.Validity.IsSafe() ? 1 : 0;
            count += FuelType.Validity.IsSafe() ? 1 : 0;
            count += BodyType.Validity.IsSafe() ? 1 : 0;
            count += BodyType.Validity.IsSafe() ? 1 : 0;
            count += EngineDisplacement.Validity.IsSafe() ? 1 : 0;
            count += EnginePerformance.Validity.IsSafe() ? 1 : 0;
            count += Mileage.Validity.IsSafe() ? 1 : 0;
            count += FirstLicenseDate.Validity.IsSafe() ? 1 : 0;
            count += ReleaseNumber.Validity.IsSafe() ? 1 : 0;
            count += Doors.Validity.IsSafe() ? 1 : 0;
            count += BasicType.Validity.IsSafe() ? 1 : 0;
            return count;
        }

        public int GetSafeFieldCountForInvoice()
        {
            // Counts the four dates plus InvoiceNumber, giving 0 to 5. Order, delivery and job
            // references are not part of it.
            int count = 0;
            count += InvoiceDate.Validity.IsSafe() ? 1 : 0;
            count += PerformanceDate.Validity.IsSafe() ? 1 : 0;
            count += PerformanceDateEnd.Validity.IsSafe() ? 1 : 0;
            count += ReceiptDate.Validity.IsSafe() ? 1 : 0;
            count += InvoiceNumber.Validity.IsSafe() ? 1 : 0;
            return count;
        }


        /// <summary>
        /// Resets the ValueChanged and StateChanged Flags in ValidationInputField.
        /// </summary>
        public void ResetChangeStates()
        {
            // Runs the group resets in a fixed order; the groups touch separate sets of fields.
            // Fields outside every group keep their flags, for example TimeBase, the NFA and UPE
            // fields, HouseholdServiceAmount, the ERP check status fields, JobNumber, the
            // MainJobNumber and JobReference fields and the receiver name and address fields.
            ResetLineItemChangeStates();
            ResetAmountChangeStates();
            ResetInvoiceChangeStates();
            ResetAddressChangeStates();
            ResetVehicleChangeStates();
            ResetSenderValidationChangeStates();
        }

        /// <summary>
        /// Clears both change flags on the sender and receiver tax, VAT and bank-data fields and on
        /// every element of six id lists. SenderBankDataFoundOnDocument, BankDataCheckStatus and
        /// BankDataCheckText are not part of this group.
        /// </summary>
        private void ResetSenderValidationChangeStates()
        {
            // 1. reset input fields we fill into inner objects

            // Bank data
            ResetChangeStateForField(this.SenderTaxIdFromDatabase);
            ResetChangeStateForField(this.SenderVatIdFromDatabase);
            ResetChangeStateForField(this.SenderBankDataFromDbFoundOnDocument);
            ResetChangeStateForField(this.SenderTaxIdFromDbFoundOnDocument);
            ResetChangeStateForField(this.SenderVatIdFromDbFoundOnDocument);


            //Vat
            ResetChangeStateForField(this.ReceiverVatIdFromDatabase);
            ResetChangeStateForField(this.ReceiverVatIdFromDbFoundOnDocument);


            // 2. reset everything else
            this.ResetList(this.SenderIbansFromDatabase);
            this.ResetList(this.SenderBankAccountsFromDatabase);
            this.ResetList(this.IbansFromDocument);
            this.ResetList(this.TaxIdsFromDocument);
            this.ResetList(this.VatIdsFromDocument);
            this.ResetList(this.BankAccountsFromDocument);
        }

        /// <summary>
        /// A null list is ignored; otherwise each element is handed to ResetChangeStateForField.
        /// </summary>
        private void ResetList(List<ValidationInputField<string>> list)
        {
            if (list == null) return;

            foreach (var field in list)
            {
                ResetChangeStateForField(field);
            }
        }

        /// <summary>
        /// Clears ValueChanged and StateChanged on one string field; the field reference itself
        /// must not be null.
        /// </summary>
        private static void ResetChangeStateForField(ValidationInputField<string> r)
        {
            r.ValueChanged = false;
            r.StateChanged = false;
        }

        /// <summary>
        /// Clears both change flags on each vehicle field, then only StateChanged on
        /// CalculatedPaintMaterial.
        /// </summary>
        private void ResetVehicleChangeStates()
        {
            this.ReleaseNumber.ValueChanged = false;
            this.ReleaseNumber.StateChanged = false;

            this.Manufacturer.ValueChanged = false;
            this.Manufacturer.StateChanged = false;

            this.DATECode.ValueChanged = false;
            this.DATECode.StateChanged = false;

            this.AudatexTypecode.ValueChanged = false;
            this.AudatexTypecode.StateChanged = false;

            this.ManufacturerKeyNo.ValueChanged = false;
            this.ManufacturerKeyNo.StateChanged = false;

            this.TypeKeyNo.ValueChanged = false;
            this.TypeKeyNo.StateChanged = false;

            this.LicensePlateNo.ValueChanged = false;
            this.LicensePlateNo.StateChanged = false;

            this.MainType.ValueChanged = false;
            this.MainType.StateChanged = false;

            this.SubType.ValueChanged = false;
            this.SubType.StateChanged = false;

            this.Color.ValueChanged = false;
            this.Color.StateChanged = false;

            this.PaintingType.ValueChanged = false;
            this.PaintingType.StateChanged = false;

            this.VIN.ValueChanged = false;
            this.VIN.StateChanged = false;

            this.EngineType.ValueChanged = false;
            this.EngineType.StateChanged = false;

            this.FuelType.ValueChanged = false;
            this.FuelType.StateChanged = false;

            this.BodyType.ValueChanged = false;
            this.BodyType.StateChanged = false;

            this.EngineDisplacement.ValueChanged = false;
            this.EngineDisplacement.StateChanged = false;

            this.EnginePerformance.ValueChanged = false;
            this.EnginePerformance.StateChanged = false;

            this.Mileage.ValueChanged = false;
            this.Mileage.StateChanged = false;

            this.FirstLicenseDate.ValueChanged = false;
            this.FirstLicenseDate.StateChanged = false;

            this.Doors.ValueChanged = false;
            this.Doors.StateChanged = false;

            this.BasicType.ValueChanged = false;
            this.BasicType.StateChanged = false;

            this.CalculatedPaintMaterial.StateChanged = false;
        }

        /// <summary>
        /// This group covers the sender and receiver numbers only; the receiver name and address
        /// fields are not reset here.
        /// </summary>
        private void ResetAddressChangeStates()
        {
            this.SenderNo.ValueChanged = false;
            this.SenderNo.StateChanged = false;

            this.SenderNo2.ValueChanged = false;
            this.SenderNo2.StateChanged = false;

            this.ReceiverNo.ValueChanged = false;
            this.ReceiverNo.StateChanged = false;
        }

        /// <summary>
        /// Clears the flags on the four dates, the invoice number, OrderNo and DeliveryNoteNumber.
        /// JobNumber and the other IValueRow references keep their flags.
        /// </summary>
        private void ResetInvoiceChangeStates()
        {
            this.InvoiceDate.ValueChanged = false;
            this.InvoiceDate.StateChanged = false;

            this.InvoiceNumber.ValueChanged = false;
            this.InvoiceNumber.StateChanged = false;

            this.ReceiptDate.ValueChanged = false;
            this.ReceiptDate.StateChanged = false;

            this.PerformanceDate.ValueChanged = false;
            this.PerformanceDate.StateChanged = false;

            this.PerformanceDateEnd.ValueChanged = false;
            this.PerformanceDateEnd.StateChanged = false;

            this.OrderNo.ValueChanged = false;
            this.OrderNo.StateChanged = false;

            this.DeliveryNoteNumber.ValueChanged = false;
            this.DeliveryNoteNumber.StateChanged = false;
        }

        /// <summary>
        /// Besides the amounts and the amount-check statuses, this group also clears the flags on
        /// NetTotalWeight, GrossTotalWeight, Doctype, SubDoctype, Currency and ExchangeRate.
        /// </summary>
        private void ResetAmountChangeStates()
        {
            this.NetTotal.ValueChanged = false;
            this.NetTotal.StateChanged = false;

            this.Net2.ValueChanged = false;
            this.Net2.StateChanged = false;

            this.Net1.ValueChanged = false;
            this.Net1.StateChanged = false;

            this.Net3.ValueChanged = false;
            this.Net3.StateChanged = false;

            this.GrossTotal.ValueChanged = false;
            this.GrossTotal.StateChanged = false;

            this.TaxRate1.ValueChanged = false;
            this.TaxRate1.StateChanged = false;

            this.TaxRate2.ValueChanged = false;
            this.TaxRate2.StateChanged = false;

            this.TaxRate3.ValueChanged = false;
            this.TaxRate3.StateChanged = false;

            this.Vat2.ValueChanged = false;
            this.Vat2.StateChanged = false;

            this.Vat1.ValueChanged = false;
            this.Vat1.StateChanged = false;

            this.VatTotal.ValueChanged = false;
            this.VatTotal.StateChanged = false;

            this.UsedPartTax.ValueChanged = false;
            this.UsedPartTax.StateChanged = false;

            this.OldPartsTaxBaseAmount.ValueChanged = false;
            this.OldPartsTaxBaseAmount.StateChanged = false;

            this.OldPartsTaxBaseAmountTenth.ValueChanged = false;
            this.OldPartsTaxBaseAmountTenth.StateChanged = false;

            this.NoDecimalPlaceDiffValue.ValueChanged = false;
            this.NoDecimalPlaceDiffValue.StateChanged = false;

            this.GrossEqualsNet.ValueChanged = false;
            this.GrossEqualsNet.StateChanged = false;

            this.AmountCheckDocumentStatus.ValueChanged = false;
            this.AmountCheckDocumentStatus.StateChanged = false;

            this.AmountCheckHeadStatus.ValueChanged = false;
            this.AmountCheckHeadStatus.StateChanged = false;

            this.AmountCheckAccountingTableStatus.ValueChanged = false;
            this.AmountCheckAccountingTableStatus.StateChanged = false;

            this.AmountCheckPositionTableStatus.ValueChanged = false;
            this.AmountCheckPositionTableStatus.StateChanged = false;

            this.SumGoodwill.ValueChanged = false;
            this.SumGoodwill.StateChanged = false;

            this.SumDiscount.ValueChanged = false;
            this.SumDiscount.StateChanged = false;

            this.SumAdditionalCharge.ValueChanged = false;
            this.SumAdditionalCharge.StateChanged = false;

            this.SumWages.ValueChanged = false;
            this.SumWages.StateChanged = false;

            this.SumAdditionalCosts.ValueChanged = false;
            this.SumAdditionalCosts.StateChanged = false;

            this.SumParts.ValueChanged = false;
            this.SumParts.StateChanged = false;

            this.SumPaint.ValueChanged = false;
            this.SumPaint.StateChanged = false;

            this.WageSumAdditionalCosts.ValueChanged = false;
            this.WageSumAdditionalCosts.StateChanged = false;

            this.WageSumPaint.ValueChanged = false;
            this.WageSumPaint.StateChanged = false;

            this.WageSumWages.ValueChanged = false;
            this.WageSumWages.StateChanged = false;

            this.WageSumParts.ValueChanged = false;
            this.WageSumParts.StateChanged = false;

            this.AmountForPaymentGross.StateChanged = false;
            this.AmountForPaymentGross.ValueChanged = false;

            this.AmountForPaymentModification1.StateChanged = false;
            this.AmountForPaymentModification1.ValueChanged = false;

            this.AmountForPaymentModification2.StateChanged = false;
            this.AmountForPaymentModification2.ValueChanged = false;

            this.AmountForPaymentModification3.StateChanged = false;
            this.AmountForPaymentModification3.ValueChanged = false;

            this.AmountForPaymentModification4.StateChanged = false;
            this.AmountForPaymentModification4.ValueChanged = false;

            this.AmountForPaymentNet.StateChanged = false;
            this.AmountForPaymentNet.ValueChanged = false;

            this.TotalAvisGrossBeforeCashDiscount.StateChanged = false;
            this.TotalAvisGrossBeforeCashDiscount.ValueChanged = false;

            this.TotalAvisPositionCashDiscount.StateChanged = false;
            this.TotalAvisPositionCashDiscount.ValueChanged = false;

            this.TotalAvisGrossAfterCashDiscount.StateChanged = false;
            this.TotalAvisGrossAfterCashDiscount.ValueChanged = false;

            this.NetTotalWeight.StateChanged = false;
            this.NetTotalWeight.ValueChanged = false;

            this.GrossTotalWeight.StateChanged = false;
            this.GrossTotalWeight.ValueChanged = false;

            this.Doctype.StateChanged = false;
            this.Doctype.ValueChanged = false;

            this.SubDoctype.StateChanged = false;
            this.SubDoctype.ValueChanged = false;

            this.Currency.StateChanged = false;
            this.Currency.ValueChanged = false;

            this.ExchangeRate.StateChanged = false;
            this.ExchangeRate.ValueChanged = false;
        }

        /// <summary>
        /// Walks every row of every table and lets each row clear its own flags; a table with no
        /// rows contributes nothing.
        /// </summary>
        private void ResetLineItemChangeStates()
        {
            // also check line items
            foreach (var validationInputTable in this.LineItemTables)
            {
                foreach (var validationInputRow in validationInputTable.Rows)
                {
                    validationInputRow.ResetRowChangeStates();
                }
            }
        }

        /// <summary>
        /// Looks a property up by exact, case-sensitive name among the public properties through
        /// reflection. The first readable match is returned cast to ISimpleValidationInputField, so
        /// a property that exists but holds something else, such as Barcode or LineItemTables,
        /// gives null without a warning. Only a name that matches no readable property logs one. A
        /// null or blank name returns null silently. Aliases work: "Gross" and "GrossTotal" return
        /// the same field object.
        /// </summary>
        public ISimpleValidationInputField GetByPropName(string propName)
        {
            if (!string.IsNullOrWhiteSpace(propName))
            {
                PropertyInfo[] properties = this.GetType().GetProperties();
                foreach (PropertyInfo propertyInfo in properties)
                {
                    if (propertyInfo.Name == propName && propertyInfo.CanRead)
                    {
                        object val = propertyInfo.GetValue(this, null);
                        return val as ISimpleValidationInputField;
                    }
                }
                _log.Warn($"Property with Name '{propName}' not found");
            }

            return null;
        }

        /// <summary>
        /// Searches the cached list from GetAllFields for a field whose Name equals the given text,
        /// which is compared to the field's Name and not to the property name. Because an alias and
        /// its target put the same object into the cache twice, the first hit is the same object
        /// either way. A miss logs a warning; a null or blank name returns null without one. The
        /// result can be a stale object if the cache was built before a property was reassigned.
        /// </summary>
        public ISimpleValidationInputField GetByInternalNameOfField(string internalNameOfField)
        {
            if (!string.IsNullOrWhiteSpace(internalNameOfField))
            {
                var fields = GetAllFields();
                foreach (var field in fields)
                {
                    if (field.Name == internalNameOfField)
                    {
                        return field;
                    }
                }
                _log.Warn($"Field with Name '{internalNameOfField}' not found");
            }
            return null;
        }

        /// <summary>
        /// resets the cached land of _simpleValidationInputFieldList
        /// <see cref="GetAllFields"/>
        /// </summary>
        public void ResetValidationInputFieldList()
        {
            // Call this after assigning a new field object to any property. Otherwise GetAllFields
            // and GetByInternalNameOfField keep returning the replaced object.
            _simpleValidationInputFieldList = null;
        }

        /// <summary>
        /// Gets a cached list of all fields of type 'ISimpleValidationInputField'.<br/> 
        /// Use <see cref="ResetValidationInputFieldList"/> to update this list
        /// </summary>
        /// <returns>list of ISimpleValidationInputField</returns>
        public List<ISimpleValidationInputField> GetAllFields()
        {
            // Rebuilds when the cache is null or empty. GetProperties() with no arguments also
            // returns public static properties, but this class declares none, so the result holds
            // the same field objects as AllValidationInputFields. Every readable getter runs
            // during the rebuild, including LineItems and NetDifference.
            if (_simpleValidationInputFieldList == null || !_simpleValidationInputFieldList.Any())
            {
                _simpleValidationInputFieldList = new List<ISimpleValidationInputField>();
                PropertyInfo[] properties = this.GetType().GetProperties();
                foreach (PropertyInfo propertyInfo in properties)
                {
                    if (propertyInfo.CanRead)
                    {
                        object val = propertyInfo.GetValue(this, null);
                        ISimpleValidationInputField v = val as ISimpleValidationInputField;
                        if (v != null)
                        {

                            _simpleValidationInputFieldList.Add(v);
                        }
                    }
                }
            }
            // Returns the cached list itself, not a copy, so a caller that adds or removes entries
            // changes what later calls and GetByInternalNameOfField see.
            return _simpleValidationInputFieldList;
        }

        /// <summary>
        /// Resets ValidationStates for most of the fields types of <see cref="ValidationInputContainer"/>.<br/>
        /// Strings, Dates and Vehicle data are not reset.
        /// </summary>
        public void ResetAmountValidityStates()
        {

            // Calls ResetValidity on the tax rates, nets, VAT and tax-base fields, the
            // amount-check statuses, the Sum and WageSum fields, the packaging and delivery nets,
            // the payment and Avis totals, CalculatedPaintMaterial, the weights, and the document
            // type and currency fields. Dates, reference numbers, vehicle data, UPE, NFA and time
            // base fields, the bank and id fields, and the line item tables are left untouched.
            this.TaxRate1.ResetValidity();
            this.TaxRate2.ResetValidity();
            this.TaxRate3.ResetValidity();

            this.NetTotal.ResetValidity();
            this.Net1.ResetValidity();
            this.Net2.ResetValidity();
            this.Net3.ResetValidity();
            this.GrossTotal.ResetValidity();

            this.Vat2.ResetValidity();
            this.Vat1.ResetValidity();
            this.VatTotal.ResetValidity();

            this.UsedPartTax.ResetValidity();
            this.OldPartsTaxBaseAmount.ResetValidity();
            this.OldPartsTaxBaseAmountTenth.ResetValidity();
            this.NoDecimalPlaceDiffValue.ResetValidity();

            this.GrossEqualsNet.ResetValidity();
            this.AmountCheckDocumentStatus.ResetValidity();
            this.AmountCheckHeadStatus.ResetValidity();
            this.AmountCheckAccountingTableStatus.ResetValidity();
            this.AmountCheckPositionTableStatus.ResetValidity();

            this.SumGoodwill.ResetValidity();
            this.SumDiscount.ResetValidity();
            this.SumAdditionalCharge.ResetValidity();

            this.SumWages.ResetValidity();
            this.SumAdditionalCosts.ResetValidity();
            this.SumParts.ResetValidity();
            this.SumPaint.ResetValidity();

            this.WageSumAdditionalCosts.ResetValidity();
            this.WageSumPaint.ResetValidity();
            this.WageSumWages.ResetValidity();
            this.WageSumParts.ResetValidity();

            this.PackagingAndDeliveryNet.ResetValidity();
            this.PackagingNet.ResetValidity();
            this.DeliveryNet.ResetValidity();
            this.CostOfGoodsNet.ResetValidity();

            this.AmountForPaymentGross.ResetValidity();
            this.AmountForPaymentNet.ResetValidity();
            this.AmountForPaymentModification1.ResetValidity();
            this.AmountForPaymentModification2.ResetValidity();
            this.AmountForPaymentModification3.ResetValidity();
            this.AmountForPaymentModification4.ResetValidity();

            this.TotalAvisGrossBeforeCashDiscount.ResetValidity();
            this.TotalAvisPositionCashDiscount.ResetValidity();
            this.TotalAvisGrossAfterCashDiscount.ResetValidity();

            this.CalculatedPaintMaterial.ResetValidity();

            this.NetTotalWeight.ResetValidity();
            this.GrossTotalWeight.ResetValidity();

            this.Doctype.ResetValidity();
            this.SubDoctype.ResetValidity();
            this.Currency.ResetValidity();
            this.ExchangeRate.ResetValidity();
        }

        /// <summary>
        /// Caution, this is a very specific method for Recognition!
        /// Call this method only if you set validity-states clientside (neither saving, nor reading from database
        /// </summary>
        public void SetAmountValidityStatesToWrongIfNotSet()
        {
            // May not skip buy looking only for WRONG_BY_INTERPRETATION_BECAUSE_NO_STATE for following reason...
            //IF a sumchild has the value of zero and second reason:
            //ACHTUNG the call is only valid during the publishing process so i see no other way. it is fraglich and
            //will lead to bugs when VIC is 100 percent clientside only.
            if (MustSetToWrong(NetTotal.Validity)) NetTotal.Validity = ValidityContainer.WrongByCalculation;
            // Each line asks MustSetToWrong and, on a yes, replaces the field's Validity with
            // ValidityContainer.WrongByCalculation. Safe and Unsafe states survive, while a
            // WrongRead state and any unset state both end up as WrongByCalculation. Example: Net1
            // at Safe stays Safe, and Net2 at WrongRead becomes WrongByCalculation. Tax rates,
            // CalculatedPaintMaterial, the weights and the document type and currency fields are
            // not part of this pass.
            if (MustSetToWrong(Net1.Validity)) Net1.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(Net2.Validity)) Net2.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(Net3.Validity)) Net3.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(GrossTotal.Validity)) GrossTotal.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(Vat2.Validity)) Vat2.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(Vat1.Validity)) Vat1.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(VatTotal.Validity)) VatTotal.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(UsedPartTax.Validity)) UsedPartTax.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(OldPartsTaxBaseAmount.Validity)) OldPartsTaxBaseAmount.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(OldPartsTaxBaseAmountTenth.Validity)) OldPartsTaxBaseAmountTenth.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(NoDecimalPlaceDiffValue.Validity)) NoDecimalPlaceDiffValue.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(GrossEqualsNet.Validity)) GrossEqualsNet.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(AmountCheckDocumentStatus.Validity)) AmountCheckDocumentStatus.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(AmountCheckHeadStatus.Validity)) AmountCheckHeadStatus.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(AmountCheckAccountingTableStatus.Validity)) AmountCheckAccountingTableStatus.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(AmountCheckPositionTableStatus.Validity)) AmountCheckPositionTableStatus.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(CostOfGoodsNet.Validity)) CostOfGoodsNet.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(PackagingNet.Validity)) PackagingNet.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(DeliveryNet.Validity)) DeliveryNet.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(PackagingAndDeliveryNet.Validity)) PackagingAndDeliveryNet.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(SumGoodwill.Validity)) SumGoodwill.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(SumDiscount.Validity)) SumDiscount.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(SumAdditionalCharge.Validity)) SumAdditionalCharge.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(SumWages.Validity)) SumWages.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(SumAdditionalCosts.Validity)) SumAdditionalCosts.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(SumParts.Validity)) SumParts.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(SumPaint.Validity)) SumPaint.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(WageSumAdditionalCosts.Validity)) WageSumAdditionalCosts.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(WageSumPaint.Validity)) WageSumPaint.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(WageSumWages.Validity)) WageSumWages.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(WageSumParts.Validity)) WageSumParts.Validity = ValidityContainer.WrongByCalculation;

            // The payment and Avis totals get the same treatment as the amounts above.
            if (MustSetToWrong(AmountForPaymentGross.Validity)) AmountForPaymentGross.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(AmountForPaymentNet.Validity)) AmountForPaymentNet.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(AmountForPaymentModification1.Validity)) AmountForPaymentModification1.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(AmountForPaymentModification2.Validity)) AmountForPaymentModification2.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(AmountForPaymentModification3.Validity)) AmountForPaymentModification3.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(AmountForPaymentModification4.Validity)) AmountForPaymentModification4.Validity = ValidityContainer.WrongByCalculation;

            if (MustSetToWrong(TotalAvisGrossBeforeCashDiscount.Validity)) TotalAvisGrossBeforeCashDiscount.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(TotalAvisPositionCashDiscount.Validity)) TotalAvisPositionCashDiscount.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(TotalAvisGrossAfterCashDiscount.Validity)) TotalAvisGrossAfterCashDiscount.Validity = ValidityContainer.WrongByCalculation;
        }

        /// <summary>
        /// Sorts a validity state into "force to wrong" or "leave as is". Any explicit wrong state
        /// (WrongRead or WrongByCalculation) must be forced. A state a check has set (Safe or Unsafe)
        /// is left untouched. Every other state is also forced to wrong, and it breaks into an
        /// attached debugger once, because reaching that branch means the state was not set.
        /// </summary>
        private static bool MustSetToWrong(ValidityContainer validityContainer)
        {
            // Trace: WrongRead or WrongByCalculation returns true at once, without the debugger
            // hook. Safe or Unsafe fails both tests and returns false. Any other state passes the
            // second test, returns true and triggers the hook.
            var mustSetToWrong = validityContainer.State == ValidityState.NotValidBecauseWrongRead || validityContainer.State == ValidityState.NotValidBecauseWrongByCalculation;
            if (!mustSetToWrong)
            {
                // Only reached when the state is not already an explicit wrong state. Anything
                // except Safe or Unsafe still counts as wrong here.
                mustSetToWrong = validityContainer.State != ValidityState.Safe && validityContainer.State != ValidityState.Unsafe;
                if (mustSetToWrong)
                {
                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("ValidityState ist nicht korrekt gesetzt!");
                }
            }
            return mustSetToWrong;
        }

        /// <summary>
        /// Determines whether the table with the given name exists.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <returns>
        ///   <c>true</c> if [contains table] [the specified table name]; otherwise, <c>false</c>.
        /// </returns>
        public bool ContainsTable(string tableName)
        {
            // Uses string ==, which is case-sensitive. Unlike GetLineItemTable it ignores the
            // recognition source, and a null tableName matches a table whose Name is null.
            return this.LineItemTables.Any(x => x.Name == tableName);
        }

        /// <summary>
        /// Plain get and set around _safeFieldCount; no method in this class updates it.
        /// </summary>
        public int SafeFieldCount
        {
            get
            {
                return this._safeFieldCount;
            }

            set
            {
                this._safeFieldCount = value;
            }
        }

        /// <summary>
        /// Set either by callers directly or as a side effect of GetSafeFieldCountForAmount.
        /// </summary>
        public int SafeAmountFieldCount
        {
            get
            {
                return this._safeAmountFieldCount;
            }

            set
            {
                this._safeAmountFieldCount = value;
            }
        }

        public bool? IsFinal
        {
            get
            {
                return this._isFinal;
            }

            set
            {
                this._isFinal = value;
            }
        }

        public int ClientId
        {
            get
            {
                return this._clientId;
            }

            set
            {
                this._clientId = value;
            }
        }

        public Guid DocumentId
        {
            get
            {
                return this._documentId;
            }

            set
            {
                this._documentId = value;
            }
        }

        public string Barcode
        {
            get
            {
                return this._barcode;
            }

            set
            {
                this._barcode = value;
            }
        }

        public DateTime CreationDate
        {
            get
            {
                return this._creationDate;
            }

            set
            {
                this._creationDate = value;
            }
        }

        /// <summary>
        /// Mode is copied by DeepCopy but ignored by Equals and GetHashCode.
        /// </summary>
        public ManagerMode Mode
        {
            get
            {
                return this._mode;
            }

            set
            {
                this._mode = value;
            }
        }


        /// <summary>
        /// Determines the net field for the specified tax rate on the basis of the tax rate configuration in the <paramref name="config"/>.<br/>
        /// </summary>
        /// <param name="taxRate">The tax rate to use for.</param>
        /// <param name="config"></param>
        /// <returns>If a property in the container could be determined, it is returned; otherwise, null.</returns>
        public ValidationInputField<decimal?> GetNetFieldForTaxRate(decimal? taxRate, ValidationConfigContainer config)
        {
            // A null rate returns null before config is read, so config is only dereferenced for a
            // non-null rate. Otherwise the rate is compared, with nullable equality, against each
            // slot's base and alternative rate, starting with the first slot. Example: with base
            // rates 19 and 7 and an alternative of 16 for the first slot, a rate of 16 returns
            // Net1, 7 returns Net2, and 5 returns null.
            if (taxRate == null)
            {
                return null;
            }

            // Because the first slot is tested first, a rate configured for more than one slot
            // resolves to the lowest matching slot.
            if (taxRate == config.BaseTaxRate1 || taxRate == config.BaseTaxRate1Alternative)
            {
                return this.Net1;
            }

            if (taxRate == config.BaseTaxRate2 || taxRate == config.BaseTaxRate2Alternative)
            {
                return this.Net2;
            }

            if (taxRate == config.BaseTaxRate3 || taxRate == config.BaseTaxRate3Alternative)
            {
                return this.Net3;
            }

            return null;
        }

        public List<ValidationInputField<decimal?>> GetNetPartFields()
        {
            // A new list on every call, in slot order Net1, Net2, Net3. The entries are the
            // container's live field objects, not copies.
            var list = new List<ValidationInputField<decimal?>>();
            list.Add(this.Net1);
            list.Add(this.Net2);
            list.Add(this.Net3);

            return list;
        }

        /// <summary>
        /// Determines the Vat field for the specified tax rate on the basis of the tax rate configuration in the <paramref name="config"/>.<br/>
        /// </summary>
        /// <param name="taxRate">The tax rate to use for.</param>
        /// <param name="config"></param>
        /// <returns>If a property in the container could be determined, it is returned; otherwise, null.</returns>
        public ValidationInputField<decimal?> GetVatFieldForTaxRate(decimal? taxRate, ValidationConfigContainer config)
        {
            // Same matching as GetNetFieldForTaxRate, but only for two slots because there is no
            // third VAT field. A rate equal to the third base rate returns null here, while
            // GetNetFieldForTaxRate would return Net3.
            if (taxRate == null)
            {
                return null;
            }

            if (taxRate == config.BaseTaxRate1 || taxRate == config.BaseTaxRate1Alternative)
            {
                return this.Vat1;
            }

            if (taxRate == config.BaseTaxRate2 || taxRate == config.BaseTaxRate2Alternative)
            {
                return this.Vat2;
            }

            return null;
        }

        public List<ValidationInputField<decimal?>> GetVatPartFields()
        {
            // Slot order Vat1, Vat2, in a new list that holds the container's live fields.
            var list = new List<ValidationInputField<decimal?>>();
            list.Add(this.Vat1);
            list.Add(this.Vat2);

            return list;
        }

        /// <summary>
        /// Gross fields per tax rate are not held by the container, so no field is determined.
        /// </summary>
        /// <param name="taxRate">The tax rate to use for.</param>
        /// <param name="config"></param>
        /// <returns>Always null.</returns>
        public ValidationInputField<decimal?> GetGrossFieldForTaxRate(decimal? taxRate, ValidationConfigContainer config)
        {
            return null;
        }
    }
}
