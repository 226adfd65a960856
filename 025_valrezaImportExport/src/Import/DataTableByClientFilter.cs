/*
 * Narrows an imported DataTable in place to the rows that belong to one client or company
 * organizational unit, and returns the same table instance that was passed in. Each filter first
 * looks up a key column by a fixed set of accepted header names through GetMandantColumn or
 * GetCoe2Column. Without such a column, or when isGlobal is true, the table comes back unchanged.
 * Rows with a blank key cell are kept as shared rows, rows with a different key are deleted, and
 * the counts are logged. The client and unit-3 filters use the same column and ignore leading
 * zeros, while the unit-2 filter compares the exact text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.Learning.Domain.Entities.Addresses.Clients;
 
namespace valreza.ImportExport.Import
{
    public class DataTableByClientFilter
    {
        /// <summary>
        /// A null client gives a null external number, which the overload below rejects with an
        /// exception unless isGlobal is true or the table is null.
        /// </summary>
        public DataTable FilterByClient(Client client, DataTable dataTable, bool isGlobal)
        {
            var externalNumber = client?.ExternalNumber;
            dataTable = FilterByClient(dataTable, externalNumber, isGlobal);
            return dataTable;
        }
        /// <summary>
        /// Shared by all filter methods for the info lines that report how many rows matched, were
        /// kept as blank, or were removed.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(DataTableByClientFilter));
        public DataTable FilterByClient(DataTable dataTable, string externalNumber, bool isGlobal)
        {
            // The checks run in this order, so a global run never validates anything and a null
            // table comes back as null even when the external number is blank.
            if (isGlobal) return dataTable;
            if (dataTable != null)
            {
                if (string.IsNullOrWhiteSpace(externalNumber))
                    throw new ArgumentOutOfRangeException("Der übergebene Mandant hat keine externe Nummer!");
                var mandantColumn = GetMandantColumn(dataTable);
                if(mandantColumn!=null)
                {
                    var removedRowCounter = 0;
                    var valbeNorounter = 0;
                    var clientCounter = 0;
                    Log.InfoFormat("Mandantenfilter auf {0} wird angewendet!", externalNumber);
                    // Rows are copied to a list first so that removing rows from dataTable.Rows
                    // does not disturb the enumeration; rowsCount therefore holds the count from
                    // before any removal.
                    var myRows = dataTable.Rows.Cast<DataRow>().ToList();
                    var rowsCount = myRows.Count;
                    // Leading zeros are dropped on both sides before comparing: external number
                    // "00123" becomes "123", so a row holding "0123" is kept and one holding "124"
                    // is removed; "000" and "0" both become empty and match each other.
                    var trimmedExternalNumber = externalNumber.TrimStart('0');
                    foreach (DataRow row in myRows)
                    {
                        var rowMandant = row[mandantColumn]?.ToString() ?? "";
                        // A blank cell means the row is bound to no client, so it survives and is
                        // counted in the Global figure of the log line.
                        if(!string.IsNullOrWhiteSpace(rowMandant))
                        {
                            if(!string.Equals(trimmedExternalNumber, rowMandant.TrimStart('0'), StringComparison.InvariantCultureIgnoreCase))
                            {
                                // The row is removed from the table itself, so it is gone for
                                // every later user of this DataTable, not only for the returned
                                // value.
                                dataTable.Rows.Remove(row);
                                removedRowCounter++;    
                            }
                            else
                            {
                                clientCounter++;
                            }
                        }
                        else
                        {
                            valbeNorounter++;
                        }
                    }
                    Log.InfoFormat("Mandantenfilter wurde angewendet! Rows(Client:{0} Global:{1} Removed:{2} Total: {3})", clientCounter, valbeNorounter, removedRowCounter, rowsCount);
                }
                else
                {
                    // Without a matching column nothing is filtered and every row stays.
                    Log.InfoFormat("Mandantenfilter wird nicht angewendet! (Spalte 'Mandant' nicht vorhanden) Totalrows: {0}", dataTable.Rows.Count);
                    
                }
            }
            return dataTable;
        }

        /// <summary>
        /// Unlike the client filter, a blank coe2Key does not throw but turns filtering off, and
        /// the comparison keeps leading zeros: key "12" removes a row holding "012".
        /// </summary>
        public DataTable FilterByCompanyOrganizationalUnit2(string coe2Key, DataTable dataTable, bool isGlobal)
        {
            if(isGlobal || string.IsNullOrWhiteSpace(coe2Key)) return dataTable;
            if (dataTable != null)
            {
                var coe2Column = GetCoe2Column(dataTable);
                if (coe2Column != null)
                {
                    var removedRowCounter = 0;
                    var valbeNorounter = 0;
                    var clientCounter = 0;
                    Log.InfoFormat("Organisationseinheitenfilter 2 auf {0} wird angewendet!", coe2Key);
                    var allRows = dataTable.Rows.Cast<DataRow>().ToList();
                    var rowsCount = allRows.Count;
                    foreach (DataRow row in allRows)
                    {
                        var rowCoe2 = row[coe2Column]?.ToString() ?? "";
                        if (!string.IsNullOrWhiteSpace(rowCoe2))
                        {
                            // Only case is ignored here, so "AB1" and "ab1" match while "0AB1"
                            // does not.
                            if (!string.Equals(coe2Key, rowCoe2, StringComparison.InvariantCultureIgnoreCase))
                            {
                                dataTable.Rows.Remove(row);
                                removedRowCounter++;
                            }
                            else
                            {
                                clientCounter++;
                            }
                        }
                        else
                        {
                            valbeNorounter++;
                        }
                    }
                    Log.InfoFormat("Organisationseinheitenfilter 2 wurde angewendet! Rows(Coe2:{0} Global:{1} Removed:{2} Total: {3})", clientCounter, valbeNorounter, removedRowCounter, rowsCount);
                }
                else
                {
                    Log.InfoFormat("FirmenOrganisationseinheitenfilter 2 wird nicht angewendet! (Spalte für FirmenOrganisationseinheit 2 nicht vorhanden) Totalrows: {0}", dataTable.Rows.Count);
                }
            }
            return dataTable;
        }
        /// <summary>
        /// Uses the client's external number as the unit-3 key, the same value FilterByClient uses.
        /// </summary>
        public DataTable FilterByCompanyOrganizationalUnit3(Client client, DataTable dataTable, bool isGlobal)
        {
            var companyOrganizationalUnit = client?.ExternalNumber;
            dataTable = FilterByCompanyOrganizationalUnit3(dataTable, companyOrganizationalUnit, isGlobal);
            return dataTable;
        }

        /// <summary>
        /// Same algorithm and the same column as the string overload of FilterByClient; only the
        /// exception for a blank key (ArgumentException) and the log texts differ.
        /// </summary>
        public DataTable FilterByCompanyOrganizationalUnit3(DataTable dataTable, string companyOrganizationalUnit, bool isGlobal)
        {
            if (isGlobal) return dataTable;

            if (dataTable != null)
            {
                if (string.IsNullOrWhiteSpace(companyOrganizationalUnit))
                    throw new ArgumentException("Schlüssel der Organisationseinheit muss angegeben werden");
                
                // Unit 3 is found through the client column lookup, so both filters act on the
                // same column.
                var mandantColumn = GetMandantColumn(dataTable);
                if (mandantColumn != null)
                {
                    int removedRowCounter = 0;
                    int valbeNorounter = 0;
                    int clientCounter = 0;
                    Log.InfoFormat("Organisationseinheitenfilter auf {0} wird angewendet!", companyOrganizationalUnit);
                    var myRows = dataTable.Rows.Cast<DataRow>().ToList();
                    var rowsCount = myRows.Count;
                    var trimmedCompanyOrganizationalUnit = companyOrganizationalUnit.TrimStart('0');
                    foreach (DataRow row in myRows)
                    {
                        var rowMandant = row[mandantColumn]?.ToString() ?? "";
                        if (!string.IsNullOrWhiteSpace(rowMandant))
                        {
                            if (!string.Equals(trimmedCompanyOrganizationalUnit, rowMandant.TrimStart('0'), StringComparison.InvariantCultureIgnoreCase))
                            {
                                dataTable.Rows.Remove(row);
                                removedRowCounter++;
                            }
                            else
                            {
                                clientCounter++;
                            }
                        }
                        else
                        {
                            valbeNorounter++;
                        }
                    }
                    Log.InfoFormat("Organisationseinheitenfilter wurde angewendet! Rows(Client:{0} Global:{1} Removed:{2} Total: {3})", clientCounter, valbeNorounter, removedRowCounter, rowsCount);
                }
                else
                {
                    Log.InfoFormat("FirmenOrganisationseinheitenfilter wird nicht angewendet! (Spalte für FirmenOrganisationseinheit3 nicht vorhanden) Totalrows: {0}", dataTable.Rows.Count);
                }
            }
            return dataTable;
        }
        
        /// <summary>
        /// Returns the first column, in table order, whose lowercased name is in the accepted list,
        /// or null when none matches.
        /// </summary>
        private static DataColumn GetMandantColumn(DataTable dataTable)
        {
            // ReSharper disable once StringLiteralTypo
            var mandantColumnNames = new List<string>() { 
                "Firma Organisationseinheit 3".ToLower(),
                "Firma Organisationsebene 3".ToLower(), 
                "Mandant".ToLower(), 
                "FirmaOrganisationseinheit3".ToLower(),
                "FirmaOrganisationsebene3".ToLower(), 
                "CompanyOrganizationvalreZa3".ToLower(), 
                "CompanyOrganizationalUnit3".ToLower(), 
                "Company OrgnizationvalreZa 3".ToLower(), 
                "Company OrgnizationalUnit 3".ToLower()
            };
            var mandantCol = dataTable.Columns.Cast<DataColumn>().FirstOrDefault(dataColumn => mandantColumnNames.Contains(dataColumn.ColumnName.ToLower()));
            // For the table named TableViewOrFileNames.MANDANTEN, a column named "nummer" in any
            // letter case serves as the key when no listed name is present.
            if (mandantCol == null && dataTable.TableName == TableViewOrFileNames.MANDANTEN){
                mandantCol = dataTable.Columns.Cast<DataColumn>().FirstOrDefault(dataColumn => "nummer" == dataColumn.ColumnName.ToLower());
            }
            return mandantCol;
        }
        /// <summary>
        /// Same lookup as GetMandantColumn, but for unit-2 header names and with no fallback
        /// column; returns null when none matches.
        /// </summary>
        private static DataColumn GetCoe2Column(DataTable dataTable)
        {
            // ReSharper disable once StringLiteralTypo
            var coe2ColumnNames = new List<string>()
            {
                "Firma Organisationseinheit 2".ToLower(),
                "Firma Organisationsebene 2".ToLower(),
                "FirmaOrganisationseinheit2".ToLower(),
                "FirmaOrganisationsebene2".ToLower(),
                "CompanyOrgnizationvalreZa2".ToLower(), 
                "CompanyOrgnizationalUnit2".ToLower(), 
                "CompanyOrganizationvalreZa2".ToLower(), 
                "CompanyOrganizationalUnit2".ToLower(), 
                "Company OrgnizationvalreZa 2".ToLower(), 
                "Company OrgnizationalUnit 2".ToLower()
            };
            var column = dataTable.Columns.Cast<DataColumn>().FirstOrDefault(dataColumn => coe2ColumnNames.Contains(dataColumn.ColumnName.ToLower()));
            return column;
        }
    }
}
