/*
 * Compares one captured document row with a position record from the ERP reference system and
 * records each outcome in two places: the row field's Validity (SafeByDatabase or WrongByDatabase,
 * plus a translated message) and a status entry in the ERPCheckStatusValidationContainer whose
 * Value becomes "OK" or "NOK". The checks keep no state of their own; each reads settings through
 * Config and builds messages through TranslationService. CheckOrderPositionNumberOnDocument guards
 * CheckOrderPositionNoUnique, which picks the reference position that the price, quantity, lock
 * and sender checks and UpdateRowFromERP take as input. That lookup can return null, and the other
 * checks dereference their position argument, so a null result must not be passed on.
 * UpdateRowFromERP fills empty document fields from the position without replacing captured
 * values, apart from the tax rate key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Parser;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Validation;
using FactualCheck = valreza.Learning.Domain.Validation.FactualCheck;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using Ninject;
using valreza.Translation;

namespace valreza.Validation.Core.Validations
{
	/// <summary>
	/// Implements core logic for checking input container <see cref="ValidationInputContainer"/> 
	/// against the backend database.
	/// </summary>
	[ProductManagementCategory("Sachliche Prüfung")]
	[ProductManagementCategory("Validierung")]
	public abstract class GoodsValidationBase : ERPValidationBase
	{
		/// <summary>
		/// Static logger shared by all instances; only CheckQuantityState writes to it, and only at
		/// info level.
		/// </summary>
		private static readonly ILog _log = LogManager.GetLogger(typeof (GoodsValidationBase));

		/// <summary>
		/// Only checks that the row carries an order position number at all (HasValue); the number
		/// is not looked up here. Returns true and sets NumberOnDocumentStatus to OK when present,
		/// otherwise false with NOK, so a caller can stop before CheckOrderPositionNoUnique, which
		/// reads OrderPositionNumber.Value.
		/// </summary>
		protected bool CheckOrderPositionNumberOnDocument(ValidationInputRow validationInputRow,
		                                                  ERPCheckStatusValidationContainer checkStatusContainer)
		{
			// Display name used in both messages, resolved through the base-class helper from the
			// field name and a translation key.
			var fieldName = FieldToCheckDisplayName("OrderPositionNumber", TranslationKeys.Bestellpositionsnummer);
			if (validationInputRow.OrderPositionNumber.HasValue)
			{
				var message = string.Format(
					TranslationService.Translate(TranslationKeys.NumberOnDocumentStatusOK, TranslationKeys.NumberOnDocumentStatusOK), fieldName);

				// On success the field's current Validity is left in place and only its Message is
				// replaced, whereas the failure path first assigns WrongByDatabase.
				validationInputRow.OrderPositionNumber.Validity.Message = message;

				// Validity is assigned first and its Message set afterwards, so the message lands
				// on the newly assigned validity rather than on the one it replaces.
				checkStatusContainer.NumberOnDocumentStatus.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
				checkStatusContainer.NumberOnDocumentStatus.Validity.Message = message;
				checkStatusContainer.NumberOnDocumentStatus.Value = "OK";

				return true;
			}

			var message2 = string.Format(
				TranslationService.Translate(TranslationKeys.NumberOnDocumentStatusNOK, TranslationKeys.NumberOnDocumentStatusNOK), fieldName);
			validationInputRow.OrderPositionNumber.Validity = CaptureThis.Common.Recognition.ValidityContainer.WrongByDatabase;
			validationInputRow.OrderPositionNumber.Validity.Message = message2;

			// The status entry gets WrongByDefault here, while the row field above gets
			// WrongByDatabase.
			checkStatusContainer.NumberOnDocumentStatus.Validity = CaptureThis.Common.Recognition.ValidityContainer.WrongByDefault;
			checkStatusContainer.NumberOnDocumentStatus.Validity.Message = message2;
			checkStatusContainer.NumberOnDocumentStatus.Value = "NOK";

			return false;
		}

		/// <summary>
		/// Looks up the reference position whose OrderPositionNumber equals the document's. Call
		/// only after CheckOrderPositionNumberOnDocument returned true, since the predicate reads
		/// OrderPositionNumber.Value. The row field becomes SafeByDatabase when a position is found
		/// and WrongByDatabase when the lookup yields null. The return value is that position, or
		/// null when none was found or when the profile turns off order position number selection.
		/// </summary>
		protected FactualCheck.GoodsPositionData CheckOrderPositionNoUnique(IEnumerable<FactualCheck.GoodsPositionData> referencePositions,
		                                                                    ValidationInputRow validationInputRow,
		                                                                    ERPCheckStatusValidationContainer checkStatusContainer)
		{
			var fieldName = FieldToCheckDisplayName("OrderPositionNumber", TranslationKeys.Bestellpositionsnummer);
			string messageStatus;
			// exactly one order with this order-no and order-position-no
			var positionFromReferenceSystem = referencePositions.SingleOrDefaultSilent(
				x =>
				x.OrderPositionNumber == validationInputRow.OrderPositionNumber.Value);
			// A null here means the lookup returned no position; the NOK message names the field
			// and quotes the document's number.
			if (positionFromReferenceSystem == null)
			{
				messageStatus = string.Format(
					TranslationService.Translate(TranslationKeys.NumberInReferenceSystemUniqueStatusNOK, TranslationKeys.NumberInReferenceSystemUniqueStatusNOK), fieldName,
					validationInputRow.OrderPositionNumber.Value);
				validationInputRow.OrderPositionNumber.Validity =
					CaptureThis.Common.Recognition.ValidityContainer.WrongByDatabase;
			}
			else
			{
				messageStatus = string.Format(
					TranslationService.Translate(TranslationKeys.NumberInReferenceSystemUniqueStatusOK, TranslationKeys.NumberInReferenceSystemUniqueStatusOK), fieldName, validationInputRow.OrderPositionNumber.Value);
				validationInputRow.OrderPositionNumber.Validity =
					CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
			}
			// Set after either branch has assigned the new Validity, so the message is attached to
			// the validity chosen above.
			validationInputRow.OrderPositionNumber.Validity.Message = messageStatus;

			checkStatusContainer.NumberInReferenceSystemUniqueStatus.Validity =
				CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
			checkStatusContainer.NumberInReferenceSystemUniqueStatus.Validity.Message = messageStatus;
			checkStatusContainer.NumberInReferenceSystemUniqueStatus.Value = "OK";

			//chech profile setting
			var useOrderPositionNumber = Config.Profile.GetCustomSettingValue(
				ProfileCustomSettingConstants.UseOrderPositionNumberForUniqueSelection,
				true);
			
			//no OrderPositionNumber selection
			if (!useOrderPositionNumber)
			{
				// With the setting off, the found position is discarded even though the row field
				// and status were already written above, so callers get null and must handle it
				// like no match.
				return null;
			}
			// Also null when nothing matched, so a non-null result means both a match and the
			// setting being on.
			return positionFromReferenceSystem;
		}

		/// <summary>
		/// Compares the document's single net price after discount with the reference unit price,
		/// allowing a percentage tolerance from Config.UnitPriceAmountToleranceInPercent. Branches
		/// are tested in order: a missing reference price with the same currency is accepted, an
		/// empty document price is rejected, a similar price in the same currency is accepted,
		/// anything else is rejected. Results go to SinglePriceNetAfterDiscount.Validity and
		/// UnitPriceAmountStatus.
		/// </summary>
		public void CheckUnitPriceAmountState(ValidationInputContainer container,
		                                      FactualCheck.GoodsPositionData positionData,
		                                      ValidationInputRow validationInputRow,
		                                      ERPCheckStatusValidationContainer checkStatusContainer)
		{
			// Stays null only when the reference unit price is null; then the 0.01 fallback below
			// applies.
			decimal? unitPriceTolAmount = null;
			// Consider tolerance
			if (positionData.UnitPrice != null)
			{
				// The percentage is turned into a fraction before scaling: 2 percent and a
				// reference price of 50.00 give 0.02 * 50.00 = 1.00 as the allowed absolute
				// difference. A configured 0 yields 0, not null, so the 0.01 fallback does not
				// replace it.
				var unitPriceAmountToleranceInPercent = Config.UnitPriceAmountToleranceInPercent/100.0m;
				unitPriceTolAmount = unitPriceAmountToleranceInPercent*positionData.UnitPrice.Value;
			}
			// Use tolerance (even 0) otherwise if null there might be strange turnaround if 0 if difference of prices is exactly 1 cent
			if (unitPriceTolAmount == null)
				unitPriceTolAmount = 0.01m;
			// Comparing with != false means any result other than an explicit false, including
			// null from a nullable result, counts as the same currency.
			var sameCurrency = CurrencyCodeChecker.IsEqual(container.Currency.Value, positionData.WKZ) != false;

			// No reference price to compare with: the document price is accepted as long as the
			// currencies agree, and the message shows N/A in place of the reference value. This
			// branch is tested before the empty check, so an empty document price is accepted here
			// too.
			if (positionData.UnitPrice == null && sameCurrency)
			{
				// FIELD_OK and FIELD_NOK are formatted with four arguments: field name, document
				// value with currency code, field name again, and the reference value.
				var message =
					string.Format(
						TranslationService.Translate(TranslationKeys.FIELD_OK, TranslationKeys.FIELD_OK),
						validationInputRow.SinglePriceNetAfterDiscount.DisplayName,
						validationInputRow.SinglePriceNetAfterDiscount.Value.ToStringByDefaultFormat() + " " + container.Currency.Value,
						validationInputRow.SinglePriceNetAfterDiscount.DisplayName,
						"N/A");
				validationInputRow.SinglePriceNetAfterDiscount.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
				validationInputRow.SinglePriceNetAfterDiscount.Validity.Message = message;

				checkStatusContainer.UnitPriceAmountStatus.Value = "OK";
				checkStatusContainer.UnitPriceAmountStatus.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
				checkStatusContainer.UnitPriceAmountStatus.Validity.Message = message;
			}
			else if (validationInputRow.SinglePriceNetAfterDiscount.IsEmpty)
			{
				// Reached only when a reference price exists or the currencies differ; an empty
				// document price is rejected without calling IsSimilar.
				var message =
					string.Format(
						TranslationService.Translate(TranslationKeys.FIELD_NOK, TranslationKeys.FIELD_NOK),
						validationInputRow.SinglePriceNetAfterDiscount.DisplayName,
						validationInputRow.SinglePriceNetAfterDiscount.Value.ToStringByDefaultFormat() + " " + container.Currency.Value,
						validationInputRow.SinglePriceNetAfterDiscount.DisplayName,
						positionData.UnitPriceWithCurrencyCode);
				validationInputRow.SinglePriceNetAfterDiscount.Validity =
					CaptureThis.Common.Recognition.ValidityContainer.WrongByDatabase;
				validationInputRow.SinglePriceNetAfterDiscount.Validity.Message = message;

				checkStatusContainer.UnitPriceAmountStatus.Value = "NOK";
				checkStatusContainer.UnitPriceAmountStatus.Validity =
					CaptureThis.Common.Recognition.ValidityContainer.WrongByDatabase;
				checkStatusContainer.UnitPriceAmountStatus.Validity.Message = message;
				
			}
			else if (validationInputRow.SinglePriceNetAfterDiscount.Value.IsSimilar(positionData.UnitPrice, unitPriceTolAmount.Value) && sameCurrency)
			{
				// Accepted when IsSimilar reports the document price within unitPriceTolAmount of
				// the reference price and the currencies agree; a similar amount in another
				// currency still falls through to rejection.
				var message =
					string.Format(
						TranslationService.Translate(TranslationKeys.FIELD_OK, TranslationKeys.FIELD_OK),
						validationInputRow.SinglePriceNetAfterDiscount.DisplayName,
						validationInputRow.SinglePriceNetAfterDiscount.Value.ToStringByDefaultFormat() + " " + container.Currency.Value,
						validationInputRow.SinglePriceNetAfterDiscount.DisplayName,
						positionData.UnitPriceWithCurrencyCode);
				validationInputRow.SinglePriceNetAfterDiscount.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
				validationInputRow.SinglePriceNetAfterDiscount.Validity.Message = message;

				checkStatusContainer.UnitPriceAmountStatus.Value = "OK";
				checkStatusContainer.UnitPriceAmountStatus.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
				checkStatusContainer.UnitPriceAmountStatus.Validity.Message = message;
			}
			else
			{
				// Covers a price outside tolerance and any currency mismatch; the message shows
				// the reference value with its own currency code next to the document value and
				// its currency.
				var message =
					string.Format(
						TranslationService.Translate(TranslationKeys.FIELD_NOK, TranslationKeys.FIELD_NOK),
						validationInputRow.SinglePriceNetAfterDiscount.DisplayName,
						validationInputRow.SinglePriceNetAfterDiscount.Value.ToStringByDefaultFormat() + " " + container.Currency.Value,
						validationInputRow.SinglePriceNetAfterDiscount.DisplayName,
						positionData.UnitPriceWithCurrencyCode);
				validationInputRow.SinglePriceNetAfterDiscount.Validity =
					CaptureThis.Common.Recognition.ValidityContainer.WrongByDatabase;
				validationInputRow.SinglePriceNetAfterDiscount.Validity.Message = message;

				checkStatusContainer.UnitPriceAmountStatus.Value = "NOK";
				checkStatusContainer.UnitPriceAmountStatus.Validity =
					CaptureThis.Common.Recognition.ValidityContainer.WrongByDatabase;
				checkStatusContainer.UnitPriceAmountStatus.Validity.Message = message;
			}
		}

		/// <summary>
		/// Follows the same pattern as the unit price check for the total net price after discount,
		/// using Config.OrderCheckAmountToleranceInPercent and writing AmountStatus. There is no
		/// shortcut for a missing reference total and no separate empty-document case: the outcome
		/// rests entirely on IsSimilar and the currency match.
		/// </summary>
		public void CheckTotalPriceAmountState(ValidationInputContainer container,
		                                       FactualCheck.GoodsPositionData positionData,
		                                       ValidationInputRow validationInputRow,
		                                       ERPCheckStatusValidationContainer checkStatusContainer)
		{
			decimal? tolAmount = null;
			if (positionData.TotalPriceNet != null)
			{
				// Example: 1 percent of a reference total of 1,000.00 gives 0.01 * 1000.00 = 10.00
				// as the allowed difference passed to IsSimilar.
				var orderCheckAmountToleranceInPercent = Config.OrderCheckAmountToleranceInPercent/100.0m;
				// Consider tolerance
				tolAmount = (orderCheckAmountToleranceInPercent)*positionData.TotalPriceNet.Value;
			}
			// Use tolerance (even 0) otherwise if null there might be strange turnaround if 0 if difference of prices is exactly 1 cent
			if (tolAmount == null)
				tolAmount = 0.01m;
			// Only an explicit false from the currency comparison counts as a mismatch.
			var sameCurrency = CurrencyCodeChecker.IsEqual(container.Currency.Value, positionData.WKZ) != false;

			// Both conditions must hold. With a null reference total, IsSimilar is called with
			// null and the 0.01 fallback tolerance.
			if (validationInputRow.TotalPriceNetAfterDiscount.Value.IsSimilar(positionData.TotalPriceNet, tolAmount.Value) && sameCurrency)
			{
				var message =
					string.Format(
						TranslationService.Translate(TranslationKeys.FIELD_OK, TranslationKeys.FIELD_OK),
						validationInputRow.TotalPriceNetAfterDiscount.DisplayName,
						validationInputRow.TotalPriceNetAfterDiscount.Value.ToStringByDefaultFormat() + " " + container.Currency.Value,
						validationInputRow.TotalPriceNetAfterDiscount.DisplayName,
						positionData.TotalPriceNetWithCurrencyCode);
				validationInputRow.TotalPriceNetAfterDiscount.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
				validationInputRow.TotalPriceNetAfterDiscount.Validity.Message = message;

				checkStatusContainer.AmountStatus.Value = "OK";
				checkStatusContainer.AmountStatus.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
				checkStatusContainer.AmountStatus.Validity.Message = message;
			}
			else
			{
				// Rejected when the totals differ beyond tolerance or the currencies differ; the
				// row field and AmountStatus both get WrongByDatabase.
				var message =
					string.Format(
						TranslationService.Translate(TranslationKeys.FIELD_NOK, TranslationKeys.FIELD_NOK),
						validationInputRow.TotalPriceNetAfterDiscount.DisplayName,
						validationInputRow.TotalPriceNetAfterDiscount.Value.ToStringByDefaultFormat() + " " + container.Currency.Value,
						validationInputRow.TotalPriceNetAfterDiscount.DisplayName,
						positionData.TotalPriceNetWithCurrencyCode);
				validationInputRow.TotalPriceNetAfterDiscount.Validity =
					CaptureThis.Common.Recognition.ValidityContainer.WrongByDatabase;
				validationInputRow.TotalPriceNetAfterDiscount.Validity.Message = message;

				checkStatusContainer.AmountStatus.Value = "NOK";
				checkStatusContainer.AmountStatus.Validity =
					CaptureThis.Common.Recognition.ValidityContainer.WrongByDatabase;
				checkStatusContainer.AmountStatus.Validity.Message = message;
			}
		}

		/// <summary>
		/// Check and set display state of 'Count'-field. The Count field-value is validated against 'Quantity'-field from database.
		/// </summary>
		protected void CheckQuantityState(FactualCheck.GoodsPositionData positionData,
		                                  ValidationInputRow validationInputRow,
		                                  string rowDisplayName,
		                                  ERPCheckStatusValidationContainer checkStatusContainer)
		{
			// all present
			if (!validationInputRow.Count.IsEmpty &&
			    validationInputRow.Count.ValueOrCalculatedValue != null &&
			    positionData.Quantity != null)
			{
				// Absolute difference, so counts above and below the reference are treated alike.
				// ValueOrCalculatedValue is used for the comparison, while the messages below show
				// Count.Value.
				var diff = Math.Abs(validationInputRow.Count.ValueOrCalculatedValue.Value - positionData.Quantity.Value);
				// Default absolute tolerance when no percentage is configured: differences below
				// 0.001 pass, anything larger fails.
				var tolAmount = 0.001m;
				if(Config.OrderQuantityToleranceInPercent != null)
				{
					// A percentage of the reference quantity: 200 units at 5 percent gives 200 * 5
					// / 100 = 10.
					tolAmount = (positionData.Quantity.Value * Config.OrderQuantityToleranceInPercent.Value) / 100.0m;
				}
				// Strict less-than. With tolerance 10 and reference 200, a document count of 191
				// passes (diff 9) but 190 fails (diff 10).
				var isWithinTolerance = diff < tolAmount;

				// Wert entspricht
				if (isWithinTolerance)
				{
					validationInputRow.Count.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;

					// The message names the Quantity field twice, with the document's Count.Value
					// and the reference Quantity as the two values.
					var message =
						string.Format(
							TranslationService.Translate(TranslationKeys.FIELD_OK, TranslationKeys.FIELD_OK),
							validationInputRow.Quantity.DisplayName,
							validationInputRow.Count.Value,
							validationInputRow.Quantity.DisplayName,
							positionData.Quantity);
					validationInputRow.Count.Validity.Message = message;

					checkStatusContainer.QuantityStatus.Value = "OK";
					checkStatusContainer.QuantityStatus.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
					checkStatusContainer.QuantityStatus.Validity.Message = message;
				}
				else
				{
					// Outside tolerance: the Count field and QuantityStatus are both marked
					// WrongByDatabase.
					validationInputRow.Count.Validity =
						CaptureThis.Common.Recognition.ValidityContainer.WrongByDatabase;
					var message =
						string.Format(
							TranslationService.Translate(TranslationKeys.FIELD_NOK, TranslationKeys.FIELD_NOK),
							validationInputRow.Quantity.DisplayName,
							validationInputRow.Count.Value,
							validationInputRow.Quantity.DisplayName,
							positionData.Quantity);
					validationInputRow.Count.Validity.Message = message;

					checkStatusContainer.QuantityStatus.Value = "NOK";
					checkStatusContainer.QuantityStatus.Validity = CaptureThis.Common.Recognition.ValidityContainer.WrongByDatabase;
					checkStatusContainer.QuantityStatus.Validity.Message = message;
				}
				// The guard skips building the interpolated string when info logging is off. The
				// nullable values are dereferenced only inside the all-present branch, where they
				// are known to be non-null.
				if(_log.IsInfoEnabled)
				{
					_log.Info($"Check Quantity> ERP:{positionData.Quantity.Value} vs DOC:{validationInputRow.Count.ValueOrCalculatedValue.Value} Diff: {diff} Tolerance: {tolAmount} = {checkStatusContainer.QuantityStatus.Value}");
				}
			}
			// Value not available
			else
			{
				// Wert entspricht nicht   
				validationInputRow.Count.Validity =
					CaptureThis.Common.Recognition.ValidityContainer.WrongByDatabase;
				// Reached when the document count is empty or has no value, or the reference
				// quantity is null; each of these is reported as a mismatch, not skipped.
				var message =
					string.Format(
						TranslationService.Translate(TranslationKeys.FIELD_NOK, TranslationKeys.FIELD_NOK),
						validationInputRow.Quantity.DisplayName,
						validationInputRow.Count.Value,
						validationInputRow.Quantity.DisplayName,
						positionData.Quantity);
				validationInputRow.Count.Validity.Message = message;

				checkStatusContainer.QuantityStatus.Value = "NOK";
				checkStatusContainer.QuantityStatus.Validity = CaptureThis.Common.Recognition.ValidityContainer.WrongByDatabase;
				checkStatusContainer.QuantityStatus.Validity.Message = message;
			}
		}

		/// <summary>
		/// Check and set display state of 'LockedStatus'-field
		/// </summary>
		protected void CheckLockedState(FactualCheck.GoodsPositionData positionData,
		                                ValidationInputRow validationInputRow,
		                                string rowDisplayName,
		                                ERPCheckStatusValidationContainer checkStatusContainer)
		{
			// Only an explicit true counts as locked; false, and null if the property is nullable,
			// fall to the open branch. Only LockedStatus is written; the row's fields are left
			// unchanged.
			if (positionData.IsLocked == true) // is locked
			{
				// Position ist nicht offen
				var message =
					string.Format(
						TranslationService.Translate(TranslationKeys.LockedStatusNOK, TranslationKeys.LockedStatusNOK),
						rowDisplayName,
						validationInputRow.RowDisplayText);

				checkStatusContainer.LockedStatus.Validity = CaptureThis.Common.Recognition.ValidityContainer.WrongByDatabase;
				checkStatusContainer.LockedStatus.Validity.Message = message;
				checkStatusContainer.LockedStatus.Value = "NOK";
			}
			// position is not locked
			else
			{
				// Position ist offen
				var message =
					string.Format(
						TranslationService.Translate(TranslationKeys.LockedStatusOK, TranslationKeys.LockedStatusOK),
						rowDisplayName,
						validationInputRow.RowDisplayText);

				checkStatusContainer.LockedStatus.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
				checkStatusContainer.LockedStatus.Validity.Message = message;
				checkStatusContainer.LockedStatus.Value = "OK";
			}
		}

		/// <summary>
		/// Hands the sender comparison to SenderNoEqualityCheck.IsSenderEqual, passing both sender
		/// numbers from the document and from the reference position. The out values it returns are
		/// the numbers quoted in either message. Only SenderStatus is written, no row field.
		/// </summary>
		protected void CheckSender(ValidationInputContainer container,
		                           FactualCheck.GoodsPositionData orderPositionData,
		                           ERPCheckStatusValidationContainer checkStatusContainer)
		{
			// Display name taken from the first sender field and used in both messages.
			var senderNoDisplayName = container.SenderNo.DisplayName;
			string senderNumberFromDocument;
			string senderNumberFromReferenceSystem;

			if (!SenderNoEqualityCheck.IsSenderEqual(container.SenderNo.Value,
			                                         orderPositionData.SenderNumber,
			                                         container.SenderNo2.Value,
			                                         orderPositionData.SenderNumber2,
			                                         out senderNumberFromDocument,
			                                         out senderNumberFromReferenceSystem))
			{
				// No
				var message = string.Format(
					TranslationService.Translate(TranslationKeys.SenderStatusNOK, TranslationKeys.SenderStatusNOK),
					senderNoDisplayName,
					senderNumberFromDocument,
					senderNumberFromReferenceSystem);

				// On mismatch, SenderStatus is marked WrongByDatabase and NOK.
				checkStatusContainer.SenderStatus.Validity = CaptureThis.Common.Recognition.ValidityContainer.WrongByDatabase;
				checkStatusContainer.SenderStatus.Validity.Message = message;
				checkStatusContainer.SenderStatus.Value = "NOK";
			}
			else
			{
				// Yes
				var message = string.Format(
					TranslationService.Translate(TranslationKeys.SenderStatusOK, TranslationKeys.SenderStatusOK),
					senderNoDisplayName,
					senderNumberFromDocument,
					senderNumberFromReferenceSystem);

				checkStatusContainer.SenderStatus.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
				checkStatusContainer.SenderStatus.Validity.Message = message;
				checkStatusContainer.SenderStatus.Value = "OK";
			}
		}

		/// <summary>
		/// Overwrite values from ERP-database if empty
		/// </summary>
		protected void UpdateRowFromERP(ValidationInputRow validationInputRow,
		                                FactualCheck.GoodsPositionData positionDataFromReferenceSystem)
		{
			// Order position number: an empty document value is filled from the reference position
			// and marked SafeByDatabase, an equal value is confirmed, and a differing value is
			// kept but marked WrongByDatabase with the not-unique message. A captured number is
			// never replaced.
			if (validationInputRow.OrderPositionNumber.IsEmpty)
			{
				validationInputRow.OrderPositionNumber.Value =
					positionDataFromReferenceSystem.OrderPositionNumber;
				validationInputRow.OrderPositionNumber.Validity =
					CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
			}
			else if (validationInputRow.OrderPositionNumber.Value == positionDataFromReferenceSystem.OrderPositionNumber)
			{
				validationInputRow.OrderPositionNumber.Validity =
				CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
			}
			else if (validationInputRow.OrderPositionNumber.Value != positionDataFromReferenceSystem.OrderPositionNumber)
			{
				// Nicht eindeutig
				var tempMessage = TranslationService.Translate(TranslationKeys.NumberInReferenceSystemUniqueStatusNOK, TranslationKeys.NumberInReferenceSystemUniqueStatusNOK);
				// The message arguments are the field's display name and the document's own value,
				// not the reference value.
				var message = string.Format(tempMessage, validationInputRow.OrderPositionNumber.DisplayName, validationInputRow.OrderPositionNumber.Value);
				validationInputRow.OrderPositionNumber.Validity =
					CaptureThis.Common.Recognition.ValidityContainer.WrongByDatabase;
				validationInputRow.OrderPositionNumber.Validity.Message = message;
			}



			// The order position id goes through the same three cases as the number above.
			if (validationInputRow.OrderPositionId.IsEmpty)
			{
				validationInputRow.OrderPositionId.Value = positionDataFromReferenceSystem.OrderPositionId;
				validationInputRow.OrderPositionId.Validity =
					CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
			}
			else if (validationInputRow.OrderPositionId.Value == positionDataFromReferenceSystem.OrderPositionId)
			{
				validationInputRow.OrderPositionId.Validity =
				CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
			}
			else if (validationInputRow.OrderPositionId.Value != positionDataFromReferenceSystem.OrderPositionId)
			{
				// Nicht eindeutig
				var tempMessage = TranslationService.Translate(TranslationKeys.NumberInReferenceSystemUniqueStatusNOK, TranslationKeys.NumberInReferenceSystemUniqueStatusNOK);
				var message = string.Format(tempMessage, validationInputRow.OrderPositionId.DisplayName, validationInputRow.OrderPositionId.Value);
				validationInputRow.OrderPositionId.Validity =
					CaptureThis.Common.Recognition.ValidityContainer.WrongByDatabase;
				validationInputRow.OrderPositionId.Validity.Message = message;
			}

			

			//inital check if empty
			if (validationInputRow.ArticleNumber.IsEmpty)
			{
				//value is not empty in DB
				if (!String.IsNullOrWhiteSpace(positionDataFromReferenceSystem.ArticleNumber1))
				{
					// From here on, each field is filled only when the document value is empty and
					// the reference value has non-whitespace text. Captured values are never
					// overwritten, and a blank reference value leaves the field and its validity
					// untouched.
					validationInputRow.ArticleNumber.Value = positionDataFromReferenceSystem.ArticleNumber1;
					validationInputRow.ArticleNumber.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
				}
			}

			//inital check if empty
			if (validationInputRow.ArticleNumber2.IsEmpty)
			{
				//value is not empty in DB
				if (!String.IsNullOrWhiteSpace(positionDataFromReferenceSystem.ArticleNumber2))
				{
					validationInputRow.ArticleNumber2.Value = positionDataFromReferenceSystem.ArticleNumber2;
					validationInputRow.ArticleNumber2.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
				}
			}

			//inital check if empty
			if (validationInputRow.ArticleNumber3.IsEmpty)
			{
				//value is not empty in DB
				if (!String.IsNullOrWhiteSpace(positionDataFromReferenceSystem.ArticleNumber3))
				{
					validationInputRow.ArticleNumber3.Value = positionDataFromReferenceSystem.ArticleNumber3;
					validationInputRow.ArticleNumber3.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
				}
			}

			//inital check if empty
			if (validationInputRow.Description.IsEmpty)
			{
				//value is not empty in DB
				if (!String.IsNullOrWhiteSpace(positionDataFromReferenceSystem.Description))
				{
					// Description, posting text and posting account follow the same fill-if-empty
					// rule.
					validationInputRow.Description.Value = positionDataFromReferenceSystem.Description;
					validationInputRow.Description.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
				}
			}

			//inital check if empty
			if (validationInputRow.PostingText.IsEmpty)
			{
				//value is not empty in DB
				if (!String.IsNullOrWhiteSpace(positionDataFromReferenceSystem.PostingText))
				{
					validationInputRow.PostingText.Value = positionDataFromReferenceSystem.PostingText;
					validationInputRow.PostingText.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
				}
			}

			//inital check if empty
			if (validationInputRow.PostingAccount.IsEmpty)
			{
				//value is not empty in DB
				if (!String.IsNullOrWhiteSpace(positionDataFromReferenceSystem.PostingAccount))
				{
					validationInputRow.PostingAccount.Value = positionDataFromReferenceSystem.PostingAccount;
					validationInputRow.PostingAccount.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
				}
			}

			//inital check if empty
			if (validationInputRow.TaxRateKey.IsEmpty || validationInputRow.TaxRateKey.Value.IsDummy || IsDefaultTaxRate(validationInputRow) != false)
			{
				//value is not empty in DB
				if (!String.IsNullOrWhiteSpace(positionDataFromReferenceSystem.TaxRateKey))
				{
					// Unlike the other fields, the tax rate key is also replaced when a value is
					// present but is a dummy, or when IsDefaultTaxRate returns true or null. Null
					// comes from an error while reading the rate, so a key that cannot be read is
					// replaced as well. The reference key is stored wrapped by
					// ValueRow.CreateDummy.
					validationInputRow.TaxRateKey.Value = ValueRow.CreateDummy(positionDataFromReferenceSystem.TaxRateKey);
					validationInputRow.TaxRateKey.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
				}
			}

			//inital check if empty
			if (validationInputRow.CostCentre.IsEmpty)
			{
				//value is not empty in DB
				if (!String.IsNullOrWhiteSpace(positionDataFromReferenceSystem.CostCentre))
				{
					// Cost centre, cost object and project use the same fill-if-empty rule.
					validationInputRow.CostCentre.Value = positionDataFromReferenceSystem.CostCentre;
					validationInputRow.CostCentre.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
				}
			}

			//inital check if empty
			if (validationInputRow.CostObject.IsEmpty)
			{
				//value is not empty in DB
				if (!String.IsNullOrWhiteSpace(positionDataFromReferenceSystem.CostObject))
				{
					validationInputRow.CostObject.Value = positionDataFromReferenceSystem.CostObject;
					validationInputRow.CostObject.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
				}
			}

			//inital check if empty
			if (validationInputRow.Project.IsEmpty)
			{
				//value is not empty in DB
				if (!String.IsNullOrWhiteSpace(positionDataFromReferenceSystem.Project))
				{
					validationInputRow.Project.Value = positionDataFromReferenceSystem.Project;
					validationInputRow.Project.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
				}
			}

			//inital check if empty
			if (validationInputRow.UserDefined1.IsEmpty)
			{
				//value is not empty in DB
				if (!String.IsNullOrWhiteSpace(positionDataFromReferenceSystem.UserDefined1))
				{
					// User-defined fields one to five use the same rule, each filled independently
					// of the others.
					validationInputRow.UserDefined1.Value = positionDataFromReferenceSystem.UserDefined1;
					validationInputRow.UserDefined1.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
				}
			}

			//inital check if empty
			if (validationInputRow.UserDefined2.IsEmpty)
			{
				//value is not empty in DB
				if (!String.IsNullOrWhiteSpace(positionDataFromReferenceSystem.UserDefined2))
				{
					validationInputRow.UserDefined2.Value = positionDataFromReferenceSystem.UserDefined2;
					validationInputRow.UserDefined2.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
				}
			}

			//inital check if empty
			if (validationInputRow.UserDefined3.IsEmpty)
			{
				//value is not empty in DB
				if (!String.IsNullOrWhiteSpace(positionDataFromReferenceSystem.UserDefined3))
				{
					validationInputRow.UserDefined3.Value = positionDataFromReferenceSystem.UserDefined3;
					validationInputRow.UserDefined3.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
				}
			}

			//inital check if empty
			if (validationInputRow.UserDefined4.IsEmpty)
			{
				//value is not empty in DB
				if (!String.IsNullOrWhiteSpace(positionDataFromReferenceSystem.UserDefined4))
				{
					validationInputRow.UserDefined4.Value = positionDataFromReferenceSystem.UserDefined4;
					validationInputRow.UserDefined4.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
				}
			}

			//inital check if empty
			if (validationInputRow.UserDefined5.IsEmpty)
			{
				//value is not empty in DB
				if (!String.IsNullOrWhiteSpace(positionDataFromReferenceSystem.UserDefined5))
				{
					validationInputRow.UserDefined5.Value = positionDataFromReferenceSystem.UserDefined5;
					validationInputRow.UserDefined5.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
				}
			}

			//inital check if empty
			if (validationInputRow.AccountingAttribute1.IsEmpty)
			{
				//value is not empty in DB
				if (!String.IsNullOrWhiteSpace(positionDataFromReferenceSystem.AccountingAttribute1))
				{
					// The three accounting attributes follow the same rule.
					validationInputRow.AccountingAttribute1.Value =
						positionDataFromReferenceSystem.AccountingAttribute1;
					validationInputRow.AccountingAttribute1.Validity =
						CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
				}
			}

			//inital check if empty
			if (validationInputRow.AccountingAttribute2.IsEmpty)
			{
				//value is not empty in DB
				if (!String.IsNullOrWhiteSpace(positionDataFromReferenceSystem.AccountingAttribute2))
				{
					validationInputRow.AccountingAttribute2.Value =
						positionDataFromReferenceSystem.AccountingAttribute2;
					validationInputRow.AccountingAttribute2.Validity =
						CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
				}
			}

			//inital check if empty
			if (validationInputRow.AccountingAttribute3.IsEmpty)
			{
				//value is not empty in DB
				if (!String.IsNullOrWhiteSpace(positionDataFromReferenceSystem.AccountingAttribute3))
				{
					validationInputRow.AccountingAttribute3.Value =
						positionDataFromReferenceSystem.AccountingAttribute3;
					validationInputRow.AccountingAttribute3.Validity =
						CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
				}
			}

			// Runs last, after all the field-by-field fills, so whatever
			// FillValidationInputRowByValueRow writes is applied after them. Skipped when the
			// reference position has no ValueRow.
			if (positionDataFromReferenceSystem.ValueRow != null)
			{
				FillValidationInputRowByValueRow(validationInputRow, positionDataFromReferenceSystem.ValueRow);
			}
		}

		/// <summary>
		/// Compares TaxRate with empty one (= Default)
		/// </summary>
		/// <returns>TRUE if TaxRateKey is Default, false if not or no tax rate key is set, null on error</returns>
		private bool? IsDefaultTaxRate(ValidationInputRow validationInputRow)
		{
			// Any exception in the lookup becomes a null result, for example when the row data is
			// not a string-keyed dictionary or has no Value entry.
			try
			{
				// A missing or dummy key returns false; the caller tests IsDummy itself before
				// relying on this result.
				if (validationInputRow.TaxRateKey.Value == null || validationInputRow.TaxRateKey.Value.IsDummy)
				{
					return false;
				}
				// Reads the rate stored under the Value key of the key's row data and parses it
				// with DecimalNullParser.
				var rateValue = DecimalNullParser.Parse(((Dictionary<string, object>)validationInputRow.TaxRateKey.Value.RowData)["Value"]);
				// Looks up the configured default key for that rate.
				var defaultRowWithRate = (Config.GetDefaultTaxRateKeyForTaxRate(rateValue));
				// True when the row's key equals the default key for its rate. For example, with a
				// rate of 19 and a configured default row whose Key equals the row's Key, the
				// result is true; a different key gives false.
				return validationInputRow?.TaxRateKey.Value?.Key == defaultRowWithRate?.Key;

			}
			catch (Exception)
			{
				// The caller treats this null like true, so a key whose rate cannot be read is
				// replaced from the reference position.
				return null;
			}
		}
	}
}
