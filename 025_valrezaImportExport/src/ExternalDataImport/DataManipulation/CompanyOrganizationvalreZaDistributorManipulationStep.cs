/*
 * Splits the rows of an import table across company organizational units, so that each copy
 * carries one level-2/level-3 pair. PerformManipulation first makes sure both unit columns exist.
 * For a basic datasource row it then fans the rows out, either by its level-2 units (each turned
 * into the level-3 units the value list puts under it) or directly by its level-3 units. The
 * copies are built in a schema-only clone, and the import table's rows are then replaced with
 * them. A row model with both unit lists filled is rejected, and one with neither list filled only
 * gets the columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Core.IServices.ValueLists;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.ImportExport.ExternalDataImport.Model;
using valreza.ImportExport.Import;

namespace valreza.ImportExport.ExternalDataImport.DataManipulation
{
    public class CompanyOrganizationvalreZaDistributorManipulationStep : IDataTableManipulationStep
    {
        /// <summary>
        /// Read once in the constructor, so value-list changes made later are not seen by this
        /// instance. Both lookups below scan it linearly.
        /// </summary>
        private readonly IList<ValueRow> _companyOrganizationvalreZa3ValueListRows;

        public CompanyOrganizationvalreZaDistributorManipulationStep(ICompanyOrganizationvalreZaService companyOrganizationvalreZaService)
        {
            _companyOrganizationvalreZa3ValueListRows = companyOrganizationvalreZaService.GetValueRowsForLevel("CompanyOrganizationvalreZa3");
        }

        public void PerformManipulation(DataSet dataSet, DataTable importTable, BaseDatasourceRowImportModel datasourceRow)
        {
            // Runs before the type check and before Clone, so every table gets both columns and
            // the clone carries them. Without this, SetField in AddNewRowFromExistingRow would
            // fail on a missing column.
            AddCompanyOrganizationalUnitColumnsIfNotExists(importTable);

            // Any other row model stops here, with only the unit columns added.
            if (!(datasourceRow is BasicDatasourceRowImportModel basicDatasourceRow))
            {
                return;
            }

            var hasCompanyOrganizationalUnit2 = basicDatasourceRow.CompanyOrganizationalUnits2.Count > 0;
            var hasCompanyOrganizationalUnit3 = basicDatasourceRow.CompanyOrganizationalUnits3.Count > 0;

            // Level-2 and level-3 assignments exclude each other. The check comes before any row
            // is copied, so a rejected table keeps its rows and only the added columns remain.
            if (hasCompanyOrganizationalUnit2 && hasCompanyOrganizationalUnit3)
            {
                throw new InvalidOperationException("Eine Importtabelle darf nicht einer Firmen Organisationsebene 2 und gleichzeitig einer Firmen Organisationsebene 3 zugeordnet sein.");
            }

            // Clone copies the schema without rows. Copies go into this table so that
            // importTable.Rows is not changed while it is being enumerated.
            var workingTable = importTable.Clone();

            if (hasCompanyOrganizationalUnit2)
            {
                DistributeToCompanyOrganizationalUnit2(importTable, basicDatasourceRow.CompanyOrganizationalUnits2, workingTable);
                WriteWorkingTableIntoImportTable(importTable, workingTable);
            }

            if (hasCompanyOrganizationalUnit3)
            {
                DistributeToCompanyOrganizationalUnit3(importTable, basicDatasourceRow.CompanyOrganizationalUnits3, workingTable);
                WriteWorkingTableIntoImportTable(importTable, workingTable);
            }
        }

        /// <summary>
        /// For each level-2 unit, each import row is copied once per level-3 unit found for it, in
        /// the order unit, row, level-3 unit. Example: rows r1 and r2, units ["A"], and A has X and
        /// Y gives r1/A/X, r1/A/Y, r2/A/X, r2/A/Y. A level-2 unit with no level-3 entries adds no
        /// rows, so if none has any, the import table is empty after the write.
        /// </summary>
        private void DistributeToCompanyOrganizationalUnit2(DataTable importTable, IEnumerable<string> companyOrganizationalUnits2, DataTable workingTable)
        {
            // These tables keep their rows unchanged: the working table takes them as they are,
            // so the caller's write leaves the import table as it was.
            if (importTable.TableName == "FIRMAORGANISATIONSEBENE3" || importTable.TableName == TableViewOrFileNames.MANDANTEN)
            {
                // Mandanten sind auf der com3 Ebene zu verorten. Daher gibt es keine Verteilung
                workingTable.Merge(importTable);
                return;
            }

            foreach (var companyOrganizationalUnit2 in companyOrganizationalUnits2)
            {
                IList<string> companyOrganizationalUnits3ForCompanyOrganizationalUnit2 = GetCompanyOrganizationalUnits3ForCompanyOrganizationalUnit2(companyOrganizationalUnit2);

                foreach (DataRow importTableRow in importTable.Rows)
                {
                    foreach (string companyOrganizationalUnit3 in companyOrganizationalUnits3ForCompanyOrganizationalUnit2)
                    {
                        AddNewRowFromExistingRow(workingTable, importTableRow, companyOrganizationalUnit2, companyOrganizationalUnit3);
                    }
                }
            }
        }

        /// <summary>
        /// Each row is copied once per listed level-3 unit that is global or present in the value
        /// list, with level 2 set to DBNull. Unknown units are skipped. Example: units ["10","99"]
        /// where only 10 is listed turns 3 rows into 3 rows tagged 10, and a row whose units are
        /// all unknown disappears.
        /// </summary>
        private void DistributeToCompanyOrganizationalUnit3(DataTable importTable, IList<string> companyOrganizationalUnits3, DataTable workingTable)
        {
            foreach (DataRow importTableRow in importTable.Rows)
            {
                foreach (string companyOrganizationalUnit3 in companyOrganizationalUnits3)
                {
                    if (CompanyOrganizationalUnit3ExistsOrIsGlobal(companyOrganizationalUnit3))
                    {
                        AddNewRowFromExistingRow(workingTable, importTableRow, DBNull.Value, companyOrganizationalUnit3);
                    }
                }
            }
        }

        /// <summary>
        /// The global client id string matches without a lookup. Any other value is true only if
        /// some value-list row holds exactly this string, compared case-sensitively with ==.
        /// </summary>
        private bool CompanyOrganizationalUnit3ExistsOrIsGlobal(string companyOrganizationalUnit3)
        {
            if (companyOrganizationalUnit3 == Client.ValbeNorlientId.ToString())
            {
                return true;
            }

            var companyOrganizationalUnit3ValueListRow = _companyOrganizationvalreZa3ValueListRows
                .FirstOrDefault(cou3 => cou3.TryGetRowData<string>("CompanyOrganizationalUnit3") == companyOrganizationalUnit3);

            return companyOrganizationalUnit3ValueListRow != null;
        }

        /// <summary>
        /// Returns the level-3 values of every value-list row whose level-2 value equals the
        /// argument, in list order. Duplicates are kept, so a level-3 unit listed twice yields two
        /// copies of each row.
        /// </summary>
        private IList<string> GetCompanyOrganizationalUnits3ForCompanyOrganizationalUnit2(string companyOrganizationalUnit2)
        {
            var companyOrganizationalUnit3s = _companyOrganizationvalreZa3ValueListRows
                .Where(col3ValueListRow => col3ValueListRow.TryGetRowData<string>("CompanyOrganizationalUnit2") == companyOrganizationalUnit2)
                .Select(valueListRow => valueListRow.TryGetRowData<string>("CompanyOrganizationalUnit3"))
                .ToList();

            return companyOrganizationalUnit3s;
        }

        /// <summary>
        /// Copying ItemArray relies on workingTable being a clone of the row's table, so that
        /// column positions line up. The two unit fields are overwritten after the copy.
        /// </summary>
        private static void AddNewRowFromExistingRow(DataTable workingTable, DataRow existingRow, object companyOrganizationalUnit2, object companyOrganizationalUnit3)
        {
            var newRow = workingTable.NewRow();
            {
                newRow.ItemArray = existingRow.ItemArray;
                newRow.SetField("CompanyOrganizationalUnit2", companyOrganizationalUnit2);
                newRow.SetField("CompanyOrganizationalUnit3", companyOrganizationalUnit3);
            }
            workingTable.Rows.Add(newRow);
        }

        /// <summary>
        /// Working rows are accepted first so that they are imported as Unchanged. Clear must come
        /// before the import, otherwise the copies would be appended to the original rows.
        /// </summary>
        private static void WriteWorkingTableIntoImportTable(DataTable importTable, DataTable workingTable)
        {
            workingTable.AcceptChanges();

            importTable.Clear();
            foreach (DataRow row in workingTable.Rows)
            {
                importTable.ImportRow(row);
            }

            importTable.AcceptChanges();
        }

        /// <summary>
        /// Creates only missing columns, which Columns.Add(name) types as string, and fills them
        /// from the German-named source columns. A column that already exists keeps its values
        /// untouched.
        /// </summary>
        private static void AddCompanyOrganizationalUnitColumnsIfNotExists(DataTable importTable)
        {
            if (!importTable.Columns.Contains("CompanyOrganizationalUnit2"))
            {
                importTable.Columns.Add("CompanyOrganizationalUnit2");

                foreach (DataRow row in importTable.Rows)
                {
                    var companyOrganizationalUnit2 = GenericDataRowReader.GetFirstNotNullValueFromRow<string>(row, false, true, "Firma Organisationseinheit 2");

                    row["CompanyOrganizationalUnit2"] = companyOrganizationalUnit2;
                }
            }

            if (!importTable.Columns.Contains("CompanyOrganizationalUnit3"))
            {
                // The name is the same string as "CompanyOrganizationalUnit3".
                importTable.Columns.Add("CompanyOrganizationalUnit3");

                foreach (DataRow row in importTable.Rows)
                {
                    var value = GenericDataRowReader.GetFirstNotNullValueFromRow<string>(row, false, true, "Firma Organisationseinheit 3");

                    row["CompanyOrganizationalUnit3"] = value;
                }
            }
        }
    }
}
