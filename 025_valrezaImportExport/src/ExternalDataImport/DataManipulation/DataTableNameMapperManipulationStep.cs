/*
 * Renames an import table to the name that later steps expect. Six source names map to fixed
 * target names; they are checked in order and the first match returns at once, so a mapped name
 * never gets umlaut replacement. Any other name goes through ReplaceUmlaut instead. Only TableName
 * changes; rows and columns stay as they are.
 */
using System.Data;
using valreza.AF.Common.Extensions;
using valreza.ImportExport.ExternalDataImport.Model;
using valreza.ImportExport.Import;

namespace valreza.ImportExport.ExternalDataImport.DataManipulation
{
    public class DataTableNameMapperManipulationStep : IDataTableManipulationStep
    {
        public void PerformManipulation(DataSet dataSet, DataTable importTable, BaseDatasourceRowImportModel datasourceRow)
        {
            // The distributor step, which runs earlier, leaves a table with either this source
            // name or its target name undistributed.
            if (importTable.TableName == TableViewOrFileNames.MANDANTEN)
            {
                importTable.TableName = "FIRMAORGANISATIONSEBENE3";
                return;
            }

            if (importTable.TableName == TableViewOrFileNames.ABTEILUNGEN)
            {
                importTable.TableName = "FIRMAORGANISATIONSEBENE5";
                return;
            }

            if (importTable.TableName == TableViewOrFileNames.ANSPRECHPARTNER)
            {
                importTable.TableName = "FIRMAORGANISATIONSEBENE6";
                return;
            }

            if (importTable.TableName == TableViewOrFileNames.LIEFERANTEN)
            {
                importTable.TableName = TableViewOrFileNames.KREDITOREN;
                return;
            }

            if (importTable.TableName == TableViewOrFileNames.KUNDEN)
            {
                importTable.TableName = TableViewOrFileNames.DEBITOREN;
                return;
            }

            if (importTable.TableName == TableViewOrFileNames.KOSTENSTELLEN)
            {
                importTable.TableName = TableViewOrFileNames.KOSTENSTELLEN1;
                return;
            }

            importTable.TableName = importTable.TableName.ReplaceUmlaut();
        }
    }
    }
