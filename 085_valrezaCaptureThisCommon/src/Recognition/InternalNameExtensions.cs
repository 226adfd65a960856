/*
 * Classifies field internal names through string extension methods built on fixed name lists and
 * prefix rules. The methods decide where a field may appear (head, position table, both, or helper
 * value list), whether it is obsolete, read-only, or hidden in admin editors or statistics, and
 * whether it belongs to a group such as accounting, email, status or approval workflow. GetUsage
 * combines the placement checks into one display label. Several checks reuse IsFullText,
 * IsReadonly, IsUserDefined and IsMandatoryDoctypeField, or delegate to InternalNameFieldMapper.
 * All comparisons are exact and case-sensitive.
 */
namespace valreza.CaptureThis.Common.Recognition
{
  public static class InternalNameExtensions
  {


    /// <summary>
    /// Nicht im Editor für Admins anzeigen
    /// </summary>
    public static bool IgnoreInDoctypeAdminControl(this string internalName)
    {
      // This differs from IgnoreInAdminControls in two ways: it also hides value-list-only fields,
      // and it does not hide ExternalClientNumber.
      if (internalName == "StaticText") return true;
      if (internalName == "DocumentIssue") return true;

      // IsFullText and IsValueListOnlyField are exact-name lists in this class. The three tests
      // after them are answered by InternalNameFieldMapper, so a name that mapper recognizes is
      // hidden even though no list here names it.
      if (internalName.IsFullText()) return true;
      if (internalName.IsValueListOnlyField()) return true;

      if (InternalNameFieldMapper.IsFormalCheckDetailStatusField(internalName)) return true;
      if (InternalNameFieldMapper.IsFormalCheckDetailTextField(internalName)) return true;

      if (InternalNameFieldMapper.IsAmountCheck(internalName)) return true;

      return false;
    }


    /// <summary>
    /// Felder, deren Verwendungszweck nur im ArticleMgr (Jalretor) sichtbar/verwendbar sind.
    /// Werden in der Hauptmaske an keiner Stelle angezeigt und können auch nicht von außerhalb beschrieben werden.
    /// </summary>
    public static bool IsValueListOnlyField(this string internalName)
    {
      // This is an exact-name list with no prefix rule. GetUsage gives these names the label
      // Hilfs-Werteliste once the head, position and shared checks have all failed;
      // SupplierTaxCode is one example.
      if (internalName == "ArticleReferenceData") return true;
      if (internalName == "JobPositionData") return true;
      if (internalName == "DeliveryPositionData") return true;
      if (internalName == "OrderPositionData") return true;
      if (internalName == "DocumentRecord") return true;
      if (internalName == "SupplierPostingAccount") return true;
      if (internalName == "SupplierTaxCode") return true;
      if (internalName == "SupplierWorkflowStepUsers") return true;
      if (internalName == "SupplierPaymentCondition") return true;
      if (internalName == "SupplierCostCentre1") return true;
      if (internalName == "SupplierCostCentre2") return true;
      if (internalName == "SupplierProject") return true;
      if (internalName == "SupplierSubDoctype") return true;
      if (internalName == "SupplierCostObject") return true;
      if (internalName == "SupplierPaymentType") return true;

      return false;
    }


    /// <summary>
    /// This is an exact-name list only. GetUsage checks it last, so a name in this list and also in
    /// a placement list gets the placement label rather than Veraltet.
    /// </summary>
    public static bool IsObsolete(this string internalName)
    {
      if (internalName == "Dat-E-Code") return true;
      if (internalName == "DMS") return true; // Scanindikator (1 = gescannt) (1)
      if (internalName == "NFAGross") return true;
      if (internalName == "NFANetTotal") return true;
      if (internalName == "NFAVatTotal") return true;
      if (internalName == "DVN_Werteliste") return true;
      if (internalName == "EarlyPaymentDiscountNet") return true;
      if (internalName == "EarlyPaymentDiscountRate") return true;
      if (internalName == "Fahrzeugtyp") return true;
      if (internalName == "FirstLicensingDate") return true;
      if (internalName == "Glaskategorie") return true;
      if (internalName == "GoodWill") return true;
      if (internalName == "GoodWillTotal") return true;
      if (internalName == "HSN") return true;
      if (internalName == "InsurancePolicyNumber") return true;
      if (internalName == "IntendedUse") return true;
      if (internalName == "IsWage") return true;

      return false;
    }
    /// <summary>
    /// Für Felder und Tabellen
    /// Nicht im Editor anzeigen
    /// </summary>
    public static bool IgnoreInAdminControls(this string internalName)
    {
      // This has the same rules as IgnoreInDoctypeAdminControl, except that it hides
      // ExternalClientNumber and leaves value-list-only fields visible.
      if (internalName == "StaticText") return true;
      if (internalName == "DocumentIssue") return true;
      if (internalName == "ExternalClientNumber") return true;

      if (internalName.IsFullText()) return true;

      if (InternalNameFieldMapper.IsFormalCheckDetailStatusField(internalName)) return true;
      if (InternalNameFieldMapper.IsFormalCheckDetailTextField(internalName)) return true;

      if (InternalNameFieldMapper.IsAmountCheck(internalName)) return true;

      return false;
    }

