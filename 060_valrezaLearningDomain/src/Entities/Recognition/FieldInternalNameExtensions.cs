/*
 * Classifies recognition fields and field types by their internal name strings: whether they hold
 * dates, amounts, numbers, percents or text, how they are aligned for display, whether they appear
 * in training, which tax, VAT, net, gross or ERP group they belong to, and how the address fields
 * map to AddressType. Most predicates first compare against fixed InternalFieldNames constants and
 * then look at the field's types. For amount, number and date they also search the display name
 * and internal name for keyword hints, guarded by IsTextType so text fields never qualify through
 * a hint. IsAmountType stores its result on the field, so later calls read that stored value.
 * Several checks pass the internal name on to InternalNameFieldMapper or InternalNameExtensions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.CI;

namespace valreza.Learning.Domain.Entities.Recognition
{
    public static class FieldInternalNameExtensions
    {
        /// <summary>
        /// Hints are upper case. CheckForHint upper-cases the display name but matches the internal
        /// name case-sensitively, so an internal name such as "InvoiceDate" does not contain "DATE"
        /// and matches only through its display name.
        /// </summary>
        private static readonly string[] _possibleDateHints = { "DATE", "DATUM" };
        private static readonly string[] _possibleNumberHints = { "NUMBER", "ZAHL", "NUMMER" };
        private static readonly string[] _possibleAmountHints = { "BETRAG", "AMOUNT", "PRICE", "PREIS" };

        /// <summary>
        /// Exact string comparison with the date type constant. A null fieldType throws
        /// NullReferenceException because the extension reads InternalName directly.
        /// </summary>
        public static bool IsDateType(this Entities.CI.FieldType fieldType)
        {
            return fieldType.InternalName == InternalFieldNames.STR_FIELDTYPE_DATE;
        }

        /// <summary>
        /// Currency, length and number types count here. The Field overload instead combines
        /// IsAmountType and IsNumberType, which also consider names and hints.
        /// </summary>
        public static bool IsAmountOrNumberType(this Entities.CI.FieldType fieldType)
        {
            return fieldType.InternalName == InternalFieldNames.STR_FIELDTYPE_CURRENCY
                   || fieldType.InternalName == InternalFieldNames.STR_FIELDTYPE_LENGTH
                   || fieldType.InternalName == InternalFieldNames.STR_FIELDTYPE_NUMBER;
        }

        public static bool IsPercent(this Entities.CI.FieldType fieldType)
        {
            return fieldType.InternalName == InternalFieldNames.STR_FIELDTYPE_PERCENT;
        }

        /// <summary>
        /// A null type yields defaultValue, and so does any type the mapping does not cover. For
        /// example, a percent or length type maps to None and is replaced by Left when no default
        /// is passed.
        /// </summary>
        public static Alignment GetAlignment(this Entities.CI.FieldType fieldType, Alignment defaultValue = Alignment.Left)
        {
            if (fieldType == null)
                return defaultValue;

            string fieldTypeInternalName = fieldType.InternalName;

            Alignment alignment = GetAlignmentForFieldtype(fieldTypeInternalName);
            if (alignment == Alignment.None)
                alignment = defaultValue;

            return alignment;
        }

        /// <summary>
        /// Not an extension method. The field-level amount check wins, and otherwise the first
        /// field type name decides. FirstOrDefault gives null on an empty list, which maps to None.
        /// Unlike the other overloads, this one can return Alignment.None to the caller.
        /// </summary>
        public static Alignment GetAlignment(LineItemDataColumn column)
        {
            Alignment alignment = Alignment.None;
            if (!string.IsNullOrWhiteSpace(column.InternalNameOfField))
                alignment = GetAlignmentForField(column.InternalNameOfField);

            if (alignment == Alignment.None)
                alignment = GetAlignmentForFieldtype(column.InternalNameOfFieldType.FirstOrDefault());

            return alignment;
        }

        /// <summary>
        /// Only amount fields get an alignment of their own. None tells the caller to fall back to
        /// the field type.
        /// </summary>
        private static Alignment GetAlignmentForField(string internalNameOfField)
        {
            if (InternalNameFieldMapper.IsAmount(internalNameOfField))
                return Alignment.Right;
            else
                return Alignment.None;
        }

        /// <summary>
        /// Text aligns left; currency, date and number align right; custom aligns center. Every
        /// other name, including null, length and percent, gives None so that callers can
        /// substitute their own default.
        /// </summary>
        private static Alignment GetAlignmentForFieldtype(string fieldTypeInternalName)
        {
            if (fieldTypeInternalName == InternalFieldNames.STR_FIELDTYPE_TEXT)
                return Alignment.Left;
            else if (fieldTypeInternalName == InternalFieldNames.STR_FIELDTYPE_CURRENCY)
                return Alignment.Right;
            else if (fieldTypeInternalName == InternalFieldNames.STR_FIELDTYPE_DATE)
                return Alignment.Right;
            else if (fieldTypeInternalName == InternalFieldNames.STR_FIELDTYPE_NUMBER)
                return Alignment.Right;
            else if (fieldTypeInternalName == InternalFieldNames.STR_FIELDTYPE_CUSTOM)
                return Alignment.Center;
            else
                return Alignment.None;
        }

        /// <summary>
        /// The order of checks decides the result. Amount fields and the quantity field go right,
        /// and the listed text-like names go left. After that the field's types are consulted, and
        /// only fields without any type reach the user-defined and custom checks. A null field
        /// aligns left.
        /// </summary>
        public static Alignment GetAlignment(this Field field)
        {
            if (field == null)
                return Alignment.Left;

            if (field.IsAmountType() || field.InternalName == InternalFieldNames.STR_QUANTITY)
                return Alignment.Right;

            if (field.InternalName == InternalFieldNames.STR_ARTICLENO || field.InternalName == InternalFieldNames.STR_DESCRIPTION || field.InternalName == InternalFieldNames.STR_SENTENCE || field.InternalName == InternalFieldNames.STR_POSTING_TEXT)
                return Alignment.Left;

            // The loop returns on its first iteration, so only the first field type counts. An
            // unmapped first type gives Left.
            foreach (var fieldType in field.FieldTypes)
                return GetAlignment(fieldType, Alignment.Left);

            // User-defined fields are recognised here by prefix, so any name beginning with the
            // user-defined constant is centred, not only the ten listed in IsUserDefined.
            if (field.InternalName.StartsWith(InternalFieldNames.STR_USERDEFINED))
                return Alignment.Center;
            else if (field.InternalName == InternalFieldNames.STR_FIELDTYPE_CUSTOM)
                return Alignment.Center;
            else
                return Alignment.Left;
        }

        /// <summary>
        /// Fields that reference at least one value list report IValueRow as their value type.
        /// Every other field reports null, which callers must handle. A null field throws
        /// ArgumentNullException.
        /// </summary>
        public static Type GetValueType(this Field field)
        {
            if (field == null)
                throw new ArgumentNullException("field");

            if (field.ValueListIds.Count > 0)
                return typeof(IValueRow);

            return null;
        }

        /// <summary>
        /// Returns true only when none of the exclusions below applies. Virtual fields are excluded
        /// only when hideVirtual is true. Address keys, organization fields, receiver, goods and
        /// invoice data fields and several fixed names are always excluded. A null field is never a
        /// training field.
        /// </summary>
        public static bool IsTrainingField(this Field field, bool hideVirtual = true)
        {
            if (field == null)
                return false;
            if (hideVirtual && field.IsVirtual)
                return false;
            if (field.DoNotShowInTraining)
                return false;
            if (field.IsDoctypeField)
                return false;
            if (field.IsAddressType())
                return false;
            if (field.IsReceiverOrganizationvalreZaField() || field.IsCompanyOrganizationvalreZaField())
                return false;
            if (field.IsReceiverDataField() || field.IsReceiverOfGoodsDataField() || field.IsSenderOfGoodsDataField() || field.IsReceiverOfInvoiceDataField() || field.InternalName == InternalFieldNames.STR_RECEIVER_TYPE || field.InternalName == InternalFieldNames.STR_RECEIVER_NAME)
                return false;
            if (field.InternalName == InternalFieldNames.STR_PERSONAL_ACCOUNT || field.InternalName == InternalFieldNames.STR_RECEIVER_OF_GOODS || field.InternalName == InternalFieldNames.STR_SENDER_OF_GOODS || field.InternalName == InternalFieldNames.STR_RECEIVER_OF_INVOICE)
                return false;
            if (field.InternalName == "DMS")
                return false;
            if (field.InternalName == InternalFieldNames.STR_SENDERGROUP)
                return false;
            if (field.InternalName == InternalFieldNames.STR_DOCUMENTINPUTTYPE)
                return false;

            return true;
        }

        /// <summary>
        /// Hides everything IsTrainingField rejects, and also region fields, tax rate fields,
        /// full-text fields and the document issue field. The null check must come first because
        /// IsRegionField dereferences the field without a check.
        /// </summary>
        public static bool DoNotShowInFieldTraining(this Field field, bool hideVirtual = true)
        {
            if (field == null)
                return true;

            if (field.IsRegionField())
                return true;

            if (field.InternalName == InternalFieldNames.STR_TAXRATE || field.InternalName == InternalFieldNames.STR_TAXRATEKEY)
                return true;

            if (InternalNameFieldMapper.IsFullText(field.InternalName))
                return true;

            if (field.InternalName == InternalFieldNames.STR_DOCUMENTISSUE)
                return true;

            return !field.IsTrainingField(hideVirtual);
        }

        /// <summary>
        /// Has no null guard; a null field throws NullReferenceException.
        /// </summary>
        public static bool IsRegionField(this Field field)
        {
            return InternalNameFieldMapper.IsRegionField(field.InternalName);
        }

        /// <summary>
        /// Tax rate fields are listed as amounts in IsAmountType but are excluded here. For
        /// example, STR_TAXRATE1 gives IsAmountType true yet CanBeUsedForCalculation false. Every
        /// other field follows IsAmountType.
        /// </summary>
        public static bool CanBeUsedForCalculation(this Field field)
        {
            if (field == null)
                return false;

            switch (field.InternalName)
            {
                case InternalFieldNames.STR_TAXRATE:
                case InternalFieldNames.STR_TAXRATE1:
                case InternalFieldNames.STR_TAXRATE2:
                case InternalFieldNames.STR_TAXRATE3:
                    return false;
                default:
                    return field.IsAmountType();
            }
        }

        /// <summary>
        /// A fixed whitelist of total, VAT, net, charge and tax amounts. It depends only on the
        /// internal name, not on field types or hints, so a hinted amount field still returns
        /// false.
        /// </summary>
        public static bool IsAmountFieldAndSupportedByValidation(this Field field)
        {
            if (field == null)
                return false;

            switch (field.InternalName)
            {
                case InternalFieldNames.STR_GROSS:
                case InternalFieldNames.STR_NETTOTAL:
                case InternalFieldNames.STR_VATTOTAL:
                case InternalFieldNames.STR_VAT:
                case InternalFieldNames.STR_VAT2:
                case InternalFieldNames.STR_VAT3:
                case InternalFieldNames.STR_NET:
                case InternalFieldNames.STR_NET2:
                case InternalFieldNames.STR_NET3:
                case InternalFieldNames.STR_PACKAGINGANDSHIPPING:
                case InternalFieldNames.STR_PACKAGING:
                case InternalFieldNames.STR_SHIPPING:
                case InternalFieldNames.STR_INVOICEVALUEOFGOODS:
                case InternalFieldNames.STR_DISCOUNTTOTAL:
                case InternalFieldNames.STR_ADDITIONALCHARGETOTAL:
                case InternalFieldNames.STR_NO_DECIMAL_PLACE_DIFF_VALUE:
                case InternalFieldNames.STR_USED_PARTS_TAX:
                case InternalFieldNames.STR_OLD_PARTS_TAX_BASE_AMOUNT:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The result is decided in three stages: an amount or currency field type, then a fixed
        /// list of names that also includes quantities, weights and rates, then amount hints for
        /// non-text fields. For example, a display name "Unit Preis" becomes "UNIT PREIS", contains
        /// "PREIS" and is an amount unless the field is a text type.
        /// </summary>
        public static bool IsAmountType(this Field field)
        {
            if (field == null)
                return false;

            // Once cached, later changes to FieldTypes, Name or InternalName are ignored until the
            // property is set back to null.
            if (field.IsAmountTypeInternalForLineItemPerformance.HasValue)
            {
                return field.IsAmountTypeInternalForLineItemPerformance.Value;
            }

            bool isAmountType;
            if (field.FieldTypes.Any(x => x.InternalName == InternalFieldNames.STR_FIELDTYPE_AMOUNT)
                || field.FieldTypes.Any(x => x.InternalName == InternalFieldNames.STR_FIELDTYPE_CURRENCY))
                isAmountType = true;
            else
            {
                switch (field.InternalName)
                {
                    case InternalFieldNames.STR_GROSS:
                    case InternalFieldNames.STR_VAT:
                    case InternalFieldNames.STR_NET:
                    case InternalFieldNames.STR_DISCOUNT:
                    case InternalFieldNames.STR_DISCOUNT2:
                    case InternalFieldNames.STR_DISCOUNT3:
                    case InternalFieldNames.STR_DISCOUNT4:
                    case InternalFieldNames.STR_DISCOUNTTOTAL:
                    case InternalFieldNames.STR_ADDITIONALCHARGE1:
                    case InternalFieldNames.STR_ADDITIONALCHARGE2:
                    case InternalFieldNames.STR_ADDITIONALCHARGE3:
                    case InternalFieldNames.STR_ADDITIONALCHARGE4:
                    case InternalFieldNames.STR_ADDITIONALCHARGETOTAL:
                    case "TotalAvisGrossBeforeCashDiscount":
                    case "TotalAvisPositionCashDiscount":
                    case "TotalAvisGrossAfterCashDiscount":
                    case "AvisPositionGrossBeforeCashDiscount":
                    case "AvisPositionCashDiscount":
                    case "AvisPositionDelkredere":
                    case "AvisPositionGrossAfterCashDiscount":
                    case InternalFieldNames.STR_VAT2:
                    case InternalFieldNames.STR_NET2:
                    case "TotalPrice":
                    case InternalFieldNames.STR_UNITPRICE:
                    case InternalFieldNames.STR_ADVANCEPAYMENT:
                    case InternalFieldNames.STR_COSTOFADDITIONALCOSTS:
                    case InternalFieldNames.STR_COSTOFLABOUR:
                    case InternalFieldNames.STR_COSTOFMATERIAL:
                    case InternalFieldNames.STR_COSTOFPAINTING:
                    case InternalFieldNames.STR_EXPENSES:
                    case InternalFieldNames.STR_GOODWILL:
                    case InternalFieldNames.STR_GOODWILLTOTAL:
                    case InternalFieldNames.STR_NET3:
                    case InternalFieldNames.STR_NETTOTAL:
                    case InternalFieldNames.STR_QUANTITY:
                    case InternalFieldNames.STR_TOTAL_QUANTITY:
                    case InternalFieldNames.STR_GROSS_TOTAL_WEIGHT:
                    case InternalFieldNames.STR_GROSS_WEIGHT:
                    case InternalFieldNames.STR_NET_TOTAL_WEIGHT:
                    case InternalFieldNames.STR_NET_WEIGHT:
                    case InternalFieldNames.STR_VAT3:
                    case InternalFieldNames.STR_VATTOTAL:
                    case InternalFieldNames.STR_USED_PARTS_TAX:
                    case InternalFieldNames.STR_DISCOUNTRATE:
                    case InternalFieldNames.STR_TAXRATE:
                    case InternalFieldNames.STR_TAXRATE1:
                    case InternalFieldNames.STR_TAXRATE2:
                    case InternalFieldNames.STR_TAXRATE3:
                    case InternalFieldNames.STR_TOTALDISCOUNTRATE:
                    case InternalFieldNames.STR_NFA_GROSS:
                    case InternalFieldNames.STR_NFA_NETTOTAL:
                    case InternalFieldNames.STR_NFA_VATTOTAL:
                    case InternalFieldNames.STR_UPE:
                    case InternalFieldNames.STR_UPECalculated:
                        isAmountType = true;
                        break;
                    default:
                        isAmountType = !IsTextType(field) // certain text fields may have hints like "Tarifpreis" for an interchange company which would be wrongly configured
                            && CheckForHint(_possibleAmountHints, field.Name, field.InternalName);
                        break;
                }
            }

            // False results are cached as well, so a field found not to be an amount stays that
            // way for later calls.
            field.IsAmountTypeInternalForLineItemPerformance = isAmountType;
            return isAmountType;
        }

        /// <summary>
        /// Null names are skipped rather than failing. The display name is upper-cased with the
        /// current culture before the substring test, so "Rechnungsdatum" becomes "RECHNUNGSDATUM"
        /// and matches "DATUM". The internal name is tested as it is.
        /// </summary>
        private static bool CheckForHint(IEnumerable<string> hints, string name, string internalName)
        {
            return (name != null && hints.Any(c => name.ToUpper().Contains(c))) || (internalName != null && hints.Any(c => internalName.Contains(c)));
        }

        /// <summary>
        /// Unlike IsAmountType, nothing is cached, so the type list is scanned and the hint test
        /// repeated on every call. For example, a display name "Anzahl" becomes "ANZAHL", contains
        /// "ZAHL" and counts as a number for a non-text field.
        /// </summary>
        public static bool IsNumberType(this Field field)
        {
            if (field == null)
                return false;

            if (field.FieldTypes.Any(x => x.InternalName == InternalFieldNames.STR_FIELDTYPE_NUMBER))
                return true;

            switch (field.InternalName)
            {
                case InternalFieldNames.STR_QUANTITY:
                case InternalFieldNames.STR_UPE:
                case InternalFieldNames.STR_TOTALDISCOUNTRATE:
                case InternalFieldNames.STR_DISCOUNTRATE:
                case InternalFieldNames.STR_EXCHANGERATE:
                case "EarlyPaymentDiscountRate":
                case InternalFieldNames.STR_TAXRATE:
                case InternalFieldNames.STR_TAXRATE1:
                case InternalFieldNames.STR_TAXRATE2:
                case InternalFieldNames.STR_TAXRATE3:
                case "TotalEarlyPaymentDiscountRate":
                    return true;
                default:
                    break;
            }

            return !IsTextType(field) // certain text fields may have hints like "NumberOfUnits" for flows which measures this
                && CheckForHint(_possibleNumberHints, field.Name, field.InternalName);
        }

        /// <summary>
        /// True only for the supplier reference, external client number and debitor number. The
        /// sender group and "DMS" return false, like every other name. GetAddressType also maps the
        /// sender group, so a field can have an address type while this method returns false.
        /// </summary>
        public static bool IsAddressType(this Field field)
        {
            if (field == null)
                return false;

            switch (field.InternalName)
            {
                case InternalFieldNames.STR_SUPPLIER_REFID:
                case InternalFieldNames.STR_EXTERNALCLIENTNUMBER:
                case InternalFieldNames.STR_DEBITORNUMBER:
                    return true;
                case InternalFieldNames.STR_SENDERGROUP:
                case "DMS":
                    return false;
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// This and the following wrappers pass InternalName to InternalNameFieldMapper without a
        /// null check, so a null field throws NullReferenceException.
        /// </summary>
        public static bool IsCompanyOrganizationvalreZaField(this Field field)
        {
            return InternalNameFieldMapper.IsCompanyOrganizationvalreZaField(field.InternalName);
        }

        public static bool IsCompanyOrganizationvalreZaField(this string internalNameOfField)
        {
            return InternalNameFieldMapper.IsCompanyOrganizationvalreZaField(internalNameOfField);
        }

        public static bool IsReceiverOrganizationvalreZaField(this Field field)
        {
            return InternalNameFieldMapper.IsReceiverOrganizationvalreZaField(field.InternalName);
        }

        public static bool IsReceiverDataField(this Field field)
        {
            return InternalNameFieldMapper.IsReceiverDataField(field.InternalName);
        }

        public static bool IsReceiverOfGoodsDataField(this Field field)
        {
            return InternalNameFieldMapper.IsReceiverOfGoodsDataField(field.InternalName);
        }

        public static bool IsSenderOfGoodsDataField(this Field field)
        {
            return InternalNameFieldMapper.IsSenderOfGoodsDataField(field.InternalName);
        }

        public static bool IsReceiverOfInvoiceDataField(this Field field)
        {
            return InternalNameFieldMapper.IsReceiverOfInvoiceDataField(field.InternalName);
        }

        public static bool IsGoodsAddressField(this Field field)
        {
            return InternalNameFieldMapper.IsGoodsAddressField(field.InternalName);
        }

        public static bool IsInvoiceAddressField(this Field field)
        {
            return InternalNameFieldMapper.IsReceiverOfInvoiceAddressField(field.InternalName);
        }

        /// <summary>
        /// A null field is reported as not allowing multiple values. Otherwise the decision is made
        /// by InternalNameExtensions on the internal name.
        /// </summary>
        public static bool AllowMultiField(this Field field)
        {
            var val = field != null && InternalNameExtensions.AllowMultiField(field.InternalName);
            return val;
        }

        /// <summary>
        /// The Field overloads of IsVat, IsNet, IsGross, IsTaxRateKey, IsTaxRate, IsUserDefined and
        /// IsERP return false for null. Otherwise they forward to the string overload of the same
        /// name.
        /// </summary>
        public static bool IsVat(this Field field)
        {
            if (field == null)
                return false;

            var internalNameOfField = field.InternalName;
            return IsVat(internalNameOfField);
        }

        /// <summary>
        /// The string overloads are plain static methods, not extensions. A null name matches no
        /// case label and returns false.
        /// </summary>
        public static bool IsVat(string internalNameOfField)
        {
            switch (internalNameOfField)
            {
                case InternalFieldNames.STR_VAT:
                case InternalFieldNames.STR_VAT2:
                case InternalFieldNames.STR_VAT3:
                case InternalFieldNames.STR_VATTOTAL:
                    return true;
            }
            return false;
        }

        public static bool IsNet(this Field field)
        {
            if (field == null)
                return false;

            var internalNameOfField = field.InternalName;
            return IsNet(internalNameOfField);
        }

        public static bool IsNet(string internalNameOfField)
        {
            switch (internalNameOfField)
            {
                case InternalFieldNames.STR_NET:
                case InternalFieldNames.STR_NET2:
                case InternalFieldNames.STR_NET3:
                case InternalFieldNames.STR_NETTOTAL:
                    return true;
            }
            return false;
        }

        public static bool IsGross(this Field field)
        {
            if (field == null)
                return false;

            var internalNameOfField = field.InternalName;
            return IsGross(internalNameOfField);
        }

        public static bool IsGross(string internalNameOfField)
        {
            switch (internalNameOfField)
            {
                case InternalFieldNames.STR_GROSS:
                    return true;
            }
            return false;
        }

        public static bool IsTaxRateKey(this Field field)
        {
            if (field == null)
                return false;

            var internalNameOfField = field.InternalName;
            return IsTaxRateKey(internalNameOfField);
        }

        public static bool IsTaxRateKey(string internalNameOfField)
        {
            switch (internalNameOfField)
            {
                case InternalFieldNames.STR_TAXRATEKEY:
                case InternalFieldNames.STR_TAXRATEKEY1:
                case InternalFieldNames.STR_TAXRATEKEY2:
                case InternalFieldNames.STR_TAXRATEKEY3:
                    return true;
            }
            return false;
        }


        public static bool IsTaxRate(this Field field)
        {
            if (field == null)
                return false;

            var internalNameOfField = field.InternalName;
            return IsTaxRate(internalNameOfField);
        }

        public static bool IsTaxRate(string internalNameOfField)
        {
            switch (internalNameOfField)
            {
                case InternalFieldNames.STR_TAXRATE:
                case InternalFieldNames.STR_TAXRATE1:
                case InternalFieldNames.STR_TAXRATE2:
                case InternalFieldNames.STR_TAXRATE3:
                    return true;
            }
            return false;
        }

        public static bool IsUserDefined(this Field field)
        {
            if (field == null)
                return false;

            var internalNameOfField = field.InternalName;
            return IsUserDefined(internalNameOfField);
        }

        /// <summary>
        /// Exactly the ten numbered user-defined names match. GetAlignment uses a prefix test
        /// instead.
        /// </summary>
        public static bool IsUserDefined(string internalNameOfField)
        {
            switch (internalNameOfField)
            {
                case InternalFieldNames.STR_USERDEFINED1:
                case InternalFieldNames.STR_USERDEFINED2:
                case InternalFieldNames.STR_USERDEFINED3:
                case InternalFieldNames.STR_USERDEFINED4:
                case InternalFieldNames.STR_USERDEFINED5:
                case InternalFieldNames.STR_USERDEFINED6:
                case InternalFieldNames.STR_USERDEFINED7:
                case InternalFieldNames.STR_USERDEFINED8:
                case InternalFieldNames.STR_USERDEFINED9:
                case InternalFieldNames.STR_USERDEFINED10:
                    return true;
            }
            return false;
        }

        public static bool IsERP(this Field field)
        {
            if (field == null)
            {
                return false;
            }

            return IsERP(field.InternalName);
        }

        /// <summary>
        /// Matches the fixed order, delivery and job check names, and then any name beginning with
        /// the factual check prefix. A null name passes the switch but then throws
        /// NullReferenceException at StartsWith, unlike the other string overloads.
        /// </summary>
        public static bool IsERP(string internalNameOfField)
        {
            switch (internalNameOfField)
            {
                case InternalFieldNames.STR_ORDERNO:
                case InternalFieldNames.STR_ORDERNOOK:
                case InternalFieldNames.STR_ORDERCHECKSTATUS:
                case InternalFieldNames.STR_ORDERCHECKTEXT:
                case InternalFieldNames.STR_ORDERPOSITIONDATA:
                case InternalFieldNames.STR_ORDERPOSITIONID:
                case InternalFieldNames.STR_ORDERPOSITIONNUMBER:
                case InternalFieldNames.STR_DELIVERYNOTENUMBER:
                case InternalFieldNames.STR_DELIVERYNOTENUMBEROK:
                case InternalFieldNames.STR_DELIVERYCHECKSTATUS:
                case InternalFieldNames.STR_DELIVERYCHECKTEXT:
                case InternalFieldNames.STR_DELIVERYPOSITIONDATA:
                case InternalFieldNames.STR_DELIVERYCHECKPOSITIONID:
                case InternalFieldNames.STR_JOBNUMBER:
                case InternalFieldNames.STR_JOBNUMBEROK:
                case InternalFieldNames.STR_JOBNUMBERCHECKSTATUS:
                case InternalFieldNames.STR_JOBNUMBERCHECKTEXT:
                case InternalFieldNames.STR_JOBPOSITIONDATA:
                case InternalFieldNames.STR_JOBPOSITIONNUMBER:
                    return true;
                default:
                    break;
            }

            if (internalNameOfField.StartsWith(InternalFieldNames.STR_FACTUALCHECK))
                return true;

            return false;
        }

        /// <summary>
        /// Maps the four address key fields to their AddressType. Any other name, including the
        /// "DMS" name, throws NotSupportedException carrying that name, so Undefined is never
        /// returned. GetInternalNameOfField is its exact inverse for these four values.
        /// </summary>
        public static AddressType GetAddressType(this Field field)
        {
            var addressType = AddressType.Undefined;
            switch (field.InternalName)
            {
                case InternalFieldNames.STR_SUPPLIER_REFID:
                    addressType = AddressType.Sender;
                    break;
                case InternalFieldNames.STR_EXTERNALCLIENTNUMBER:
                    addressType = AddressType.ReceiverOfGoods;
                    break;
                case InternalFieldNames.STR_SENDERGROUP:
                    addressType = AddressType.SenderOfGoods;
                    break;
                case InternalFieldNames.STR_DEBITORNUMBER:
                    addressType = AddressType.Receiver;
                    break;
                default:
                    throw new NotSupportedException(field.InternalName);
            }

            return addressType;
        }

        /// <summary>
        /// Undefined or any other unlisted value throws NotSupportedException. A value mapped by
        /// GetAddressType round-trips back to the same internal name.
        /// </summary>
        public static string GetInternalNameOfField(this AddressType addressType)
        {
            var retVal = string.Empty;
            switch (addressType)
            {
                case AddressType.Sender:
                    retVal = InternalFieldNames.STR_SUPPLIER_REFID;
                    break;
                case AddressType.ReceiverOfGoods:
                    retVal = InternalFieldNames.STR_EXTERNALCLIENTNUMBER;
                    break;
                case AddressType.Receiver:
                    retVal = InternalFieldNames.STR_DEBITORNUMBER;
                    break;
                case AddressType.SenderOfGoods:
                    retVal = InternalFieldNames.STR_SENDERGROUP;
                    break;
                default:
                    throw new NotSupportedException(addressType.ToString());
            }

            return retVal;
        }

        /// <summary>
        /// A field is text if its name is one of the fixed text names, if its internal name
        /// contains the comment constant anywhere, or if any of its types is named as description,
        /// sentence or the text type. The hint checks use this as a guard.
        /// </summary>
        public static bool IsTextType(this Field field)
        {
            if (field == null)
                return false;

            switch (field.InternalName)
            {
                case InternalFieldNames.STR_SENTENCE:
                case InternalFieldNames.STR_DESCRIPTION:
                case InternalFieldNames.STR_POSTING_TEXT:
                case InternalFieldNames.STR_BARCODE:
                    return true;

                default:
                    break;
            }

            if (field.InternalName.Contains(InternalFieldNames.STR_COMMENT))
                return true;

            return field.FieldTypes.Any(x => x.InternalName == InternalFieldNames.STR_DESCRIPTION || x.InternalName == InternalFieldNames.STR_SENTENCE || x.InternalName == InternalFieldNames.STR_FIELDTYPE_TEXT);
        }

        /// <summary>
        /// There is no hint fallback here. Only the percent field type or the three listed names
        /// qualify.
        /// </summary>
        public static bool IsPercent(this Field field)
        {
            if (field == null)
                return false;

            if (field.FieldTypes.Any(x => x.InternalName == InternalFieldNames.STR_FIELDTYPE_PERCENT))
                return true;

            switch (field.InternalName)
            {
                case InternalFieldNames.STR_DISCOUNTRATE:
                case InternalFieldNames.STR_PAYMENT_CDISCOUNT_1_PERCENT:
                case InternalFieldNames.STR_PAYMENT_CDISCOUNT_2_PERCENT:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// IsAmountType runs first, and it fills the cached amount flag even when the number check
        /// then decides the result.
        /// </summary>
        public static bool IsAmountOrNumberType(this Field field)
        {
            if (field == null)
                return false;

            return field.IsAmountType() || field.IsNumberType();
        }

        /// <summary>
        /// The date field type or one of four date names wins at once. Otherwise non-text fields
        /// match on the DATE or DATUM hints; for example, a display name "Lieferdatum" becomes
        /// "LIEFERDATUM" and matches.
        /// </summary>
        public static bool IsDateType(this Field field)
        {
            if (field == null)
                return false;

            if (field.FieldTypes.Any(x => x.InternalName == InternalFieldNames.STR_FIELDTYPE_DATE))
                return true;

            switch (field.InternalName)
            {
                case InternalFieldNames.STR_INVOICEDATE:
                case InternalFieldNames.STR_SERVICEDATE:
                case InternalFieldNames.STR_RECEIPTDATE:
                case InternalFieldNames.STR_FIRSTLICENSINGDATE:
                    return true;

                default:
                    break;
            }

            return !IsTextType(field)
                && CheckForHint(_possibleDateHints, field.Name, field.InternalName);
        }
    }
}
