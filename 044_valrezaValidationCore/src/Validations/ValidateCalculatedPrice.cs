/*
 * Completes the "Invoice Line Items" table in three passes over its rows, run in order. The first
 * fills the quantity, unit price and total triangle and derives a per-row exchange rate from
 * after-discount totals against calculated totals. The second, only when the container has no
 * rate, gives each calculated-currency group one shared rate. The third uses each rate to move
 * prices between calculated and document fields. Each row's work is wrapped in try/catch and
 * logged, so a failing row leaves the others running; the method returns false only when the table
 * has no rows.
 */
using System;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.IRepositories;

// ReSharper disable CompareOfFloatsByEqualityOperator

namespace valreza.Validation.Core.Validations
{
	public class ValidateCalculatedPrice : AmountValidationBase
	{
		public ValidateCalculatedPrice()
		{
			Name = "ValidateCalculatedPrice";
			IsMandatory = false;
		}

		protected override bool PreValidationCheck(ValidationInputContainer container)
		{
			return container.ContainsTable("Invoice Line Items");
		}

		public override bool ValidationAbortCriteriaMet(ValidationInputContainer container)
		{
			return false;
		}

		protected override bool Validate(ValidationInputContainer container)
		{
			var defaultExchange = 1;
			var table = container.GetLineItemTable("Invoice Line Items");
			var result = true;
			if (table.Rows.Any()) {
				// Collects the distinct calculated currencies that differ from the document
				// currency, e.g. rows USD, USD, EUR on an EUR document give {USD}. Only a single
				// such currency is adopted for the container, and the same flag later lets the
				// container rate replace row candidates.
				var currencyCandidates = table.Rows.Where(x => x.CurrencyUnitCalculated.Value != container.Currency.Value)
					.Select(x => x.CurrencyUnitCalculated.Value).Distinct().ToArray();
				var hasOnlyOneCandidate = currencyCandidates.Length == 1;
				if (hasOnlyOneCandidate) {
					var candidate = currencyCandidates[0];
					if (!string.IsNullOrWhiteSpace(candidate)) {
						container.CurrencyUnitCalculated.Value = candidate;
					}
				}

				foreach (var row in table.Rows) {
					try {
						// Rows without a currency get a deep copy of the container currency, so
						// the comparisons with CurrencyUnitCalculated below have a value.
						if (!row.Currency.HasValue && container.Currency.HasValue) {
							row.Currency = container.Currency.DeepCopy();
						}

						// With a quantity, total is derived as unit × quantity (2.50 × 4 = 10.00),
						// then unit as total / quantity; each result goes through
						// SetValueIfEmptyOrValidateIfSimilar with SumTolerance.
						if (row.Quantity.HasValue) {
							if (row.UnitPriceNetCalculated.HasValue) {
								var totalPrice = row.UnitPriceNetCalculated.Value *
									row.Quantity.Value;
								row.TotalPriceNetCalculated.SetValueIfEmptyOrValidateIfSimilar(
									totalPrice, Config.SumTolerance, ValidityContainer.SafeByCalculation);
							}

							if (row.TotalPriceNetCalculated.HasValue) {
								var unitPrice = row.TotalPriceNetCalculated.Value /
									row.Quantity.Value;
								row.UnitPriceNetCalculated.SetValueIfEmptyOrValidateIfSimilar(
									unitPrice, Config.SumTolerance, ValidityContainer.SafeByCalculation);
							}
						} else {
							// Without a quantity it is derived as total / unit, e.g. 10.00 / 2.50
							// = 4.
							if (row.TotalPriceNetCalculated.HasValue && row.UnitPriceNetCalculated.HasValue) {
								var quantity = row.TotalPriceNetCalculated.Value /
									row.UnitPriceNetCalculated.Value;
								row.Quantity.SetValueIfEmptyOrValidateIfSimilar(quantity,
									Config.SumTolerance, ValidityContainer.SafeByCalculation);
							}
						}

						// When a row's currency equals its calculated currency, its rate is set to
						// 1 whether it was missing or different.
						if (!row.ExchangeRate.HasValue) {
							if (row.Currency.HasValue && row.Currency.Value == row.CurrencyUnitCalculated.Value) {
								row.ExchangeRate.Value = defaultExchange;
							}
						} else {
							if (row.Currency.HasValue && row.Currency.Value == row.CurrencyUnitCalculated.Value) {
								if (row.ExchangeRate.Value != defaultExchange) {
									row.ExchangeRate.Value = defaultExchange;
								}
							}
						}

						// Candidate rate is after-discount total / calculated total, e.g. 110 /
						// 100 = 1.1; equal totals give 1, and a zero on either side leaves no
						// candidate.
						if (row.TotalPriceNetCalculated.HasValue && row.TotalPriceNetAfterDiscount.HasValue) {
							decimal? candidate = null;
							if (row.TotalPriceNetCalculated.Value == row.TotalPriceNetAfterDiscount.Value) {
								candidate = defaultExchange;
							} else if (row.TotalPriceNetCalculated.Value != 0 && row.TotalPriceNetAfterDiscount.Value != 0) {
								candidate = row.TotalPriceNetAfterDiscount.Value / row.TotalPriceNetCalculated.Value;
							}

							if (row.Currency.Value != row.CurrencyUnitCalculated.Value) {
								if (container.ExchangeRate.HasValue) {
									if (hasOnlyOneCandidate) {
										candidate = container.ExchangeRate.Value;
									}
								}
							}

							// A candidate within 0.001 of the container rate takes the container
							// value, e.g. 1.1004 becomes 1.1; without a container rate,
							// same-currency rows get 1.
							if (candidate.HasValue) {
								if (container.ExchangeRate.HasValue) {
									if (container.ExchangeRate.Value.IsSimilar(candidate, 0.001m)) {
										candidate = container.ExchangeRate.Value;
									}
								} else {
									if (row.Currency.HasValue && row.Currency.Value == row.CurrencyUnitCalculated.Value) {
										candidate = defaultExchange;
									}
								}
							}

							row.ExchangeRate.SetValueIfEmptyOrValidateIfSimilar(candidate,
								Config.SumTolerance, ValidityContainer.SafeByCalculation);
						}
					} catch (Exception e) {
						Log.Error(e);
					}
				}

				try {
					if (!container.ExchangeRate.HasValue) {
						// Rates in each group are averaged (1.08 and 1.12 give 1.10), but the
						// first row whose rate comes from training replaces the average; every
						// non-training row then receives it, overwriting its own rate.
						var groups = table.Rows.GroupBy(x => x.CurrencyUnitCalculated.Value).ToList();
						foreach (var group in groups) {
							if (!string.IsNullOrWhiteSpace(group.Key)) {
								var exchangeRates =
									group.Where(x => x.ExchangeRate.HasValue).Select(x => x.ExchangeRate.Value).ToList();
								if (exchangeRates.Any()) {
									var average = exchangeRates.Average();
									if (average.HasValue) {
										var annotatedRows = group.Where(x => x.ExchangeRate.RecognitionSource.IsTraining())
											.ToList();
										if (annotatedRows.Any()) {
											average = annotatedRows.FirstOrDefault().ExchangeRate.Value;
										}

										foreach (var row in group) {
											if (!row.ExchangeRate.RecognitionSource.IsTraining()) {
												row.ExchangeRate.Value = average;
											}
										}
									}
								}
							}
						}
					}
				} catch (Exception e) {
					Log.Error(e);
				}

				foreach (var row in table.Rows) {
					try {
						var exchangeRate = row.ExchangeRate.Value;
						if (exchangeRate.HasValue) {
							if (exchangeRate == defaultExchange) {
								// Rate 1 means both currency fields should match, so they are
								// synchronized.
								SyncValues(row.Currency, row.CurrencyUnitCalculated);
							}

							// Developer machines only: an EUR/USD rate outside 0.8 to 1.6 is
							// logged and breaks into an attached debugger.
							if (DebugTools.IsDeveloperPC()) {
								if (row.Currency.Value == "EUR" && row.CurrencyUnitCalculated.Value == "USD") {
									if ((exchangeRate < 0.8m) || (exchangeRate > 1.6m)) {
										var message = $"Wechselkurs {exchangeRate} für {row.Currency.Value}/{row.CurrencyUnitCalculated.Value} weicht zu stark vom üblichen Wert ab";
										Log.Error(message);
										DebugTools.BreakIfDebuggerIsAttached(message);
									}
								}
							}

							Validate(exchangeRate, row.UnitPriceNetCalculated, row.SinglePriceNetAfterDiscount);
							Validate(exchangeRate, row.TotalPriceNetCalculated, row.TotalPriceNetAfterDiscount);

							// Quantity is retried here because unit and total prices may only have
							// been filled through the rate just above.
							if (!row.Quantity.HasValue) {
								if (row.TotalPriceNetCalculated.HasValue && row.UnitPriceNetCalculated.HasValue) {
									var quantity = row.TotalPriceNetCalculated.Value /
										row.UnitPriceNetCalculated.Value;
									row.Quantity.SetValueIfEmptyOrValidateIfSimilar(quantity,
										Config.SumTolerance, ValidityContainer.SafeByCalculation);
								}
							}
						}
					} catch (Exception e) {
						Log.Error(e);
					}
				}
			} else {
				result = false;
			}

			return result;
		}