    /// <summary>
    /// Only DocumentIssue, FullText and FullTextPage1 are read-only here. IsReadonlyForLookups
    /// builds on this and adds StaticText.
    /// </summary>
    public static bool IsReadonly(this string internalName)
    {
      if (internalName == "DocumentIssue") return true;
      if (internalName.IsFullText()) return true;
      return false;
    }

    public static bool IsAccountingField(this string internalName)
    {
      // Exact names only. For example, TaxRateKey counts as an accounting field, but the head-only
      // TaxRateKey1 does not.
      if (internalName == "TaxRateKey") return true;
      if (internalName == "PostingAccount") return true;
      if (internalName == "ImpersonalAccount") return true;
      if (internalName == "CostCentre") return true;
      if (internalName == "CostCentre2") return true;
      if (internalName == "CostObject") return true;
      if (internalName == "CostType") return true;
      if (internalName == "Project") return true;
      if (internalName == "PostingText") return true;
      if (internalName == "PostingText2") return true;
      return false;
    }

    public static bool IsEmailField(this string internalName)
    {
      // The StartsWith test makes any name that begins with Email count, for example
      // EmailFromName. ExportEmailSubject does not count.
      if (internalName == "EmailFrom") return true;
      if (internalName == "EmailTo") return true;
      if (internalName == "EmailSubject") return true;
      if (internalName == "EmailBody") return true;
      if (internalName.StartsWith("Email")) return true;
      return false;
    }
    public static bool IsCreatedByValidation(this string internalName)
    {
      // This is defined as exactly the status-field set, so a change to IsStatusField changes this
      // result too.
      return internalName.IsStatusField();
    }

    public static bool IsStatusField(this string internalName)
    {
      // These are the order, delivery and job number check status and text fields. All six also
      // count as shared head-and-position fields.
      if (internalName == "OrderCheckText") return true;
      if (internalName == "OrderCheckStatus") return true;
      if (internalName == "DeliveryCheckStatus") return true;
      if (internalName == "DeliveryCheckText") return true;
      if (internalName == "JobNumberCheckStatus") return true;
      if (internalName == "JobNumberCheckText") return true;
      return false;
    }

    public static bool IsApprovalWorkflowField(this string internalName)
    {
      // The Jalretor user fields exist only for steps 1 to 3. The plain workflow user fields run
      // from step 1 to step 5.
      if (internalName == "JalretorWorkflowStep1User") return true;
      if (internalName == "JalretorWorkflowStep2User") return true;
      if (internalName == "JalretorWorkflowStep3User") return true;
      if (internalName == "WorkflowStep1User") return true;
      if (internalName == "WorkflowStep2User") return true;
      if (internalName == "WorkflowStep3User") return true;
      if (internalName == "WorkflowStep4User") return true;
      if (internalName == "WorkflowStep5User") return true;
      if (internalName == "WorkflowAccessGroup") return true;

      // For steps 1 to 5 these are the comment, state, finished and time-limit fields.
      // IsHeadAndPositionField treats each of them as shared through its WorkflowStep prefix rule.
      if (internalName == "WorkflowStep1Comment") return true;
      if (internalName == "WorkflowStep1State") return true;
      if (internalName == "WorkflowStep1IsFinished") return true;
      if (internalName == "WorkflowStep1TimeLimit") return true;
      if (internalName == "WorkflowStep2Comment") return true;
      if (internalName == "WorkflowStep2State") return true;
      if (internalName == "WorkflowStep2IsFinished") return true;
      if (internalName == "WorkflowStep2TimeLimit") return true;
      if (internalName == "WorkflowStep3Comment") return true;
      if (internalName == "WorkflowStep3State") return true;
      if (internalName == "WorkflowStep3IsFinished") return true;
      if (internalName == "WorkflowStep3TimeLimit") return true;
      if (internalName == "WorkflowStep4Comment") return true;
      if (internalName == "WorkflowStep4State") return true;
      if (internalName == "WorkflowStep4IsFinished") return true;
      if (internalName == "WorkflowStep4TimeLimit") return true;
      if (internalName == "WorkflowStep5Comment") return true;
      if (internalName == "WorkflowStep5State") return true;
      if (internalName == "WorkflowStep5IsFinished") return true;
      if (internalName == "WorkflowStep5TimeLimit") return true;
      return false;
    }

