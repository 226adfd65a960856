/*
 * Holds the data read from one document and its validation state, used both for the input state
 * and for the state after a validation run. The data covers amounts, invoice data, sender and
 * receiver numbers, vehicle data, bank and tax ids, and line-item tables. Each value sits in its
 * own ValidationInputField, which carries a Validity and change flags. The constructor creates
 * every field object up front, so the counting, reset and validity helpers can dereference fields
 * without null checks. Equals, GetHashCode and DeepCopy walk the same set of properties by hand.
 * The reflection helpers AllValidationInputFields, GetByPropName and GetAllFields find fields by
 * property instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;

namespace valreza.Validation.Core.Input
{
    /// <summary>
    /// Das Inputcontainer für die Basis-Validierung.
    /// Kann einen Eingabezustand (93), oder den aktualisierten Zustand, nach durchführung
    /// einer Validierung (94) speichern.
    /// </summary>
    /// <precondition>Die Eingabefelder (93) müssen gesetzt sein.</precondition>
    /// <precondition>Es müssen alle property typen dem Interface ISimpleValidationInputField entsprechen</precondition>
    public class ValidationInputContainer : IEquatable<ValidationInputContainer>
    {
        /// <summary>
        /// Shows only the recognition source, not any field value. With the constructor default the
        /// text is "VIC-FieldSource: Unknown". Two containers that differ in every amount can
        /// therefore print the same text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("VIC-FieldSource: {0}", FieldSource);
        }

        /// <summary>
        /// Compares member by member and stops at the first mismatch. Single fields go through the
        /// static Object.Equals, which returns true when both sides are null or the same reference,
        /// false when only one is null, and otherwise calls the field's own Equals. The result
        /// therefore depends on how ValidationInputField defines equality. The line-item tables and
        /// the string lists are compared element by element, in order.
        /// </summary>
        public  bool Equals(ValidationInputContainer other)
        {
            // A null argument is never equal. This check must stay ahead of the member reads
            // below, which would otherwise dereference null.
            if (other == null)
                return false;
            // Comparing an instance with itself skips the long walk over every member.
            if (ReferenceEquals(this, other))
                return true;
            // IsFinal is a nullable bool. Object.Equals boxes both sides, so null equals null, and
            // null differs from both true and false.
            if (!Object.Equals(other.IsFinal, IsFinal))
                return false;
            if (!Object.Equals(other.NetTotal, NetTotal))
                return false;
            if (!Object.Equals(other.VatTotal, VatTotal))
                return false;
            if (!Object.Equals(other.Net1, Net1))
                return false;
            if (!Object.Equals(other.Net2, Net2))
                return false;
            if (!Object.Equals(other.Net3, Net3))
                return false;
            if (!Object.Equals(other.GrossTotal, GrossTotal))
                return false;
            if (!Object.Equals(other.TaxRate1, TaxRate1))
                return false;
            if (!Object.Equals(other.TaxRate2, TaxRate2))
                return false;
            if (!Object.Equals(other.TaxRate3, TaxRate3))
                return false;
            if (!Object.Equals(other.Vat1, Vat1))
                return false;
            if (!Object.Equals(other.Vat2, Vat2))
                return false;
            if (!Object.Equals(other.CostOfGoodsNet, CostOfGoodsNet))
                return false;
            if (!Object.Equals(other.PackagingAndDeliveryNet, PackagingAndDeliveryNet))
                return false;
            if (!Object.Equals(other.DeliveryNet, DeliveryNet))
                return false;
            if (!Object.Equals(other.PackagingNet, PackagingNet))
                return false;
            if (!Object.Equals(other.UsedPartTax, UsedPartTax))
                return false;
            if (!Object.Equals(other.NoDecimalPlaceDiffValue, NoDecimalPlaceDiffValue))
                return false;
            if (!Object.Equals(other.SumWages, SumWages))
                return false;
            if (!Object.Equals(other.WageSumWages, WageSumWages))
                return false;
            if (!Object.Equals(other.SumParts, SumParts))
                return false;
            if (!Object.Equals(other.WageSumParts, WageSumParts))
                return false;
            if (!Object.Equals(other.SumPaint, SumPaint))
                return false;
            if (!Object.Equals(other.WageSumPaint, WageSumPaint))
                return false;
            if (!Object.Equals(other.SumAdditionalCosts,SumAdditionalCosts))
                return false;
            if (!Object.Equals(other.WageSumAdditionalCosts, WageSumAdditionalCosts))
                return false;
            if (!Object.Equals(other.SumGoodwill, SumGoodwill))
                return false;
            if (!Object.Equals(other.SumDiscount, SumDiscount))
                return false;
            if (!Object.Equals(other.SumAdditionalCharge, SumAdditionalCharge))
                return false;
            if (!Object.Equals(other.TimeBase, TimeBase))
                return false;
            if (!Object.Equals(other.TimeBasePaint, TimeBasePaint))
                return false;
            if (!Object.Equals(other.NFANetTotal, NFANetTotal))
                return false;
            if (!Object.Equals(other.NFAVatTotal, NFAVatTotal))
                return false;
            if (!Object.Equals(other.NFAGross, NFAGross))
                return false;
            if (!Object.Equals(other.UPE, UPE))
                return false;
            if (!Object.Equals(other.CalculatedUPE, CalculatedUPE))
                return false;
            // The date fields wrap a non-nullable DateTime. A missing date is therefore whatever
            // the field holds by default, not a null value, and two unset dates compare equal.
            if (!Object.Equals(other.InvoiceDate, InvoiceDate))
                return false;
            if (!Object.Equals(other.PerformanceDate, PerformanceDate))
                return false;
            if (!Object.Equals(other.PerformanceDateEnd, PerformanceDateEnd))
                return false;
            if (!Object.Equals(other.ReceiptDate, ReceiptDate))
                return false;
            if (!Object.Equals(other.InvoiceNumber, InvoiceNumber))
                return false;
            // OrderNo, DeliveryNoteNumber and JobNumber wrap IValueRow values. Their equality
            // rests on the field's Equals and on whatever IValueRow implements.
            if (!Object.Equals(other.OrderNo, OrderNo))
                return false;
            if (!Object.Equals(other.OrderCheckStatus, OrderCheckStatus))
                return false;
            if (!Object.Equals(other.DeliveryNoteNumber, DeliveryNoteNumber))
                return false;
            if (!Object.Equals(other.DeliveryCheckStatus, DeliveryCheckStatus))
                return false;
            if (!Object.Equals(other.JobNumber, JobNumber))
                return false;
            if (!Object.Equals(other.JobNumberCheckStatus, JobNumberCheckStatus))
                return false;
            if (!Object.Equals(other.SenderNo, SenderNo))
                return false;
            if (!Object.Equals(other.SenderNo2, SenderNo2))
                return false;
            if (!Object.Equals(other.ReceiverNo, ReceiverNo))
                return false;
            if (!Object.Equals(other.FirstLicenseDate, FirstLicenseDate))
                return false;
            if (!Object.Equals(other.Manufacturer, Manufacturer))
                return false;
            if (!Object.Equals(other.DATECode, DATECode))
                return false;
            if (!Object.Equals(other.AudatexTypecode, AudatexTypecode))
                return false;
            if (!Object.Equals(other.ManufacturerKeyNo, ManufacturerKeyNo))
                return false;
            if (!Object.Equals(other.TypeKeyNo, TypeKeyNo))
                return false;
            if (!Object.Equals(other.LicensePlateNo, LicensePlateNo))
                return false;
            if (!Object.Equals(other.MainType, MainType))
                return false;
            if (!Object.Equals(other.SubType, SubType))
                return false;
            if (!Object.Equals(other.EnginePerformance, EnginePerformance))
                return false;
            if (!Object.Equals(other.EngineDisplacement, EngineDisplacement))
                return false;
            if (!Object.Equals(other.BodyType, BodyType))
                return false;
            if (!Object.Equals(other.EngineType, EngineType))
                return false;
            if (!Object.Equals(other.FuelType, FuelType))
                return false;
            if (!Object.Equals(other.VIN, VIN))
                return false;
            if (!Object.Equals(other.Mileage, Mileage))
                return false;
            if (!Object.Equals(other.Color, Color))
                return false;
            if (!Object.Equals(other.PaintingType, PaintingType))
                return false;
            if (!Object.Equals(other.ReleaseNumber, ReleaseNumber))
                return false;
            if (!Object.Equals(other.Doors, Doors))
                return false;
            if (!Object.Equals(other.BasicType, BasicType))
                return false;
            // FieldSource is an enum, so Object.Equals boxes both values and compares them by
            // value. For example, Unknown equals Unknown, while two different sources end the
            // comparison with false.
            if (!Object.Equals(other.FieldSource, FieldSource))
                return false;
            if (!Object.Equals(other.AmountForPaymentGross, AmountForPaymentGross))
                return false;
            if (!Object.Equals(other.AmountForPaymentNet, AmountForPaymentNet))
                return false;
            if (!Object.Equals(other.AmountForPaymentModification1, AmountForPaymentModification1))
                return false;
            if (!Object.Equals(other.AmountForPaymentModification2, AmountForPaymentModification2))
                return false;
            if (!Object.Equals(other.AmountForPaymentModification3, AmountForPaymentModification3))
                return false;
            if (!Object.Equals(other.AmountForPaymentModification4, AmountForPaymentModification4))
                return false;
            if (!Object.Equals(other.TotalAvisGrossBeforeCashDiscount, TotalAvisGrossBeforeCashDiscount))
                return false;
            if (!Object.Equals(other.TotalAvisPositionCashDiscount, TotalAvisPositionCashDiscount))
                return false;
            if (!Object.Equals(other.TotalAvisGrossAfterCashDiscount, TotalAvisGrossAfterCashDiscount))
                return false;
            if (!Object.Equals(other.CalculatedPaintMaterial, CalculatedPaintMaterial))
                return false;
            if (!Object.Equals(other.NetTotalWeight, NetTotalWeight))
                return false;
            if (!Object.Equals(other.GrossTotalWeight, GrossTotalWeight))
                return false;
            // Returns false when exactly one side has a null table list. Traced: other null and
            // this set makes the first operand true; other set and this null makes the second
            // operand true; both null or both set lets the check pass.
            if (
                !(other.LineItemTables != null || LineItemTables == null) ||
                  (other.LineItemTables != null && LineItemTables == null))
            {
                return false;
            }

            // When both lists exist the tables are compared pairwise. When both lists are null
            // this block is skipped and the comparison simply continues.
            if (other.LineItemTables != null && LineItemTables != null)
            {
                // A count mismatch ends the comparison before indexing. Without it, the loop below
                // could index past the end of the shorter list.
                if (!Object.Equals(other.LineItemTables.Count, LineItemTables.Count))
                    return false;
                // The comparison goes by position, so the same tables in a different order make
                // the containers unequal. For example, [A, B] against [B, A] returns false at
                // index 0.
                for (int i = 0; i < other.LineItemTables.Count; i++)
                {
                    if (!Object.Equals(other.LineItemTables[i], LineItemTables[i]))
                        return false;
                }
            }
            // These fields hold values looked up for the sender and the receiver, together with
            // the values of them found on the document. Like the other single fields, they compare
            // through Object.Equals.
            if (!Object.Equals(other.SenderTaxIdFromDatabase, SenderTaxIdFromDatabase))
                return false;
            if (!Object.Equals(other.SenderVatIdFromDatabase, SenderVatIdFromDatabase))
                return false;
            if (!Object.Equals(other.SenderTaxIdFromDbFoundOnDocument, SenderTaxIdFromDbFoundOnDocument))
                return false;
            if (!Object.Equals(other.SenderVatIdFromDbFoundOnDocument, SenderVatIdFromDbFoundOnDocument))
                return false;
            if (!Object.Equals(other.SenderBankDataFromDbFoundOnDocument, SenderBankDataFromDbFoundOnDocument))
                return false;

            if (!Object.Equals(other.BankDataCheckStatus, BankDataCheckStatus))
                return false;
            if (!Object.Equals(other.BankDataCheckText, BankDataCheckText))
                return false;
            if (!Object.Equals(other.ReceiverVatIdFromDatabase, ReceiverVatIdFromDatabase))
                return false;
            if (!Object.Equals(other.ReceiverVatIdFromDbFoundOnDocument, ReceiverVatIdFromDbFoundOnDocument))
                return false;

            // The string-field lists cannot use Object.Equals, because List equality is reference
            // equality. CompareList compares their entries one by one instead.
            if(!CompareList(other.SenderIbansFromDatabase, SenderIbansFromDatabase))
                return false;
            if (!CompareList(other.SenderBankAccountsFromDatabase, SenderBankAccountsFromDatabase))
                return false;
            if (!CompareList(other.IbansFromDocument, IbansFromDocument))
                return false;
            if (!CompareList(other.BankAccountsFromDocument, BankAccountsFromDocument))
                return false;
            if (!CompareList(other.TaxIdsFromDocument, TaxIdsFromDocument))
                return false;
            if (!CompareList(other.VatIdsFromDocument, VatIdsFromDocument))
                return false;
            if (!CompareList(other.SenderBankDataFoundOnDocument, SenderBankDataFoundOnDocument))
                return false;
            if (!Object.Equals(other.Doctype, Doctype))
                return false;
            if (!Object.Equals(other.SubDoctype, SubDoctype))
                return false;
            if (!Object.Equals(other.Currency, Currency))
                return false;
            // Reached only when every compared member matched.
            return true;
        }

        /// <summary>
        /// Compares two lists of string fields by count and then position by position. A null list
        /// equals only another null list. A null entry matches only a null entry at the same index.
        /// Every other pair is compared with the first field's Equals. For example, [a, null]
        /// against [a, null] is equal, while [a] against [a, b] fails on the count.
        /// </summary>
        private bool CompareList(List<ValidationInputField<string>> list1, List<ValidationInputField<string>> list2)
        {
            // Two absent lists count as equal, which matches how Object.Equals treats two null
            // single fields.
            if ((list1 == null) && (list2 == null))
                return true;
            // From here on, exactly one list or neither is null, so a single null means the lists
            // differ.
            if (list1 == null)
                return false;
            if (list2 == null)
                return false;
            // Checking the count first keeps the loop inside both lists and lets lists of unequal
            // length fail early.
            if (!(list1.Count == list2.Count))
                return false;
            for (int i = 0; i < list1.Count; i++)
            {
                ValidationInputField<string> v1 = list1[i];
                ValidationInputField<string> v2 = list2[i];
                // Two null entries at the same position match, and the loop moves on to the next
                // index.
                if ((v1 == null) && (v2 == null))
                {
                    continue;
                }
                // One null entry against a value is a mismatch. This check also keeps v1.Equals
                // from being called on null.
                if (v1 == null)
                    return false;
                if (v2 == null)
                    return false;
                // Delegates to ValidationInputField's own equality for the element pair.
                if (!v1.Equals(v2))
                    return false;
            }
            return true;
        }


        /// <summary>
        /// The object overload used by collections and Object.Equals. It handles the null and
        /// same-reference cases itself and then hands off to the typed overload.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // Requires the exact type, so an instance of a derived class never equals a plain
            // ValidationInputContainer here, even with identical fields.
            if (obj.GetType() != typeof (ValidationInputContainer))
                return false;
            // The cast is safe after the exact type check above, and the typed overload does the
            // member-wise comparison.
            return Equals((ValidationInputContainer) obj);
        }

        /// <summary>
        /// Combines the members' hash codes in a fixed order by multiplying the running value by
        /// 397 and XOR-ing in the next member's hash. A null member contributes 0. The order
        /// matters: swapping two lines changes the result for the same data.
        /// </summary>
        public override int GetHashCode()
        {
            // unchecked lets the repeated multiplication by 397 wrap around on overflow instead of
            // throwing, even in builds with overflow checking switched on.
            unchecked
            {
                // Seeds the running value with NetTotal's hash, or 0 when NetTotal is null.
                int hashCode = (NetTotal != null ? NetTotal.GetHashCode() : 0);
                // Worked step: if NetTotal hashes to 1 and VatTotal to 2, the result is (1*397) ^
                // 2 = 397 ^ 2 = 399, because bit 1 of 397 is clear. Each later line repeats this
                // pattern on the running value.
                hashCode = (hashCode*397) ^ (VatTotal != null ? VatTotal.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (Net1 != null ? Net1.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (Net2 != null ? Net2.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (Net3 != null ? Net3.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (GrossTotal != null ? GrossTotal.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (TaxRate1 != null ? TaxRate1.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (TaxRate2 != null ? TaxRate2.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (TaxRate3 != null ? TaxRate3.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (Vat1 != null ? Vat1.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (Vat2 != null ? Vat2.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (CostOfGoodsNet != null ? CostOfGoodsNet.GetHashCode() : 0);
                hashCode = (hashCode*397) ^
                           (PackagingAndDeliveryNet != null ? PackagingAndDeliveryNet.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (PackagingNet != null ? PackagingNet.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (DeliveryNet != null ? DeliveryNet.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (UsedPartTax != null ? UsedPartTax.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (NoDecimalPlaceDiffValue != null ? NoDecimalPlaceDiffValue.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (SumWages != null ? SumWages.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (WageSumWages != null ? WageSumWages.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (SumParts != null ? SumParts.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (WageSumParts != null ? WageSumParts.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (SumPaint != null ? SumPaint.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (WageSumPaint != null ? WageSumPaint.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (SumAdditionalCosts != null ? SumAdditionalCosts.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (WageSumAdditionalCosts != null ? WageSumAdditionalCosts.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (SumGoodwill != null ? SumGoodwill.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (SumDiscount != null ? SumDiscount.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (SumAdditionalCharge != null ? SumAdditionalCharge.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (TimeBase != null ? TimeBase.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (TimeBasePaint != null ? TimeBasePaint.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (NFANetTotal != null ? NFANetTotal.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (NFAVatTotal != null ? NFAVatTotal.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (NFAGross != null ? NFAGross.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (UPE != null ? UPE.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (CalculatedUPE != null ? CalculatedUPE.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (InvoiceDate != null ? InvoiceDate.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (PerformanceDate != null ? PerformanceDate.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (PerformanceDateEnd != null ? PerformanceDateEnd.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (ReceiptDate != null ? ReceiptDate.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (InvoiceNumber != null ? InvoiceNumber.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (OrderNo != null ? OrderNo.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (DeliveryNoteNumber != null ? DeliveryNoteNumber.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (JobNumber != null ? JobNumber.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (JobNumberCheckStatus != null ? JobNumberCheckStatus.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (OrderCheckStatus != null ? OrderCheckStatus.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (DeliveryCheckStatus != null ? DeliveryCheckStatus.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (SenderNo != null ? SenderNo.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (SenderNo2 != null ? SenderNo2.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (ReceiverNo != null ? ReceiverNo.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (FirstLicenseDate != null ? FirstLicenseDate.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (Manufacturer != null ? Manufacturer.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (DATECode != null ? DATECode.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (AudatexTypecode != null ? AudatexTypecode.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (ManufacturerKeyNo != null ? ManufacturerKeyNo.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (TypeKeyNo != null ? TypeKeyNo.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (LicensePlateNo != null ? LicensePlateNo.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (MainType != null ? MainType.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (SubType != null ? SubType.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (EnginePerformance != null ? EnginePerformance.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (EngineDisplacement != null ? EngineDisplacement.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (BodyType != null ? BodyType.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (EngineType != null ? EngineType.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (FuelType != null ? FuelType.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (VIN != null ? VIN.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (Mileage != null ? Mileage.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (Color != null ? Color.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (PaintingType != null ? PaintingType.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (ReleaseNumber != null ? ReleaseNumber.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (Doors != null ? Doors.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (BasicType != null ? BasicType.GetHashCode() : 0);
                // FieldSource is a non-nullable enum, so it needs no null guard and always
                // contributes its value's hash.
                hashCode = (hashCode*397) ^ FieldSource.GetHashCode();
                hashCode = (hashCode*397) ^ (LineItemTables != null ? LineItemTables.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (AmountForPaymentGross != null ? AmountForPaymentGross.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (AmountForPaymentNet != null ? AmountForPaymentNet.GetHashCode() : 0);
                hashCode = (hashCode*397) ^
                           (AmountForPaymentModification1 != null ? AmountForPaymentModification1.GetHashCode() : 0);
                hashCode = (hashCode*397) ^
                           (AmountForPaymentModification2 != null ? AmountForPaymentModification2.GetHashCode() : 0);
                hashCode = (hashCode*397) ^
                           (AmountForPaymentModification3 != null ? AmountForPaymentModification3.GetHashCode() : 0);
                hashCode = (hashCode*397) ^
                           (AmountForPaymentModification4 != null ? AmountForPaymentModification4.GetHashCode() : 0);
                hashCode = (hashCode*397) ^
                           (TotalAvisGrossBeforeCashDiscount != null
                                ? TotalAvisGrossBeforeCashDiscount.GetHashCode()
                                : 0);
                hashCode = (hashCode*397) ^
                           (TotalAvisPositionCashDiscount != null ? TotalAvisPositionCashDiscount.GetHashCode() : 0);
                hashCode = (hashCode*397) ^
                           (TotalAvisGrossAfterCashDiscount != null
                                ? TotalAvisGrossAfterCashDiscount.GetHashCode()
                                : 0);
                hashCode = (hashCode*397) ^
                           (CalculatedPaintMaterial != null ? CalculatedPaintMaterial.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (NetTotalWeight != null ? NetTotalWeight.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (GrossTotalWeight != null ? GrossTotalWeight.GetHashCode() : 0);
                hashCode = (hashCode*397) ^
                           (SenderTaxIdFromDatabase != null ? SenderTaxIdFromDatabase.GetHashCode() : 0);
                hashCode = (hashCode*397) ^
                           (SenderVatIdFromDatabase != null ? SenderVatIdFromDatabase.GetHashCode() : 0);
                hashCode = (hashCode*397) ^
                           (SenderIbansFromDatabase != null ? SenderIbansFromDatabase.GetHashCode() : 0);
                hashCode = (hashCode*397) ^
                           (SenderBankAccountsFromDatabase != null
                                ? SenderBankAccountsFromDatabase.GetHashCode()
                                : 0);
                hashCode = (hashCode*397) ^
                           (SenderBankDataFromDbFoundOnDocument != null
                                ? SenderBankDataFromDbFoundOnDocument.GetHashCode()
                                : 0);
                hashCode = (hashCode*397) ^
                           (SenderTaxIdFromDbFoundOnDocument != null
                                ? SenderTaxIdFromDbFoundOnDocument.GetHashCode()
                                : 0);
                hashCode = (hashCode*397) ^
                           (SenderVatIdFromDbFoundOnDocument != null
                                ? SenderVatIdFromDbFoundOnDocument.GetHashCode()
                                : 0);
                hashCode = (hashCode*397) ^
                           (IbansFromDocument != null ? IbansFromDocument.GetHashCode() : 0);
                hashCode = (hashCode*397) ^
                           (VatIdsFromDocument != null ? VatIdsFromDocument.GetHashCode() : 0);
                hashCode = (hashCode*397) ^
                           (TaxIdsFromDocument != null ? TaxIdsFromDocument.GetHashCode() : 0);
                hashCode = (hashCode*397) ^
                           (BankAccountsFromDocument != null ? BankAccountsFromDocument.GetHashCode() : 0);
                hashCode = (hashCode*397) ^
                           (BankDataCheckStatus != null ? BankDataCheckStatus.GetHashCode() : 0);
                hashCode = (hashCode*397) ^
                           (BankDataCheckText != null ? BankDataCheckText.GetHashCode() : 0);
                hashCode = (hashCode*397) ^
                           (ReceiverVatIdFromDatabase != null ? ReceiverVatIdFromDatabase.GetHashCode() : 0);
                hashCode = (hashCode*397) ^
                           (ReceiverVatIdFromDbFoundOnDocument != null
                                ? ReceiverVatIdFromDbFoundOnDocument.GetHashCode()
                                : 0);
                hashCode = (hashCode*397) ^ (Doctype != null ? Doctype.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (SubDoctype != null ? SubDoctype.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (Currency != null ? Currency.GetHashCode() : 0);

                // The wrapped result can be any int, negative values included.
                return hashCode;
            }
        }

        /// <summary>
        /// The document type, wrapped like every other value. Together with SubDoctype and
        /// Currency, it is compared in Equals. ResetAmountChangeStates and
        /// ResetAmountValidityStates treat it as part of the amount group.
        /// </summary>
        public ValidationInputField<string> Doctype { get; set; }

        public ValidationInputField<string> SubDoctype { get; set; }


        public ValidationInputField<string> Currency { get; set; }

        /// <summary>
        /// NetTotal's Value and CalculatedValue are both read by NetDifference. Assigning null here
        /// would make NetDifference and the amount counters throw a NullReferenceException.
        /// </summary>
        public ValidationInputField<decimal?> NetTotal { get; set; }

        /// <summary>
        /// Created in the constructor and carried over by DeepCopy. None of the safe-field
        /// counters, change-state resets or validity helpers in this class touch it.
        /// </summary>
        public ValidationInputField<decimal?> HouseholdServiceAmount { get; set; }

        public ValidationInputField<decimal?> VatTotal { get; set; }

        public ValidationInputField<decimal?> Net1 { get; set; }

        public ValidationInputField<decimal?> Net2 { get; set; }

        public ValidationInputField<decimal?> Net3 { get; set; }

        public ValidationInputField<decimal?> GrossTotal { get; set; }

        /// <summary>
        /// Obsolete alias that reads and writes GrossTotal, so both names share one field object.
        /// The reflection helpers AllValidationInputFields and GetAllFields read this property too,
        /// so GrossTotal's field appears twice in their results.
        /// </summary>
        [Obsolete("Use GrossTotal")]
        public ValidationInputField<decimal?> Gross
        {
            get { return GrossTotal; }
            set { GrossTotal = value; }
        }


        /// <summary>
        /// The three tax rates count toward GetSafeFieldCountForAmount and are cleared by
        /// ResetAmountValidityStates. SetAmountValidityStatesToWrongIfNotSet leaves them as they
        /// are.
        /// </summary>
        public ValidationInputField<decimal?> TaxRate1 { get; set; }

        public ValidationInputField<decimal?> TaxRate2 { get; set; }

        public ValidationInputField<decimal?> TaxRate3 { get; set; }

        public ValidationInputField<decimal?> Vat1 { get; set; }

        public ValidationInputField<decimal?> Vat2 { get; set; }

        /// <summary>
        /// CostOfGoodsNet, PackagingAndDeliveryNet, PackagingNet and DeliveryNet do not count
        /// toward the safe amount count and are not in GetAmountFields. They do take part in the
        /// validity reset and in the wrong-by-calculation marking.
        /// </summary>
        public ValidationInputField<decimal?> CostOfGoodsNet { get; set; }

        public ValidationInputField<decimal?> PackagingAndDeliveryNet { get; set; }

        public ValidationInputField<decimal?> PackagingNet { get; set; }

        public ValidationInputField<decimal?> DeliveryNet { get; set; }

        public ValidationInputField<decimal?> UsedPartTax { get; set; }

        /// <summary>
        /// Counted, listed, reset and marked like the other amount fields, even though it holds a
        /// difference rather than a total.
        /// </summary>
        public ValidationInputField<decimal?> NoDecimalPlaceDiffValue { get; set; }

        public ValidationInputField<decimal?> SumWages { get; set; }

        public ValidationInputField<decimal?> WageSumWages { get; set; }

        public ValidationInputField<decimal?> SumParts { get; set; }

        public ValidationInputField<decimal?> WageSumParts { get; set; }

        public ValidationInputField<decimal?> SumPaint { get; set; }

        public ValidationInputField<decimal?> WageSumPaint { get; set; }

        public ValidationInputField<decimal?> SumAdditionalCosts { get; set; }

        public ValidationInputField<decimal?> WageSumAdditionalCosts { get; set; }

        public ValidationInputField<decimal?> SumGoodwill { get; set; }

        public ValidationInputField<decimal?> SumDiscount { get; set; }

        public ValidationInputField<decimal?> SumAdditionalCharge { get; set; }

        /// <summary>
        /// TimeBase and TimeBasePaint wrap nullable ints rather than decimals. They appear in
        /// Equals, GetHashCode and DeepCopy, but in none of the count or reset helpers.
        /// </summary>
        public ValidationInputField<Int32?> TimeBase { get; set; }

        public ValidationInputField<Int32?> TimeBasePaint { get; set; }

        /// <summary>
        /// The NFA totals, UPE and CalculatedUPE are compared, hashed and deep-copied. No counter,
        /// change-state reset or validity helper in this class reads them.
        /// </summary>
        public ValidationInputField<decimal?> NFANetTotal { get; set; }

        public ValidationInputField<decimal?> NFAVatTotal { get; set; }

        public ValidationInputField<decimal?> NFAGross { get; set; }

        public ValidationInputField<decimal?> UPE { get; set; }

        public ValidationInputField<decimal?> CalculatedUPE { get; set; }

        /// <summary>
        /// Counted by GetSafeFieldCountForAmount and cleared by ResetAmountValidityStates. It is
        /// not in GetAmountFields, and only its StateChanged flag is cleared, inside
        /// ResetVehicleChangeStates.
        /// </summary>
        public ValidationInputField<decimal?> CalculatedPaintMaterial { get; set; }

        /// <summary>
        /// InvoiceDate and the other three dates form the invoice category together with
        /// InvoiceNumber. Each of these five adds at most 1 to GetSafeFieldCountForInvoice.
        /// </summary>
        public ValidationInputField<DateTime> InvoiceDate { get; set; }

        public ValidationInputField<DateTime> PerformanceDate { get; set; }

        public ValidationInputField<DateTime> PerformanceDateEnd { get; set; }

        public ValidationInputField<DateTime> ReceiptDate { get; set; }

        public ValidationInputField<string> InvoiceNumber { get; set; }

        public ValidationInputField<IValueRow> OrderNo { get; set; }

        public ValidationInputField<IValueRow> DeliveryNoteNumber { get; set; }

        public ValidationInputField<IValueRow> JobNumber { get; set; }

        /// <summary>
        /// The three check-status fields hold string results beside the IValueRow numbers they
        /// refer to. They are compared, hashed and copied, but not reset by
        /// ResetInvoiceChangeStates.
        /// </summary>
        public ValidationInputField<string> OrderCheckStatus { get; set; }

        public ValidationInputField<string> DeliveryCheckStatus { get; set; }

        public ValidationInputField<string> JobNumberCheckStatus { get; set; }

        /// <summary>
        /// The bank-data check result and its text. Both are cleared in the sender validation group
        /// of ResetChangeStates through ResetChangeStateForField.
        /// </summary>
        public ValidationInputField<string> BankDataCheckStatus { get; set; }

        public ValidationInputField<string> BankDataCheckText { get; set; }

        public ValidationInputField<string> SenderNo { get; set; }

        public ValidationInputField<string> SenderNo2 { get; set; }

        /// <summary>
        /// ReceiverNo is exposed a second time as ExternalClientNumber, so both names read and
        /// write the same field object.
        /// </summary>
        public ValidationInputField<string> ReceiverNo { get; set; }

        /// <summary>
        /// Alias without an Obsolete attribute. Writing either name replaces the field that the
        /// other name returns, and reflection over public properties yields this field twice.
        /// </summary>
        public ValidationInputField<string> ExternalClientNumber
        {
            get { return ReceiverNo; }
            set { ReceiverNo = value; }
        }


        /// <summary>
        /// These lists hold several string fields found on the document or read from the database.
        /// The constructor starts each one empty. Equals compares them with CompareList, and
        /// DeepCopy copies them with CopyList.
        /// </summary>
        public List<ValidationInputField<string>> IbansFromDocument { get; set; }

        public List<ValidationInputField<string>> BankAccountsFromDocument { get; set; }

        public List<ValidationInputField<string>> VatIdsFromDocument { get; set; }

        public List<ValidationInputField<string>> TaxIdsFromDocument { get; set; }

        public List<ValidationInputField<string>> SenderIbansFromDatabase { get; set; }

        public List<ValidationInputField<string>> SenderBankAccountsFromDatabase { get; set; }

        /// <summary>
        /// A single sender tax id looked up from the database. Its change flags are cleared in the
        /// sender validation group.
        /// </summary>
        public ValidationInputField<string> SenderTaxIdFromDatabase { get; set; }

        public ValidationInputField<string> SenderVatIdFromDatabase { get; set; }


        /// <summary>
        /// Marked obsolete with the error flag, so any code that names it fails to compile. The
        /// constructor never sets it, so it stays null, and the reflection helpers drop it because
        /// the as-cast of null yields null.
        /// </summary>
        [Obsolete("Use SenderBankDataFromDbFoundOnDocument",true)]
        public ValidationInputField<string> SenderIbanFromDbFoundOnDocument { get; set; }

        public ValidationInputField<string> SenderVatIdFromDbFoundOnDocument { get; set; }

        public ValidationInputField<string> SenderTaxIdFromDbFoundOnDocument { get; set; }

        /// <summary>
        /// Takes the role of the obsolete SenderIbanFromDbFoundOnDocument. Equals, GetHashCode,
        /// DeepCopy and the sender change-state reset all include it.
        /// </summary>
        public ValidationInputField<string> SenderBankDataFromDbFoundOnDocument { get; set; }

        /// <summary>
        /// A list of string fields, compared with CompareList and copied with CopyList like the
        /// other lists. It is not among the lists passed to ResetList.
        /// </summary>
        public List<ValidationInputField<string>> SenderBankDataFoundOnDocument { get; set; }

        public ValidationInputField<string> ReceiverVatIdFromDatabase { get; set; }

        public ValidationInputField<string> ReceiverVatIdFromDbFoundOnDocument { get; set; }

        public ValidationInputField<DateTime> FirstLicenseDate { get; set; }

        public ValidationInputField<string> Manufacturer { get; set; }

        /// <summary>
        /// The constructor gives this field the display name "Dat-E-Code", which differs from the
        /// property name. A lookup by property name through GetByPropName must therefore use
        /// "DATECode".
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
        /// Doors wraps a nullable int. It counts toward the vehicle safe count, and its change
        /// flags are cleared with the other vehicle fields.
        /// </summary>
        public ValidationInputField<int?> Doors { get; set; }

        public ValidationInputField<string> BasicType { get; set; }

        /// <summary>
        /// The payment amounts and their four modifications count toward the amount category. They
        /// are also cleared by both amount reset methods and marked by
        /// SetAmountValidityStatesToWrongIfNotSet.
        /// </summary>
        public ValidationInputField<decimal?> AmountForPaymentGross { get; set; }

        public ValidationInputField<decimal?> AmountForPaymentNet { get; set; }

        public ValidationInputField<decimal?> AmountForPaymentModification1 { get; set; }

        public ValidationInputField<decimal?> AmountForPaymentModification2 { get; set; }

        public ValidationInputField<decimal?> AmountForPaymentModification3 { get; set; }

        public ValidationInputField<decimal?> AmountForPaymentModification4 { get; set; }

        /// <summary>
        /// The three TotalAvis totals are treated exactly like the payment amounts by every counter
        /// and reset in this class.
        /// </summary>
        public ValidationInputField<decimal?> TotalAvisGrossBeforeCashDiscount { get; set; }

        public ValidationInputField<decimal?> TotalAvisPositionCashDiscount { get; set; }

        public ValidationInputField<decimal?> TotalAvisGrossAfterCashDiscount { get; set; }

        /// <summary>
        /// The weight fields are not counted as safe amount fields and are not in GetAmountFields.
        /// Their change flags, validity reset and wrong-by-calculation marking do run with the
        /// amount group.
        /// </summary>
        public ValidationInputField<decimal?> NetTotalWeight { get; set; }

        public ValidationInputField<decimal?> GrossTotalWeight { get; set; }

        /// <summary>
        /// Zeigt an, aus welcher Informationsquelle das Container erstellt wurde
        /// z.B. File-, Fax-, oder Mail
        /// </summary>
        public RecognitionSource FieldSource { get; set; }

        /// <summary>
        /// Die erste verfügbare Inputtable aus der Liste LineItemTables
        /// </summary>
        [Obsolete("Use GetLineItemTable(string name)")]
        public ValidationInputTable LineItems
        {
            // Returns Empty when no tables exist. Otherwise it returns the table named "Invoice
            // Line Items" from any source, or the first table in the list when no such table is
            // found. A null LineItemTables would throw a NullReferenceException at the Count
            // check.
            get
            {
                // Suche erst in der "Invoice Line Items"-Tabelle
                if (LineItemTables.Count > 0)
                {
                    // Uses the default RecognitionSource.Unknown, so a table from any source can
                    // match.
                    ValidationInputTable result = GetLineItemTable("Invoice Line Items");
                    // The fallback takes the first table in list order, whatever its name. For
                    // example, with tables [Parts, Wages] and no table named "Invoice Line Items",
                    // Parts is returned.
                    return result != ValidationInputTable.Empty ? result : LineItemTables.FirstOrDefault();
                }
                // Returns the shared Empty table rather than null, so callers can use the result
                // without a null check.
                return ValidationInputTable.Empty;
            }
        }

        /// <summary>
        /// The constructor starts this as an empty list. LineItems, GetLineItemTable,
        /// ContainsTable, the line-item counts, the change-state reset and DeepCopy all read it
        /// without a null check.
        /// </summary>
        public List<ValidationInputTable> LineItemTables { get; set; }

        /// <summary>
        /// The absolute gap between the net total read from the document and the net total
        /// calculated from the line items. The result is null when either value is missing.
        /// </summary>
        public decimal? NetDifference
        {
            get
            {
                // This reads NetTotal without a null check, so a container whose NetTotal was set
                // to null throws here. It also throws when reflection reads the property.
                decimal? netTotal = NetTotal.Value;
                decimal? totalFromPostions = NetTotal.CalculatedValue;
                // Lifted decimal subtraction yields null when either operand is null, so a missing
                // value propagates instead of being treated as 0.
                var diff = netTotal - totalFromPostions;
                // Worked example: a value of 100.00 with a calculated value of 102.50 gives -2.50,
                // which is returned as 2.50. Equal values return 0.
                return diff == null ? (decimal?)null : Math.Abs((decimal)diff);
            }
        }



        /// <summary>
        /// Gets a list of all ValidationInputField types
        /// </summary>
        /// <returns></returns>
        public IList<ISimpleValidationInputField> AllValidationInputFields()
        {
            // Builds a new list on every call by reading every public instance property through
            // reflection. A property is kept only when its value is a non-null
            // ISimpleValidationInputField.
            List<ISimpleValidationInputField> result = new List<ISimpleValidationInputField>();

            Type test = GetType();
            // Reflection does not promise any particular property order. Callers must not rely on
            // the position of a field in the result.
            PropertyInfo[] props = test.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (var prop in props)
            {
                // Values that are not validation fields become null through the as-cast and are
                // skipped. This includes the string-field lists, the bools, the counts and the
                // enum. Because of this, entries inside the lists never appear in the result.
                var validationInputField = prop.GetValue(this, null) as ISimpleValidationInputField;
                if (validationInputField != null)
                    result.Add(validationInputField);
            }

            // Aliases such as Gross and ExternalClientNumber add a second reference to a field
            // object that is already in the list.
            return result;
        }

        /// <summary>
        /// Gibt eine InputTabelle mit entsprechendem Namen zurück.
        /// 
        /// </summary>
        /// <param name="name">Name der Input Tabelle</param>
        /// <param name="recognitionSource">Quelle des Inputs</param>
        /// <returns>Die erste Tabelle, die den Namen "name" trägt</returns>
        public ValidationInputTable GetLineItemTable(string name, RecognitionSource recognitionSource = RecognitionSource.Unknown)
        {
            // A null, empty or whitespace name skips the search entirely.
            if (!string.IsNullOrWhiteSpace(name))
            {
                // Names are matched case-sensitively with an ordinal comparison.
                // RecognitionSource.Unknown as the argument means any source, and the first
                // match in list order wins.
                ValidationInputTable result =
                    LineItemTables.FirstOrDefault(
                        v => v.Name != null && v.Name.Equals(name, StringComparison.Ordinal) &&
                             (recognitionSource == RecognitionSource.Unknown || v.RecognitionSource == recognitionSource));
                // When no table matches, the shared Empty table comes back instead of null. This
                // is the value LineItems compares against.
                return result ?? ValidationInputTable.Empty;
			}
            // Also Empty, so every path returns a table and never null.
            return ValidationInputTable.Empty;
        }

        /// <summary>
        /// Returns a deep Copy of this instance
        /// </summary>
        /// <returns></returns>
        public ValidationInputContainer DeepCopy()
        {
            // Copies each field through its own DeepCopy and passes FieldSource by value. The
            // line-item tables and the string lists are copied after the object initializer.
            // IsFinal, SafeFieldCount, SafeAmountFieldCount and the cached field list are not set
            // here, so the copy starts with their defaults: null, 0, 0 and no cache.
            var copy = new ValidationInputContainer
            {
                NetTotal = NetTotal.DeepCopy(),
                Net1 = Net1.DeepCopy(),
                Net2 = Net2.DeepCopy(),
                Net3 = Net3.DeepCopy(),
                GrossTotal = GrossTotal.DeepCopy(),
                HouseholdServiceAmount = HouseholdServiceAmount.DeepCopy(),
                TaxRate1 = TaxRate1.DeepCopy(),
                TaxRate2 = TaxRate2.DeepCopy(),
                TaxRate3 = TaxRate3.DeepCopy(),
                Vat1 = Vat1.DeepCopy(),
                Vat2 = Vat2.DeepCopy(),
                VatTotal = VatTotal.DeepCopy(),
                UsedPartTax = UsedPartTax.DeepCopy(),
                NoDecimalPlaceDiffValue = NoDecimalPlaceDiffValue.DeepCopy(),
                PackagingAndDeliveryNet = PackagingAndDeliveryNet.DeepCopy(),
                PackagingNet = PackagingNet.DeepCopy(),
                DeliveryNet = DeliveryNet.DeepCopy(),
                CostOfGoodsNet = CostOfGoodsNet.DeepCopy(),
                SumWages = SumWages.DeepCopy(),
                SumParts = SumParts.DeepCopy(),
                SumPaint = SumPaint.DeepCopy(),
                SumAdditionalCosts = SumAdditionalCosts.DeepCopy(),
                SumGoodwill = SumGoodwill.DeepCopy(),
                SumDiscount = SumDiscount.DeepCopy(),
                SumAdditionalCharge = SumAdditionalCharge.DeepCopy(),
                FieldSource = FieldSource,
                Mileage = Mileage.DeepCopy(),
                VIN = VIN.DeepCopy(),
                WageSumAdditionalCosts = WageSumAdditionalCosts.DeepCopy(),
                WageSumPaint = WageSumPaint.DeepCopy(),
                WageSumParts = WageSumParts.DeepCopy(),
                WageSumWages = WageSumWages.DeepCopy(),
                AudatexTypecode = AudatexTypecode.DeepCopy(),
                BodyType = BodyType.DeepCopy(),
                Color = Color.DeepCopy(),
                DATECode = DATECode.DeepCopy(),
                EngineDisplacement = EngineDisplacement.DeepCopy(),
                EnginePerformance = EnginePerformance.DeepCopy(),
                EngineType = EngineType.DeepCopy(),
                FirstLicenseDate = FirstLicenseDate.DeepCopy(),
                FuelType = FuelType.DeepCopy(),
                InvoiceDate = InvoiceDate.DeepCopy(),
                InvoiceNumber = InvoiceNumber.DeepCopy(),
                LicensePlateNo = LicensePlateNo.DeepCopy(),
                MainType = MainType.DeepCopy(),
                Manufacturer = Manufacturer.DeepCopy(),
                ManufacturerKeyNo = ManufacturerKeyNo.DeepCopy(),
                PaintingType = PaintingType.DeepCopy(),
                PerformanceDate = PerformanceDate.DeepCopy(),
                PerformanceDateEnd = PerformanceDateEnd.DeepCopy(),
                ReceiptDate = ReceiptDate.DeepCopy(),
                SubType = SubType.DeepCopy(),
                TypeKeyNo = TypeKeyNo.DeepCopy(),
                ReleaseNumber = ReleaseNumber.DeepCopy(),
                Doors = Doors.DeepCopy(),
                BasicType = BasicType.DeepCopy(),
                SenderNo = SenderNo.DeepCopy(),
                SenderNo2 = SenderNo2.DeepCopy(),
                ReceiverNo = ReceiverNo.DeepCopy(),
                OrderNo = OrderNo.DeepCopy(),
                DeliveryNoteNumber = DeliveryNoteNumber.DeepCopy(),
                JobNumber = JobNumber.DeepCopy(),
                OrderCheckStatus = OrderCheckStatus.DeepCopy(),
                DeliveryCheckStatus = DeliveryCheckStatus.DeepCopy(),
                JobNumberCheckStatus = JobNumberCheckStatus.DeepCopy(),
                TimeBase = TimeBase.DeepCopy(),
                TimeBasePaint = TimeBasePaint.DeepCopy(),
                NFAGross = NFAGross.DeepCopy(),
                NFANetTotal = NFANetTotal.DeepCopy(),
                NFAVatTotal = NFAVatTotal.DeepCopy(),
                UPE = UPE.DeepCopy(),
                CalculatedUPE = CalculatedUPE.DeepCopy(),
                CalculatedPaintMaterial = CalculatedPaintMaterial.DeepCopy(),
                AmountForPaymentGross = AmountForPaymentGross.DeepCopy(),
                AmountForPaymentNet = AmountForPaymentNet.DeepCopy(),
                AmountForPaymentModification1 = AmountForPaymentModification1.DeepCopy(),
                AmountForPaymentModification2 = AmountForPaymentModification2.DeepCopy(),
                AmountForPaymentModification3 = AmountForPaymentModification3.DeepCopy(),
                AmountForPaymentModification4 = AmountForPaymentModification4.DeepCopy(),
                TotalAvisGrossBeforeCashDiscount = TotalAvisGrossBeforeCashDiscount.DeepCopy(),
                TotalAvisPositionCashDiscount = TotalAvisPositionCashDiscount.DeepCopy(),
                TotalAvisGrossAfterCashDiscount = TotalAvisGrossAfterCashDiscount.DeepCopy(),
                NetTotalWeight = NetTotalWeight.DeepCopy(),
                GrossTotalWeight = GrossTotalWeight.DeepCopy(),
                BankDataCheckStatus = BankDataCheckStatus.DeepCopy(),
                BankDataCheckText = BankDataCheckText.DeepCopy(),
                SenderBankDataFromDbFoundOnDocument = SenderBankDataFromDbFoundOnDocument.DeepCopy(),
                SenderTaxIdFromDatabase = SenderTaxIdFromDatabase.DeepCopy(),
                SenderVatIdFromDatabase = SenderVatIdFromDatabase.DeepCopy(),
                SenderTaxIdFromDbFoundOnDocument = SenderTaxIdFromDbFoundOnDocument.DeepCopy(),
                SenderVatIdFromDbFoundOnDocument = SenderVatIdFromDbFoundOnDocument.DeepCopy(),
                ReceiverVatIdFromDatabase = ReceiverVatIdFromDatabase.DeepCopy(),
                ReceiverVatIdFromDbFoundOnDocument = ReceiverVatIdFromDbFoundOnDocument.DeepCopy(),
                Doctype = Doctype.DeepCopy(),
                SubDoctype = SubDoctype.DeepCopy(),
                Currency = Currency.DeepCopy()
            };
            // The constructor has already created an empty table list for the copy. Clearing it
            // keeps the copy from holding anything other than the copied tables.
            copy.LineItemTables.Clear();
            // Copies the tables one by one in their original order, so a position-wise comparison
            // in Equals lines up table by table.
            foreach (ValidationInputTable table in LineItemTables)
            {
                copy.LineItemTables.Add(table.DeepCopy());
            }
            // CopyList keeps a null source list as null and otherwise builds a new list of copied
            // entries. None of the copied lists share an instance with the source.
            copy.SenderBankDataFoundOnDocument = CopyList(SenderBankDataFoundOnDocument);
            copy.SenderBankAccountsFromDatabase = CopyList(SenderBankAccountsFromDatabase);
            copy.BankAccountsFromDocument = CopyList(BankAccountsFromDocument);
            copy.SenderIbansFromDatabase = CopyList(SenderIbansFromDatabase);
            copy.IbansFromDocument = CopyList(IbansFromDocument);
            copy.TaxIdsFromDocument = CopyList(TaxIdsFromDocument);
            copy.VatIdsFromDocument = CopyList(VatIdsFromDocument);
            return copy;
        }

        /// <summary>
        /// Returns a new list of copied entries in the same order, or null for a null source. An
        /// empty source gives a new empty list.
        /// </summary>
        private List<ValidationInputField<string>> CopyList(List<ValidationInputField<string>> source)
        {
            // Keeps null distinct from empty, which CompareList relies on when a copy is compared
            // with its source.
            if (source == null)
                return null;
            List<ValidationInputField<string>> copy = new List<ValidationInputField<string>>();
            foreach (var s in source)
            {
                // Each entry is copied through the field's own DeepCopy, so changing an entry of
                // the copy does not reach the source list.
                copy.Add(s.DeepCopy());
            }
            return copy;
        }



        /// <summary>
        /// Creates a named field object for every field property except the obsolete
        /// SenderIbanFromDbFoundOnDocument. It also creates empty lists for the tables and the
        /// string lists. The rest of the class depends on this, because its helpers dereference
        /// fields without null checks.
        /// </summary>
        public ValidationInputContainer()
        {
          
            // Each field gets a name string passed to its constructor. Apart from DATECode, each
            // name here matches its property name.
            Net1 = new ValidationInputField<decimal?>("Net1");
            Net2 = new ValidationInputField<decimal?>("Net2");
            Net3 = new ValidationInputField<decimal?>("Net3");
            NetTotal = new ValidationInputField<decimal?>("NetTotal");
            GrossTotal = new ValidationInputField<decimal?>("GrossTotal");
            HouseholdServiceAmount = new ValidationInputField<decimal?>("HouseholdServiceAmount");
            TaxRate1 = new ValidationInputField<decimal?>("TaxRate1");
            TaxRate2 = new ValidationInputField<decimal?>("TaxRate2");
            TaxRate3 = new ValidationInputField<decimal?>("TaxRate3");
            Vat1 = new ValidationInputField<decimal?>("Vat1");
            Vat2 = new ValidationInputField<decimal?>("Vat2");
            UsedPartTax = new ValidationInputField<decimal?>("UsedPartTax");
            NoDecimalPlaceDiffValue = new ValidationInputField<decimal?>("NoDecimalPlaceDiffValue");
            VatTotal = new ValidationInputField<decimal?>("VatTotal");
            PackagingAndDeliveryNet = new ValidationInputField<decimal?>("PackagingAndDeliveryNet");
            PackagingNet = new ValidationInputField<decimal?>("PackagingNet");
            DeliveryNet = new ValidationInputField<decimal?>("DeliveryNet");
            CostOfGoodsNet = new ValidationInputField<decimal?>("CostOfGoodsNet");
            SumParts = new ValidationInputField<decimal?>("SumParts");
            SumWages = new ValidationInputField<decimal?>("SumWages");
            SumPaint = new ValidationInputField<decimal?>("SumPaint");
            SumAdditionalCosts = new ValidationInputField<decimal?>("SumAdditionalCosts");
            WageSumAdditionalCosts = new ValidationInputField<decimal?>("WageSumAdditionalCosts");
            WageSumPaint = new ValidationInputField<decimal?>("WageSumPaint");
            WageSumParts = new ValidationInputField<decimal?>("WageSumParts");
            WageSumWages = new ValidationInputField<decimal?>("WageSumWages");
            SumGoodwill = new ValidationInputField<decimal?>("SumGoodwill");
            SumDiscount = new ValidationInputField<decimal?>("SumDiscount");
            SumAdditionalCharge = new ValidationInputField<decimal?>("SumAdditionalCharge");
            TimeBase = new ValidationInputField<int?>("TimeBase");
            TimeBasePaint = new ValidationInputField<int?>("TimeBasePaint");
            InvoiceDate = new ValidationInputField<DateTime>("InvoiceDate");
            PerformanceDate = new ValidationInputField<DateTime>("PerformanceDate");
            PerformanceDateEnd = new ValidationInputField<DateTime>("PerformanceDateEnd");
            ReceiptDate = new ValidationInputField<DateTime>("ReceiptDate");
            InvoiceNumber = new ValidationInputField<string>("InvoiceNumber");
            OrderNo = new ValidationInputField<IValueRow>("OrderNo");
            DeliveryNoteNumber = new ValidationInputField<IValueRow>("DeliveryNoteNumber");
            JobNumber = new ValidationInputField<IValueRow>("JobNumber");
            OrderCheckStatus = new ValidationInputField<string>("OrderCheckStatus");
            DeliveryCheckStatus = new ValidationInputField<string>("DeliveryCheckStatus");
            JobNumberCheckStatus = new ValidationInputField<string>("JobNumberCheckStatus");
            BankDataCheckStatus = new ValidationInputField<string>("BankDataCheckStatus");
            BankDataCheckText = new ValidationInputField<string>("BankDataCheckText");
            Manufacturer = new ValidationInputField<string>("Manufacturer");
            // The only field whose name differs from its property name.
            DATECode = new ValidationInputField<string>("Dat-E-Code");
            AudatexTypecode = new ValidationInputField<string>("AudatexTypecode");
            ManufacturerKeyNo = new ValidationInputField<string>("ManufacturerKeyNo");
            TypeKeyNo = new ValidationInputField<string>("TypeKeyNo");
            LicensePlateNo = new ValidationInputField<string>("LicensePlateNo");
            MainType = new ValidationInputField<string>("MainType");
            SubType = new ValidationInputField<string>("SubType");
            Color = new ValidationInputField<string>("Color");
            PaintingType = new ValidationInputField<string>("PaintingType");
            VIN = new ValidationInputField<string>("VIN");
            EngineType = new ValidationInputField<string>("EngineType");
            FuelType = new ValidationInputField<string>("FuelType");
            BodyType = new ValidationInputField<string>("BodyType");
            EngineDisplacement = new ValidationInputField<decimal?>("EngineDisplacement");
            EnginePerformance = new ValidationInputField<decimal?>("EnginePerformance");
            Mileage = new ValidationInputField<decimal?>("Mileage");
            FirstLicenseDate = new ValidationInputField<DateTime>("FirstLicenseDate");
            ReleaseNumber = new ValidationInputField<string>("ReleaseNumber");
            BasicType = new ValidationInputField<string>("BasicType");
            Doors = new ValidationInputField<int?>("Doors");
            SenderNo = new ValidationInputField<string>("SenderNo");
            SenderNo2 = new ValidationInputField<string>("SenderNo2");
            ReceiverNo = new ValidationInputField<string>("ReceiverNo");
            // The table list starts empty, so LineItems returns Empty and the line-item counts
            // return 0 until tables are added.
            LineItemTables = new List<ValidationInputTable>();
            NFAGross = new ValidationInputField<decimal?>("NFAGross");
            NFANetTotal = new ValidationInputField<decimal?>("NFANetTotal");
            NFAVatTotal = new ValidationInputField<decimal?>("NFAVatTotal");
            UPE = new ValidationInputField<decimal?>("UPE");
            CalculatedUPE = new ValidationInputField<decimal?>("CalculatedUPE");
            CalculatedPaintMaterial = new ValidationInputField<decimal?>("CalculatedPaintMaterial");
            AmountForPaymentGross = new ValidationInputField<decimal?>("AmountForPaymentGross");
            AmountForPaymentNet = new ValidationInputField<decimal?>("AmountForPaymentNet");
            AmountForPaymentModification1 = new ValidationInputField<decimal?>("AmountForPaymentModification1");
            AmountForPaymentModification2 = new ValidationInputField<decimal?>("AmountForPaymentModification2");
            AmountForPaymentModification3 = new ValidationInputField<decimal?>("AmountForPaymentModification3");
            AmountForPaymentModification4 = new ValidationInputField<decimal?>("AmountForPaymentModification4");
            TotalAvisGrossBeforeCashDiscount = new ValidationInputField<decimal?>("TotalAvisGrossBeforeCashDiscount");
            TotalAvisPositionCashDiscount = new ValidationInputField<decimal?>("TotalAvisPositionCashDiscount");
            TotalAvisGrossAfterCashDiscount = new ValidationInputField<decimal?>("TotalAvisGrossAfterCashDiscount");
            NetTotalWeight = new ValidationInputField<decimal?>("NetTotalWeight");
            GrossTotalWeight = new ValidationInputField<decimal?>("GrossTotalWeight");

            // Every string list starts empty rather than null. In CompareList, a freshly built
            // container and one whose list was set to null therefore compare as different.
            SenderIbansFromDatabase = new List<ValidationInputField<string>>();
            SenderBankAccountsFromDatabase = new List<ValidationInputField<string>>();
            IbansFromDocument = new List<ValidationInputField<string>>();
            VatIdsFromDocument = new List<ValidationInputField<string>>();
            TaxIdsFromDocument = new List<ValidationInputField<string>>();
            BankAccountsFromDocument = new List<ValidationInputField<string>>();
            SenderTaxIdFromDatabase = new ValidationInputField<string>("SenderTaxIdFromDatabase");
            SenderVatIdFromDatabase = new ValidationInputField<string>("SenderVatIdFromDatabase");
            SenderTaxIdFromDbFoundOnDocument = new ValidationInputField<string>("SenderTaxIdFromDbFoundOnDocument");
            SenderVatIdFromDbFoundOnDocument = new ValidationInputField<string>("SenderVatIdFromDbFoundOnDocument");
            SenderBankDataFoundOnDocument = new List<ValidationInputField<string>>();
            SenderBankDataFromDbFoundOnDocument = new ValidationInputField<string>("SenderBankDataFromDbFoundOnDocument");
            ReceiverVatIdFromDatabase = new ValidationInputField<string>("ReceiverVatIdFromDatabase");
            ReceiverVatIdFromDbFoundOnDocument = new ValidationInputField<string>("ReceiverVatIdFromDbFoundOnDocument");
            Doctype = new ValidationInputField<String>("Doctype");
            SubDoctype = new ValidationInputField<String>("SubDoctype");
            Currency = new ValidationInputField<string>("Currency");

            // Unknown is the default source, which ToString then shows.
            FieldSource = RecognitionSource.Unknown;
        }


        /// <summary>
        /// Liefert die Anzahl korrekt identifizierter Felder für eine oder mehrere Kategorien.
        /// </summary>
        /// <returns></returns>
        public int GetSafeFieldCountFor(ValidationCategory category)
        {
            // Adds up the per-category safe counts for the requested category. Each case only
            // combines the helper counts below or sums the tables' own counts. Any call that
            // includes the amount count also overwrites SafeAmountFieldCount.
            int result;
            switch (category)
            {
                // For example, with GrossTotal, NetTotal and VatTotal safe and no other amount
                // field safe, this returns 3.
                case ValidationCategory.Amount:
                    result = GetSafeFieldCountForAmount();
                    break;
                case ValidationCategory.Invoice:
                    result = GetSafeFieldCountForInvoice();
                    break;
                case ValidationCategory.Vehicle:
                    result = GetSafeFieldCountForVehicle();
                    break;
                case ValidationCategory.Nornetix:
                    // Nornetix and Buchhaltung both count the amount fields plus the invoice
                    // fields.
                    result = GetSafeFieldCountForAmount() + GetSafeFieldCountForInvoice();
                    break;
				case ValidationCategory.Buchhaltung:
                    result = GetSafeFieldCountForAmount() + GetSafeFieldCountForInvoice(); 
                    break;
                // Combines the amount and vehicle counts. For example, 4 safe amount fields and 5
                // safe vehicle fields give 9.
                case ValidationCategory.Expertise:
                    result = GetSafeFieldCountForAmount() + GetSafeFieldCountForVehicle();
                    break;
                // The three line-item categories all return the same sum: each table's own safe
                // field count, added up over every table.
                case ValidationCategory.LineItemAmountRelaitons:
                    // Sum over an empty table list gives 0, so a container without tables scores 0
                    // here.
                    result = LineItemTables.Sum(v => v.GetSafeFieldCount());
                    break;
                case ValidationCategory.LineItemTaxes:
                    result = LineItemTables.Sum(v => v.GetSafeFieldCount());
                    break;
                case ValidationCategory.LineItemArticleNumbers:
                    result = LineItemTables.Sum(v => v.GetSafeFieldCount());
                    break;
                // Only the amount fields are counted, without the vehicle count that Expertise
                // adds.
                case ValidationCategory.ExpertiseWithoutDB:
                    result = GetSafeFieldCountForAmount();
                    break;
				case ValidationCategory.Fleet:  // Amount + vehicle of Recipient + vehicle of Buyer
                    result = GetSafeFieldCountForAmount() + GetSafeFieldCountForVehicle() + GetSafeFieldCountForVehicle(); 
                    break;
         
                default:
                    // Any category without a case here throws NotSupportedException, with the
                    // category name as the message.
                    throw new NotSupportedException(category.ToString());
            }
            return result;
        }

        /// <summary>
        /// Adds 1 for each amount field whose Validity reports safe. The count covers 34 fields,
        /// from GrossTotal through CalculatedPaintMaterial, so the result ranges from 0 to 34. A
        /// field that was set to null would throw a NullReferenceException when its Validity is
        /// read.
        /// </summary>
        public int GetSafeFieldCountForAmount()
        {
            int result = 0;
            result += GrossTotal.Validity.IsSafe() ? 1 : 0;
            result += NetTotal.Validity.IsSafe() ? 1 : 0;
            result += Net1.Validity.IsSafe() ? 1 : 0;
            result += Net2.Validity.IsSafe() ? 1 : 0;
            result += Net3.Validity.IsSafe() ? 1 : 0;
            result += TaxRate1.Validity.IsSafe() ? 1 : 0;
            result += TaxRate2.Validity.IsSafe() ? 1 : 0;
            result += TaxRate3.Validity.IsSafe() ? 1 : 0;
            result += Vat2.Validity.IsSafe() ? 1 : 0;
            result += Vat1.Validity.IsSafe() ? 1 : 0;
            result += VatTotal.Validity.IsSafe() ? 1 : 0;
            result += SumWages.Validity.IsSafe() ? 1 : 0;
            result += SumAdditionalCosts.Validity.IsSafe() ? 1 : 0;
            result += SumPaint.Validity.IsSafe() ? 1 : 0;
            result += SumParts.Validity.IsSafe() ? 1 : 0;
            result += WageSumAdditionalCosts.Validity.IsSafe() ? 1 : 0;
            result += WageSumPaint.Validity.IsSafe() ? 1 : 0;
            result += WageSumParts.Validity.IsSafe() ? 1 : 0;
            result += WageSumWages.Validity.IsSafe() ? 1 : 0;
            result += UsedPartTax.Validity.IsSafe() ? 1 : 0;
            result += NoDecimalPlaceDiffValue.Validity.IsSafe() ? 1 : 0;
            result += SumDiscount.Validity.IsSafe() ? 1 : 0;
            result += SumAdditionalCharge.Validity.IsSafe() ? 1 : 0;
            result += SumGoodwill.Validity.IsSafe() ? 1 : 0;
            result += AmountForPaymentGross.Validity.IsSafe() ? 1 : 0;
            result += AmountForPaymentNet.Validity.IsSafe() ? 1 : 0;
            result += AmountForPaymentModification1.Validity.IsSafe() ? 1 : 0;
            result += AmountForPaymentModification2.Validity.IsSafe() ? 1 : 0;
            result += AmountForPaymentModification3.Validity.IsSafe() ? 1 : 0;
            result += AmountForPaymentModification4.Validity.IsSafe() ? 1 : 0;
            result += TotalAvisGrossBeforeCashDiscount.Validity.IsSafe() ? 1 : 0;
            result += TotalAvisPositionCashDiscount.Validity.IsSafe() ? 1 : 0;
            result += TotalAvisGrossAfterCashDiscount.Validity.IsSafe() ? 1 : 0;
            result += CalculatedPaintMaterial.Validity.IsSafe() ? 1 : 0;
            // Writes the result into the backing field of SafeAmountFieldCount. Each call
            // therefore replaces any value stored there earlier through the property's setter.
            _safeAmountFieldCount = result;
            return result;
        }

        /// <summary>
        /// Gibt für Betragsfelder die Felder zurück die auch manuell bestätigt werden können.
        /// </summary>
        /// <returns></returns>
        public List<ISimpleValidationInputField> GetAmountFields()
        {
            // Returns a new list on each call, holding the same amount fields as the safe amount
            // count, in the same order, minus CalculatedPaintMaterial. That makes 33 entries. The
            // entries are the live field objects, not copies.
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


        /// <summary>
        /// Liefert die Anzahl "sicherer" Felder in der Fahrzeugkategorie
        /// </summary>
        /// <returns></returns>
        public int GetSafeFieldCountForVehicle()
        {
            // Adds 1 per vehicle field whose Validity reports safe, across 22 checks. Unlike the
            // amount count, this one stores nothing.
            int result = 0;
            result += Manufacturer.Validity.IsSafe() ? 1 : 0;
            result += DATECode.Validity.IsSafe() ? 1 : 0;
            result += AudatexTypecode.Validity.IsSafe() ? 1 : 0;
            result += ManufacturerKeyNo.Validity.IsSafe() ? 1 : 0;
            result += TypeKeyNo.Validity.IsSafe() ? 1 : 0;
            result += LicensePlateNo.Validity.IsSafe() ? 1 : 0;
            result += MainType.Validity.IsSafe() ? 1 : 0;
            result += SubType.Validity.IsSafe() ? 1 : 0;
            result += Color.Validity.IsSafe() ? 1 : 0;
            result += PaintingType.Validity.IsSafe() ? 1 : 0;
            result += VIN.Validity.IsSafe() ? 1 : 0;
            result += EngineType.Validity.IsSafe() ? 1 : 0;
            result += FuelType.Validity.IsSafe() ? 1 : 0;
            result += BodyType.Validity.IsSafe() ? 1 : 0;
            result += BodyType.Validity.IsSafe() ? 1 : 0;
            result += EngineDisplacement.Validity.IsSafe() ? 1 : 0;
            result += EnginePerformance.Validity.IsSafe() ? 1 : 0;
            result += Mileage.Validity.IsSafe() ? 1 : 0;
            result += FirstLicenseDate.Validity.IsSafe() ? 1 : 0;
            result += ReleaseNumber.Validity.IsSafe() ? 1 : 0;
            result += Doors.Validity.IsSafe() ? 1 : 0;
            result += BasicType.Validity.IsSafe() ? 1 : 0;

            return result;
        }

        /// <summary>
        /// Liefert die Anzahl "sicherer" Felder in der Rechnungskategorie
        /// </summary>
        /// <returns></returns>
        public int GetSafeFieldCountForInvoice()
        {
            // Counts safe values among the four dates and the invoice number, giving 0 to 5. For
            // example, a safe InvoiceDate and a safe InvoiceNumber with the rest unsafe gives 2.
            int result = 0;
            result += InvoiceDate.Validity.IsSafe() ? 1 : 0;
            result += PerformanceDate.Validity.IsSafe() ? 1 : 0;
            result += PerformanceDateEnd.Validity.IsSafe() ? 1 : 0;
            result += ReceiptDate.Validity.IsSafe() ? 1 : 0;
            result += InvoiceNumber.Validity.IsSafe() ? 1 : 0;

            return result;
        }

      
        /// <summary>
        /// Die HAuptsächlich für die Web-Oberfläche vorgesehen Methoden ChangedState auf Default zu setzen
        /// </summary>
        internal void ResetChangeStates()
        {
            // Clears the ValueChanged and StateChanged flags group by group, starting with the
            // line-item rows. Validity values are left alone. Only the fields named in each helper
            // are touched.
            ResetLineItemChangeStates();
            ResetAmountChangeStates();
            ResetInvoiceChangeStates();
            ResetAddressChangeStates();
            ResetVehicleChangeStates();
            ResetSenderValidationChangeStates();
        }

        /// <summary>
        /// Clears the sender and receiver id fields through the shared helper. It then clears every
        /// entry of six of the string lists.
        /// </summary>
        private void ResetSenderValidationChangeStates()
        {
            ResetChangeStateForField(SenderTaxIdFromDatabase);
            ResetChangeStateForField(SenderVatIdFromDatabase);
            ResetChangeStateForField(SenderBankDataFromDbFoundOnDocument);
            ResetChangeStateForField(SenderTaxIdFromDbFoundOnDocument);
            ResetChangeStateForField(SenderVatIdFromDbFoundOnDocument);
            ResetChangeStateForField(ReceiverVatIdFromDatabase);
            ResetChangeStateForField(ReceiverVatIdFromDbFoundOnDocument);
            ResetList(SenderIbansFromDatabase);
            ResetList(SenderBankAccountsFromDatabase);
            ResetList(IbansFromDocument);
            ResetList(TaxIdsFromDocument);
            ResetList(VatIdsFromDocument);
            ResetList(BankAccountsFromDocument);
        }

        /// <summary>
        /// A null list is ignored, so a list that was set to null does not stop the reset.
        /// </summary>
        private void ResetList(List<ValidationInputField<string>> list)
        {
            if (list == null)
                return;
            foreach (ValidationInputField<string> validationInputField in list)
            {
                ResetChangeStateForField(validationInputField);
            }
        }

        /// <summary>
        /// Clears both change flags of one string field. It takes only string fields, which is why
        /// the sender validation group uses it while the other groups clear their flags inline.
        /// </summary>
        private static void ResetChangeStateForField(ValidationInputField<string> r)
        {
            r.ValueChanged = false;
            r.StateChanged = false;
        }

        /// <summary>
        /// Clears both change flags for each vehicle field.
        /// </summary>
        private void ResetVehicleChangeStates()
        {
            ReleaseNumber.ValueChanged = false;
            ReleaseNumber.StateChanged = false;
            Manufacturer.ValueChanged = false;
            Manufacturer.StateChanged = false;
            DATECode.ValueChanged = false;
            DATECode.StateChanged = false;
            AudatexTypecode.ValueChanged = false;
            AudatexTypecode.StateChanged = false;
            ManufacturerKeyNo.ValueChanged = false;
            ManufacturerKeyNo.StateChanged = false;
            TypeKeyNo.ValueChanged = false;
            TypeKeyNo.StateChanged = false;
            LicensePlateNo.ValueChanged = false;
            LicensePlateNo.StateChanged = false;
            MainType.ValueChanged = false;
            MainType.StateChanged = false;
            SubType.ValueChanged = false;
            SubType.StateChanged = false;
            Color.ValueChanged = false;
            Color.StateChanged = false;
            PaintingType.ValueChanged = false;
            PaintingType.StateChanged = false;
            VIN.ValueChanged = false;
            VIN.StateChanged = false;
            EngineType.ValueChanged = false;
            EngineType.StateChanged = false;
            FuelType.ValueChanged = false;
            FuelType.StateChanged = false;
            BodyType.ValueChanged = false;
            BodyType.StateChanged = false;
            EngineDisplacement.ValueChanged = false;
            EngineDisplacement.StateChanged = false;
            EnginePerformance.ValueChanged = false;
            EnginePerformance.StateChanged = false;
            Mileage.ValueChanged = false;
            Mileage.StateChanged = false;
            FirstLicenseDate.ValueChanged = false;
            FirstLicenseDate.StateChanged = false;
            Doors.ValueChanged = false;
            Doors.StateChanged = false;
            BasicType.ValueChanged = false;
            BasicType.StateChanged = false;
            // Only the StateChanged flag of CalculatedPaintMaterial is cleared here. Its
            // ValueChanged flag keeps its value.
            CalculatedPaintMaterial.StateChanged = false;
        }

        private void ResetAddressChangeStates()
        {
            // The sender and receiver numbers form their own group. Because ExternalClientNumber
            // is an alias of ReceiverNo, clearing ReceiverNo also covers it.
            SenderNo.ValueChanged = false;
            SenderNo.StateChanged = false;
            SenderNo2.ValueChanged = false;
            SenderNo2.StateChanged = false;
            ReceiverNo.ValueChanged = false;
            ReceiverNo.StateChanged = false;
        }

        private void ResetInvoiceChangeStates()
        {
            // Besides the dates and the invoice number, the invoice group clears the flags of
            // OrderNo and DeliveryNoteNumber.
            InvoiceDate.ValueChanged = false;
            InvoiceDate.StateChanged = false;
            InvoiceNumber.ValueChanged = false;
            InvoiceNumber.StateChanged = false;
            ReceiptDate.ValueChanged = false;
            ReceiptDate.StateChanged = false;
            PerformanceDate.ValueChanged = false;
            PerformanceDate.StateChanged = false;
            PerformanceDateEnd.ValueChanged = false;
            PerformanceDateEnd.StateChanged = false;
            OrderNo.ValueChanged = false;
            OrderNo.StateChanged = false;
            DeliveryNoteNumber.ValueChanged = false;
            DeliveryNoteNumber.StateChanged = false;
        }

        private void ResetAmountChangeStates()
        {
            // Clears the amount fields, the payment and TotalAvis amounts, the weights, and also
            // Doctype, SubDoctype and Currency.
            NetTotal.ValueChanged = false;
            NetTotal.StateChanged = false;
            Net2.ValueChanged = false;
            Net2.StateChanged = false;
            Net1.ValueChanged = false;
            Net1.StateChanged = false;
            Net3.ValueChanged = false;
            Net3.StateChanged = false;
            GrossTotal.ValueChanged = false;
            GrossTotal.StateChanged = false;
            TaxRate1.ValueChanged = false;
            TaxRate1.StateChanged = false;
            TaxRate2.ValueChanged = false;
            TaxRate2.StateChanged = false;
            TaxRate3.ValueChanged = false;
            TaxRate3.StateChanged = false;
            Vat2.ValueChanged = false;
            Vat2.StateChanged = false;
            Vat1.ValueChanged = false;
            Vat1.StateChanged = false;
            VatTotal.ValueChanged = false;
            VatTotal.StateChanged = false;
            UsedPartTax.ValueChanged = false;
            UsedPartTax.StateChanged = false;
            NoDecimalPlaceDiffValue.ValueChanged = false;
            NoDecimalPlaceDiffValue.StateChanged = false;
            SumGoodwill.ValueChanged = false;
            SumGoodwill.StateChanged = false;
            SumDiscount.ValueChanged = false;
            SumDiscount.StateChanged = false;
            SumAdditionalCharge.ValueChanged = false;
            SumAdditionalCharge.StateChanged = false;
            SumWages.ValueChanged = false;
            SumWages.StateChanged = false;
            SumAdditionalCosts.ValueChanged = false;
            SumAdditionalCosts.StateChanged = false;
            SumParts.ValueChanged = false;
            SumParts.StateChanged = false;
            SumPaint.ValueChanged = false;
            SumPaint.StateChanged = false;
            WageSumAdditionalCosts.ValueChanged = false;
            WageSumAdditionalCosts.StateChanged = false;
            WageSumPaint.ValueChanged = false;
            WageSumPaint.StateChanged = false;
            WageSumWages.ValueChanged = false;
            WageSumWages.StateChanged = false;
            WageSumParts.ValueChanged = false;
            WageSumParts.StateChanged = false;
            AmountForPaymentGross.StateChanged = false;
            AmountForPaymentGross.ValueChanged = false;
            AmountForPaymentModification1.StateChanged = false;
            AmountForPaymentModification1.ValueChanged = false;
            AmountForPaymentModification2.StateChanged = false;
            AmountForPaymentModification2.ValueChanged = false;
            AmountForPaymentModification3.StateChanged = false;
            AmountForPaymentModification3.ValueChanged = false;
            AmountForPaymentModification4.StateChanged = false;
            AmountForPaymentModification4.ValueChanged = false;
            AmountForPaymentNet.StateChanged = false;
            AmountForPaymentNet.ValueChanged = false;
            TotalAvisGrossBeforeCashDiscount.StateChanged = false;
            TotalAvisGrossBeforeCashDiscount.ValueChanged = false;
            TotalAvisPositionCashDiscount.StateChanged = false;
            TotalAvisPositionCashDiscount.ValueChanged = false;
            TotalAvisGrossAfterCashDiscount.StateChanged = false;
            TotalAvisGrossAfterCashDiscount.ValueChanged = false;
            NetTotalWeight.StateChanged = false;
            NetTotalWeight.ValueChanged = false;
            GrossTotalWeight.StateChanged = false;
            GrossTotalWeight.ValueChanged = false;
            Doctype.StateChanged = false;
            Doctype.ValueChanged = false;
            SubDoctype.StateChanged = false;
            SubDoctype.ValueChanged = false;
            Currency.StateChanged = false;
            Currency.ValueChanged = false;
        }

        private void ResetLineItemChangeStates()
        {
            // Each table's rows clear their own change flags. Tables and rows are visited in list
            // order.
            foreach (ValidationInputTable table in LineItemTables)
            {
                foreach (ValidationInputRow row in table.Rows)
                {
                    row.ResetRowChangeStates();
                }
            }
        }

        /// <summary>
        /// Liefert ein ISimpleValidationInputField anhand des Namens aus
        /// </summary>
        /// <param name="propName"></param>
        /// <returns></returns>
        public ISimpleValidationInputField GetByPropName(string propName)
        {
            // Returns the validation field behind the public property with exactly this name,
            // using an ordinal, case-sensitive match. For example, "Gross" returns GrossTotal's
            // field. A property that is not a field, such as "NetDifference", gives null, and so
            // does an unknown name.
            PropertyInfo[] properties = GetType().GetProperties();
            foreach (PropertyInfo pi in properties)
            {
                // The first readable property whose name matches ends the search, whether or not
                // it holds a field.
                if (pi.Name == propName && pi.CanRead)
                {
                    object value = pi.GetValue(this, null);
                    // The as-cast turns a value that is not a field, or a null field, into a null
                    // result instead of throwing.
                    return value as ISimpleValidationInputField;
                }
            }
            // No public property has this name.
            return null;
        }

        /// <summary>
        /// Gibt alle ISimpleValidationInputField Felder evtl. inkl. null-Felder zurück
        /// Die zurückgegebene Liste wird im Objekt gehalten und entsprechend wiederverwendet.
        /// </summary>
        /// <returns></returns>
        public List<ISimpleValidationInputField> GetAllFields()
        {
            // Builds the list on the first call and returns the same list instance on every later
            // call. Fields assigned to properties after that first call are not reflected in it.
            // Callers that add to or remove from the returned list change what later calls see.
            if (_simpleValidationInputFieldList == null)
            {
                _simpleValidationInputFieldList = new List<ISimpleValidationInputField>();
                // Uses the default GetProperties, which returns public properties, both instance
                // and static. Aliased properties put the same field object into the list twice.
                PropertyInfo[] properties = GetType().GetProperties();
                foreach (PropertyInfo pi in properties)
                {
                    if (pi.CanRead)
                    {
                        object value = pi.GetValue(this, null);
                        var isVif = value as ISimpleValidationInputField;
                        if (isVif != null)
                        {
                            _simpleValidationInputFieldList.Add(isVif);
                        }
                    }
                }
            }
            // DeepCopy does not carry this cache over, so a copy builds its own list from its own
            // fields.
            return _simpleValidationInputFieldList;
        }

   
        /// <summary>
        /// Calls ResetValidity on every amount field, including the packaging, delivery and
        /// cost-of-goods fields. It also covers Doctype, SubDoctype and Currency. The change flags
        /// are not touched here.
        /// </summary>
        public void ResetAmountValidityStates()
        {
            TaxRate1.ResetValidity();
            TaxRate2.ResetValidity();
            TaxRate3.ResetValidity();
            NetTotal.ResetValidity();
            Net1.ResetValidity();
            Net2.ResetValidity();
            Net3.ResetValidity();
            GrossTotal.ResetValidity();
            Vat2.ResetValidity();
            Vat1.ResetValidity();
            VatTotal.ResetValidity();
            UsedPartTax.ResetValidity();
            NoDecimalPlaceDiffValue.ResetValidity();
            SumGoodwill.ResetValidity();
            SumDiscount.ResetValidity();
            SumAdditionalCharge.ResetValidity();
            SumWages.ResetValidity();
            SumAdditionalCosts.ResetValidity();
            SumParts.ResetValidity();
            SumPaint.ResetValidity();
            WageSumAdditionalCosts.ResetValidity();
            WageSumPaint.ResetValidity();
            WageSumWages.ResetValidity();
            WageSumParts.ResetValidity();
            PackagingAndDeliveryNet.ResetValidity();
            PackagingNet.ResetValidity();
            DeliveryNet.ResetValidity();
            CostOfGoodsNet.ResetValidity();
            AmountForPaymentGross.ResetValidity();
            AmountForPaymentNet.ResetValidity();
            AmountForPaymentModification1.ResetValidity();
            AmountForPaymentModification2.ResetValidity();
            AmountForPaymentModification3.ResetValidity();
            AmountForPaymentModification4.ResetValidity();
            TotalAvisGrossBeforeCashDiscount.ResetValidity();
            TotalAvisPositionCashDiscount.ResetValidity();
            TotalAvisGrossAfterCashDiscount.ResetValidity();
            CalculatedPaintMaterial.ResetValidity();
            NetTotalWeight.ResetValidity();
            GrossTotalWeight.ResetValidity();
			Doctype.ResetValidity();
            SubDoctype.ResetValidity();
            Currency.ResetValidity();
           
        }


        /// <summary>
        /// Das Recogsticsmodul setzt beim rechnen in manchen Fällen hatt.
        /// Grud: 
        /// Es wurden in den CVO's beispiel ein Feld als Rechnerisch geändert, hier sollte das Feld als Geändert gesetzt werden
        /// </summary>
        public void SetAmountValidityStatesToWrongIfNotSet()
        {
            // For each amount field, replaces the Validity with
            // ValidityContainer.WrongByCalculation when MustSetToWrong approves the current state.
            // Tax rates, Doctype, SubDoctype, Currency and CalculatedPaintMaterial are not part of
            // this pass.
            if (MustSetToWrong(NetTotal.Validity))
                NetTotal.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(Net1.Validity))
                Net1.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(Net2.Validity))
                Net2.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(Net3.Validity))
                Net3.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(GrossTotal.Validity))
                GrossTotal.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(Vat2.Validity))
                Vat2.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(Vat1.Validity))
                Vat1.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(VatTotal.Validity))
                VatTotal.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(UsedPartTax.Validity))
                UsedPartTax.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(NoDecimalPlaceDiffValue.Validity))
                NoDecimalPlaceDiffValue.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(CostOfGoodsNet.Validity))
                CostOfGoodsNet.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(PackagingNet.Validity))
                PackagingNet.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(DeliveryNet.Validity))
                DeliveryNet.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(PackagingAndDeliveryNet.Validity))
                PackagingAndDeliveryNet.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(SumGoodwill.Validity))
                SumGoodwill.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(SumDiscount.Validity))
                SumDiscount.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(SumAdditionalCharge.Validity))
                SumAdditionalCharge.Validity = ValidityContainer.WrongByCalculation;

            if (MustSetToWrong(SumWages.Validity))
                SumWages.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(SumAdditionalCosts.Validity))
                SumAdditionalCosts.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(SumParts.Validity))
                SumParts.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(SumPaint.Validity))
                SumPaint.Validity = ValidityContainer.WrongByCalculation;

            if (MustSetToWrong(WageSumAdditionalCosts.Validity))
                WageSumAdditionalCosts.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(WageSumPaint.Validity))
                WageSumPaint.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(WageSumWages.Validity))
                WageSumWages.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(WageSumParts.Validity))
                WageSumParts.Validity = ValidityContainer.WrongByCalculation;

            if (MustSetToWrong(AmountForPaymentGross.Validity))
                AmountForPaymentGross.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(AmountForPaymentNet.Validity))
                AmountForPaymentNet.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(AmountForPaymentModification1.Validity))
                AmountForPaymentModification1.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(AmountForPaymentModification2.Validity))
                AmountForPaymentModification2.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(AmountForPaymentModification3.Validity))
                AmountForPaymentModification3.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(AmountForPaymentModification4.Validity))
                AmountForPaymentModification4.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(TotalAvisGrossBeforeCashDiscount.Validity))
                TotalAvisGrossBeforeCashDiscount.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(TotalAvisPositionCashDiscount.Validity))
                TotalAvisPositionCashDiscount.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(TotalAvisGrossAfterCashDiscount.Validity))
                TotalAvisGrossAfterCashDiscount.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(NetTotalWeight.Validity))
                NetTotalWeight.Validity = ValidityContainer.WrongByCalculation;
            if (MustSetToWrong(GrossTotalWeight.Validity))
                GrossTotalWeight.Validity = ValidityContainer.WrongByCalculation;
        }


        /// <summary>
        /// Es wird geprüft ob das MustSetToWrong Property des validityContainer auch gesetzt ist.
        /// Außerdem wird ein Breakpoint gesprungen, falls der Validity State von ValidityState.collerted ist.
        /// In diesem fall sollte der VIC im in den CVO's nicht als Geändert und nicht als Rechnerisch geändert ges
        /// </summary>
        /// <param name="validityContainer"></param>
        /// <returns></returns>
        private static bool MustSetToWrong(ValidityContainer validityContainer)
        {
            // Decides from the state alone. ModifiedByCalculation and NoChange give true.
            bool result = validityContainer.State == ValidityState.ModifiedByCalculation ||
                          validityContainer.State == ValidityState.NoChange;
            // Only states other than those two reach the second test.
            if (!result)
            {
                // Modified and ManuallyConfirmed give false, so a manual edit or confirmation is
                // kept. Every remaining state gives true. For example, Modified keeps the field as
                // it is, while NoChange leads to WrongByCalculation.
                result = validityContainer.State != ValidityState.Modified &&
                         validityContainer.State != ValidityState.ManuallyConfirmed;

                if (result)
                {
                    // The remaining states still return true. The debug helper only stops an
                    // attached debugger, with the given message, once.
                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("ValidityState ist nicht korrekt gesetzt!");
                }
            }
            return result;
        }



        /// <summary>
        /// Cache for GetAllFields. It stays null until the first call.
        /// </summary>
        private List<ISimpleValidationInputField> _simpleValidationInputFieldList;
        /// <summary>
        /// Backs SafeFieldCount. No method in this class computes it; it holds whatever a caller
        /// last stored.
        /// </summary>
        private int _safeFieldCount;
        /// <summary>
        /// Backs SafeAmountFieldCount. GetSafeFieldCountForAmount also writes this field.
        /// </summary>
        private int _safeAmountFieldCount;
        private Object _totalAvisGrossBeforeCashDiscount;
        /// <summary>
        /// prüft anhand des Tabellennamen, ob diese in der LineItemTables vorhanden ist.
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public bool ContainsTable(string tableName)
        {
            // Matches with string ==, which is ordinal and case-sensitive. Unlike
            // GetLineItemTable, this does not filter by recognition source, and a null tableName
            // matches a table whose Name is null.
            return LineItemTables.Any(x => x.Name == tableName);
        }

        /// <summary>
        /// Anzahl der bestätigten Felder
        /// Bei neu angelegten Containern, z.B. bei einer Revision wird die letzte Anzahl der bestätigten Felder im VIC gespeichert.
        /// </summary>
        public int SafeFieldCount
        {
            // Plain storage. The value is not recomputed from the fields on read.
            get { return _safeFieldCount; }
            set { _safeFieldCount = value; }
        }

        /// <summary>
        /// Anzahl der bestätigten Betragsfelder
        /// Bei neu angelegten Containern, z.B. bei einer Revision wird die letzte Anzahl der bestätigten Betragsfelder im VIC gespeichert.
        /// </summary>
        public int SafeAmountFieldCount
        {
            // Returns the value last stored either by this setter or by
            // GetSafeFieldCountForAmount, whichever ran later.
            get { return _safeAmountFieldCount; }
            set { _safeAmountFieldCount = value; }
        }

        /// <summary>
        /// Indicates whether this container is final or not.
        /// </summary>
        public bool? IsFinal
        {
            // Starts as null, so a new container is neither marked final nor marked not final.
            // Equals compares it, and GetHashCode does not include it.
            get { return _isFinal; }
            set { _isFinal = value; }
        }

        #region Validation Framework 3.DEV added
        /// <summary>
        /// Backing field for IsFinal. DeepCopy does not copy it, so every copy starts with null.
        /// </summary>
        private bool? _isFinal;
        #endregion
    }
}
