/*
 * For creditor and debtor import tables, each import row is copied into side tables of the same
 * DataSet. Both kinds get a workflow step user table; creditors also get a posting account table
 * and eight key/value tables. Every helper builds a detached row through SetField, which reads
 * alternative source column names, trims and normalizes the value, and stores it. The helper also
 * copies the row's ClientObject and adds the row only when the relevant value is non-empty.
 * GetOrCreateDataTable reuses tables and columns already in the DataSet, so a later call appends
 * rows to the same tables.
 */
namespace valreza.ImportExport.ExternalDataImport.DataManipulation
{
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    using valreza.ImportExport.ExternalDataImport.Model;
    using valreza.ImportExport.Import;

    public class FillAdditionalTablesForSenderManipulationStep : IDataTableManipulationStep
    {
        public void PerformManipulation(DataSet dataSet, DataTable importTable, BaseDatasourceRowImportModel datasourceRow)
        {
            // Only KREDITOREN and DEBITOREN are processed; any other table leaves the DataSet
            // untouched.
            if (importTable.TableName != TableViewOrFileNames.KREDITOREN
                && importTable.TableName != TableViewOrFileNames.DEBITOREN)
            {
                // no work to do
                return;
            }

            // This table is filled for debtors as well, so its "Kreditorennummer" column also
            // holds debtor numbers.
            DataTable supplierWorkflowStepUserTable = GetOrCreateDataTable(
                dataSet,
                "SUPPLIER_WORKFLOW_STEP_USERS",
                new string[]
                    {
                        "Kreditorennummer",
                        "WorkflowStep1User", 
                        "WorkflowStep2User",
                        "WorkflowStep3User",
                        "WorkflowStep4User",
                        "WorkflowStep5User"
                    });

            // These stay null for debtor imports. The loop only uses them under the same
            // KREDITOREN check, and the add helpers also return at once on a null table.
            DataTable supplierPostingAccountTable = null;
            DataTable supplierPaymentConditionTable = null;
            DataTable supplierPaymentTypeTable = null;
            DataTable supplierTaxCodeTable = null;
            DataTable supplierCostCenter1Table = null;
            DataTable supplierCostCenter2Table = null;
            DataTable supplierCostObjectTable = null;
            DataTable supplierProjectTable = null;
            DataTable supplierSubDoctypeTable = null;
            if (importTable.TableName == TableViewOrFileNames.KREDITOREN)
            {
                // Every key/value table has the same Key/Value schema. AddKeyValueRow fills Key
                // from the row's number and Value from the column names passed to it.
                supplierPostingAccountTable = GetOrCreateDataTable(dataSet, "SUPPLIER_POSTING_ACCOUNTS", new[] { "Kreditorennummer", "Sachkonto" });
                supplierPaymentConditionTable = GetOrCreateDataTable(dataSet, "SUPPLIER_PAYMENT_CONDITIONS", new[] { "Key", "Value" });
                supplierPaymentTypeTable = GetOrCreateDataTable(dataSet, "SUPPLIER_PAYMENT_TYPE", new[] { "Key", "Value" });
                supplierTaxCodeTable = GetOrCreateDataTable(dataSet, "SUPPLIER_TAX_CODES", new[] { "Key", "Value" });
                supplierCostCenter1Table = GetOrCreateDataTable(dataSet, "SUPPLIER_COSTCENTERS1", new[] { "Key", "Value" });
                supplierCostCenter2Table = GetOrCreateDataTable(dataSet, "SUPPLIER_COSTCENTERS2", new[] { "Key", "Value" });
                supplierCostObjectTable = GetOrCreateDataTable(dataSet, "SUPPLIER_COSTOBJECTS", new[] { "Key", "Value" });
                supplierProjectTable = GetOrCreateDataTable(dataSet, "SUPPLIER_PROJECTS", new[] { "Key", "Value" });
                supplierSubDoctypeTable = GetOrCreateDataTable(dataSet, "SUPPLIER_SUB_DOCTYPES", new[] { "Key", "Value" });
            }

            foreach (DataRow dataRow in importTable.Rows)
            {
                AddWorkflowStepUserRow(supplierWorkflowStepUserTable, dataRow);

                if (importTable.TableName == TableViewOrFileNames.KREDITOREN)
                {
                    AddSupplierPostingAccountRow(supplierPostingAccountTable, dataRow);
                    AddKeyValueRow(supplierPaymentConditionTable, dataRow, "Zahlungskondition");
                    AddKeyValueRow(supplierPaymentTypeTable, dataRow, "Zahlungsart");
                    // Both spellings are passed as alternative source column names, so the value
                    // can be found under either header.
                    AddKeyValueRow(supplierTaxCodeTable, dataRow, "Steuerschlüssel", "Steuerschluessel");
                    AddKeyValueRow(supplierCostCenter1Table, dataRow, "Kostenstelle1");
                    AddKeyValueRow(supplierCostCenter2Table, dataRow, "Kostenstelle2");
                    AddKeyValueRow(supplierCostObjectTable, dataRow, "Kostenträger", "Kostentraeger");
                    AddKeyValueRow(supplierProjectTable, dataRow, "Projekt");
                    AddKeyValueRow(supplierSubDoctypeTable, dataRow, "Unterdokumenttyp");
                }
            }

            // Marks every row in the DataSet as Unchanged, including the rows just added and any
            // pending edits in the import table itself.
            dataSet.AcceptChanges();
        }
        
