/*
 * Holds one recognized document line as a set of ValidationInputField wrappers, one per value such
 * as article numbers, prices, discounts, charges, ERP references and accounting attributes, plus
 * ERPCheckStatusValidationContainer groups for the article, order, delivery and job checks. The
 * public constructor creates each field empty, with a name string, a null value, false and
 * RecognitionSource.None, and stores the row id that Id and RowId return. DeepCopy builds a row
 * with the same id from copies of the fields, while GetSafeFieldCount, ResetRowChangeStates and
 * GetCells each walk their own fixed list of fields, and these lists are not the same.
 * GetCellResults wraps the GetCells output in adapters, and the discount and charge totals each
 * add four fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Domain.Validation
{
    /// <summary>
    /// A row is identified only by the Guid it was built with, and its field properties have public
    /// setters, so every method below reads whichever field object is assigned at the time of the
    /// call. DeepCopy, GetSafeFieldCount, ResetRowChangeStates and GetCells call into the fields
    /// without null checks, so they expect each field they use to be assigned. RowDisplayText is
    /// the exception: it skips null entries.
    /// </summary>
    public class ValidationInputRow : ISimpleRecognitionRowResult
    {
        /// <summary>
        /// Assigned once, in the public constructor, and read through RowId and Id. DeepCopy passes
        /// it on to the new row, so a copy and its source report the same id and cannot be told
        /// apart by id alone.
        /// </summary>
        private readonly Guid _rowId;
        /// <summary>
        /// Id and RowId return the same value, read from _rowId, so either can be used wherever a
        /// row id is needed.
        /// </summary>
        public Guid Id                                         { get { return RowId; } }
		private ERPCheckStatusValidationContainer _articleCheck;

        public Guid RowId => _rowId;
        /// <summary>
        /// This class only ever sets the two change flags to false, in the constructor and in
        /// ResetRowChangeStates. DeepCopy carries their current values over. Nothing in this class
        /// sets them to true.
        /// </summary>
        public bool RowValuesChanged { get; set; }
        public bool RowStatesChanged { get; set; }


        #region Properties

        /// <summary>
        /// The three article number fields are created with the name strings "ArticleNo",
        /// "ArticleNo2" and "ArticleNo3", not with their property names.
        /// </summary>
        public ValidationInputField<string> ArticleNumber                   { get; set; }
        public ValidationInputField<string> ArticleNumber2                  { get; set; }
        public ValidationInputField<string> ArticleNumber3                  { get; set; }
        public ValidationInputField<string> Description                     { get; set; }
        public ValidationInputField<string> PostingText                     { get; set; }
        /// <summary>
        /// The fields marked Obsolete are still created, copied, counted, reset and listed in
        /// GetCells like the others. The attribute only makes the compiler warn code that uses
        /// them.
        /// </summary>
        [Obsolete("Entfernen?")]
        public ValidationInputField<string> BookingCode                     { get; set; }
        [Obsolete("Entfernen?")]
        public ValidationInputField<string> BookingCodeDescription          { get; set; }

        public ValidationInputField<string> UserDefined1                    { get; set; }
        public ValidationInputField<string> UserDefined2                    { get; set; }
        public ValidationInputField<string> UserDefined3                    { get; set; }
        public ValidationInputField<string> UserDefined4                    { get; set; }
        public ValidationInputField<string> UserDefined5                    { get; set; }

        public ValidationInputField<string> AccountingAttribute1            { get; set; }
        public ValidationInputField<string> AccountingAttribute2            { get; set; }
        public ValidationInputField<string> AccountingAttribute3            { get; set; }

        /// <summary>
        /// Each ERP check container is built with only a name, is copied through its own DeepCopy,
        /// and has its cells appended at the end of GetCells. GetSafeFieldCount does not count the
        /// containers, and ResetRowChangeStates does not clear them.
        /// </summary>
        public ERPCheckStatusValidationContainer ArticleRowCheck            { get; set; }
        /// <summary>
        /// The string status fields such as ArticleCheckStatus sit beside the containers. They are
        /// copied and listed in GetCells, but GetSafeFieldCount and ResetRowChangeStates leave them
        /// out.
        /// </summary>
        public ValidationInputField<string> ArticleCheckStatus              { get; set; }

        /// <summary>
        /// The reference numbers typed with IValueRow (delivery note, order, job, main job, job
        /// references and TaxRateKey) carry an IValueRow value and not plain text. RowDisplayText
        /// shows none of them.
        /// </summary>
        public ValidationInputField<IValueRow> DeliveryNoteNumber           { get; set; }
        public ValidationInputField<string> DeliveryCheckStatus             { get; set; }
        public ERPCheckStatusValidationContainer DeliveryCheck              { get; set; }
        public ERPCheckStatusValidationContainer DeliveryRowCheck           { get; set; }
        public ValidationInputField<string> DeliveryPositionId              { get; set; }

        public ValidationInputField<IValueRow> OrderNumber                  { get; set; }
        public ValidationInputField<string> OrderCheckStatus                { get; set; }
        public ERPCheckStatusValidationContainer OrderCheck                 { get; set; }
        public ERPCheckStatusValidationContainer OrderRowCheck              { get; set; }

        public ValidationInputField<IValueRow> JobNumber                    { get; set; }
        public ValidationInputField<string> JobNumberCheckStatus            { get; set; }
        public ERPCheckStatusValidationContainer JobNumberCheck             { get; set; }
        public ERPCheckStatusValidationContainer JobNumberRowCheck          { get; set; }

        public ValidationInputField<IValueRow> MainJobNumber1               { get; set; }
        public ValidationInputField<IValueRow> MainJobNumber2               { get; set; }
        public ValidationInputField<IValueRow> MainJobNumber3               { get; set; }

        public ValidationInputField<IValueRow> JobReference1                { get; set; }
        public ValidationInputField<IValueRow> JobReference2                { get; set; }
        public ValidationInputField<IValueRow> JobReference3                { get; set; }

        public ValidationInputField<string> Servicecode                     { get; set; }

        public ValidationInputField<string> JobPositionNumber               { get; set; }

        public ValidationInputField<string> JobPositionId                   { get; set; }
        public ValidationInputField<string> OrderPositionId                 { get; set; }

        public ValidationInputField<string> OrderPositionNumber             { get; set; }

        /// <summary>
        /// The after-discount net single price is created with the name "UnitPrice". It is one of
        /// the two price fields that RowDisplayText shows.
        /// </summary>
        public ValidationInputField<decimal?> SinglePriceNetAfterDiscount   { get; set; }

        public ValidationInputField<decimal?> SinglePriceNetBeforeDiscount  { get; set; }
        public ValidationInputField<decimal?> SinglePriceGrossAfterDiscount { get; set; }

        public ValidationInputField<decimal?> Count { get; set; }

        /// <summary>
        /// Quantity has no storage of its own. Both accessors go to Count, so assigning Quantity
        /// replaces Count, and both return the same field object, whose name string is "Quantity".
        /// </summary>
        public ValidationInputField<decimal?> Quantity { get { return Count; } set { Count = value; } }

        public ValidationInputField<DateTime?> PerformanceDate              { get; set; }
        public ValidationInputField<DateTime?> PerformanceDateEnd           { get; set; }

        public ValidationInputField<string> Unit      { get; set; }

        public ValidationInputField<decimal?> TotalPriceNetAfterDiscount    { get; set; }
        public ValidationInputField<decimal?> TotalPriceNetBeforeDiscount   { get; set; }
        public ValidationInputField<string> DebitAndCreditSign              { get; set; }
        /// <summary>
        /// IsNegative is computed fresh on each read from the four net price fields and is not
        /// stored anywhere.
        /// </summary>
        public bool IsNegative
        {
            get
            {
                // The four net price fields are tested in turn, and a single value below zero is
                // enough to return true. A null value does not count, because comparing null with
                // 0 yields false. For example, a single price of 12 with a total after discount of
                // -24 gives true, and four nulls give false. Gross prices and DebitAndCreditSign
                // are not looked at.
                if (SinglePriceNetBeforeDiscount.Value < 0 ||
                    SinglePriceNetAfterDiscount.Value < 0 ||
                    TotalPriceNetBeforeDiscount.Value < 0 ||
                    TotalPriceNetAfterDiscount.Value < 0)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// The gross total after discount is created with the name "TotalPriceGross". IsNegative
        /// does not test it.
        /// </summary>
        public ValidationInputField<decimal?> TotalPriceGrossAfterDiscount  { get; set; }
        
        public ValidationInputField<decimal?> UnitPriceNetDiscount           { get; set; }
        public ValidationInputField<decimal?> Discount1                     { get; set; }
        public ValidationInputField<decimal?> Discount2                     { get; set; }
        public ValidationInputField<decimal?> Discount3                     { get; set; }
        public ValidationInputField<decimal?> Discount4                     { get; set; }

        public ValidationInputField<decimal?> DiscountRate           { get; set; }
        public ValidationInputField<decimal?> ModificationRate       { get; set; }
        public ValidationInputField<decimal?> AdditionalChargeRate   { get; set; }

        public ValidationInputField<decimal?> AdditionalCharge1      { get; set; }
        public ValidationInputField<decimal?> AdditionalCharge2      { get; set; }
        public ValidationInputField<decimal?> AdditionalCharge3      { get; set; }
        public ValidationInputField<decimal?> AdditionalCharge4      { get; set; }

        /// <summary>
        /// Currency and CurrencyUnitCalculated are two separate fields, named "CurrencyUnit" and
        /// "CurrencyUnitCalculated". Neither changes the other.
        /// </summary>
        public ValidationInputField<string> Currency { get; set; }
        public ValidationInputField<decimal?> TotalPriceNetCalculated { get; set; }
        public ValidationInputField<decimal?> UnitPriceNetCalculated { get; set; }
        public ValidationInputField<string> CurrencyUnitCalculated { get; set; }
        public ValidationInputField<decimal?> ExchangeRate           { get; set; }

        public ValidationInputField<string> Category { get; set; }

        [Obsolete("Entfernen?")]
        public ValidationInputField<bool?> IsWork { get; set; }

        public ValidationInputField<decimal?> TaxRate { get; set; }
        public ValidationInputField<decimal?> Percent { get; set; }
        public ValidationInputField<decimal?> UPE { get; set; }
        public ValidationInputField<decimal?> PostingNet { get; set; }
        public ValidationInputField<decimal?> PostingGross { get; set; }
        public ValidationInputField<IValueRow> TaxRateKey { get; set; }
        public ValidationInputField<string> PostingAccount { get; set; }

        public ValidationInputField<string> CostCentre { get; set; }

        public ValidationInputField<string> CostCentre2 { get; set; }

        public ValidationInputField<string> CostObject { get; set; }

        public ValidationInputField<string> Project { get; set; }

        [Obsolete("Entfernen?")]
        public ValidationInputField<string> DescriptionESK { get; set; }

        public ValidationInputField<decimal?> AvisPositionGrossBeforeCashDiscount { get; set; }
        public ValidationInputField<decimal?> AvisPositionCashDiscount { get; set; }
        public ValidationInputField<decimal?> AvisPositionDelkredere { get; set; }
        public ValidationInputField<decimal?> AvisPositionGrossAfterCashDiscount { get; set; }

        public ValidationInputField<decimal?> NetWeight { get; set; }
        public ValidationInputField<decimal?> GrossWeight { get; set; }

        /// <summary>
        /// Builds a one-line summary from up to eight fields, in a fixed order: order position
        /// number, the three article numbers, quantity, single and total net price after discount,
        /// and description. Each field that is present and not empty adds "DisplayName=Value". The
        /// text is rebuilt on every read.
        /// </summary>
        public string RowDisplayText
        {
	        get
	        {
		        try
		        {
			        var displayText = new System.Text.StringBuilder();
			        // The list holds the field objects assigned right now. A property that is
			        // currently null becomes a null entry, and the loop skips it instead of
			        // failing.
			        IList<ISimpleValidationInputField> displayFieldList = new List<ISimpleValidationInputField>
			                                                              {
				                                                              OrderPositionNumber,
				                                                              ArticleNumber,
				                                                              ArticleNumber2,
				                                                              ArticleNumber3,
				                                                              Quantity,
				                                                              SinglePriceNetAfterDiscount,
				                                                              TotalPriceNetAfterDiscount,
				                                                              Description
			                                                              };

			        // Entries are appended in list order, so the summary always shows the position
			        // number first and the description last.
			        foreach (var displayField in displayFieldList)
			        {
				        // Only fields that are not null and not empty appear. For example, if two
				        // fields are non-empty, with display names A and B and values 10 and 2,
				        // the builder holds "A=10 B=2 " after the loop.
				        if (displayField != null && !displayField.IsEmpty)
				        {
					        // Line breaks are removed from each entry before it is appended, so a
					        // multi-line description still gives a single line. The value passes
					        // through String.Format, so its ToString text is what is shown.
					        displayText.Append(String.Format("{0}={1} ", displayField.DisplayName, displayField.Value).RemoveLineBreaks());
				        }
			        }

			        // Collapsing double spaces and trimming removes the trailing separator and any
			        // doubled spacing left by the values. For example, "A=10 B=2 " becomes "A=10
			        // B=2".
			        var returnVal = displayText.ToString().ReplaceDoubleSpaceWithSingleSpaceCharacters().Trim();
			        // A row whose eight display fields are all empty produces an empty string
			        // here, and it is replaced by "N/A" so callers always get some text.
			        if (string.IsNullOrWhiteSpace(returnVal))
			        {
				        returnVal = "N/A";
			        }

			        return returnVal;
		        }
		        catch (Exception)
		        {
			        // Any exception raised while the text is built ends up here. After the debug
			        // helper call, the getter returns the same "N/A" as an empty row, so callers
			        // cannot tell the two cases apart.
			        DebugTools.BreakIfDebuggerIsAttached();
			        return "N/A";
		        }
	        }
        }

        #endregion

        /// <summary>
        /// Builds a separate row with the same RowId. Each field and each check container is
        /// replaced by the result of its own DeepCopy, and the two change flags keep their current
        /// values.
        /// </summary>
        public ValidationInputRow DeepCopy()
        {
            // The constructor runs before the object initializer, so each field is first created
            // empty and then overwritten by a copy of this row's field. A property left out of
            // this list would stay as the constructor's empty field in the copy. It would not be
            // shared with the source.
            var returnVal = new ValidationInputRow(_rowId)
            {
                AvisPositionGrossBeforeCashDiscount = AvisPositionGrossBeforeCashDiscount.DeepCopy(),
                AvisPositionCashDiscount = AvisPositionCashDiscount.DeepCopy(),
                AvisPositionDelkredere = AvisPositionDelkredere.DeepCopy(),
                AvisPositionGrossAfterCashDiscount = AvisPositionGrossAfterCashDiscount.DeepCopy(),
                ArticleNumber = ArticleNumber.DeepCopy(),
                ArticleNumber2 = ArticleNumber2.DeepCopy(),
                ArticleNumber3 = ArticleNumber3.DeepCopy(),
                Description = Description.DeepCopy(),
                PerformanceDate = PerformanceDate.DeepCopy(),
                PerformanceDateEnd = PerformanceDateEnd.DeepCopy(),
                PostingText = PostingText.DeepCopy(),
                BookingCode = BookingCode.DeepCopy(),
                BookingCodeDescription = BookingCodeDescription.DeepCopy(),
                ArticleCheckStatus = ArticleCheckStatus.DeepCopy(),
                ArticleRowCheck = ArticleRowCheck.DeepCopy(),
                DeliveryNoteNumber = DeliveryNoteNumber.DeepCopy(),
                DeliveryCheckStatus = DeliveryCheckStatus.DeepCopy(),
                DeliveryCheck = DeliveryCheck.DeepCopy(),
                DeliveryRowCheck = DeliveryRowCheck.DeepCopy(),
                OrderNumber = OrderNumber.DeepCopy(),
                OrderCheckStatus = OrderCheckStatus.DeepCopy(),
                OrderCheck = OrderCheck.DeepCopy(),
                OrderRowCheck = OrderRowCheck.DeepCopy(),
                JobNumber = JobNumber.DeepCopy(),
                JobReference1 = JobReference1.DeepCopy(),
                JobReference2 = JobReference2.DeepCopy(),
                JobReference3 = JobReference3.DeepCopy(),
                MainJobNumber1 = MainJobNumber1.DeepCopy(),
                MainJobNumber2 = MainJobNumber2.DeepCopy(),
                MainJobNumber3 = MainJobNumber3.DeepCopy(),
                Servicecode = Servicecode.DeepCopy(),
                JobNumberCheckStatus = JobNumberCheckStatus.DeepCopy(),
                JobNumberCheck = JobNumberCheck.DeepCopy(),
                JobNumberRowCheck = JobNumberRowCheck.DeepCopy(),
                JobPositionNumber = JobPositionNumber.DeepCopy(),
                JobPositionId = JobPositionId.DeepCopy(),
                OrderPositionNumber = OrderPositionNumber.DeepCopy(),
                OrderPositionId = OrderPositionId.DeepCopy(),
                DeliveryPositionId = DeliveryPositionId.DeepCopy(),
                Unit = Unit.DeepCopy(),
                DebitAndCreditSign = DebitAndCreditSign.DeepCopy(),
                SinglePriceNetAfterDiscount = SinglePriceNetAfterDiscount.DeepCopy(),
                SinglePriceNetBeforeDiscount = SinglePriceNetBeforeDiscount.DeepCopy(),
                SinglePriceGrossAfterDiscount = SinglePriceGrossAfterDiscount.DeepCopy(),
                Count = Count.DeepCopy(),
                TotalPriceNetAfterDiscount = TotalPriceNetAfterDiscount.DeepCopy(),
                TotalPriceNetBeforeDiscount = TotalPriceNetBeforeDiscount.DeepCopy(),
                TotalPriceGrossAfterDiscount = TotalPriceGrossAfterDiscount.DeepCopy(),
                UnitPriceNetDiscount = UnitPriceNetDiscount.DeepCopy(),
                Discount1 = Discount1.DeepCopy(),
                Discount2 = Discount2.DeepCopy(),
                Discount3 = Discount3.DeepCopy(),
                Discount4 = Discount4.DeepCopy(),
                AdditionalCharge1 = AdditionalCharge1.DeepCopy(),
                AdditionalCharge2 = AdditionalCharge2.DeepCopy(),
                AdditionalCharge3 = AdditionalCharge3.DeepCopy(),
                AdditionalCharge4 = AdditionalCharge4.DeepCopy(),
                Category = Category.DeepCopy(),
                IsWork = IsWork.DeepCopy(),
                TaxRate = TaxRate.DeepCopy(),
                TaxRateKey = TaxRateKey.DeepCopy(),
                PostingAccount = PostingAccount.DeepCopy(),
                CostCentre = CostCentre.DeepCopy(),
                CostCentre2 = CostCentre2.DeepCopy(),
                CostObject = CostObject.DeepCopy(),
                Project = Project.DeepCopy(),
                DiscountRate = DiscountRate.DeepCopy(),
                ModificationRate = ModificationRate.DeepCopy(),
                AdditionalChargeRate = AdditionalChargeRate.DeepCopy(),
                RowValuesChanged = RowValuesChanged,
                RowStatesChanged = RowStatesChanged,
                Percent = Percent.DeepCopy(),
                UPE = UPE.DeepCopy(),
                PostingNet = PostingNet.DeepCopy(),
                PostingGross = PostingGross.DeepCopy(),
                DescriptionESK = DescriptionESK.DeepCopy(),
                NetWeight = NetWeight.DeepCopy(),
                GrossWeight = GrossWeight.DeepCopy(),
                TotalPriceNetCalculated = TotalPriceNetCalculated.DeepCopy(),
                UnitPriceNetCalculated = UnitPriceNetCalculated.DeepCopy(),
                Currency = Currency.DeepCopy(),
                CurrencyUnitCalculated = CurrencyUnitCalculated.DeepCopy(),
                ExchangeRate = ExchangeRate.DeepCopy(),
                UserDefined1 = UserDefined1.DeepCopy(),
                UserDefined2 = UserDefined2.DeepCopy(),
                UserDefined3 = UserDefined3.DeepCopy(),
                UserDefined4 = UserDefined4.DeepCopy(),
                UserDefined5 = UserDefined5.DeepCopy(),
                AccountingAttribute1 = AccountingAttribute1.DeepCopy(),
                AccountingAttribute2 = AccountingAttribute2.DeepCopy(),
                AccountingAttribute3 = AccountingAttribute3.DeepCopy(),
            };
            
            
            // The copy is handed back as is. Its change flags are the ones copied above and are
            // not reset.
            return returnVal;
        }

        /// <summary>
        /// The private parameterless constructor creates no fields and leaves the row id at its
        /// default. DeepCopy does not use it.
        /// </summary>
        private ValidationInputRow()
        {
        }
        
        /// <summary>
        /// Creates each field empty and stores the row id. The first argument of every field is a
        /// name string. For several fields this string differs from the property name, and renaming
        /// a property here leaves the string as it is.
        /// </summary>
        public ValidationInputRow(Guid rowId)
        {
            // Each field starts with a null value, false as the third argument and
            // RecognitionSource.None. The only thing that varies from field to field is the name
            // string.
            AvisPositionGrossBeforeCashDiscount = new ValidationInputField<decimal?>("AvisPositionGrossBeforeCashDiscount", null, false, RecognitionSource.None);
            AvisPositionCashDiscount = new ValidationInputField<decimal?>("AvisPositionCashDiscount", null, false, RecognitionSource.None);
            AvisPositionDelkredere = new ValidationInputField<decimal?>("AvisPositionDelkredere", null, false, RecognitionSource.None);
            AvisPositionGrossAfterCashDiscount = new ValidationInputField<decimal?>("AvisPositionGrossAfterCashDiscount", null, false, RecognitionSource.None);
            // The article number fields use "ArticleNo", "ArticleNo2" and "ArticleNo3".
            // OrderNumber below uses "OrderNo" in the same way, so the strings cannot be derived
            // from the property names.
            ArticleNumber = new ValidationInputField<string>("ArticleNo", null, false, RecognitionSource.None);
            ArticleNumber2 = new ValidationInputField<string>("ArticleNo2", null, false, RecognitionSource.None);
            ArticleNumber3 = new ValidationInputField<string>("ArticleNo3", null, false, RecognitionSource.None);
            BookingCode = new ValidationInputField<string>("BookingCode", null, false, RecognitionSource.None);
            BookingCodeDescription = new ValidationInputField<string>("BookingCodeDescription", null, false, RecognitionSource.None);
            // The containers receive only their name, which here matches the property name.
            ArticleRowCheck = new ERPCheckStatusValidationContainer("ArticleRowCheck");
            ArticleCheckStatus = new ValidationInputField<string>("ArticleCheckStatus", null, false, RecognitionSource.None);
            DeliveryNoteNumber = new ValidationInputField<IValueRow>("DeliveryNoteNumber", null, false, RecognitionSource.None);
            DeliveryCheckStatus = new ValidationInputField<string>("DeliveryCheckStatus", null, false, RecognitionSource.None);
            DeliveryCheck = new ERPCheckStatusValidationContainer("DeliveryCheck");
            DeliveryRowCheck = new ERPCheckStatusValidationContainer("DeliveryRowCheck");
            OrderNumber = new ValidationInputField<IValueRow>("OrderNo", null, false, RecognitionSource.None);
            OrderCheckStatus = new ValidationInputField<string>("OrderCheckStatus", null, false, RecognitionSource.None);
            OrderCheck = new ERPCheckStatusValidationContainer("OrderCheck");
            OrderRowCheck = new ERPCheckStatusValidationContainer("OrderRowCheck");
            OrderPositionNumber = new ValidationInputField<string>("OrderPositionNumber", null, false, RecognitionSource.None);
            OrderPositionId = new ValidationInputField<string>("OrderPositionId", null, false, RecognitionSource.None);
            // DeliveryPositionId is created with "DeliveryCheckPositionId" and not with its
            // property name.
            DeliveryPositionId = new ValidationInputField<string>("DeliveryCheckPositionId", null, false, RecognitionSource.None);
            JobNumber = new ValidationInputField<IValueRow>("JobNumber", null, false, RecognitionSource.None);
            JobNumberCheckStatus = new ValidationInputField<string>("JobNumberCheckStatus", null, false, RecognitionSource.None);
            JobNumberCheck = new ERPCheckStatusValidationContainer("JobNumberCheck");
            JobNumberRowCheck = new ERPCheckStatusValidationContainer("JobNumberRowCheck");
            JobPositionNumber = new ValidationInputField<string>("JobPositionNumber", null, false, RecognitionSource.None);
            JobPositionId = new ValidationInputField<string>("JobPositionId", null, false, RecognitionSource.None);
            MainJobNumber1 = new ValidationInputField<IValueRow>("MainJobNumber1", null, false, RecognitionSource.None);
            MainJobNumber2 = new ValidationInputField<IValueRow>("MainJobNumber2", null, false, RecognitionSource.None);
            MainJobNumber3 = new ValidationInputField<IValueRow>("MainJobNumber3", null, false, RecognitionSource.None);
            JobReference1 = new ValidationInputField<IValueRow>("JobReference1", null, false, RecognitionSource.None);
            JobReference2 = new ValidationInputField<IValueRow>("JobReference2", null, false, RecognitionSource.None);
            JobReference3 = new ValidationInputField<IValueRow>("JobReference3", null, false, RecognitionSource.None);
            Servicecode = new ValidationInputField<string>("Servicecode", null, false, RecognitionSource.None);
            Unit = new ValidationInputField<string>("Unit", null, false, RecognitionSource.None);
            // Category is created with "LineCategory".
            Category = new ValidationInputField<string>("LineCategory", null, false, RecognitionSource.None);
            // The after-discount net single price uses "UnitPrice", the gross single price uses
            // "UnitPriceGross", and Count below uses "Quantity". The before-discount price keeps a
            // name close to its property.
            SinglePriceNetAfterDiscount = new ValidationInputField<decimal?>("UnitPrice", null, false, RecognitionSource.None);
            SinglePriceNetBeforeDiscount = new ValidationInputField<decimal?>("UnitPriceNetBeforeDiscount", null, false, RecognitionSource.None);
            SinglePriceGrossAfterDiscount = new ValidationInputField<decimal?>("UnitPriceGross", null, false, RecognitionSource.None);
            Count = new ValidationInputField<decimal?>("Quantity", null, false, RecognitionSource.None);
            // The net total after discount uses "TotalPrice", and the gross total uses
            // "TotalPriceGross".
            TotalPriceNetAfterDiscount = new ValidationInputField<decimal?>("TotalPrice", null, false, RecognitionSource.None);
            TotalPriceNetBeforeDiscount = new ValidationInputField<decimal?>("TotalPriceNetBeforeDiscount", null, false, RecognitionSource.None);
            TotalPriceGrossAfterDiscount = new ValidationInputField<decimal?>("TotalPriceGross", null, false, RecognitionSource.None);
            // UnitPriceNetDiscount is named "UnitPriceNetDiscount1", while Discount1 below is
            // named "Discount". Keep these apart when matching fields by name.
            UnitPriceNetDiscount = new ValidationInputField<decimal?>("UnitPriceNetDiscount1", null, false, RecognitionSource.None);
            DebitAndCreditSign = new ValidationInputField<string>("DebitAndCreditSign", null, false, RecognitionSource.None);
            Discount1 = new ValidationInputField<decimal?>("Discount", null, false, RecognitionSource.None);
            Discount2 = new ValidationInputField<decimal?>("Discount2", null, false, RecognitionSource.None);
            Discount3 = new ValidationInputField<decimal?>("Discount3", null, false, RecognitionSource.None);
            Discount4 = new ValidationInputField<decimal?>("Discount4", null, false, RecognitionSource.None);
            AdditionalCharge1 = new ValidationInputField<decimal?>("AdditionalCharge1", null, false, RecognitionSource.None);
            AdditionalCharge2 = new ValidationInputField<decimal?>("AdditionalCharge2", null, false, RecognitionSource.None);
            AdditionalCharge3 = new ValidationInputField<decimal?>("AdditionalCharge3", null, false, RecognitionSource.None);
            AdditionalCharge4 = new ValidationInputField<decimal?>("AdditionalCharge4", null, false, RecognitionSource.None);
            TaxRate = new ValidationInputField<decimal?>("TaxRate", null, false, RecognitionSource.None);
            TaxRateKey = new ValidationInputField<IValueRow>("TaxRateKey", null, false, RecognitionSource.None);
            PostingAccount = new ValidationInputField<string>("PostingAccount", null, false, RecognitionSource.None);
            CostCentre = new ValidationInputField<string>("CostCentre", null, false, RecognitionSource.None);
            CostCentre2 = new ValidationInputField<string>("CostCentre2", null, false, RecognitionSource.None);
            CostObject = new ValidationInputField<string>("CostObject", null, false, RecognitionSource.None);
            Project = new ValidationInputField<string>("Project", null, false, RecognitionSource.None);
            IsWork = new ValidationInputField<bool?>("IsWork", null, false, RecognitionSource.None);

            DiscountRate = new ValidationInputField<decimal?>("DiscountRate", null, false, RecognitionSource.None);
            ModificationRate = new ValidationInputField<decimal?>("ModificationRate", null, false, RecognitionSource.None);
            AdditionalChargeRate = new ValidationInputField<decimal?>("AdditionalChargeRate", null, false, RecognitionSource.None);

            Description = new ValidationInputField<string>("Description", null, false, RecognitionSource.None);
            // The performance date pair is named "ServiceDate" and "ServiceDateEnd".
            PerformanceDate = new ValidationInputField<DateTime?>("ServiceDate", null, false, RecognitionSource.None);
            PerformanceDateEnd = new ValidationInputField<DateTime?>("ServiceDateEnd", null, false, RecognitionSource.None);
            PostingText = new ValidationInputField<string>("PostingText", null, false, RecognitionSource.None);
            Percent = new ValidationInputField<decimal?>("Percent", null, false, RecognitionSource.None);
            UPE = new ValidationInputField<decimal?>("UPE", null, false, RecognitionSource.None);
            PostingNet = new ValidationInputField<decimal?>("PostingNet", null, false, RecognitionSource.None);
            PostingGross = new ValidationInputField<decimal?>("PostingGross", null, false, RecognitionSource.None);
            // DescriptionESK is created with the name "BezeichnungESK".
            DescriptionESK = new ValidationInputField<string>("BezeichnungESK", null, false, RecognitionSource.None);
            NetWeight = new ValidationInputField<decimal?>("NetWeight", null, false, RecognitionSource.None);
            GrossWeight = new ValidationInputField<decimal?>("GrossWeight", null, false, RecognitionSource.None);
            TotalPriceNetCalculated = new ValidationInputField<decimal?>("TotalPriceNetCalculated", null, false, RecognitionSource.None);
            UnitPriceNetCalculated = new ValidationInputField<decimal?>("UnitPriceNetCalculated", null, false, RecognitionSource.None);
            CurrencyUnitCalculated = new ValidationInputField<string>("CurrencyUnitCalculated", null, false, RecognitionSource.None);
            // Currency is named "CurrencyUnit", next to the separate "CurrencyUnitCalculated"
            // field created just above it.
            Currency = new ValidationInputField<string>("CurrencyUnit", null, false, RecognitionSource.None);
            ExchangeRate = new ValidationInputField<decimal?>("ExchangeRate", null, false, RecognitionSource.None);

            UserDefined1 = new ValidationInputField<string>("UserDefined1", null, false, RecognitionSource.None);
            UserDefined2 = new ValidationInputField<string>("UserDefined2", null, false, RecognitionSource.None);
            UserDefined3 = new ValidationInputField<string>("UserDefined3", null, false, RecognitionSource.None);
            UserDefined4 = new ValidationInputField<string>("UserDefined4", null, false, RecognitionSource.None);
            UserDefined5 = new ValidationInputField<string>("UserDefined5", null, false, RecognitionSource.None);
            
            AccountingAttribute1 = new ValidationInputField<string>("AccountingAttribute1", null, false, RecognitionSource.None);
            AccountingAttribute2 = new ValidationInputField<string>("AccountingAttribute2", null, false, RecognitionSource.None);
            AccountingAttribute3 = new ValidationInputField<string>("AccountingAttribute3", null, false, RecognitionSource.None);
            
            // The id is stored after the fields are created. No field creation above reads it, so
            // this order has no effect on the result.
            _rowId = rowId;

            // Both row flags start as false, so a new row reports no changes until some caller
            // sets them.
            RowStatesChanged = false;
            RowValuesChanged = false;
        }

        
        /// <summary>
        /// Counts how many of 62 listed fields report IsSafe on their Validity, so the result lies
        /// between 0 and 62. Fields left out of the list never add to the total.
        /// </summary>
        public int GetSafeFieldCount()
        {
            var result = 0;
            
            // Each line adds 1 for a safe field and 0 otherwise. For example, if only
            // ArticleNumber and Count are safe, the result is 2. The job numbers, main job
            // numbers, job references, Servicecode, the status strings, the user-defined fields,
            // the accounting attributes and the containers are not counted. A new field must get a
            // line here to be counted.
            result += AvisPositionGrossBeforeCashDiscount.Validity.IsSafe() ? 1 : 0;
            result += AvisPositionCashDiscount.Validity.IsSafe() ? 1 : 0;
            result += AvisPositionDelkredere.Validity.IsSafe() ? 1 : 0;
            result += AvisPositionGrossAfterCashDiscount.Validity.IsSafe() ? 1 : 0;
            result += ArticleNumber.Validity.IsSafe() ? 1 : 0;
            result += ArticleNumber2.Validity.IsSafe() ? 1 : 0;
            result += ArticleNumber3.Validity.IsSafe() ? 1 : 0;
            result += BookingCode.Validity.IsSafe() ? 1 : 0;
            result += BookingCodeDescription.Validity.IsSafe() ? 1 : 0;
            result += DeliveryNoteNumber.Validity.IsSafe() ? 1 : 0;
            result += OrderNumber.Validity.IsSafe() ? 1 : 0;
            result += OrderPositionNumber.Validity.IsSafe() ? 1 : 0;
            result += OrderPositionId.Validity.IsSafe() ? 1 : 0;
            result += DeliveryPositionId.Validity.IsSafe() ? 1 : 0;
            result += JobPositionId.Validity.IsSafe() ? 1 : 0;
            result += JobPositionNumber.Validity.IsSafe() ? 1 : 0;
            result += Unit.Validity.IsSafe() ? 1 : 0;
            result += DebitAndCreditSign.Validity.IsSafe() ? 1 : 0;
            result += Category.Validity.IsSafe() ? 1 : 0;
            result += SinglePriceNetAfterDiscount.Validity.IsSafe() ? 1 : 0;
            result += SinglePriceNetBeforeDiscount.Validity.IsSafe() ? 1 : 0;
            result += SinglePriceGrossAfterDiscount.Validity.IsSafe() ? 1 : 0;
            result += Count.Validity.IsSafe() ? 1 : 0;
            result += TotalPriceNetAfterDiscount.Validity.IsSafe() ? 1 : 0;
            result += TotalPriceNetBeforeDiscount.Validity.IsSafe() ? 1 : 0;
            result += TotalPriceGrossAfterDiscount.Validity.IsSafe() ? 1 : 0;
            result += UnitPriceNetDiscount.Validity.IsSafe() ? 1 : 0;
            result += Discount1.Validity.IsSafe() ? 1 : 0;
            result += Discount2.Validity.IsSafe() ? 1 : 0;
            result += Discount3.Validity.IsSafe() ? 1 : 0;
            result += Discount4.Validity.IsSafe() ? 1 : 0;
            result += DiscountRate.Validity.IsSafe() ? 1 : 0;
            result += ModificationRate.Validity.IsSafe() ? 1 : 0;
            result += AdditionalCharge1.Validity.IsSafe() ? 1 : 0;
            result += AdditionalCharge2.Validity.IsSafe() ? 1 : 0;
            result += AdditionalCharge3.Validity.IsSafe() ? 1 : 0;
            result += AdditionalCharge4.Validity.IsSafe() ? 1 : 0;
            result += AdditionalChargeRate.Validity.IsSafe() ? 1 : 0;
            result += TaxRate.Validity.IsSafe() ? 1 : 0;
            result += TaxRateKey.Validity.IsSafe() ? 1 : 0;
            result += PostingAccount.Validity.IsSafe() ? 1 : 0;
            result += CostCentre.Validity.IsSafe() ? 1 : 0;
            result += CostCentre2.Validity.IsSafe() ? 1 : 0;
            result += CostObject.Validity.IsSafe() ? 1 : 0;
            result += Project.Validity.IsSafe() ? 1 : 0;
            result += IsWork.Validity.IsSafe() ? 1 : 0;
            result += Description.Validity.IsSafe() ? 1 : 0;
            result += PostingText.Validity.IsSafe() ? 1 : 0;
            result += Percent.Validity.IsSafe() ? 1 : 0;
            result += UPE.Validity.IsSafe() ? 1 : 0;
            result += PostingNet.Validity.IsSafe() ? 1 : 0;
            result += PostingGross.Validity.IsSafe() ? 1 : 0;
            result += DescriptionESK.Validity.IsSafe() ? 1 : 0;
            result += NetWeight.Validity.IsSafe() ? 1 : 0;
            result += GrossWeight.Validity.IsSafe() ? 1 : 0;
            result += PerformanceDate.Validity.IsSafe() ? 1 : 0;
            result += PerformanceDateEnd.Validity.IsSafe() ? 1 : 0;
            result += TotalPriceNetCalculated.Validity.IsSafe() ? 1 : 0;
            result += UnitPriceNetCalculated.Validity.IsSafe() ? 1 : 0;
            result += CurrencyUnitCalculated.Validity.IsSafe() ? 1 : 0;
            result += Currency.Validity.IsSafe() ? 1 : 0;
            result += ExchangeRate.Validity.IsSafe() ? 1 : 0;

            return result;
        }
        
        /// <summary>
        /// Sets both row flags and the ValueChanged and StateChanged pair of each listed field to
        /// false. The flags of fields not listed here keep their current values.
        /// </summary>
        public void ResetRowChangeStates()
        {
            // The row flags are cleared first. No field flag depends on them, so the order of the
            // two parts does not matter.
            RowValuesChanged = false;
            RowStatesChanged = false;

            // Not listed, and so left as they are: JobNumber, the three main job numbers, the
            // three job references, the four status strings and the check containers.
            AvisPositionGrossBeforeCashDiscount.ValueChanged = false;
            AvisPositionGrossBeforeCashDiscount.StateChanged = false;

            AvisPositionCashDiscount.ValueChanged = false;
            AvisPositionCashDiscount.StateChanged = false;

            AvisPositionDelkredere.ValueChanged = false;
            AvisPositionDelkredere.StateChanged = false;

            AvisPositionGrossAfterCashDiscount.ValueChanged = false;
            AvisPositionGrossAfterCashDiscount.StateChanged = false;

            ArticleNumber.ValueChanged = false;
            ArticleNumber.StateChanged = false;
            
            ArticleNumber2.ValueChanged = false;
            ArticleNumber2.StateChanged = false;
            
            ArticleNumber3.ValueChanged = false;
            ArticleNumber3.StateChanged = false;
            
            DeliveryNoteNumber.ValueChanged = false;
            DeliveryNoteNumber.StateChanged = false;
            
            OrderNumber.ValueChanged = false;
            OrderNumber.StateChanged = false;
            
            OrderPositionNumber.ValueChanged = false;
            OrderPositionNumber.StateChanged = false;

            OrderPositionId.ValueChanged = false;
            OrderPositionId.StateChanged = false;

            DeliveryPositionId.ValueChanged = false;
            DeliveryPositionId.StateChanged = false;

            JobPositionNumber.ValueChanged = false;
            JobPositionNumber.StateChanged = false;

            JobPositionId.ValueChanged = false;
            JobPositionId.StateChanged = false;

            Servicecode.ValueChanged = false;
            Servicecode.StateChanged = false;
            
            BookingCode.ValueChanged = false;
            BookingCode.StateChanged = false;
            
            BookingCodeDescription.ValueChanged = false;
            BookingCodeDescription.StateChanged = false;

            Category.ValueChanged = false;
            Category.StateChanged = false;

            Count.ValueChanged = false;
            Count.StateChanged = false;
            
            UnitPriceNetDiscount.ValueChanged = false;
            UnitPriceNetDiscount.StateChanged = false;
            
            Discount1.ValueChanged = false;
            Discount1.StateChanged = false;
            
            Discount2.ValueChanged = false;
            Discount2.StateChanged = false;
            
            Discount3.ValueChanged = false;
            Discount3.StateChanged = false;
            
            Discount4.ValueChanged = false;
            Discount4.StateChanged = false;
            
            AdditionalCharge1.ValueChanged = false;
            AdditionalCharge1.StateChanged = false;
            
            AdditionalCharge2.ValueChanged = false;
            AdditionalCharge2.StateChanged = false;
            
            AdditionalCharge3.ValueChanged = false;
            AdditionalCharge3.StateChanged = false;
            
            AdditionalCharge4.ValueChanged = false;
            AdditionalCharge4.StateChanged = false;

            DiscountRate.ValueChanged = false;
            DiscountRate.StateChanged = false;

            ModificationRate.ValueChanged = false;
            ModificationRate.StateChanged = false;

            AdditionalChargeRate.ValueChanged = false;
            AdditionalChargeRate.StateChanged = false;
            
            IsWork.ValueChanged = false;
            IsWork.StateChanged = false;
            
            SinglePriceNetAfterDiscount.ValueChanged = false;
            SinglePriceNetAfterDiscount.StateChanged = false;
            
            SinglePriceNetBeforeDiscount.ValueChanged = false;
            SinglePriceNetBeforeDiscount.StateChanged = false;
            
            SinglePriceGrossAfterDiscount.ValueChanged = false;
            SinglePriceGrossAfterDiscount.StateChanged = false;
            
            TaxRate.ValueChanged = false;
            TaxRate.StateChanged = false;
            
            TaxRateKey.ValueChanged = false;
            TaxRateKey.StateChanged = false;
            
            PostingAccount.ValueChanged = false;
            PostingAccount.StateChanged = false;
            
            Description.ValueChanged = false;
            Description.StateChanged = false;
            
            PostingText.ValueChanged = false;
            PostingText.StateChanged = false;
            
            CostCentre.ValueChanged = false;
            CostCentre.StateChanged = false;
            
            CostCentre2.ValueChanged = false;
            CostCentre2.StateChanged = false;
            
            CostObject.ValueChanged = false;
            CostObject.StateChanged = false;
            
            Project.ValueChanged = false;
            Project.StateChanged = false;
            
            TotalPriceNetAfterDiscount.ValueChanged = false;
            TotalPriceNetAfterDiscount.StateChanged = false;
            
            TotalPriceNetBeforeDiscount.ValueChanged = false;
            TotalPriceNetBeforeDiscount.StateChanged = false;
            
            TotalPriceGrossAfterDiscount.ValueChanged = false;
            TotalPriceGrossAfterDiscount.StateChanged = false;
            
            Unit.ValueChanged = false;
            Unit.StateChanged = false;
            
            DebitAndCreditSign.ValueChanged = false;
            DebitAndCreditSign.StateChanged = false;
            
            UPE.ValueChanged = false;
            UPE.StateChanged = false;

            PostingGross.ValueChanged = false;
            PostingGross.StateChanged = false;

            PostingNet.ValueChanged = false;
            PostingNet.StateChanged = false;

            DescriptionESK.ValueChanged = false;
            DescriptionESK.StateChanged = false;

            NetWeight.ValueChanged = false;
            NetWeight.StateChanged = false;
            GrossWeight.ValueChanged = false;
            GrossWeight.StateChanged = false;

            PerformanceDate.ValueChanged = false;
            PerformanceDate.StateChanged = false;
            PerformanceDateEnd.ValueChanged = false;
            PerformanceDateEnd.StateChanged = false;

            TotalPriceNetCalculated.ValueChanged = false;
            TotalPriceNetCalculated.StateChanged = false;
            
            UnitPriceNetCalculated.ValueChanged = false;
            UnitPriceNetCalculated.StateChanged = false;
            
            Currency.ValueChanged = false;
            Currency.StateChanged = false;

            CurrencyUnitCalculated.ValueChanged = false;
            CurrencyUnitCalculated.StateChanged = false;

            ExchangeRate.ValueChanged = false;
            ExchangeRate.StateChanged = false;

            UserDefined1.ValueChanged = false;
            UserDefined1.StateChanged = false;

            UserDefined2.ValueChanged = false;
            UserDefined2.StateChanged = false;

            UserDefined3.ValueChanged = false;
            UserDefined3.StateChanged = false;

            UserDefined4.ValueChanged = false;
            UserDefined4.StateChanged = false;

            UserDefined5.ValueChanged = false;
            UserDefined5.StateChanged = false;
            
            AccountingAttribute1.ValueChanged = false;
            AccountingAttribute1.StateChanged = false;
            
            AccountingAttribute2.ValueChanged = false;
            AccountingAttribute2.StateChanged = false;
            
            AccountingAttribute3.ValueChanged = false;
            AccountingAttribute3.StateChanged = false;
        }

        /// <summary>
        /// Adds Discount1 to Discount4, using ValueOrCalculatedValueOrDefault for each, and returns
        /// the absolute value of the sum.
        /// </summary>
        public decimal GetDiscountTotal()
        {
            // An empty discount value counts as zero, so the other discounts still add up. For
            // example, 5 + 2 + null + 1 gives 8.
            var result = (Discount1.ValueOrCalculatedValueOrDefault ?? 0) + (Discount2.ValueOrCalculatedValueOrDefault ?? 0) + (Discount3.ValueOrCalculatedValueOrDefault ?? 0)
                         + (Discount4.ValueOrCalculatedValueOrDefault ?? 0);
            // The absolute value is taken of the sum and not of each discount. For example, -5 and
            // -2 give 7, while 5 and -2 give 3. The result is never negative.
            return Math.Abs(result);
        }

        /// <summary>
        /// Adds AdditionalCharge1 to AdditionalCharge4 in the same way as GetDiscountTotal and
        /// returns the absolute value of the sum.
        /// </summary>
        public decimal GetAdditionalChargeTotal()
        {
            // As with the discounts, an empty charge counts as zero. For example, 4 + null + 0 + 0
            // gives 4.
            var result = (AdditionalCharge1.ValueOrCalculatedValueOrDefault ?? 0) + (AdditionalCharge2.ValueOrCalculatedValueOrDefault ?? 0) + (AdditionalCharge3.ValueOrCalculatedValueOrDefault ?? 0)
                         + (AdditionalCharge4.ValueOrCalculatedValueOrDefault ?? 0);
            // As with the discounts, the absolute value comes after the addition. For example, -4
            // and 1 give 3, not 5.
            return Math.Abs(result);
        }

        /// <summary>
        /// Shows only the row id, so two rows with the same id, such as a row and its DeepCopy,
        /// print the same text.
        /// </summary>
        public override string ToString()
        {
            return $"RowId: {RowId}";
        }

        /// <summary>
        /// Wraps each cell from GetCells in a RecognitionResultAdapterForValidation, keeping the
        /// same order, so the nth result belongs to the nth cell.
        /// </summary>
        public List<ISimpleRecognitionResult> GetCellResults()
        {
            // GetCells is called again on each call, so the result reflects the field objects
            // assigned at that moment.
            var cells = GetCells();
            var res = new List<ISimpleRecognitionResult>();
            foreach (var cell in cells)
            {
                // A new adapter is created for each cell on every call. Adapters from an earlier
                // call are not reused.
                var adapter = new RecognitionResultAdapterForValidation(cell);
                res.Add(adapter);
            }
            return res;
        }

        /// <summary>
        /// Returns a new list on each call that holds the row's own field objects. Changing a field
        /// through the list changes the row, but adding or removing list entries does not.
        /// </summary>
        public List<ISimpleValidationInputField> GetCells()
        {
            var result = new List<ISimpleValidationInputField>();
            // The row's own fields come first, in this fixed order, and the containers' cells
            // follow after them.
            result.Add(AvisPositionGrossBeforeCashDiscount);
            result.Add(AvisPositionCashDiscount);
            result.Add(AvisPositionDelkredere);
            result.Add(AvisPositionGrossAfterCashDiscount);
            result.Add(ArticleNumber);
            result.Add(ArticleNumber2);
            result.Add(ArticleNumber3);
            result.Add(Description);
            result.Add(PerformanceDate);
            result.Add(PerformanceDateEnd);
            result.Add(BookingCode);
            result.Add(BookingCodeDescription);
            result.Add(ArticleCheckStatus);
            result.Add(DeliveryNoteNumber);
            result.Add(DeliveryCheckStatus);
            result.Add(OrderNumber);
            result.Add(OrderCheckStatus);
            result.Add(OrderPositionNumber);
            result.Add(OrderPositionId);
            result.Add(DeliveryPositionId);
            result.Add(JobNumber);
            result.Add(JobReference1);
            result.Add(JobReference2);
            result.Add(JobReference3);
            result.Add(MainJobNumber1);
            result.Add(MainJobNumber2);
            result.Add(MainJobNumber3);
            result.Add(JobNumberCheckStatus);
            result.Add(JobPositionNumber);
            result.Add(JobPositionId);
            result.Add(Servicecode);
            result.Add(Unit);
            result.Add(DebitAndCreditSign);
            result.Add(SinglePriceNetAfterDiscount);
            result.Add(SinglePriceNetBeforeDiscount);
            result.Add(SinglePriceGrossAfterDiscount);
            // Count is added once. Quantity is the same object and is not added again.
            result.Add(Count);
            result.Add(TotalPriceNetAfterDiscount);
            result.Add(TotalPriceNetBeforeDiscount);
            result.Add(TotalPriceGrossAfterDiscount);
            result.Add(UnitPriceNetDiscount);
            result.Add(Discount1);
            result.Add(Discount2);
            result.Add(Discount3);
            result.Add(Discount4);
            result.Add(AdditionalCharge1);
            result.Add(AdditionalCharge2);
            result.Add(AdditionalCharge3);
            result.Add(AdditionalCharge4);
            result.Add(DiscountRate);
            result.Add(ModificationRate);
            result.Add(AdditionalChargeRate);
            result.Add(Percent);
            result.Add(UPE);
            result.Add(Category);
            result.Add(IsWork);
            result.Add(TaxRate);
            result.Add(TaxRateKey);
            result.Add(PostingAccount);
            result.Add(CostCentre);
            result.Add(CostCentre2);
            result.Add(CostObject);
            result.Add(Project);
            result.Add(PostingText);
            // The accounting attributes come before the posting values here, which is a different
            // order from their declaration order in the class.
            result.Add(AccountingAttribute1);
            result.Add(AccountingAttribute2);
            result.Add(AccountingAttribute3);
            result.Add(PostingNet);
            result.Add(PostingGross);
            result.Add(DescriptionESK);
            result.Add(NetWeight);
            result.Add(GrossWeight);
            result.Add(TotalPriceNetCalculated);
            result.Add(UnitPriceNetCalculated);
            result.Add(CurrencyUnitCalculated);
            result.Add(Currency);
            result.Add(ExchangeRate);
            result.Add(UserDefined1);
            result.Add(UserDefined2);
            result.Add(UserDefined3);
            result.Add(UserDefined4);
            result.Add(UserDefined5);

            // The container cells are appended in a fixed order: article row, order, order row,
            // delivery, delivery row, job number and job number row. How many cells each adds
            // depends on that container's own GetCells.
            result.AddRange(ArticleRowCheck.GetCells());
            result.AddRange(OrderCheck.GetCells());
            result.AddRange(OrderRowCheck.GetCells());
            result.AddRange(DeliveryCheck.GetCells());
            result.AddRange(DeliveryRowCheck.GetCells());
            result.AddRange(JobNumberCheck.GetCells());
            result.AddRange(JobNumberRowCheck.GetCells());

            return result;
        }
    }
}