    public static bool IsReadonlyForLookups(this string internalName)
    {
      // This is true for StaticText and, through IsReadonly, for DocumentIssue, FullText and
      // FullTextPage1.
      if (internalName == "StaticText") return true;
      if (internalName.IsReadonly()) return true;
      return false;
    }

    /// <summary>
    /// Only these three reference number fields may hold several values. Every other name,
    /// including null, returns false.
    /// </summary>
    public static bool AllowMultiField(this string internalName)
    {
      if (internalName == "JobNumber") return true;
      if (internalName == "OrderNo") return true;
      if (internalName == "DeliveryNoteNumber") return true;
      return false;
    }

    public static bool IsHeadFieldOnly(this string internalName)
    {
      // A null or empty name returns false here, before the prefix tests below could throw on
      // null.
      if (string.IsNullOrEmpty(internalName)) return false;
      // Exact head-only names are answered by this switch before any prefix rule. For example,
      // CompanyOrganizationvalreZa2 is head-only here, and IsHeadAndPositionField answers it
      // false.
      switch (internalName)
      {
        case "AccountingArea":
        case "AccountingBusinessKey":
        case "AddCostCategory":
        case "AddCostFinalCategory":
        case "AdditionalChargeTotal":
        case "AdvancePayment":
        case "AmountCheckAccountingTableStatus":
        case "AmountCheckDocumentStatus":
        case "AmountCheckHeadStatus":
        case "AmountCheckPositionTableStatus":
        case "AmountForPaymentGross":
        case "AmountForPaymentModification1":
        case "AmountForPaymentModification2":
        case "AmountForPaymentModification3":
        case "AmountForPaymentModification4":
        case "AmountForPaymentNet":
        case "AreaCode":
        case "AssignedUser":
        case "BankDataCheckStatus":
        case "BankDataCheckText":
        case "Barcode":
        case "BenefitRecipient":
        case "BezeichnungESK":
        case "CalculatedPaintMaterial":
        case "CalculationOK":
        case "CanProcessDark":
        case "CarEquipment":
        case "CarEquipmentText":
        case "CarManufacturer":
        case "CarModel":
        case "CarModelVariant":
        case "CarSpecialEqipment":
        case "CarSpecialEqipmentText":
        case "CarStandardEquipment":
        case "CarStandardEquipmentText":
        case "CarSupplementaryEquipmentText":
        case "CertificationJobNumber":
        case "CertificationNumber":
        case "CheckStatus":
        case "Comment":
        case "CompanyOrganizationvalreZa2":
        case "CompanyOrganizationvalreZa2Text":
        case "CompanyOrganizationvalreZa3":
        case "CompanyOrganizationvalreZa3Text":
        case "ConfidentialityLevel":
        case "CostOfAdditionalCosts":
        case "CostOfLabour":
        case "CostOfMaterial":
        case "CostOfPainting":
        case "CreationTime":
        case "DataSourceToExport":
        case "DebitorNumber":
        case "DepartmentAtReceiver":
        case "DepartmentAtSender":
        case "DiscountTotal":
        case "Doctype":
        case "DocumentContext":
        case "DocumentDate":
        case "DocumentDeleted":
        case "DocumentDeletedComment":
        case "DocumentExportSource":
        case "DocumentId":
        case "DocumentInputDate":
        case "DocumentInputType":
        case "DocumentIssue":
        case "DocumentNumber":
        case "DocumentPages":
        case "EmailBody":
        case "EmailFrom":
        case "EmailFromName":
        case "EmailSubject":
        case "EmailTo":
        case "EUErwerb":
        case "EUErwerb_Suchfeld":
        case "ExportDirectory":
        case "ExportedByUser":
        case "ExportEmailSubject":
        case "ExportFileName":
        case "ExternalArchiveKey":
        case "ExternalClientNumber":
        case "ExternalClientNumber2":
        case "FileName":
        case "FormalCheckVatIdOrTaxNoExistsStatus":
        case "FormalCheckVatIdOrTaxNoExistsText":
        case "FullText":
        case "FullTextLastPage":
        case "FullTextPage1":
        case "Gross1":
        case "Gross2":
        case "Gross3":
        case "GrossEqualsNet":
        case "Gross": // gibts in Nscale auch auf Positionsebene
        case "GrossTotalWeight":
        case "ImportBatchNumber":
        case "InvoiceDate":
        case "InvoiceNumber":
        case "InvoiceNumber2":
        case "InvoiceType":
        case "InvoiceValueOfGoods":
        case "LastChangeOn":
        case "MandantNo":
        case "Net":
        case "Net2":
        case "Net3":
        case "NetTotal":
        case "NetTotalWeight":
        case "NoDecimalPlaceDiffValue":
        case "OriginalFileName":
        case "OriginalImportDirectoryPath":
        case "OriginalImportDirectoryName":
        case "PackagingAndShipping":
        case "Packaging":
        case "PageNumber":
        case "13b_Suchfeld":
        case "13b":
        case "PaymentCDiscount1InDays":
        case "PaymentCDiscount1Percent":
        case "PaymentCDiscount1ToDate":
        case "PaymentCDiscount2InDays":
        case "PaymentCDiscount2Percent":
        case "PaymentCDiscount2ToDate":
        case "PaymentCDiscount3InDays":
        case "PaymentCDiscount3Percent":
        case "PaymentCDiscount3ToDate":
        case "PaymentConditionDocument":
        case "PaymentConditionFibu":
        case "PaymentDueDate":
        case "PaymentType":
        case "PayLock":
        case "PaymentValueDate":
        case "ProcessedDark":
        case "ReceiverCity":
        case "ReceiverCountry":
        case "ReceiverName":
        case "ReceiverRegion":
        case "ReceiverStreet":
        case "ReceiverVatIdFromDbFoundOnDocument":
        case "ReceiverVatIdFromDbFoundOnDocument_TEXT":
        case "ReceiverZip":
        case "SenderBankDataFoundOnDocument":
        case "SenderBankDataFromDbFoundOnDocument":
        case "SenderCheckedIbanChars":
        case "SenderCheckedMissingIbanOnDocument":
        case "SenderCheckedWrongIbanInDatabase":
        case "SenderCity":
        case "SenderCountry":
        case "SenderGroup":
        case "SenderName":
        case "Dokumentenabsender":
        case "DocumentSenderFingerprint":
        case "SenderStreet":
        case "SenderType":
        case "SenderVatIdFromDbFoundOnDocument":
        case "SenderZip":
        case "Shipping":
        case "SubDoctype":
        case "TaxRate1":
        case "TaxRate2":
        case "TaxRate3":
        // The numbered TaxRateKey1 to TaxRateKey3 are head-only. Plain TaxRateKey is a position
        // field and an accounting field.
        case "TaxRateKey1":
        case "TaxRateKey2":
        case "TaxRateKey3":
        case "TotalAvisGrossAfterCashDiscount":
        case "TotalAvisGrossBeforeCashDiscount":
        case "TotalAvisPositionCashDiscount":
        case "TotalDiscountRate":
        case "TotalEarlyPaymentDiscountNet":
        case "TotalEarlyPaymentDiscountRate":
        case "TotalQuantity":
        case "TransactionType":
        case "UsedPartsTax":
        case "UStG14":
        case "UStG14_Text":
        case "VAT":
        case "VAT2":
        case "VAT3":
        case "ReceiverVatId":
        case "VatIdOfSender":
        case "VatTotal":
          return true;
      }

      // After the exact list, prefix rules catch whole families. A SenderIban name counts only if
      // it also ends with Document, while every FormalCheck or TAX_LAW_ name counts as head-only.
      if (internalName.StartsWith("SenderIban") && internalName.EndsWith("Document")) return true;
      if (internalName.StartsWith("FormalCheck")) return true;
      if (internalName.StartsWith("TAX_LAW_")) return true;

      return false;
    }

