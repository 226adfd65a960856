/*
 * Derives amount columns of a line-item grid row from one another: the unit price comes from the
 * price before discount minus an absolute discount or a percentage rate, or from the total divided
 * by the quantity, and net and gross are each computed from the other using a tax rate. Columns
 * are found by the internal field name stored on each validated column, trying the given names in
 * order. Each derived value is formatted for its field and the chosen doctype, then written with
 * an Ignore validity sourced from completion code. The tax rate comes from the tax rate key cell's
 * value row, else from the tax rate column, and is forced to 0 for keys or accounts listed in
 * profile settings. After net or gross is written, an empty tax key cell receives the default key
 * for that rate and the written cell goes through ValidateCell.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.Services.Booking;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using Ninject;

namespace valreza.CompletionV2.WinForm.BaseControls
{
    public partial class CompletionDataGridView : DataGridView, IExtendedLineItemCompletionControl, ICanBeValidated, CanReactOnDoctypeChanged, ICanValidateInput
    {
        /// <summary>
        /// Sets UnitPrice to UnitPriceNetBeforeDiscount minus the absolute Discount, e.g. 50.00 -
        /// 7.50 = 42.50; nothing happens when the UnitPrice column is absent or the price before
        /// discount is null.
        /// </summary>
        private void BerechneEPNettoSpalteDurchEPNettoVorRabattAndDiscount(DataGridViewRow currentRow)
        {
            // A row index of -1 (a shared row or a row not in the grid) is skipped, because the
            // cell lookups below need a real row.
            if (currentRow.Index < 0) return;

            // Null when the Discount column is missing or empty; the lifted subtraction then
            // yields null, and that null is what gets written.
            decimal? Discount = GetDecimalValueForRow(currentRow, "Discount");

            DataGridViewValidatedTextColumn epNetto = GetColumnByInternalNameOfField("UnitPrice");
            if (epNetto != null)
            {
                decimal? EPNettoVorRabatt = GetDecimalValueForRow(currentRow, "UnitPriceNetBeforeDiscount");
                if (EPNettoVorRabatt != null)
                {
                    decimal? netto = EPNettoVorRabatt - Discount;
                    // Rounds to two decimal places; on a null value the result stays null.
                    netto = netto.Round(2);

                    var cellToSetValue = (CompletionTextBoxCell)currentRow.Cells[epNetto.Name];
                    var fieldOfCell = GetFieldOfCell(cellToSetValue);
                    var formattedTextForColumn = ColumnFormatterService.GetFormattedTextForColumn(fieldOfCell, netto, CompletionSession.Instance.ChosenDoctype);
                    // The value is written with an empty list and Ignore validity, so the cell is
                    // marked as computed and not recognised.
                    cellToSetValue.Set(formattedTextForColumn, netto, new List<string>(), new ValidityContainer(ValidityState.Ignore, ValiditySource.CompletionCode, MatchingValidity.None));

                    ((CompletionTextBoxCell)currentRow.Cells[epNetto.Name]).Validity = new ValidityContainer(ValidityState.Ignore, source: ValiditySource.CompletionCode);
                }
            }
        }

        /// <summary>
        /// Same as the Discount variant, but the discount is a percentage of the price before
        /// discount, e.g. 80.00 - 80.00 * (25 / 100) = 60.00.
        /// </summary>
        private void BerechneEPNettoSpalteDurchEPNettoVorRabattAndDiscountRate(DataGridViewRow currentRow)
        {
            if (currentRow.Index < 0) return;

            var DiscountRate = GetDecimalValueForRow(currentRow, "DiscountRate");

            var epNetto = GetColumnByInternalNameOfField("UnitPrice");
            if (epNetto != null)
            {
                var EPNettoVorRabatt = GetDecimalValueForRow(currentRow, "UnitPriceNetBeforeDiscount");
                if (EPNettoVorRabatt != null)
                {
                    // A missing DiscountRate makes the whole expression null through lifted
                    // decimal arithmetic, so the cell is set to null.
                    decimal? netto = EPNettoVorRabatt - (EPNettoVorRabatt * (DiscountRate / 100m));
                    netto = netto.Round(2);

                    var cellToSetValue = (CompletionTextBoxCell)currentRow.Cells[epNetto.Name];
                    var fieldOfCell = GetFieldOfCell(cellToSetValue);
                    var formattedTextForColumn = ColumnFormatterService.GetFormattedTextForColumn(fieldOfCell, netto, CompletionSession.Instance.ChosenDoctype);
                    cellToSetValue.Set(formattedTextForColumn, netto, new List<string>(), new ValidityContainer(ValidityState.Ignore, ValiditySource.CompletionCode, MatchingValidity.None));

                    ((CompletionTextBoxCell)currentRow.Cells[epNetto.Name]).Validity = new ValidityContainer(ValidityState.Ignore, source: ValiditySource.CompletionCode);
                }
            }
        }

        /// <summary>
        /// Writes UnitPrice as TotalPrice divided by the quantity; it needs a quantity that parses
        /// and is not zero, plus a non-null TotalPrice.
        /// </summary>
        private void BerechneEPNettoSpalte(DataGridViewRow currentRow)
        {
            if (currentRow.Index < 0) return;
            // Quantity is taken from the Quantity column and, when that is missing or not numeric,
            // from PartialQuantity. A quantity of 0 gives no unit price.
            if (!GetQuantityForRow(currentRow, out decimal menge) || menge == 0) return;

            var epNetto = GetColumnByInternalNameOfField("UnitPrice");
            if (epNetto != null)
            {
                var nettoGesamtpreis = GetDecimalValueForRow(currentRow, "TotalPrice");
                if (nettoGesamtpreis != null)
                {
                    // Unit price is total divided by quantity, e.g. 10.00 / 3 = 3.333… rounded to
                    // 3.33.
                    decimal? netto = nettoGesamtpreis / menge;
                    netto = netto.Round(2);

                    var cellToSetValue = (CompletionTextBoxCell)currentRow.Cells[epNetto.Name];
                    var fieldOfCell = GetFieldOfCell(cellToSetValue);
                    var formattedTextForColumn = ColumnFormatterService.GetFormattedTextForColumn(fieldOfCell, netto, CompletionSession.Instance.ChosenDoctype);
                    cellToSetValue.Set(formattedTextForColumn, netto, new List<string>(), new ValidityContainer(ValidityState.Ignore, ValiditySource.CompletionCode, MatchingValidity.None));

                    ((CompletionTextBoxCell)currentRow.Cells[epNetto.Name]).Validity = new ValidityContainer(ValidityState.Ignore, source: ValiditySource.CompletionCode);
                }
            }
        }

        /// <summary>
        /// Reads the cell's InternalDecimal from the first column whose field has this internal
        /// name; it returns null when no such column exists, and the cell must be a
        /// CompletionTextBoxCell.
        /// </summary>
        private decimal? GetDecimalValueForRow(DataGridViewRow currentRow, string internalName)
        {
            decimal? result = null;

            var epGross = GetColumnByInternalNameOfField(internalName);
            if (epGross != null)
            {
                result = ((CompletionTextBoxCell)currentRow.Cells[epGross.Name]).InternalDecimal;
            }
            return result;
        }

        /// <summary>
        /// Computes the net total from the gross total and the row's tax rate, then writes it to
        /// TotalPrice, or PostingNet when TotalPrice is absent. Nothing is written without a
        /// parsable gross, a net column, a tax rate key column and a non-null rate.
        /// </summary>
        public void BerechneNettoSpalte(DataGridViewRow currentRow)
        {
            if (currentRow.Index < 0) return;
            // The gross comes from TotalPriceGross or PostingGross, and brutotCell receives that
            // column so its validity can be reset further down.
            if (!GetGrossAmountForRow(currentRow, out decimal brutto, out var brutotCell)) return;

            var nettoSpalte = GetColumnByInternalNameOfField("TotalPrice", "PostingNet");
            if (nettoSpalte != null)
            {
                var steuerSchluesselSpalte = GetColumnByInternalNameOfField("TaxRateKey");
                var steuerSatzSpalte = GetColumnByInternalNameOfField("TaxRate");
                var kontoSpalte = GetColumnByInternalNameOfField("PostingAccount", "ImpersonalAccount");
                // The tax rate key column is required even though the rate itself may come from
                // the TaxRate column.
                if (steuerSchluesselSpalte != null)
                {
                    var isAutomaticAccount = false;
                    // This call can rewrite the key and rate cells when the account is an
                    // automatic account; the flag it returns is not used further in this method.
                    var steuerSatz = GetTaxRateValue(currentRow, steuerSchluesselSpalte, steuerSatzSpalte, kontoSpalte, out isAutomaticAccount);
                    if (steuerSatz != null)
                    {

                        var steuerSchluesselZelle = (CompletionTextBoxCell)currentRow.Cells[steuerSchluesselSpalte.Name];
                        steuerSchluesselZelle.Validity = new ValidityContainer(ValidityState.Ignore, source: ValiditySource.CompletionCode);

                        // Removes the tax from the gross, e.g. 119.00 / (1 + 19 / 100) = 100.00; a
                        // rate of 0 leaves the gross unchanged.
                        var netto = brutto / (decimal.One + steuerSatz.Value / 100);
                        netto = netto.Round(2);

                        var cellToSetValue = (CompletionTextBoxCell)currentRow.Cells[nettoSpalte.Name];
                        var fieldOfCell = GetFieldOfCell(cellToSetValue);
                        var formattedTextForColumn = ColumnFormatterService.GetFormattedTextForColumn(fieldOfCell, netto, CompletionSession.Instance.ChosenDoctype);
                        cellToSetValue.Set(formattedTextForColumn, netto, new List<string>(), new ValidityContainer(ValidityState.Ignore, ValiditySource.CompletionCode, MatchingValidity.None));

                        ((CompletionTextBoxCell)currentRow.Cells[brutotCell.Name]).Validity = new ValidityContainer(ValidityState.Ignore, source: ValiditySource.CompletionCode);

                        DataGridViewCellValidatingEventArgs validatingArgs = null;
                        var column = Columns[nettoSpalte.Name] as DataGridViewValidatedTextColumn;

                        // This replaces the Ignore set above, so the key cell is marked for
                        // restarted validation, and the default key written below inherits this
                        // validity.
                        steuerSchluesselZelle.Validity = new ValidityContainer(ValidityState.Ignore, ValiditySource.RecognitionCode, MatchingValidity.RestartValidation);

                        // Fills the key only when the cell is empty, so a key the user already
                        // entered is kept.
                        var def = GetDefault4TaxRateKey(CompletionSession.Instance.ClientId, steuerSatz);
                        if (def != null && steuerSchluesselZelle.IsEmpty)
                        {
                            steuerSchluesselZelle.Set(def.ToStringByDefaultFormat(), def, steuerSchluesselZelle.Validity, Rectangle.Empty, new List<string>());
                        }

                        // The args are null because this call comes from code and not from a grid
                        // event.
                        ValidateCell(validatingArgs, column, cellToSetValue);
                    }
                }
            }
        }

        /// <summary>
        /// Asks the value list service, through the Ninject kernel, for the default TaxRateKey
        /// entry for the chosen profile, this rate and the client; a null rate short-circuits to
        /// null.
        /// </summary>
        private IValueRow GetDefault4TaxRateKey(int clientId, decimal? taxRate)
        {
            if (taxRate == null)
                return null;
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            Field taxRateKeyField = fieldService.GetFieldByInternalName("TaxRateKey");

            var valueListService = (IValueListService)IoC_Kernel.Kernel.Instance.Get<IValueListService>();
            IValueRow taxRateKeyValue = valueListService.GetDefaultTaxRateKey(CompletionSession.Instance.ChosenProfile, taxRate.Value, taxRateKeyField, clientId);
            return taxRateKeyValue;
        }

        /// <summary>
        /// Mirror of BerechneNettoSpalte: it computes gross from the net total (TotalPrice or
        /// PostingNet) and writes it to the Gross or PostingGross column.
        /// </summary>
        public void BerechneBruttoSpalte(DataGridViewRow currentRow)
        {
            if (currentRow.Index < 0) return;
            if (!GetNetAmountForRow(currentRow, out decimal netto, out var nettoCell)) return;

            var bruttoSpalte = GetColumnByInternalNameOfField("Gross", "PostingGross");
            if (bruttoSpalte == null) return;

            var steuerSchluesselSpalte = GetColumnByInternalNameOfField("TaxRateKey");
            var steuerSatzSpalte = GetColumnByInternalNameOfField("TaxRate");
            var kontoSpalte = GetColumnByInternalNameOfField("PostingAccount", "ImpersonalAccount");
            if (steuerSchluesselSpalte != null)
            {
                var isAutomaticAccount = false;
                var steuerSatz = GetTaxRateValue(currentRow, steuerSchluesselSpalte, steuerSatzSpalte, kontoSpalte, out isAutomaticAccount);
                if (steuerSatz != null)
                {

                    var steuerSchluesselZelle = (CompletionTextBoxCell)currentRow.Cells[steuerSchluesselSpalte.Name];
                    steuerSchluesselZelle.Validity = new ValidityContainer(ValidityState.Ignore, source: ValiditySource.CompletionCode);

                    // Adds the tax, e.g. 100.00 * (1 + 19 / 100) = 119.00, which is then rounded
                    // to two decimals.
                    var brutto = netto * (decimal.One + steuerSatz.Value / 100);
                    brutto = brutto.Round(2);

                    var cellToSetValue = (CompletionTextBoxCell)currentRow.Cells[bruttoSpalte.Name];
                    var fieldOfCell = GetFieldOfCell(cellToSetValue);
                    var formattedTextForColumn = ColumnFormatterService.GetFormattedTextForColumn(fieldOfCell, brutto, CompletionSession.Instance.ChosenDoctype);

                    ((CompletionTextBoxCell)currentRow.Cells[nettoCell.Name]).Validity = new ValidityContainer(ValidityState.Ignore, source: ValiditySource.CompletionCode);

                    cellToSetValue.Set(formattedTextForColumn, brutto, new List<string>(), new ValidityContainer(ValidityState.Ignore, ValiditySource.CompletionCode, MatchingValidity.None));

                    // For an automatic account the key cell that GetTaxRateValue just filled is
                    // cleared, so it is empty for the default key lookup below.
                    if (isAutomaticAccount)
                    {
                        steuerSchluesselZelle.Reset();
                    }
                    steuerSchluesselZelle.Validity = new ValidityContainer(ValidityState.Ignore, ValiditySource.RecognitionCode, MatchingValidity.RestartValidation);

                    var def = GetDefault4TaxRateKey(CompletionSession.Instance.ClientId, steuerSatz);
                    if (def != null && steuerSchluesselZelle.IsEmpty)
                    {
                        steuerSchluesselZelle.Set(def.ToStringByDefaultFormat(), def, steuerSchluesselZelle.Validity, Rectangle.Empty, new List<string>());
                    }

                    DataGridViewCellValidatingEventArgs validatingArgs = null;
                    var column = Columns[bruttoSpalte.Name] as DataGridViewValidatedTextColumn;
                    ValidateCell(validatingArgs, column, cellToSetValue);
                }
            }

        }

        /// <summary>
        /// Convenience overload for callers that need only the amount and not the column.
        /// </summary>
        private bool GetNetAmountForRow(DataGridViewRow currentRow, out decimal netto)
        {
            DataGridViewValidatedTextColumn nettoSpalte;
            return GetNetAmountForRow(currentRow, out netto, out nettoSpalte);
        }

        private bool GetGrossAmountForRow(DataGridViewRow currentRow, out decimal gross)
        {
            DataGridViewValidatedTextColumn grossCell;
            return GetGrossAmountForRow(currentRow, out gross, out grossCell);
        }

        /// <summary>
        /// Parses the InternalValue text of the TotalPriceGross or PostingGross cell with
        /// decimal.TryParse in the current culture. It returns false, with gross left at 0, when
        /// the column, the cell or the value is missing or the text does not parse.
        /// </summary>
        private bool GetGrossAmountForRow(DataGridViewRow currentRow, out decimal gross, out DataGridViewValidatedTextColumn grossColumn)
        {
            gross = decimal.Zero;
            grossColumn = GetColumnByInternalNameOfField("TotalPriceGross", "PostingGross");
            if (grossColumn == null) return false;

            var brutotCell = ((CompletionTextBoxCell)currentRow.Cells[grossColumn.Name]);
            if (brutotCell == null) return false;

            var brutotVal = brutotCell.InternalValue;
            if (brutotVal == null) return false;
            if (!decimal.TryParse(brutotVal.ToString(), out gross)) return false;
            return true;
        }

        /// <summary>
        /// Quantity takes precedence; PartialQuantity is tried only when the Quantity lookup fails.
        /// </summary>
        private bool GetQuantityForRow(DataGridViewRow currentRow, out decimal quantity)
        {
            var success = GetQuantityForRow(currentRow, out quantity, "Quantity");
            if (!success)
                success = GetQuantityForRow(currentRow, out quantity, "PartialQuantity");

            return success;
        }

        /// <summary>
        /// Returns false with quantity 0 when the named column is absent, its value is null or its
        /// text is not a decimal in the current culture.
        /// </summary>
        private bool GetQuantityForRow(DataGridViewRow currentRow, out decimal quantity, string internalNameOfQuantityColumn)
        {
            quantity = decimal.Zero;
            var quantityColumn = GetColumnByInternalNameOfField(internalNameOfQuantityColumn);
            if (quantityColumn == null) return false;

            var qunatityCell = ((CompletionTextBoxCell)currentRow.Cells[quantityColumn.Name]);
            if (qunatityCell == null) return false;

            var quantityVal = qunatityCell.InternalValue;
            if (quantityVal == null) return false;
            if (!decimal.TryParse(quantityVal.ToString(), out quantity)) return false;
            return true;
        }

        /// <summary>
        /// Same parsing rules as the gross variant, applied to TotalPrice, or to PostingNet when
        /// TotalPrice is absent.
        /// </summary>
        private bool GetNetAmountForRow(DataGridViewRow currentRow, out decimal netto, out DataGridViewValidatedTextColumn nettoColumn)
        {
            netto = decimal.Zero;
            nettoColumn = GetColumnByInternalNameOfField("TotalPrice", "PostingNet");
            if (nettoColumn == null) return false;

            var nettoVal = ((CompletionTextBoxCell)currentRow.Cells[nettoColumn.Name]).InternalValue;
            if (nettoVal == null) return false;
            if (!decimal.TryParse(nettoVal.ToString(), out netto)) return false;
            return true;
        }

        /// <summary>
        /// Looks up the columns on the given view and not on this grid, preferring PostingAccount
        /// over ImpersonalAccount. Without a TaxRateKey column it returns null with
        /// automaticAccount false.
        /// </summary>
        public decimal? GetTaxRateValue(DataGridViewRow currentRow, CompletionDataGridView view, out bool automaticAccount)
        {
            var taxRateKeyColumn = view.GetColumnByInternalNameOfField("TaxRateKey");
            var taxRateColumn = view.GetColumnByInternalNameOfField("TaxRate");
            var accountColumn = view.GetColumnByInternalNameOfField("PostingAccount");
            if (accountColumn == null)
                accountColumn = view.GetColumnByInternalNameOfField("ImpersonalAccount");
            
            automaticAccount = false;
            if (taxRateKeyColumn != null)
            {
                return GetTaxRateValue(currentRow, taxRateKeyColumn, taxRateColumn, accountColumn, out automaticAccount);
            }

            return null;
        }

        /// <summary>
        /// Builds the inputs for the static overload. The rate text comes from the key cell's value
        /// row, else from the TaxRate cell; the account text comes from the account value row's
        /// key, else from the cell text. When the account turns out to be automatic, it writes the
        /// profile's automatic-account key entry into the key cell and that entry's DecimalValue
        /// into the rate cell.
        /// </summary>
        public decimal? GetTaxRateValue(DataGridViewRow currentRow, DataGridViewValidatedTextColumn taxRateKeyColumn, DataGridViewValidatedTextColumn taxRateColumn, 
            DataGridViewValidatedTextColumn accountColumn, out bool automaticAccount)
        {
            string taxRateString = null;
            string taxRateKey = null;
            if (taxRateKeyColumn != null)
            {
                var taxRateKeyCell = currentRow.Cells[taxRateKeyColumn.Name] as ICompletionCell;

                if (taxRateKeyCell != null)
                {
                    var taxRateKeyValue = taxRateKeyCell.InternalValueRow;
                    if (taxRateKeyValue != null)
                    {
                        if (taxRateKeyValue.Value != null)
                        {
                            taxRateKey = taxRateKeyValue.Key;
                            // The key is taken only when its value row carries a value; a row
                            // without a value is logged and leaves both strings null.
                            taxRateString = taxRateKeyValue.Value?.ToString() ?? "";
                        }
                        else
                        {
                            _log.WarnFormat("Der Steuerschlüssel enthüllt keinen Wert!");
                        }
                    }
                }
            }
            // A blank rate from the key falls back to the TaxRate column's internal value.
            if (string.IsNullOrWhiteSpace(taxRateString) && taxRateColumn != null)
            {
                var cell = currentRow.Cells[taxRateColumn.Name] as ICompletionCell;
                if (cell != null)
                {
                    taxRateString = cell.InternalValue?.ToString() ?? "";
                }
            }

            string kontoText = null;
            if (accountColumn != null)
            {
                var accountCell = currentRow.Cells[accountColumn.Name] as ICompletionCell;
                if (accountCell != null)
                {
                    var accountRow = accountCell.InternalValueRow;
                    // The value row's key is preferred because it is what the profile's automatic
                    // account list is compared against.
                    if (accountRow != null && accountRow.Key != null)
                    {
                        kontoText = accountRow.Key;
                    }
                    else
                    {
                        kontoText = accountCell.TextValue;
                    }
                }
            }
            var steuerSatz = GetTaxRateValue(taxRateString, taxRateKey, kontoText, out automaticAccount);
            if (automaticAccount)
            {
                if (taxRateKeyColumn != null)
                {
                    var taxRateKeyCell = currentRow.Cells[taxRateKeyColumn.Name] as CompletionTextBoxCell;
                    var taxRateCell = taxRateColumn != null ? currentRow.Cells[taxRateColumn.Name] as CompletionTextBoxCell : null;
                    if (taxRateKeyCell != null)
                    {
                        var taxRateKeyField = GetFieldOfCell(taxRateKeyCell);
                        var valueListService = (IValueListService)IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                        var valueListKey = taxRateKeyField.ValueListIds.FirstOrDefault();
                        var clientid = CompletionSession.Instance.ClientId;
                        var cache = valueListService.CreateDatabaseSearchCache(valueListKey);

                        var profile = CompletionSession.Instance.ChosenProfile;
                        var automaticAccountKey = ProfileExtension.GetCustomSettingValue<string>(profile, ProfileCustomSettingConstants.ACCOUNTING_AUTOMATIK_KONTO_KEY, "");
                        // Without a configured automatic-account key the flag is cleared again,
                        // and the 0 rate from the static overload is returned unchanged.
                        if (string.IsNullOrWhiteSpace(automaticAccountKey))
                        {
                            automaticAccount = false;
                            return steuerSatz;
                        }

                        // Looks up the key in the value list cache for the first value list of the
                        // TaxRateKey field, scoped to the current client.
                        var entry = !string.IsNullOrWhiteSpace(automaticAccountKey) ? cache.GetEntryByKey(automaticAccountKey, clientid) : null;

                        if (entry != null)
                        {
                            // The key cell is marked as validated by the database and the rate
                            // cell as calculated.
                            taxRateKeyCell.Set(entry.DisplayValue, entry, ValidityContainer.SafeByDatabase);

                            if (taxRateCell != null)
                            {
                                var taxRateField = GetFieldOfCell(taxRateCell);
                                var formattedTextForColumn = ColumnFormatterService.GetFormattedTextForColumn(taxRateField, entry.DecimalValue, CompletionSession.Instance.ChosenDoctype);
                                taxRateCell.Set(formattedTextForColumn, entry.DecimalValue, ValidityContainer.SafeByCalculation);
                            }
                        }
                        else
                        {
                            _log.ErrorFormat("Automatikkonto nicht gefunden: {0}", automaticAccountKey);
                        }
                    }
                }
            }

            // In the automatic branch this is still the 0 from the static overload, not the
            // entry's DecimalValue.
            return steuerSatz;
        }

        /// <summary>
        /// Checks run in a fixed order: a key in the profile's IGE list gives 0; otherwise an
        /// account in the automatic account list gives 0 and sets the flag; otherwise the text is
        /// parsed. A null or unparsable text gives null.
        /// </summary>
        public static decimal? GetTaxRateValue(string taxRateString, string taxRateKey, string kontoText, out bool automaticAccount)
        {
            automaticAccount = false;

            if (taxRateString != null)
            {
                // Normalises before parsing: "19.5 %" becomes "19,5", which the German culture
                // reads as 19.5.
                taxRateString = taxRateString.Replace("%", "");
                taxRateString = taxRateString.Trim();
                taxRateString = taxRateString.Replace(".", ",");
            }
            decimal result = 0;

            var igeTaxRateKeys = GetIGETaxRateKeys();

            // A null key never matches, since splitting produces no null entries; comparison is
            // exact and case-sensitive.
            if (igeTaxRateKeys.Contains(taxRateKey))
            {
                //IGE

                automaticAccount = false;
                return 0;
            }

            var automaticKontoKeys = GetAutomaticAccountKeys();

            if (automaticKontoKeys.Contains(kontoText))
            {
                automaticAccount = true;
                return 0;
            }

            // LCID 1031 is German (Germany), where the comma is the decimal separator;
            // NumberStyles.Any also accepts currency symbols and group separators.
            var germanCultureInfo = new CultureInfo(1031);
            var converted = decimal.TryParse(taxRateString, NumberStyles.Any, germanCultureInfo, out result);

            if (converted)
            {
                // Rounded to one decimal, e.g. 7.25 becomes a one-place rate.
                return result.Round(1);
            }

            return null;
        }

        /// <summary>
        /// Splits the profile's account key setting on commas, semicolons and spaces, dropping
        /// empties; a missing setting gives an empty array.
        /// </summary>
        private static string[] GetAutomaticAccountKeys()
        {
            var profile = CompletionSession.Instance.ChosenProfile;
            var setting = ProfileExtension.GetCustomSettingValue<string>(profile, ProfileCustomSettingConstants.ACCOUNTING_KontoKeys);
            var retval = setting?.Split(new char[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries) ?? new string[] { };

            return retval;
        }

        /// <summary>
        /// Same splitting as the automatic account keys, applied to the IGE tax rate key setting.
        /// </summary>
        private static string[] GetIGETaxRateKeys()
        {
            var profile = CompletionSession.Instance.ChosenProfile;
            var setting = ProfileExtension.GetCustomSettingValue<string>(profile, ProfileCustomSettingConstants.ACCOUNTING_IGE_TAXRATEKEYS);
            var retval = setting?.Split(new char[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries) ?? new string[] { };
            return retval;
        }

        /// <summary>
        /// Names are tried in the order given, and every column is scanned for one name before the
        /// next name is tried, so the first name wins even if a later one sits further left.
        /// Columns that are not DataGridViewValidatedTextColumn are ignored, and no match returns
        /// null.
        /// </summary>
        public DataGridViewValidatedTextColumn GetColumnByInternalNameOfField(params string[] internalNames)
        {
            foreach (string ins in internalNames)
            {
                foreach (var col in Columns)
                {
                    var ccol = col as DataGridViewValidatedTextColumn;
                    if (ccol != null && ccol.InternalNameOfField == ins)
                        return ccol;
                }
            }

            return null;
        }

        protected override void OnCellValidating(DataGridViewCellValidatingEventArgs e)
        {
            try
            {
                // No validation is done before a document is loaded or while it is loading; on
                // these early returns the base handler, and so the CellValidating event, is
                // skipped too.
                if (!CompletionSession.Instance.DocumentLoaded) return;

                if (CompletionSession.Instance.IsDocumentLoading)
                    return;

                // Index -1 means a header cell, which has no completion cell to validate.
                if (e.ColumnIndex != -1 && e.RowIndex != -1)
                {
                    var validateCol = Columns[e.ColumnIndex] as DataGridViewValidatedTextColumn;

                    // The grid's current completion cell is validated, with FieldLeaving as the
                    // reason.
                    var completionTextBoxCell = CurrentCompletionCell;
                    
                    if (completionTextBoxCell != null)
                        ValidateCell(e, validateCol, completionTextBoxCell, ValidationExecutionReason.FieldLeaving);
                }

                base.OnCellValidating(e);
            }
            catch (Exception ex)
            {
                // An exception here is passed to HandleException and not rethrown, and
                // base.OnCellValidating is then not reached.
                HandleException(ex);
            }
        }
    }
}