        /// <summary>
        /// The row comes from dataTable.NewRow and stays detached until Rows.Add. If SetField
        /// returns a null or empty value, the row is simply dropped. For example, a creditor with a
        /// blank Zahlungsart gets no SUPPLIER_PAYMENT_TYPE entry, while its other key/value rows
        /// are still added.
        /// </summary>
        private static void AddKeyValueRow(DataTable dataTable, DataRow importTableRow, params string[] valueColumnNameFromImportTable)
        {
            if (dataTable == null)
            {
                return;
            }

            DataRow keyValueRow = dataTable.NewRow();

            // The key comes from "Nummer" or "Number", whichever the import table provides, and it
            // is not checked for emptiness.
            SetField(importTableRow, keyValueRow, "Key", "Nummer", "Number");
            string value = SetField(importTableRow, keyValueRow, "Value", valueColumnNameFromImportTable);

            keyValueRow.SetField("ClientObject", importTableRow["ClientObject"]);

            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            dataTable.Rows.Add(keyValueRow);
        }


        /// <summary>
        /// Follows the same pattern as AddKeyValueRow, but the value column is fixed to Sachkonto.
        /// A creditor without a Sachkonto gets no posting account row.
        /// </summary>
        private static void AddSupplierPostingAccountRow(DataTable dataTable, DataRow importTableRow)
        {
            if (dataTable == null)
            {
                return;
            }

            DataRow supplierPostingAccountRow = dataTable.NewRow();

            SetField(importTableRow, supplierPostingAccountRow, "Kreditorennummer", "Nummer", "Number");
            string sachkontoField = SetField(importTableRow, supplierPostingAccountRow, "Sachkonto", "Sachkonto");

            supplierPostingAccountRow.SetField("ClientObject", importTableRow["ClientObject"]);

            if (string.IsNullOrEmpty(sachkontoField))
            {
                return;
            }

            dataTable.Rows.Add(supplierPostingAccountRow);
        }