    public static bool IsPositionFieldOnly(this string internalName)
    {
      // A null name matches no case and returns false.
      switch (internalName)
      {
        // These are position quantities, prices, discounts, weights and ids. None of them is in
        // the head-only list, so GetUsage labels each of them Tabelle.
        case "AdditionalCharge1":
        case "AdditionalCharge2":
        case "AdditionalCharge3":
        case "AdditionalCharge4":
        case "AdditionalChargeRate":
        case "ArticleNo":
        case "ArticleNo2":
        case "ArticleNo3":
        case "AvisPositionCashDiscount":
        case "AvisPositionDelkredere":
        case "AvisPositionGrossAfterCashDiscount":
        case "AvisPositionGrossBeforeCashDiscount":
        case "DebitAndCreditSign":
        case "DeliveryCheckPositionId":
        case "Description":
        case "Discount":
        case "Discount2":
        case "Discount3":
        case "Discount4":
        case "DiscountRate":
        case "GrossWeight":
        case "IgnoreInExport":
        case "JobPositionId":
        case "JobPositionNumber":
        case "LineCategory":
        case "NetWeight":
        case "OrderPositionId":
        case "OrderPositionNumber":
        case "PositionNumber":
        case "PostingGross":
        case "PostingNet":
        case "PostingVat":
        case "Quantity":
        case "QuantityOfContainer":
        case "QuantityOfPackaging":
        case "TaxRate":
        case "TaxRateKey":
        case "TotalPriceGross":
        case "TotalPrice":
        case "TotalPriceNetBeforeDiscount":
        case "TotalPriceNetCalculated":
        case "TotalPriceVat":
        case "Unit":
        case "UnitPriceGross":
        case "UnitPrice":
        case "UnitPriceNetBeforeDiscount":
        case "UnitPriceNetCalculated":
        case "UnitPriceNetDiscount1":
        case "UnitOfPrice":
        case "UnitOfPriceQuantity":
        case "UnitPriceGrossBeforeDiscount":
        case "UPE":
        case "UPECalculated":
          return true;

        // These two are answered false here. IsHeadAndPositionField lists them as shared, so
        // GetUsage labels them Felder&Tabellen.
        case "ArticleCheckStatus":
        case "ArticleCheckText":
          return false;

      }
      return false;
    }



