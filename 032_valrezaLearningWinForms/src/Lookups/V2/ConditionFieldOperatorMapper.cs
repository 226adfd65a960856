/*
 * Maps a field's internal name to the list of CheckType operators that a condition on that field
 * may use. GetOperators rejects a null Field, then passes the field's InternalName and IsValueList
 * to GetOperatorsByInternalName, which does all the work in one switch over fixed groups of names.
 * Most groups return a fixed operator list. The UserDefined names and any unlisted name start from
 * every CheckType value and remove some of them. The class keeps no state, and every call builds a
 * new list, so callers may change what they get back without affecting later calls.
 */
using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.WinForms.Lookups.V2
{
    /// <summary>
    /// Holds no fields, so one instance can serve any number of fields and profiles, with calls in
    /// any order.
    /// </summary>
    class ConditionFieldOperatorMapper
    {
        public ConditionFieldOperatorMapper()
        {
        }

        /// <summary>
        /// Entry point for a Field object. The field's IsValueList changes the result only for the
        /// UserDefined1 to UserDefined20 names, where it decides whether the value-list operators
        /// stay.
        /// </summary>
        public List<CheckType> GetOperators(Field field, Profile profile)
        {
            // The check must come first because the next line reads InternalName and IsValueList
            // from the field.
            if (field == null) throw new ArgumentNullException(nameof(field));
            var operators = GetOperatorsByInternalName(field.InternalName, profile, field.IsValueList);
            return operators;
        }

        /// <summary>
        /// Matching uses the exact, case-sensitive string comparison of a C# switch. So "fulltext"
        /// or a null name matches no case and falls to the default branch. isValueList is read only
        /// in the UserDefined branch.
        /// </summary>
        public List<CheckType> GetOperatorsByInternalName(string internalName, Profile profile, bool? isValueList = null)
        {
            // Starts empty so the UserDefined and default branches can fill it from the enum. The
            // fixed-list branches replace it outright.
            var result = new List<CheckType>();

            // Each name can sit in one group only, because C# rejects duplicate case labels at
            // compile time.
            switch (internalName)
            {
                // Names in this group get only substring and set operators: no equality, ordering
                // or emptiness checks. For example, Contains and NotContainsSet are offered but
                // Equal is not.
                case "FullText":
                case "FullTextPage1":
                case "FullTextLastPage":
                case "DocumentContext":
                case "EUErwerb_Suchfeld":
                case "13b":
                case "EmailBody":
                    result = new List<CheckType> { CheckType.Contains, CheckType.DoesNotContain, CheckType.ContainsSet, CheckType.NotContainsSet };
                    break;
                // Ten operators: exact and case-insensitive equality, substring, prefix and suffix
                // matching, set checks and the emptiness pair. There are no ordering comparisons
                // and no value-list operators.
                case "Description":
                case "Comment":
                case "StaticText":
                case "DeliveryCheckText":
                case "FormalCheckText":
                case "ArticleCheckText":
                case "JobNumberCheckText":
                case "WageClass":
                case "WageCategory":
                case "WageFinalCategory":
                case "EmailSubject":
                case "SenderName":
                case "EmailFrom":
                case "EmailFromName":
                case "EmailTo":
                case "OriginalFileName":
                case "FileName":
                case "UStG14_Text":
                case "BenefitRecipient":
                case "DepartmentAtSender":
                case "DepartmentAtReceiver":
                case "ContactAtReceiver":
                case "ContactAtSender":
                case "SenderOfGoods":
                case "ReceiverOfGoods":
                case "ReceiverOfInvoice":
                case "CostType":
                case "SupplierPostingAccount":
                case "SupplierPaymentCondition":
                case "SupplierCostCentre1":
                case "SupplierCostCentre2":
                case "SupplierCostObject":
                case "SupplierProject":
                case "SupplierSubDoctype":
                case "SupplierPaymentType":
                case "PaymentType":
                case "PostingText":
                case "PostingComment1":
                case "PostingComment2":
                case "PostingComment3":
                case "OrderCheckText":
                case "BankDataCheckText":
                case "ReceiverRegion":
                case "ReceiverOfGoodsRegion":
                case "SenderOfGoodsRegion":
                case "ReceiverOfInvoiceRegion":
                case "Expenses":
                case "CarManufacturer":
                case "CarEquipment":
                case "CarEquipmentText":
                case "CarModel":
                case "CarModelVariant":
                case "CarSpecialEqipment":
                case "CarSpecialEqipmentText":
                case "CarStandardEquipment":
                case "CarStandardEquipmentText":
                case "Fahrzeugtyp":
                case "Glaskategorie":
                case "DVN_Werteliste":
                case "PE_Kategorie":
                case "AddCostCategory":
                case "AddCostFinalCategory":
                case "PartCategory":
                case "PaintCategory":
                    result = new List<CheckType> {
                        CheckType.Equal, CheckType.IsIgnoreCase, CheckType.Contains, CheckType.DoesNotContain, CheckType.StartsWith,
                        CheckType.EndsWith, CheckType.ContainsSet, CheckType.NotContainsSet, CheckType.IsEmpty, CheckType.IsNotEmpty
                    };
                    break;

                // The same ten operators as the group above, plus InValueList and NotInValueList
                // appended at the end, so these names can be tested against a value list.
                case "WorkflowAccessGroup":
                case "AssignedUser":
                case "WorkflowStep1User":
                case "WorkflowStep2User":
                case "WorkflowStep3User":
                case "WorkflowStep4User":
                case "WorkflowStep5User":
                case "JalretorWorkflowStep1User":
                case "JalretorWorkflowStep2User":
                case "JalretorWorkflowStep3User":
                    result = new List<CheckType> {
                        CheckType.Equal, CheckType.IsIgnoreCase, CheckType.Contains, CheckType.DoesNotContain, CheckType.StartsWith,
                        CheckType.EndsWith, CheckType.ContainsSet, CheckType.NotContainsSet, CheckType.IsEmpty, CheckType.IsNotEmpty, CheckType.InValueList, CheckType.NotInValueList
                    };
                    break;

                // The operator list is identical to the previous group's, but it sits in its own
                // case block, so editing one list leaves the other unchanged.
                case "CostCentre":
                case "CostCentre2":
                case "CostObject":
                case "PostingAccount":
                case "Project":
                case "ObjectNumber":
                    result = new List<CheckType> {
                        CheckType.Equal, CheckType.IsIgnoreCase, CheckType.Contains, CheckType.DoesNotContain, CheckType.StartsWith,
                        CheckType.EndsWith, CheckType.ContainsSet, CheckType.NotContainsSet, CheckType.IsEmpty, CheckType.IsNotEmpty,
                        CheckType.InValueList, CheckType.NotInValueList
                    };
                    break;

                // Again the ten text operators plus the value-list pair, the same twelve entries
                // as the two groups before it.
                case "ExternalClientNumber":
                case "SupplierRefId":
                case "SenderGroup":
                case "CompanyOrganizationvalreZa2":
                case "CompanyOrganizationvalreZa3":
                case "CompanyOrganizationvalreZa4":
                case "CompanyOrganizationvalreZa5":
                case "CompanyOrganizationvalreZa6":
                case "CompanyOrganizationvalreZa7":
                case "ReceiverOrganizationvalreZa3":
                case "ReceiverOrganizationvalreZa4":
                case "ReceiverOrganizationvalreZa5":
                case "ReceiverOrganizationvalreZa6":
                case "ReceiverOrganizationvalreZa7":
                case "PersonalAccount":
                    result = new List<CheckType> {
                        CheckType.Equal, CheckType.IsIgnoreCase, CheckType.Contains, CheckType.DoesNotContain, CheckType.StartsWith,
                        CheckType.EndsWith, CheckType.ContainsSet, CheckType.NotContainsSet, CheckType.IsEmpty, CheckType.IsNotEmpty,
                        CheckType.InValueList, CheckType.NotInValueList
                    };
                    break;

                // Mixes text matching with ordering: Greater, GreaterEqual, Less and LessOrEqual
                // sit between the substring and prefix operators, while the set and value-list
                // operators are left out. That makes twelve operators. For example, DocumentDate
                // with Greater is offered, but InvoiceNumber with ContainsSet is not.
                case "AccountingPeriod":
                case "DocumentDate":
                case "JobDate":
                case "DocumentInputDate":
                case "FirstLicensingDate":
                case "ServiceDate":
                case "ReceiptDate":
                case "PaymentDueDate":
                case "PaymentValueDate":
                case "PaymentCDiscount1ToDate":
                case "PaymentCDiscount2ToDate":
                case "PaymentCDiscount3ToDate":
                case "PaymentCDiscount1InDays":
                case "PaymentCDiscount2InDays":
                case "PaymentCDiscount3InDays":
                case "WorkflowStep1TimeLimit":
                case "WorkflowStep2TimeLimit":
                case "WorkflowStep3TimeLimit":
                case "DeliveryNoteNumber":
                case "ArticleNo":
                case "ArticleNo2":
                case "ArticleNo3":
                case "OrderNo":
                case "InternalInvoiceNumber":
                case "InvoiceNumber":
                case "InvoiceNumber2":
                case "CreditNoteNumber":
                case "InternalInvoiceDate":
                case "InvoiceDate":
                case "PriceDate":
                case "CustomDate":
                case "DocumentNumber":
                case "VatIdOfSender":
                case "SupplierTaxCode":
                case "DebitorNumber":
                case "SenderGLN":
                case "ReceiverGLN":
                case "PartNo":
                case "ExternalArchiveKey":
                case "ReleaseNumber":
                case "JobNumber":
                case "HSN":
                case "TSN":
                case "VIN":
                case "LicensePlateNo":
                case "PositionNumber":
                case "Barcode":
                    result = new List<CheckType> {
                        CheckType.Equal, CheckType.IsIgnoreCase, CheckType.Contains, CheckType.DoesNotContain, CheckType.Greater,
                        CheckType.GreaterEqual, CheckType.Less, CheckType.LessOrEqual, CheckType.StartsWith, CheckType.EndsWith
                        , CheckType.IsEmpty, CheckType.IsNotEmpty
                    };
                    break;
                // Eight operators: equality, the four ordering comparisons and emptiness, with no
                // substring, prefix, suffix or set matching. For example, Net with Less is
                // offered, but Net with Contains is not.
                case "Net":
                case "Net2":
                case "Net3":
                case "NetTotal":
                case "Gross":
                case "GoodWill":
                case "GoodWillTotal":
                case "VAT":
                case "VAT2":
                case "VAT3":
                case "VatTotal":
                case "InvoiceValueOfGoods":
                case "PostingGross":
                case "PostingNet":
                case "PostingVat":
                case "TaxRate":
                case "TaxRateKey":
                case "TaxRateKey1":
                case "TaxRateKey2":
                case "TaxRateKey3":
                case "TotalPriceGross":
                case "TotalPrice":
                case "TotalPriceVat":
                case "UnitPrice":
                case "UnitPriceGross":
                case "TotalQuantity":
                case "Quantity":
                case "PartialQuantity":
                case "DiscountRate":
                case "Discount":
                case "Discount2":
                case "Discount3":
                case "Discount4":
                case "DiscountTotal":
                case "AdditionalCharge1":
                case "AdditionalCharge2":
                case "AdditionalCharge3":
                case "AdditionalCharge4":
                case "AdditionalChargeTotal":
                case "PaymentCDiscount1Percent":
                case "PaymentCDiscount2Percent":
                case "Shipping":
                case "Packaging":
                case "PackagingAndShipping":
                case "AmountForPaymentGross":
                case "AmountForPaymentModification1":
                case "AmountForPaymentModification2":
                case "AmountForPaymentModification3":
                case "AmountForPaymentModification4":
                case "AmountForPaymentNet":
                case "UsedPartsTax":
                case "LineItemNumber":
                case "ConfidentialityLevel":
                case "Mileage":
                case "CostOfAdditionalCosts":
                case "CostOfLabour":
                case "CostOfMaterial":
                case "CostOfPainting":
                    result = new List<CheckType> {
                        CheckType.Equal, CheckType.IsIgnoreCase, CheckType.Greater, CheckType.GreaterEqual,
                        CheckType.Less, CheckType.LessOrEqual, CheckType.IsEmpty, CheckType.IsNotEmpty
                    };
                    break;
                // The shortest lists start here: these names allow only Equal, IsIgnoreCase,
                // IsEmpty and IsNotEmpty.
                case "IsWage":
                case "IgnoreInExport":
                case "CalculationOK":
                case "UStG14":
                case "IsConfidential":
                case "CheckStatus":
                case "DeliveryNoteNumberOK":
                case "GrossEqualsNet":
                case "OrderNoOK":
                case "AdvancePayment":
                case "SkipREB":
                case "DebitAndCreditSign":
                case "PaymentConditionDocument":
                case "PaymentConditionFibu":
                case "PayLock":
                case "JobNumberOK":
                case "CurrencyUnit":
                case "DocumentInputType":
                    result = new List<CheckType> {
                        CheckType.Equal, CheckType.IsIgnoreCase, CheckType.IsEmpty, CheckType.IsNotEmpty
                    };
                    break;
                // The same four operators as the group above, kept in a separate case block.
                case "TAX_LAW_INVOICEDATE_OK":
                case "TAX_LAW_INVOICENO_OK":
                case "TAX_LAW_RECEIVER_OK":
                case "TAX_LAW_SENDER_OK":
                case "TAX_LAW_SERVICEDATE_OK":
                case "TAX_LAW_TAXRATE_OK":
                case "TAX_LAW_TOTAL_AMOUNT_OK":
                case "TAX_LAW_VAT_OR_TAXNO_OK":
                case "TAX_LAW_VAT_VALUE_OK":
                case "FormalCheckGrossTotalExistsStatus":
                case "FormalCheckInvoiceDateExistsStatus":
                case "FormalCheckInvoiceNumberExistsStatus":
                case "FormalCheckReceiverExistsStatus":
                case "FormalCheckSenderExistsStatus":
                case "FormalCheckServiceDateExistsStatus":
                case "FormalCheckTaxRateExistsStatus":
                case "FormalCheckTaxValueExistsStatus":
                case "FormalCheckVatIdOrTaxNoExistsStatus":
                case "FormalCheckStatus":
                case "ArticleCheckStatus":
                case "DeliveryCheckStatus":
                case "JobNumberCheckStatus":
                case "OrderCheckStatus":
                case "FactualCheckStatus":
                case "FactualCheckArticleRowCheckRowmatchStatus":
                case "FactualCheckArticleRowCheckSenderStatus":
                case "FactualCheckArticleRowCheckUnitPriceAmountStatus":
                case "FactualCheckDeliveryCheckAmountStatus":
                case "FactualCheckDeliveryCheckLockedStatus":
                case "FactualCheckDeliveryCheckNumberInReferenceSystemUniqueStatus":
                case "FactualCheckDeliveryCheckNumberOnDocumentStatus":
                case "FactualCheckDeliveryCheckRowmatchStatus":
                case "FactualCheckDeliveryCheckSenderStatus":
                case "FactualCheckDeliveryRowCheckAmountStatus":
                case "FactualCheckDeliveryRowCheckLockedStatus":
                case "FactualCheckDeliveryRowCheckNumberInReferenceSystemUniqueStatus":
                case "FactualCheckDeliveryRowCheckNumberOnDocumentStatus":
                case "FactualCheckDeliveryRowCheckQuantityStatus":
                case "FactualCheckDeliveryRowCheckRowmatchStatus":
                case "FactualCheckDeliveryRowCheckSenderStatus":
                case "FactualCheckDeliveryRowCheckUnitPriceAmountStatus":
                case "FactualCheckJobNumberCheckAmountStatus":
                case "FactualCheckJobNumberCheckLockedStatus":
                case "FactualCheckJobNumberCheckNumberInReferenceSystemUniqueStatus":
                case "FactualCheckJobNumberCheckNumberOnDocumentStatus":
                case "FactualCheckJobNumberCheckRowmatchStatus":
                case "FactualCheckJobNumberCheckSenderStatus":
                case "FactualCheckJobNumberCheckServicePeriodStatus":
                case "FactualCheckJobNumberRowCheckAmountStatus":
                case "FactualCheckJobNumberRowCheckLockedStatus":
                case "FactualCheckJobNumberRowCheckNumberInReferenceSystemUniqueStatus":
                case "FactualCheckJobNumberRowCheckNumberOnDocumentStatus":
                case "FactualCheckJobNumberRowCheckQuantityStatus":
                case "FactualCheckJobNumberRowCheckRowmatchStatus":
                case "FactualCheckJobNumberRowCheckSenderStatus":
                case "FactualCheckJobNumberRowCheckServicePeriodStatus":
                case "FactualCheckJobNumberRowCheckUnitPriceAmountStatus":
                case "FactualCheckOrderCheckAmountStatus":
                case "FactualCheckOrderCheckLockedStatus":
                case "FactualCheckOrderCheckNumberInReferenceSystemUniqueStatus":
                case "FactualCheckOrderCheckNumberOnDocumentStatus":
                case "FactualCheckOrderCheckRowmatchStatus":
                case "FactualCheckOrderCheckSenderStatus":
                case "FactualCheckOrderCheckServicePeriodStatus":
                case "FactualCheckOrderRowCheckAmountStatus":
                case "FactualCheckOrderRowCheckLockedStatus":
                case "FactualCheckOrderRowCheckNumberInReferenceSystemUniqueStatus":
                case "FactualCheckOrderRowCheckNumberOnDocumentStatus":
                case "FactualCheckOrderRowCheckQuantityStatus":
                case "FactualCheckOrderRowCheckRowmatchStatus":
                case "FactualCheckOrderRowCheckSenderStatus":
                case "FactualCheckOrderRowCheckServicePeriodStatus":
                case "FactualCheckOrderRowCheckUnitPriceAmountStatus":
                case "Doctype":
                case "Tabelle":
                    result = new List<CheckType> {
                        CheckType.Equal, CheckType.IsIgnoreCase, CheckType.IsEmpty, CheckType.IsNotEmpty
                    };
                    break;
                // The four basic operators plus InValueList and NotInValueList, six in all, with
                // no substring or ordering operators.
                case "BankDataCheckStatus":
                case "LineCategory":
                case "SubDoctype":
                case "TransactionType":
                    result = new List<CheckType> {
                        CheckType.Equal, CheckType.IsIgnoreCase, CheckType.IsEmpty, CheckType.IsNotEmpty, CheckType.InValueList, CheckType.NotInValueList
                    };
                    break;
                // Every CheckType value except ContainsAll, in the ascending order of underlying
                // values that Enum.GetValues returns. The value-list pair is then removed only
                // when isValueList is exactly false.
                case "UserDefined1":
                case "UserDefined2":
                case "UserDefined3":
                case "UserDefined4":
                case "UserDefined5":
                case "UserDefined6":
                case "UserDefined7":
                case "UserDefined8":
                case "UserDefined9":
                case "UserDefined10":
                case "UserDefined11":
                case "UserDefined12":
                case "UserDefined13":
                case "UserDefined14":
                case "UserDefined15":
                case "UserDefined16":
                case "UserDefined17":
                case "UserDefined18":
                case "UserDefined19":
                case "UserDefined20":
                    // Enum.GetValues returns an untyped Array, so each value is cast back to
                    // CheckType as it is added.
                    foreach (var type in Enum.GetValues(typeof(CheckType)))
                    {
                        result.Add((CheckType)type);
                    }

                    // ContainsAll is left out of both enum-built lists, here and in the default
                    // branch.
                    result.Remove(CheckType.ContainsAll);

                    // This compares a bool? with false, so null (the parameter's default) and true
                    // both keep the value-list operators. For example, "UserDefined3" with false
                    // yields the same list as the default branch, while with null or true the list
                    // also holds InValueList and NotInValueList.
                    if (isValueList == false)
                    {
                        result.Remove(CheckType.InValueList);
                        result.Remove(CheckType.NotInValueList);
                    }
                    break;
                // Any name not listed above, and a null name, gets every CheckType value except
                // ContainsAll, InValueList and NotInValueList.
                default:
                    foreach (var type in Enum.GetValues(typeof(CheckType)))
                    {
                        result.Add((CheckType)type);
                    }

                    // Unlike the UserDefined branch, this one removes the value-list pair whatever
                    // isValueList is, so an unlisted name never offers InValueList or
                    // NotInValueList, even for a field flagged as a value list.
                    result.Remove(CheckType.ContainsAll);
                    result.Remove(CheckType.InValueList);
                    result.Remove(CheckType.NotInValueList);
                    break;
            }

            // Never null: every name lands in some branch, and each branch fills or replaces the
            // list.
            return result;
        }
    }
}