		/// <summary>
		/// Converts with the rate in one direction: a calculated value gives the document value
		/// (100 × 1.1 = 110), otherwise a document value gives the calculated one (110 / 1.1 =
		/// 100); a null rate does nothing.
		/// </summary>
		private void Validate(decimal? exchangeRate, ValidationInputField<decimal?> calculatedValue,
			ValidationInputField<decimal?> documentValue)
		{
			if (!exchangeRate.HasValue) return;
			var tolerance = Config.SumTolerance;
			var validityContainer = ValidityContainer.SafeByCalculation;
			if (calculatedValue.HasValue) {
				var documentPrice = calculatedValue.Value * exchangeRate;
				documentValue.SetValueIfEmptyOrValidateIfSimilar(documentPrice, tolerance, validityContainer);
			} else if (documentValue.HasValue) {
				var calculatedPrice = documentValue.Value / exchangeRate;
				calculatedValue.SetValueIfEmptyOrValidateIfSimilar(calculatedPrice, tolerance, validityContainer);
			}
		}

		/// <summary>
		/// Copies master into slave when master has a value; otherwise copies slave into master,
		/// even when slave is empty too.
		/// </summary>
		private static void SyncValues(ISimpleValidationInputField master, ISimpleValidationInputField slave)
		{
			if (!master.IsEmpty) {
				slave.Value = master.Value;
			} else {
				master.Value = slave.Value;
			}
		}
	}
}