    public static bool? IsHeadAndPositionField(this string internalName)
    {
      // The result has three values: true for shared fields, false for names known to belong to
      // one level, and null when no rule knows the name. GetUsage treats null as not shared. A
      // null name gets through the switch and then throws at the first StartsWith call.
      switch (internalName)
      {
        // Accounting assignments, job, order and delivery references with their check fields,
        // generic Text, Date, Decimal and ValueList slots, and workflow users may be used both in
        // the head and in position tables.
        case "AccountingPeriod":
        case "AccountingProposal":
        case "ActivityCategory":
        case "ActivityNumber":
        case "BookingCode":
        case "Category":
        case "ContactAtReceiver":
        case "ContactAtSender":
        case "ContainerUnit":
        case "ContractNumber":
        case "CostCentre":
        case "CostCentre2":
        case "CostObject":
        case "CostType":
        case "Currency_01":
        case "Currency_02":
        case "Currency_03":
        case "CurrencyUnit":
        case "CurrencyUnitCalculated":
        case "Custom":
        case "CustomDate":
        case "Date_01":
        case "Date_02":
        case "Date_03":
        case "Date_04":
        case "Date_05":
        case "Decimal_01":
        case "Decimal_02":
        case "Decimal_03":
        case "DeliveryCheckStatus":
        case "DeliveryCheckText":
        case "DeliveryNoteNumber":
        case "DeliveryNoteNumberOK":
        case "JalretorWorkflowStep1User":
        case "JalretorWorkflowStep2User":
        case "JalretorWorkflowStep3User":
        case "ExchangeRate":
        case "InternalDocumentNumber":
        case "InternalInvoiceDate":
        case "InternalInvoiceNumber":
        case "ArticleCheckStatus":
        case "ArticleCheckText":
        case "JobNumber":
        case "JobNumberCheckStatus":
        case "JobNumberCheckText":
        case "JobNumberOK":
        case "JobReference1":
        case "JobReference2":
        case "JobReference3":
        case "MainJobNumber1":
        case "MainJobNumber2":
        case "MainJobNumber3":
        case "OrderCheckStatus":
        case "OrderCheckText":
        case "OrderNo":
        case "OrderNoOK":
        case "PostingAccount":
        case "PostingComment1":
        case "PostingComment2":
        case "PostingComment3":
        case "PostingText":
        case "PostingText2":
        case "Project":
        case "Text_01":
        case "Text_02":
        case "Text_03":
        case "Undefined":
        case "ValueList_01":
        case "ValueList_02":
        case "ValueList_03":
        case "ValueList_04":
        case "ValueList_05":
        case "ValueList_06":
        case "ValueList_07":
        case "ValueList_08":
        case "ValueList_09":
        case "ValueList_10":
        case "WorkflowAccessGroup":
        case "WorkflowStep1User":
        case "WorkflowStep2User":
        case "WorkflowStep3User":
        case "WorkflowStep4User":
        case "WorkflowStep5User":
          return true;

        // These four must return false before the CompanyOrganizationvalreZa prefix rule below,
        // which would otherwise make them true.
        case "CompanyOrganizationvalreZa2":
        case "CompanyOrganizationvalreZa2Text":
        case "CompanyOrganizationvalreZa3":
        case "CompanyOrganizationvalreZa3Text":
          return false;

      }
      // The prefix rules run in order. CompanyOrganizationvalreZa, UserDefined, FactualCheck and
      // WorkflowStep names are shared. FormalCheck and TAX_LAW_ names are head-only, so
      // FormalCheckVatIdOrTaxNoExistsStatus gives false.
      if (internalName.StartsWith("CompanyOrganizationvalreZa")) return true;
      if (internalName.IsUserDefined()) return true;
      if (internalName.StartsWith("FactualCheck")) return true;
      if (internalName.StartsWith("FormalCheck")) return false;
      if (internalName.StartsWith("TAX_LAW_")) return false;
      if (internalName.StartsWith("WorkflowStep")) return true;

      return null;
    }

