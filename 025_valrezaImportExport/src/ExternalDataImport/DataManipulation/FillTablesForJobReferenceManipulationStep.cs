/*
 * For an order-reference or order import table, copies the order-reference table from the shared
 * data set, or the order table if there is none, under each of six job-reference and
 * main-job-number names. Each copy is handed to the merger to go into the data set. Any other
 * table is left alone.
 */
using System.Collections.Generic;
using System.Data;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.ImportExport.ExternalDataImport.Model;
using valreza.ImportExport.Import;

namespace valreza.ImportExport.ExternalDataImport.DataManipulation
{
    public class FillTablesForJobReferenceManipulationStep : IDataTableManipulationStep
    {
        private readonly IDataTableMerger _dataTableMerger;

        public FillTablesForJobReferenceManipulationStep(IDataTableMerger dataTableMerger)
        {
            _dataTableMerger = dataTableMerger;
        }

        public void PerformManipulation(DataSet dataSet, DataTable importTable, BaseDatasourceRowImportModel datasourceRow)
        {
            var isCandidateForManipulation = importTable.TableName == TableViewOrFileNames.AUFTRAGSREFERENZEN || importTable.TableName == TableViewOrFileNames.AUFTRAEGE;

            if (!isCandidateForManipulation)
            {
                return;
            }

            var referencesTableNames = GetReferencesTableNames();
            
            foreach (var referencesTableName in referencesTableNames)
            {
                // A new copy is made per name, so each merge gets its own table instance; a
                // DataTable can belong to only one DataSet.
                DataTable copiedTable = null;

                // The source comes from the data set, not from importTable. AUFTRAGSREFERENZEN
                // wins when both tables are present, whichever one triggered the step.
                if (dataSet.Tables.Contains(TableViewOrFileNames.AUFTRAGSREFERENZEN))
                {
                    copiedTable = dataSet.Tables[TableViewOrFileNames.AUFTRAGSREFERENZEN].Copy();
                }
                else if (dataSet.Tables.Contains(TableViewOrFileNames.AUFTRAEGE))
                {
                    copiedTable = dataSet.Tables[TableViewOrFileNames.AUFTRAEGE].Copy();
                }

                // With neither source in the data set, the whole method returns, not just this
                // iteration, and no reference table is produced.
                if (copiedTable == null)
                {
                    return;
                }

                copiedTable.TableName = referencesTableName;
                _dataTableMerger.MergeTableWithDataset(dataSet, copiedTable);
            }
        }

        private static IList<string> GetReferencesTableNames()
        {
            IList<string> referencesTableName = new List<string>
            {
                TableViewOrFileNames.JOB_REFERENCE_1,
                TableViewOrFileNames.JOB_REFERENCE_2,
                TableViewOrFileNames.JOB_REFERENCE_3,
                TableViewOrFileNames.MAIN_JOBNUMBER_1,
                TableViewOrFileNames.MAIN_JOBNUMBER_2,
                TableViewOrFileNames.MAIN_JOBNUMBER_3
            };

            return referencesTableName;
        }
    }
}
