/*
 * Builds an order table (BESTELLUNGEN) in the shared data set from order positions when the data
 * set has no orders. Positions with the same sender, order number, currency and client become one
 * order. The order's net total is the sum of their parsed net unit prices.
 */
using System.Data;
using System.Linq;
using valreza.AF.Common.Parser;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.ImportExport.ExternalDataImport.Model;
using valreza.ImportExport.Import;

namespace valreza.ImportExport.ExternalDataImport.DataManipulation
{
    public class CreateOrdersFromOrderPositionsIfNotExistsManipulationStep : IDataTableManipulationStep
    {
        public void PerformManipulation(DataSet dataSet, DataTable importTable, BaseDatasourceRowImportModel datasourceRow)
        {
            if (importTable.TableName != TableViewOrFileNames.BESTELLPOSITIONEN)
            {
                return;
            }

            // Returns before the data set is touched, so an empty position table never replaces an
            // existing empty order table.
            if (importTable.Rows.Count == 0)
            {
                return;
            }

            // Only create other documents in case there are none available
            if (dataSet.Tables.Contains(TableViewOrFileNames.BESTELLUNGEN) &&
                dataSet.Tables[TableViewOrFileNames.BESTELLUNGEN].Rows.Count > 0)
            {
                return;
            }

            // Reached only when BESTELLUNGEN is absent or empty. An empty one is dropped so the
            // new table has exactly these columns and no name clash.
            if (dataSet.Tables.Contains(TableViewOrFileNames.BESTELLUNGEN))
            {
                dataSet.Tables.Remove(TableViewOrFileNames.BESTELLUNGEN);
            }

            var orderTable = dataSet.Tables.Add(TableViewOrFileNames.BESTELLUNGEN);
            orderTable.Columns.Add("Absender", typeof(string));
            orderTable.Columns.Add("Bestellnummer", typeof(string));
            orderTable.Columns.Add("Gesamt Netto", typeof(decimal));
            orderTable.Columns.Add("WKZ", typeof(string));
            orderTable.Columns.Add("ClientObject", typeof(Client));

            // Grouping uses Equals on each boxed key value, so DBNull matches DBNull. Example:
            // positions for order B1 priced 4 and 6 and one for B2 priced 3 give two orders
            // totalling 10 and 3. The same order number with a different currency or client
            // becomes a separate order.
            var ordersForGroupedPositions = importTable.AsEnumerable().GroupBy(dataRow => new
            {
                Sender = dataRow["Absender"],
                OrderNumber = dataRow["Bestellnummer"],
                Currency = dataRow["WKZ"],
                Client = dataRow["ClientObject"]
            }).Select(orderPositionGroup => new OrderForGroupedPositions
            {
                Sender = orderPositionGroup.Key.Sender,
                OrderNumber = orderPositionGroup.Key.OrderNumber,
                Currency = orderPositionGroup.Key.Currency,
                Client = orderPositionGroup.Key.Client,
                NetTotal = orderPositionGroup.Sum(dataRow => DecimalNullParser.Parse(dataRow["Einzelpreis Netto"]))
            });

            // The deferred grouping query runs here, once.
            foreach (var order in ordersForGroupedPositions)
            {
                var newOrderRow = orderTable.NewRow();
                newOrderRow["Absender"] = order.Sender;
                newOrderRow["Bestellnummer"] = order.OrderNumber;
                newOrderRow["Gesamt Netto"] = order.NetTotal;
                newOrderRow["WKZ"] = order.Currency;
                newOrderRow["ClientObject"] = order.Client;
                orderTable.Rows.Add(newOrderRow);
            }

            orderTable.AcceptChanges();
        }

        /// <summary>
        /// Object-typed so DBNull and Client values pass through unchanged.
        /// </summary>
        private class OrderForGroupedPositions
        {
            public object Sender { get; set; }
            public object OrderNumber { get; set; }
            public object Currency { get; set; }
            public object Client { get; set; }
            public object NetTotal { get; set; }
        }
    }
    }