    public static string GetUsage(this string internalName)
    {
      // All five checks run up front, so a null name throws in IsHeadAndPositionField. The first
      // true result, in the order head, position, shared, value list, obsolete, picks the label.
      // For example, Gross gives Felder, TaxRateKey gives Tabelle, CostCentre gives
      // Felder&Tabellen, SupplierTaxCode gives Hilfs-Werteliste and DMS gives Veraltet.
      var isPositionFieldOnly = internalName.IsPositionFieldOnly();
      var isHeadFieldOnly = internalName.IsHeadFieldOnly();
      var isHeadAndPositionField = internalName.IsHeadAndPositionField();
      var isValueListOnlyField = internalName.IsValueListOnlyField();
      var isObsolete = internalName.IsObsolete();

      string usage;
      if (isHeadFieldOnly == true)
      {
        usage = "Felder";
      }
      else if (isPositionFieldOnly == true)
      {
        usage = "Tabelle";
      }
      else if (isHeadAndPositionField == true)
      {
        usage = "Felder&Tabellen";
      }
      else if (isValueListOnlyField)
      {
        usage = "Hilfs-Werteliste";
      }
      else if (isObsolete)
      {
        usage = "Veraltet";
      }
      else
      {
        // A name that no rule knows is logged only on a developer machine. On any other machine it
        // just gets the fallback label.
        if (valreza.AF.Common.Tools.DebugTools.IsDeveloperPC())
          valreza.CaptureThis.Common.Tools.DebugCTTools.WriteLine4Debug("Verwendungszweck -> GetUsage(" + internalName + ") nicht definiert");
        usage = "?Felder&Tabellen?";
      }
      return usage;
    }


