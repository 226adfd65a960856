/*
 * Compares recognized line items with rows of a purchase order history read over an ODBC or OLE DB
 * connection. BESTELLHISTORIE looks up the named connection setting, opens the connection and
 * hands it to Validate. Validate reads the document's order and supplier numbers, finds the needed
 * columns per type and checks every row. For each row, ValidateRowByODBC runs a parameterized
 * query filtered by supplier, order, total and unit price. It marks the row's order number cell as
 * ERP-validated on the first result whose unit price, quantity and total match. Any exception
 * along this path is caught and logged once, at the top.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Linq;
using System.Text;
using Ninject;
using valreza.AF.Common.Logging;
using valreza.CaptureIntelligence.Services.ODBC;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Data;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.CaptureIntelligence.Services.Validations
{
    public class ODBCValidator : CaptureIntelligenceBase
    {
        /// <summary>
        /// Shared by all instances; used only to log the exception that ends a BESTELLHISTORIE run.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ODBCValidator));

        public ODBCValidator(CiClassBaseService ciClassBase)
        {
            CiClassBase = ciClassBase;
        }

        /// <summary>
        /// Checks the rows of a line item table against the purchase order history of the ERP
        /// behind the ODBC setting with this description (an OLE DB connection string names its
        /// Provider, any other is ODBC). A failing connection is logged and leaves the rows as they are.
        /// </summary>
        [CiMainMethod(CiType.Validation)]
        [CiMethodValidity(CiMethodValidity.LineItems)]
        [CiCategory("Positionsdaten")]
        [CiDescription("Prüft die Positionen gegen die Bestellhistorie des ERP (ODBC)")]
        [CiArgument("ODBC-Einstellung", "odbc", "odbcSetting", CiFormulaValidity.Text, true)]
        [CiArgument("table", "table", "table", CiFormulaValidity.Externals, true)]
        public void BESTELLHISTORIE(string odbcSetting, object table)
        {
            // An argument that is not a LineItemDataTable, including a list of tables, gives null
            // here and ends the call at the check below.
            var tableData = table as LineItemDataTable;
            var tableStructure = tableData?.LinkedLineItemTable as LineItemTable;
            // Settings are matched on Description exactly; if several share it, the first one
            // returned by GetAll is used.
            var setting = IoC_Kernel.Kernel.Instance.Get<IODBCSettingService>().GetAll().FirstOrDefault(s => s.Description == odbcSetting);
            if (tableStructure == null || setting == null)
                return;

            try
            {
                using (IDbConnection conn = setting.ConnectionString.IndexOf("Provider=", StringComparison.OrdinalIgnoreCase) >= 0
                           ? (IDbConnection)new OleDbConnection(setting.ConnectionString)
                           : new OdbcConnection(setting.ConnectionString))
                {
                    // Validate runs inside the using block, so every query of the run shares this
                    // one open connection, which is disposed afterwards even when a query throws.
                    conn.Open();
                    Validate(conn, tableData, tableStructure);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        private void Validate(IDbConnection conn, LineItemDataTable tableData, LineItemTable tableStructure)
        {
            string orderNo = null;
            // OrderNo and SupplierRefId come from the document's final results; when a result is
            // missing the value stays null and is later sent to the query as an empty string.
            var orderNoResult = CiClassBase.Document.GetFinalResult("OrderNo");
            if (orderNoResult != null)
            {
                orderNo = orderNoResult.Text;
            }
            string supplierNo = null;
            var supplierNoResult = CiClassBase.Document.GetFinalResult("SupplierRefId");
            if (supplierNoResult != null)
            {
                supplierNo = supplierNoResult.Text;
            }
            foreach (var type in tableStructure.Types)
            {
                var fields = type.Fields.Values;
                var unitPriceField = fields.FirstOrDefault(c => c.InternalName == "UnitPrice");
                var articleField = fields.FirstOrDefault(c => c.InternalName == "ArticleNo");
                var totalPriceField = fields.FirstOrDefault(c => c.InternalName == "TotalPrice");
                var quantityField = fields.FirstOrDefault(c => c.InternalName == "Quantity");
                var poNumberField = fields.FirstOrDefault(c => c.InternalName == "OrderNo");
                var kontoField = fields.FirstOrDefault(c => c.InternalName == "PostingAccount");
                // Unit price, article number, total price and quantity columns are required for a
                // type. Posting account and order number columns are optional and stay null in the
                // container when absent.
                if (unitPriceField != null && articleField != null && totalPriceField != null && quantityField != null)
                {
                    ColumnNameContainer cont = new ColumnNameContainer();
                    cont.ArticleColumn = articleField.Name;
                    cont.TotalPriceColumn = totalPriceField.Name;
                    cont.QuantityColumn = quantityField.Name;
                    cont.UnitPriceColumn = unitPriceField.Name;
                    if (kontoField != null)
                    {
                        cont.PostingAccountColumn = kontoField.Name;
                    }
                    if (poNumberField != null)
                    {
                        cont.PoNumberColumn = poNumberField.Name;
                    }
                    // Every row of the table is checked once per qualifying type, using that
                    // type's column names.
                    foreach (var row in tableData.Rows)
                    {
                        ValidateRowByODBC(conn, supplierNo, orderNo, cont, row);
                    }
                }
            }
        }

        /// <summary>
        /// Only rows whose quantity, total and unit price cells all exist are queried. A non-empty
        /// order number cell replaces the document order number for this row only, because orderNo
        /// is a parameter copy. On the first result row that matches all three values, the order
        /// number cell, if present, gets a validity from the ERP source and the method returns. If
        /// no result matches, no cell is changed.
        /// </summary>
        private void ValidateRowByODBC(IDbConnection conn, string supplierNo, string orderNo, ColumnNameContainer columnNameContainer, LineItemDataRow row)
        {
            var quantityCell = row[columnNameContainer.QuantityColumn];
            var totalPriceCell = row[columnNameContainer.TotalPriceColumn];
            var unitPriceCell = row[columnNameContainer.UnitPriceColumn];
            var poNumberCell = row[columnNameContainer.PoNumberColumn];
            var articleCell = row[columnNameContainer.ArticleColumn];
            if (quantityCell != null && totalPriceCell != null && unitPriceCell != null)
            {
                var sb = new StringBuilder();
                sb.AppendLine("SELECT ");
                sb.AppendLine("dbo.POHistory.ArticleNumber, dbo.POHistory.UnitPrice, ");
                sb.AppendLine("dbo.POHistory.Quantity, dbo.POHistory.TotalPrice, dbo.POHistory.Buchungskonto,");
                sb.AppendLine("dbo.POs.SupplierId, dbo.Supplier.Name");
                sb.AppendLine("FROM ");
                sb.AppendLine("dbo.POHistory INNER JOIN");
                sb.AppendLine("POs ON dbo.POHistory.PONumber = dbo.POs.PONumber INNER JOIN");
                sb.AppendLine("Supplier ON dbo.POs.SupplierId = dbo.Supplier.SupplierId");
                // With ODBC and OLE DB the markers are positional question marks, so the
                // parameters below must be added in the same order they appear here: supplier,
                // order, total price, unit price.
                sb.AppendLine("WHERE dbo.POs.SupplierId = " + ParameterMarker(conn, "supplierNo"));
                sb.AppendLine(" AND dbo.POs.PONumber = " + ParameterMarker(conn, "orderNo"));
                sb.AppendLine(" AND dbo.POHistory.TotalPrice = " + ParameterMarker(conn, "totalPrice"));
                sb.AppendLine(" AND dbo.POHistory.UnitPrice = " + ParameterMarker(conn, "unitPrice"));
                var sql = sb.ToString();
                if (poNumberCell != null && !string.IsNullOrEmpty(poNumberCell.Text))
                {
                    orderNo = poNumberCell.Text;
                }
                using (var cmd = Statics.GetCommand(sql, conn))
                {
                    cmd.Parameters.Add(Database.GetDbParameter("supplierNo", supplierNo ?? string.Empty, conn));
                    cmd.Parameters.Add(Database.GetDbParameter("orderNo", orderNo ?? string.Empty, conn));
                    // Commas become dots, so a value that renders as 12,50 is sent as 12.50.
                    cmd.Parameters.Add(Database.GetDbParameter("totalPrice", totalPriceCell.InternalValue.ToString().Replace(",", "."), conn));
                    cmd.Parameters.Add(Database.GetDbParameter("unitPrice", unitPriceCell.InternalValue.ToString().Replace(",", "."), conn));
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            // The state starts Safe and is combined with each cell check through
                            // ValidityStateAnalyzer.Min. The row is accepted only if IsSafe then
                            // holds; otherwise the loop reads the next result row.
                            var state = ValidityState.Safe;
                            state = ValidityStateAnalyzer.Min(state, CheckCell(unitPriceCell.InternalValue, reader["UnitPrice"]));
                            state = ValidityStateAnalyzer.Min(state, CheckCell(quantityCell.InternalValue, reader["Quantity"]));
                            // Total is compared by its InternalValue, like unit price and
                            // quantity.
                            state = ValidityStateAnalyzer.Min(state, CheckCell(totalPriceCell.InternalValue, reader["TotalPrice"]));
                            if (ValidityStateAnalyzer.IsSafe(state))
                            {
                                if (poNumberCell != null)
                                {
                                    poNumberCell.Validity = new ValidityContainer(state, ValiditySource.ERP, MatchingValidity.Format, null);
                                }
                                return;
                            }
                        }
                    }
                }
            }
        }

        private static string ParameterMarker(IDbConnection conn, string name)
        {
            return conn is OdbcConnection || conn is OleDbConnection ? "?" : "@" + name;
        }

        /// <summary>
        /// A cell matches when its value and the database value give the same text or are equal by
        /// Equals; for example, the string 5 against the integer 5 matches by text. Anything else
        /// is Unsafe.
        /// </summary>
        private static ValidityState CheckCell(object text, object erpValue)
        {
            if (text.ToString() == erpValue.ToString() || text.Equals(erpValue))
            {
                return ValidityState.Safe;
            }
            return ValidityState.Unsafe;
        }

        /// <summary>
        /// Column names of one type, filled in Validate and read by ValidateRowByODBC to pick the
        /// cells of a row.
        /// </summary>
        private class ColumnNameContainer
        {
            public string UnitPriceColumn { get; set; }
            public string ArticleColumn { get; set; }
            public string QuantityColumn { get; set; }
            public string TotalPriceColumn { get; set; }
            public string PostingAccountColumn { get; set; }
            public string PoNumberColumn { get; set; }
        }
    }
}