        /// <summary>
        /// Unlike the other helpers, this one has no null guard, so the caller must pass a real
        /// table; PerformManipulation always creates it. Each of the five step users is read from
        /// three alternative headers.
        /// </summary>
        private static void AddWorkflowStepUserRow(DataTable workflowStepUserTable, DataRow importTableRow)
        {
            DataRow supplierWorkflowStepUserRow = workflowStepUserTable.NewRow();

            SetField(importTableRow, supplierWorkflowStepUserRow, "Kreditorennummer", "Nummer", "Number");
            var aliasForAnsprechpartner1 = new string[]
                {
                    "Workflowschritt 1 Benutzer",
                    "Ansprechpartner1",
                    "Ansprechpartner 1"
                };
            string workflowstep1UserField = SetField(
                importTableRow,
                supplierWorkflowStepUserRow,
                "WorkflowStep1User",
                aliasForAnsprechpartner1);
            var aliasForAnsprechpartner2 = new string[]
                {
                    "Workflowschritt 2 Benutzer",
                    "Ansprechpartner2",
                    "Ansprechpartner 2"
                };
            string workflowstep2UserField = SetField(
                importTableRow,
                supplierWorkflowStepUserRow,
                "WorkflowStep2User",
                aliasForAnsprechpartner2);
            var aliasForAnsprechpartner3 = new string[]
                {
                    "Workflowschritt 3 Benutzer",
                    "Ansprechpartner3",
                    "Ansprechpartner 3"
                };
            string workflowstep3UserField = SetField(
                importTableRow,
                supplierWorkflowStepUserRow,
                "WorkflowStep3User",
                aliasForAnsprechpartner3);
            var aliasForAnsprechpartner4 = new string[]
                {
                    "Workflowschritt 4 Benutzer",
                    "Ansprechpartner4",
                    "Ansprechpartner 4"
                };
            string workflowstep4UserField = SetField(
                importTableRow,
                supplierWorkflowStepUserRow,
                "WorkflowStep4User",
                aliasForAnsprechpartner4);
            var aliasForAnsprechpartner5 = new string[]
                {
                    "Workflowschritt 5 Benutzer",
                    "Ansprechpartner5",
                    "Ansprechpartner 5"
                };
            string workflowstep5UserField = SetField(
                importTableRow,
                supplierWorkflowStepUserRow,
                "WorkflowStep5User",
                aliasForAnsprechpartner5);

            supplierWorkflowStepUserRow.SetField("ClientObject", importTableRow["ClientObject"]);

            IList<string> fields = new List<string>
                {
                    workflowstep1UserField,
                    workflowstep2UserField,
                    workflowstep3UserField,
                    workflowstep4UserField,
                    workflowstep5UserField
                };
            // The row is kept if at least one of the five users is non-empty. For example, with
            // only "Ansprechpartner 3" filled, a row is added with WorkflowStep3User set and the
            // other four empty.
            if (fields.Any(field => !string.IsNullOrEmpty(field)))
            {
                workflowStepUserTable.Rows.Add(supplierWorkflowStepUserRow);
            }
        }

        /// <summary>
        /// The table is looked up by name and only missing columns are added, so an existing table
        /// keeps its rows and column types. New columns created from a name alone are typed as
        /// string. A ClientObject column typed as Client is always ensured, because every helper
        /// writes the import row's ClientObject into it.
        /// </summary>
        private static DataTable GetOrCreateDataTable(DataSet dataSet, string tableName, params string[] columnNames)
        {
            DataTable dataTable = dataSet.Tables.Contains(tableName)
                                      ? dataSet.Tables[tableName]
                                      : dataSet.Tables.Add(tableName);

            foreach (string columnName in columnNames)
            {
                if (!dataTable.Columns.Contains(columnName))
                {
                    dataTable.Columns.Add(new DataColumn(columnName));
                }
            }

            if (!dataTable.Columns.Contains("ClientObject"))
            {
                dataTable.Columns.Add("ClientObject", typeof(valreza.Learning.Domain.Entities.Addresses.Clients.Client));
            }

            return dataTable;
        }

        /// <summary>
        /// The trimmed and normalized value is written to columnName and then returned. Callers use
        /// the return value to decide whether the detached row is added.
        /// </summary>
        private static string SetField(DataRow importTableRow, DataRow dataRow, string columnName, params string[] importTableColumnNames)
        {
            var value =  GenericDataRowReader.GetValueFromRow<string>(importTableRow, importTableColumnNames).Trim();
            
            value = MasterdataTextNormalizer.NormalizeText(value, true);

            dataRow.SetField(columnName, value);

            return value;
        }
    }
}