    /// <summary>
    /// Everything is read-only for other users except the names listed here,
    /// CompanyOrganizationvalreZa, UserDefined and WorkflowStep fields.
    /// </summary>
    public static bool IsReadonlyForNonValrezaUser(this string internalName)
    {
      // For example, ArticleNo, UserDefined3 and WorkflowStep2Comment return false. Gross fails
      // every test and returns true.
      switch (internalName)
      {
        case "Doctype":
        case "SubDoctype":
        case "ArticleNo":
        case "ArticleNo2":
        case "ArticleNo3":
        case "OrderNo":
        case "DeliveryNoteNumber":
        case "JobNumber":
        case "JobReference1":
        case "JobReference2":
        case "JobReference3":
        case "MainJobNumber1":
        case "MainJobNumber2":
        case "MainJobNumber3":
        case "CurrencyUnit":
        case "CurrencyUnitCalculated":
        case "PostingAccount":
        case "CostCentre":
        case "CostCentre2":
        case "CostType":
        case "CostObject":
        case "Project":
        case "PostingText":
        case "PostingText2":
          return false;
      }

      if (internalName.StartsWith("CompanyOrganizationvalreZa")) return false;
      if (internalName.IsUserDefined()) return false;
      if (internalName.StartsWith("WorkflowStep")) return false;

      return true;
    }

    public static bool IsUserDefined(this string internalName)
    {
      // This is a prefix test only, so both UserDefined itself and UserDefined12 count.
      // IsHeadAndPositionField and IsReadonlyForNonValrezaUser both rely on it.
      return internalName.StartsWith("UserDefined");
    }

    public static bool IsMandatoryDoctypeField(this string internalName)
    {
      // IgnoreInAdminControlsForNonValrezaUser checks this list first, so these five names are
      // never hidden there.
      switch (internalName)
      {
        case "Barcode":
        case "ExternalClientNumber":
        case "CompanyOrganizationvalreZa3":
        case "SupplierRefId":
        case "SenderGroup":
          return true;
        default:
          return false;
      }
    }

    public static bool IgnoreInAdminControlsForNonValrezaUser(this string internalName)
    {
      // The mandatory check runs before the hide list, so a name added to both lists stays
      // visible. A name in neither list is shown.
      if (internalName.IsMandatoryDoctypeField()) return false;
      switch (internalName)
      {
        // Sender and receiver address fields, email and document metadata, tax flags, export
        // controls, supplier helper lists and IBAN check results are hidden.
        case "SenderType":
        case "EmailBody":
        case "EmailFrom":
        case "EmailFromName":
        case "EmailSubject":
        case "EmailTo":
        case "DepartmentAtReceiver":
        case "DepartmentAtSender":
        case "ContactAtReceiver":
        case "ContactAtSender":
        case "DocumentNumber":
        case "DocumentDate":
        case "13b":
        case "13b_Suchfeld":
        case "UStG14":
        case "UStG14_Text":
        case "DocumentIssue":
        case "IgnoreInExport":
        case "DataSourceToExport":
        case "DocumentExportSource":
        case "SenderName":
        case "SenderZip":
        case "SenderCity":
        case "SenderStreet":
        case "SenderCountry":
        case "ReceiverName":
        case "ReceiverZip":
        case "ReceiverCity":
        case "ReceiverStreet":
        case "ReceiverCountry":
        case "SupplierPaymentCondition":
        case "SupplierPostingAccount":
        case "SupplierTaxCode":
        case "SupplierWorkflowStepUsers":
        case "OrderPositionData":
        case "JobPositionData":
        case "DeliveryPositionData":
        case "SenderCheckedMissingIbanOnDocument":
        case "SenderCheckedWrongIbanInDatabase":
        case "SenderCheckedIbanChars":
          return true;
      }

      return false;
    }

    public static bool IgnoreInStatistic(this string internalName)
    {
      // Full text and a fixed set of other names are left out of statistics. Every other name,
      // including unknown ones, is counted.
      if (internalName == "StaticText") return true;
      if (internalName.IsFullText()) return true;
      if (internalName == "Barcode") return true;
      if (internalName == "CalculationOK") return true;
      if (internalName == "UStG14") return true;
      if (internalName == "UStG14_Text") return true;
      if (internalName == "VatIdOfSender") return true;
      if (internalName == "DocumentIssue") return true;
      if (internalName == "DataSourceToExport") return true;
      if (internalName == "DocumentExportSource") return true;
      if (internalName == "IgnoreInExport") return true;
      if (internalName == "TaxRate") return true;
      if (internalName == "TaxRateKey") return true;
      return false;
    }

    public static bool IsFullText(this string internalName)
    {
      // Exact match only. FullTextLastPage, which IsHeadFieldOnly lists, returns false here, so
      // IsReadonly does not treat it as read-only.
      switch (internalName)
      {
        case "FullText":
        case "FullTextPage1":
          return true;

        default:
          return false;
      }
    }

  }
}
