/*
 * Holds one line item as a set of named, typed input fields, each a ValidationInputField that
 * carries a value together with its validity and change flags. The public constructor creates
 * every field under a fixed name. DeepCopy builds a row with the same id from per-field copies,
 * and GetCells exposes the fields as a list of ISimpleValidationInputField. Row-level change flags
 * sit beside each field's ValueChanged and StateChanged flags, and ResetRowChangeStates clears
 * both levels together. GetSafeFieldCount, GetDiscountTotal and RowDisplayText read the fields to
 * give a count, a sum and a short text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using valreza.CaptureThis.Common.Recognition;
using valreza.Validation.Core.Validations;

namespace valreza.Validation.Core.Input
{
    /// <summary>
    /// Every method here reads the field properties without null checks, so it relies on them being
    /// filled, which the public constructor does for every field.
    /// </summary>
    public class ValidationInputRow
    {
        /// <summary>
        /// Row identity; readonly and set only in the public constructor, and DeepCopy passes it
        /// on, so a copy and its source have the same RowId.
        /// </summary>
        private readonly Guid _rowId;

        /// <summary>
        /// Reached only through TaxRate; the constructor and DeepCopy both assign it through the
        /// property, not directly.
        /// </summary>
        private ValidationInputField<decimal?> _taxRate;

        /// <summary>
        /// Plain get and set over _taxRate with no extra logic, so it behaves like the
        /// auto-properties below.
        /// </summary>
        public ValidationInputField<decimal?> TaxRate
        {
            get { return _taxRate; }
            set { _taxRate = value; }
        }

        #region Rows Validation

        public Guid RowId
        {
            get { return _rowId; }
        }

        /// <summary>
        /// The setter is internal, so only code in this assembly can change the flag. Inside this
        /// class it is only ever set to false: in the constructor and in ResetRowChangeStates.
        /// DeepCopy carries it over unchanged.
        /// </summary>
        public bool RowValuesChanged { get; internal set; }

        /// <summary>
        /// Same rules as RowValuesChanged: internal setter, cleared by the constructor and
        /// ResetRowChangeStates, copied as is by DeepCopy.
        /// </summary>
        public bool RowStatesChanged { get;internal set; }

        /// <summary>
        /// The constructor names this field "ArticleNo", not after the property. The constructor is
        /// the one place that pairs each property with its field name.
        /// </summary>
        public ValidationInputField<string> ArticleNumber { get; set; }

        public ValidationInputField<string> ArticleNumber2 { get; set; }

        public ValidationInputField<string> ArticleNumber3 { get; set; }

        public ValidationInputField<string> Description { get; set; }

        public ValidationInputField<string> PostingText { get; set; }

        public ValidationInputField<string> BookingCode { get; set; }

        public ValidationInputField<string> BookingCodeDescription { get; set; }

        /// <summary>
        /// Holds an IValueRow rather than text, as do OrderNo, JobNumber and TaxRateKey. The
        /// matching check-status fields beside them are plain strings.
        /// </summary>
        public ValidationInputField<IValueRow> DeliveryNoteNumber { get; set; }

        public ValidationInputField<string> DeliveryCheckStatus { get; set; }

        public ValidationInputField<IValueRow> OrderNo { get; set; }

        public ValidationInputField<string> OrderCheckStatus { get; set; }

        public ValidationInputField<IValueRow> JobNumber { get; set; }

        public ValidationInputField<string> JobNumberCheckStatus { get; set; }

        public ValidationInputField<string> OrderPositionId { get; set; }

        public ValidationInputField<string> OrderPositionNumber { get; set; }

        /// <summary>
        /// The constructor names this field "UnitPrice", so its field name does not say net or
        /// after discount.
        /// </summary>
        public ValidationInputField<decimal?> SinglePriceNetAfterDiscount { get; set; }

        public ValidationInputField<decimal?> SinglePriceNetBeforeDiscount { get; set; }

        public ValidationInputField<decimal?> SinglePriceGrossAfterDiscount { get; set; }

        /// <summary>
        /// The constructor names this field "Quantity".
        /// </summary>
        public ValidationInputField<decimal?> Count { get; set; }

        public ValidationInputField<string> Unit { get; set; }

        public ValidationInputField<decimal?> TotalPriceNetAfterDiscount { get; set; }

        public ValidationInputField<decimal?> TotalPriceNetBeforeDiscount { get; set; }

        public ValidationInputField<decimal?> TotalPriceGrossAfterDiscount { get; set; }

        public ValidationInputField<decimal?> UnitPriceNetDiscount { get; set; }

        /// <summary>
        /// The constructor names this field "Discount", while Discount2 to Discount4 keep their
        /// property names. GetDiscountTotal adds all four.
        /// </summary>
        public ValidationInputField<decimal?> Discount1 { get; set; }

        public ValidationInputField<decimal?> Discount2 { get; set; }

        public ValidationInputField<decimal?> Discount3 { get; set; }

        public ValidationInputField<decimal?> Discount4 { get; set; }

        public ValidationInputField<decimal?> DiscountRate { get; set; }

        /// <summary>
        /// The constructor names this field "LineCategory".
        /// </summary>
        public ValidationInputField<string> Category { get; set; }

        /// <summary>
        /// Being bool?, the value has three states: true, false and null for no value.
        /// </summary>
        public ValidationInputField<bool?> IsWork { get; set; }

        public ValidationInputField<decimal?> Percent { get; set; }

        public ValidationInputField<decimal?> UPE { get; set; }

        public ValidationInputField<decimal?> PostingNet { get; set; }

        public ValidationInputField<decimal?> PostingGross { get; set; }

        /// <summary>
        /// Sits beside the decimal TaxRate; the two are separate fields, and nothing in this class
        /// keeps them in step.
        /// </summary>
        public ValidationInputField<IValueRow> TaxRateKey { get; set; }

        public ValidationInputField<string> PostingAccount { get; set; }

        public ValidationInputField<string> CostCentre { get; set; }

        public ValidationInputField<string> CostObject { get; set; }

        public ValidationInputField<string> DescriptionESK { get; set; }

        public ValidationInputField<decimal?> AvisPositionGrossBeforeCashDiscount { get; set; }

        public ValidationInputField<decimal?> AvisPositionCashDiscount { get; set; }

        public ValidationInputField<decimal?> AvisPositionDelkredere { get; set; }

        public ValidationInputField<decimal?> AvisPositionGrossAfterCashDiscount { get; set; }

        public ValidationInputField<decimal?> NetWeight { get; set; }

        public ValidationInputField<decimal?> GrossWeight { get; set; }

        #endregion

        /// <summary>
        /// Builds a one-line summary from eight identifying fields. Each non-empty field adds
        /// "DisplayName=Value " and empty fields add nothing, so a row whose eight fields are all
        /// empty gives an empty string. The text is rebuilt on every read.
        /// </summary>
        public string RowDisplayText
        {
            get
            {
                // 64 is only the starting capacity; the builder grows for longer text.
                StringBuilder displaytext = new StringBuilder(64);
                // Only these eight fields can appear in the display text, and they are only read
                // here, never changed.
                IList<ISimpleValidationInputField> cells = new List<ISimpleValidationInputField>()
                {
                    OrderPositionNumber,
                    ArticleNumber,
                    ArticleNumber2,
                    ArticleNumber3,
                    Count,
                    SinglePriceNetAfterDiscount,
                    TotalPriceNetAfterDiscount,
                    Description
                };
                // The sorter sets the output order, so the order of the list above does not decide
                // the order of the text.
                cells = new SimpleValidationInputFieldSorter().Sort(cells);
                foreach (ISimpleValidationInputField field in cells)
                {
                    // Whether a field counts as empty is decided by the field itself through
                    // IsEmpty.
                    if (!field.IsEmpty)
                    {
                        // string.Format prints a null Value as nothing, so such a field would show
                        // as "Name=" followed by the space.
                        displaytext.Append(string.Format("{0}={1} ", field.DisplayName, field.Value));
                    }
                }
                // Every part ends with a space, so Trim removes the last one. Replace turns each
                // double space, for example from a value that ends in a space, into a single one.
                // Example: "A=2 B=Bolt " becomes "A=2 B=Bolt".
                string displayTextResult = displaytext.ToString().Replace("  ", " ").Trim();

                return displayTextResult;
            }
        }

        /// <summary>
        /// Returns a new row with the same RowId, the result of each field's DeepCopy and both row
        /// flags copied over, so the copy holds its own field objects rather than this row's.
        /// </summary>
        public ValidationInputRow DeepCopy()
        {
            // Going through the public constructor first creates fresh fields and clears both
            // flags. The object initializer runs after the constructor body, so it then replaces
            // every field and restores the source's flags.
            ValidationInputRow newRow = new ValidationInputRow(_rowId)
            {
                AvisPositionGrossBeforeCashDiscount = AvisPositionGrossBeforeCashDiscount.DeepCopy(),
                AvisPositionCashDiscount = AvisPositionCashDiscount.DeepCopy(),
                AvisPositionDelkredere = AvisPositionDelkredere.DeepCopy(),
                AvisPositionGrossAfterCashDiscount = AvisPositionGrossAfterCashDiscount.DeepCopy(),
                ArticleNumber = ArticleNumber.DeepCopy(),
                ArticleNumber2 = ArticleNumber2.DeepCopy(),
                ArticleNumber3 = ArticleNumber3.DeepCopy(),
                Description = Description.DeepCopy(),
                PostingText = PostingText.DeepCopy(),
                BookingCode = BookingCode.DeepCopy(),
                BookingCodeDescription = BookingCodeDescription.DeepCopy(),
                DeliveryNoteNumber = DeliveryNoteNumber.DeepCopy(),
                DeliveryCheckStatus = DeliveryCheckStatus.DeepCopy(),
                OrderNo = OrderNo.DeepCopy(),
                OrderCheckStatus = OrderCheckStatus.DeepCopy(),
                JobNumber = JobNumber.DeepCopy(),
                JobNumberCheckStatus = JobNumberCheckStatus.DeepCopy(),
                OrderPositionNumber = OrderPositionNumber.DeepCopy(),
                OrderPositionId = OrderPositionId.DeepCopy(),
                Unit = Unit.DeepCopy(),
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
                Category = Category.DeepCopy(),
                IsWork = IsWork.DeepCopy(),
                TaxRate = TaxRate.DeepCopy(),
                TaxRateKey = TaxRateKey.DeepCopy(),
                PostingAccount = PostingAccount.DeepCopy(),
                CostCentre = CostCentre.DeepCopy(),
                CostObject = CostObject.DeepCopy(),
                DiscountRate = DiscountRate.DeepCopy(),
                RowValuesChanged = RowValuesChanged,
                RowStatesChanged = RowStatesChanged,
                Percent = Percent.DeepCopy(),
                UPE = UPE.DeepCopy(),
                PostingNet = PostingNet.DeepCopy(),
                PostingGross = PostingGross.DeepCopy(),
                DescriptionESK = DescriptionESK.DeepCopy(),
                NetWeight = NetWeight.DeepCopy(),
                GrossWeight = GrossWeight.DeepCopy()
            };

            return newRow;
        }

        /// <summary>
        /// Sets nothing: every field property stays null and the row id stays Guid.Empty.
        /// </summary>
        private ValidationInputRow()
        {
        }

        /// <summary>
        /// Creates every field with its name and clears both row flags. rowId is stored as given,
        /// with no check, so Guid.Empty is accepted too.
        /// </summary>
        public ValidationInputRow(Guid rowId)
        {
            // Each name string is fixed per field, and several differ from their property names,
            // for example SinglePriceNetAfterDiscount is "UnitPrice" and UnitPriceNetDiscount is
            // "UnitPriceNetDiscount1".
            AvisPositionGrossBeforeCashDiscount = new ValidationInputField<decimal?>("AvisPositionGrossBeforeCashDiscount");
            AvisPositionCashDiscount = new ValidationInputField<decimal?>("AvisPositionCashDiscount");
            AvisPositionDelkredere = new ValidationInputField<decimal?>("AvisPositionDelkredere");
            AvisPositionGrossAfterCashDiscount = new ValidationInputField<decimal?>("AvisPositionGrossAfterCashDiscount");
            ArticleNumber = new ValidationInputField<string>("ArticleNo");
            ArticleNumber2 = new ValidationInputField<string>("ArticleNo2");
            ArticleNumber3 = new ValidationInputField<string>("ArticleNo3");
            BookingCode = new ValidationInputField<string>("BookingCode");
            BookingCodeDescription = new ValidationInputField<string>("BookingCodeDescription");
            DeliveryNoteNumber = new ValidationInputField<IValueRow>("DeliveryNoteNumber");
            DeliveryCheckStatus = new ValidationInputField<string>("DeliveryCheckStatus");
            OrderNo = new ValidationInputField<IValueRow>("OrderNo");
            OrderCheckStatus = new ValidationInputField<string>("OrderCheckStatus");
            JobNumber = new ValidationInputField<IValueRow>("JobNumber");
            JobNumberCheckStatus = new ValidationInputField<string>("JobNumberCheckStatus");
            OrderPositionNumber = new ValidationInputField<string>("OrderPositionNumber");
            OrderPositionId = new ValidationInputField<string>("OrderPositionId");
            Unit = new ValidationInputField<string>("Unit");
            Category = new ValidationInputField<string>("LineCategory");
            SinglePriceNetAfterDiscount = new ValidationInputField<decimal?>("UnitPrice");
            SinglePriceNetBeforeDiscount = new ValidationInputField<decimal?>("UnitPriceNetBeforeDiscount");
            SinglePriceGrossAfterDiscount = new ValidationInputField<decimal?>("UnitPriceGross");
            Count = new ValidationInputField<decimal?>("Quantity");
            TotalPriceNetAfterDiscount = new ValidationInputField<decimal?>("TotalPrice");
            TotalPriceNetBeforeDiscount = new ValidationInputField<decimal?>("TotalPriceNetBeforeDiscount");
            TotalPriceGrossAfterDiscount = new ValidationInputField<decimal?>("TotalPriceGross");
            UnitPriceNetDiscount = new ValidationInputField<decimal?>("UnitPriceNetDiscount1");
            Discount1 = new ValidationInputField<decimal?>("Discount");
            Discount2 = new ValidationInputField<decimal?>("Discount2");
            Discount3 = new ValidationInputField<decimal?>("Discount3");
            Discount4 = new ValidationInputField<decimal?>("Discount4");
            TaxRate = new ValidationInputField<decimal?>("TaxRate");
            TaxRateKey = new ValidationInputField<IValueRow>("TaxRateKey");
            PostingAccount = new ValidationInputField<string>("PostingAccount");
            CostCentre = new ValidationInputField<string>("CostCentre");
            CostObject = new ValidationInputField<string>("CostObject");
            IsWork = new ValidationInputField<bool?>("IsWork");
            DiscountRate = new ValidationInputField<decimal?>("DiscountRate");
            Description = new ValidationInputField<string>("Description");
            PostingText = new ValidationInputField<string>("PostingText");
            Percent = new ValidationInputField<decimal?>("Percent");
            UPE = new ValidationInputField<decimal?>("UPE");
            PostingNet = new ValidationInputField<decimal?>("PostingNet");
            PostingGross = new ValidationInputField<decimal?>("PostingGross");
            DescriptionESK = new ValidationInputField<string>("BezeichnungESK");
            NetWeight = new ValidationInputField<decimal?>("NetWeight");
            GrossWeight = new ValidationInputField<decimal?>("GrossWeight");
            
            _rowId = rowId;
            // Starts the row as unchanged; DeepCopy overwrites both flags right after, through its
            // initializer.
            RowStatesChanged = false;
            RowValuesChanged = false;
        }

        /// <summary>
        /// Adds 1 for each checked field whose Validity.IsSafe() is true. It checks 41 fields.
        /// DeliveryCheckStatus, OrderCheckStatus, JobNumber, JobNumberCheckStatus, CostCentre and
        /// CostObject are not checked, so the result lies between 0 and 41. Example: if only Count
        /// and Unit report safe, the result is 2.
        /// </summary>
        public int GetSafeFieldCount()
        {
            int count = 0;

            // Each line adds 0 or 1, so the order of the lines does not change the total.
            count += AvisPositionGrossBeforeCashDiscount.Validity.IsSafe() ? 1 : 0;
            count += AvisPositionCashDiscount.Validity.IsSafe() ? 1 : 0;
            count += AvisPositionDelkredere.Validity.IsSafe() ? 1 : 0;
            count += AvisPositionGrossAfterCashDiscount.Validity.IsSafe() ? 1 : 0;
            count += ArticleNumber.Validity.IsSafe() ? 1 : 0;
            count += ArticleNumber2.Validity.IsSafe() ? 1 : 0;
            count += ArticleNumber3.Validity.IsSafe() ? 1 : 0;
            count += BookingCode.Validity.IsSafe() ? 1 : 0;
            count += BookingCodeDescription.Validity.IsSafe() ? 1 : 0;
            count += DeliveryNoteNumber.Validity.IsSafe() ? 1 : 0;
            count += OrderNo.Validity.IsSafe() ? 1 : 0;
            count += OrderPositionNumber.Validity.IsSafe() ? 1 : 0;
            count += OrderPositionId.Validity.IsSafe() ? 1 : 0;
            count += Unit.Validity.IsSafe() ? 1 : 0;
            count += Category.Validity.IsSafe() ? 1 : 0;
            count += SinglePriceNetAfterDiscount.Validity.IsSafe() ? 1 : 0;
            count += SinglePriceNetBeforeDiscount.Validity.IsSafe() ? 1 : 0;
            count += SinglePriceGrossAfterDiscount.Validity.IsSafe() ? 1 : 0;
            count += Count.Validity.IsSafe() ? 1 : 0;
            count += TotalPriceNetAfterDiscount.Validity.IsSafe() ? 1 : 0;
            count += TotalPriceNetBeforeDiscount.Validity.IsSafe() ? 1 : 0;
            count += TotalPriceGrossAfterDiscount.Validity.IsSafe() ? 1 : 0;
            count += UnitPriceNetDiscount.Validity.IsSafe() ? 1 : 0;
            count += Discount1.Validity.IsSafe() ? 1 : 0;
            count += Discount2.Validity.IsSafe() ? 1 : 0;
            count += Discount3.Validity.IsSafe() ? 1 : 0;
            count += Discount4.Validity.IsSafe() ? 1 : 0;
            count += TaxRate.Validity.IsSafe() ? 1 : 0;
            count += TaxRateKey.Validity.IsSafe() ? 1 : 0;
            count += PostingAccount.Validity.IsSafe() ? 1 : 0;
            count += IsWork.Validity.IsSafe() ? 1 : 0;
            count += DiscountRate.Validity.IsSafe() ? 1 : 0;
            count += Description.Validity.IsSafe() ? 1 : 0;
            count += PostingText.Validity.IsSafe() ? 1 : 0;
            count += Percent.Validity.IsSafe() ? 1 : 0;
            count += UPE.Validity.IsSafe() ? 1 : 0;
            count += PostingNet.Validity.IsSafe() ? 1 : 0;
            count += PostingGross.Validity.IsSafe() ? 1 : 0;
            count += DescriptionESK.Validity.IsSafe() ? 1 : 0;
            count += NetWeight.Validity.IsSafe() ? 1 : 0;
            count += GrossWeight.Validity.IsSafe() ? 1 : 0;

            return count;
        }

        /// <summary>
        /// Clears both row flags and the ValueChanged and StateChanged flags of the fields listed
        /// below, and leaves values and validity as they are. DeliveryCheckStatus,
        /// OrderCheckStatus, JobNumber, JobNumberCheckStatus, CostCentre, CostObject and Percent
        /// are not in the list and keep their flags.
        /// </summary>
        public void ResetRowChangeStates()
        {
            RowValuesChanged = false;
            RowStatesChanged = false;

            // Each field's value flag and state flag are cleared as a pair, so after this call no
            // listed field reports either kind of change.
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

            OrderNo.ValueChanged = false;
            OrderNo.StateChanged = false;

            OrderPositionNumber.ValueChanged = false;
            OrderPositionNumber.StateChanged = false;

            OrderPositionId.ValueChanged = false;
            OrderPositionId.StateChanged = false;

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

            DiscountRate.ValueChanged = false;
            DiscountRate.StateChanged = false;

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

            TotalPriceNetAfterDiscount.ValueChanged = false;
            TotalPriceNetAfterDiscount.StateChanged = false;

            TotalPriceNetBeforeDiscount.ValueChanged = false;
            TotalPriceNetBeforeDiscount.StateChanged = false;

            TotalPriceGrossAfterDiscount.ValueChanged = false;
            TotalPriceGrossAfterDiscount.StateChanged = false;

            Unit.ValueChanged = false;
            Unit.StateChanged = false;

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
        }

        /// <summary>
        /// Sum of all discounts (at most 4)
        /// </summary>
        public decimal GetDiscountTotal()
        {
            // A null discount counts as 0, so a row without discounts gives 0.
            decimal value = (Discount1.Value ?? 0) + (Discount2.Value ?? 0) +
                            (Discount3.Value ?? 0) + (Discount4.Value ?? 0);

            // The absolute value is taken of the sum, not of each discount. Example: -2, -3 and
            // two nulls give -5 and then 5, while 5 and -3 give 2, not 8.
            value = Math.Abs(value);

            return value;
        }

        /// <summary>
        /// Shows only the RowId, so a row and its DeepCopy print the same text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("RowId: {0}", RowId);
        }

        /// <summary>
        /// Builds a new list on every call, holding 46 fields in a fixed order; OrderPositionId is
        /// the one field not included. Adding entries to the returned list or removing them does
        /// not change the row.
        /// </summary>
        public List<ISimpleValidationInputField> GetCells()
        {
            var fields = new List<ISimpleValidationInputField>();

            // The order of these Add calls is the order callers see. Moving a line changes the
            // position of that field for every caller.
            fields.Add(AvisPositionGrossBeforeCashDiscount);
            fields.Add(AvisPositionCashDiscount);
            fields.Add(AvisPositionDelkredere);
            fields.Add(AvisPositionGrossAfterCashDiscount);
            fields.Add(ArticleNumber);
            fields.Add(ArticleNumber2);
            fields.Add(ArticleNumber3);
            fields.Add(Description);
            fields.Add(PostingText);
            fields.Add(BookingCode);
            fields.Add(BookingCodeDescription);
            fields.Add(DeliveryNoteNumber);
            fields.Add(DeliveryCheckStatus);
            fields.Add(OrderNo);
            fields.Add(OrderCheckStatus);
            fields.Add(JobNumber);
            fields.Add(JobNumberCheckStatus);
            fields.Add(OrderPositionNumber);
            fields.Add(Unit);
            fields.Add(SinglePriceNetAfterDiscount);
            fields.Add(SinglePriceNetBeforeDiscount);
            fields.Add(SinglePriceGrossAfterDiscount);
            fields.Add(Count);
            fields.Add(TotalPriceNetAfterDiscount);
            fields.Add(TotalPriceNetBeforeDiscount);
            fields.Add(TotalPriceGrossAfterDiscount);
            fields.Add(UnitPriceNetDiscount);
            fields.Add(Discount1);
            fields.Add(Discount2);
            fields.Add(Discount3);
            fields.Add(Discount4);
            fields.Add(Category);
            fields.Add(IsWork);
            fields.Add(TaxRate);
            fields.Add(TaxRateKey);
            fields.Add(PostingAccount);
            fields.Add(CostCentre);
            fields.Add(CostObject);
            fields.Add(DiscountRate);
            fields.Add(Percent);
            fields.Add(UPE);
            fields.Add(PostingNet);
            fields.Add(PostingGross);
            fields.Add(DescriptionESK);
            fields.Add(NetWeight);
            fields.Add(GrossWeight);

            return fields;
        }
    }
}
