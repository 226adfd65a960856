/*
 * Works out which tax-rate key belongs to each tax rate in a booking table, and accepts a key only
 * when every booking row with that rate carries the same one. GetTaxRateKeysPerTaxRate walks the
 * rates from the container and asks GetUniqueTaxRateKeyForTaxRate about each one, keeping only the
 * rates that yield a key. The lookup scans the rows in order and compares each row's rate cell. It
 * returns null as soon as a matching row has no key or a different key.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Buchhaltung
{
    public class FieldByBookingTableUpdater
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FieldByBookingTableUpdater));

        /// <summary>
        /// Returns an empty dictionary when the table is null or lacks either column, because the
        /// lookup then yields null for every rate. taxRateContainer is not null-checked. Example:
        /// rows (19, A), (19, A), (7, B) give {19: A, 7: B}.
        /// </summary>
        public Dictionary<decimal, IValueRow> GetTaxRateKeysPerTaxRate(LineItemDataTable tableBooking, TaxRateContainer taxRateContainer, Profile profile)
        {
            Dictionary<decimal, IValueRow> dico = new Dictionary<decimal, IValueRow>(5);

            var colTaxRate = tableBooking?.GetColumnByInternalNameOrName("TaxRate");
            var colTaxRateKey = tableBooking?.GetColumnByInternalNameOrName("TaxRateKey");

            IList<decimal?> taxRateList = taxRateContainer.GetTaxRateList();
            foreach (decimal? taxRate in taxRateList)
            {
                // Null entries in the rate list are skipped.
                if (taxRate == null)
                    continue;

                var taxRateKey = GetUniqueTaxRateKeyForTaxRate(tableBooking, taxRate.Value, colTaxRateKey, colTaxRate);
                // Rates without a unique key are left out, so callers must handle a missing key. A
                // rate listed twice just overwrites its own entry with the same result.
                if (taxRateKey != null)
                {
                    dico[taxRate.Value] = taxRateKey;
                }
            }

            return dico;
        }

        /// <summary>
        /// Ermittelt ob für den gewüschten Steuersatz in der Buchungstabelle ein eindeutiger Steuerschlüssel existiert.
        /// </summary>
        /// <param name="tableBooking">Buchungstabelle</param>
        /// <param name="taxRate">gewünschter Steuersatz</param>
        /// <param name="taxRateKeyColumn">Steuerschlüssel-Spalte</param>
        /// <param name="taxRateColumn">Steuersatz-Spalte</param>
        /// <returns>Den eindeutigen Steuerschlüssel</returns>
        public IValueRow GetUniqueTaxRateKeyForTaxRate(LineItemDataTable tableBooking, decimal taxRate, LineItemDataColumn taxRateKeyColumn, LineItemDataColumn taxRateColumn)
        {
            IValueRow taxRateKey = null;

            if (tableBooking != null && taxRateKeyColumn != null && taxRateColumn != null)
                foreach (LineItemDataRow rowBooking in tableBooking.Rows)
                {
                    // Each row must point back to this table before its cells are read. A row that
                    // points elsewhere is reattached, with a debugger break when one is attached,
                    // rather than skipped.
                    if (!ReferenceEquals(rowBooking.DataTable, tableBooking))
                    {
                        if (Debugger.IsAttached)
                            DebugTools.BreakIfDebuggerIsAttached("Die Zeilen der eigenen Tabelle zeigen auf eine andere Tabelle!?");
                        rowBooking.DataTable = tableBooking;
                        _log.DebugFormat("Set Row {0} to Table {1}", rowBooking, tableBooking);
                    }


                    LineItemDataCell cellTaxRate = rowBooking.GetOrCreateCell(taxRateColumn.ColumnName);
                    // The unboxed comparison never matches a null rate cell, so such rows only
                    // produce the mismatch log below.
                    if ((decimal?)cellTaxRate.InternalValue == taxRate)
                    {
                        var cellTaxRateKey = rowBooking.GetOrCreateCell(taxRateKeyColumn.ColumnName);
                        if (cellTaxRateKey != null)
                        {
                            var cellTaxRateKeyRow = cellTaxRateKey.InternalValue as IValueRow;
                            // A matching row with no key, or whose key cell holds something other
                            // than an IValueRow, rules out a unique key and ends the search with
                            // null.
                            if (cellTaxRateKeyRow == null)
                            {
                                _log.Debug($"Steuerschlüssel für Position {rowBooking.Index} wurde nicht gesetzt!");
                                return null;
                            }

                            if (taxRateKey != null)
                            {
                                // Keys are compared by their Key value, not by reference, so
                                // distinct IValueRow objects with the same key still count as the
                                // same key. Example: rows (19, A), (19, B) return null at the
                                // second row.
                                if (taxRateKey.Key != cellTaxRateKeyRow.Key)
                                {
                                    _log.Debug($"Steuerschlüssel für Position {rowBooking.Index} weicht von vorherigen Positionen ab!");
                                    return null;
                                }
                            }

                            taxRateKey = cellTaxRateKeyRow;
                        }
                        else
                        {
                            _log.Debug($"Steuerschlüssel für Position {rowBooking.Index} wurde nicht gesetzt!");
                            return null;
                        }
                    }
                    else
                    {
                        _log.DebugFormat("Steuersatz passt nicht! {0} zu {1} -> weitersuchen...", cellTaxRate.InternalValue, taxRate);
                    }
                }

            // Null when no row has the requested rate; otherwise the key shared by all matching
            // rows.
            return taxRateKey;
        }
    }
}
