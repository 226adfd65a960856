/*
 * Builds a delivery-note table (LIEFERUNGEN) in the shared data set from delivery positions when
 * the data set has no delivery notes. Positions with the same sender, order number, delivery-note
 * number, currency and client become one note. The note's net total is the sum of their parsed net
 * unit prices. The position table itself is left as it was.
 */
using System.Data;
using System.Linq;
using valreza.AF.Common.Parser;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.ImportExport.ExternalDataImport.Model;
using valreza.ImportExport.Import;

namespace valreza.ImportExport.ExternalDataImport.DataManipulation
{
    public class CreateDeliveryNoteFromDeliveryPositionsIfNotExistsManipulationStep : IDataTableManipulationStep
    {
        public void PerformManipulation(DataSet dataSet, DataTable importTable, BaseDatasourceRowImportModel datasourceRow)
        {
            if (importTable.TableName != TableViewOrFileNames.LIEFERPOSITIONEN)
            {
                return;
            }

            // Returns before the data set is touched, so an empty position table leaves an
            // existing empty LIEFERUNGEN table in place.
            if (importTable.Rows.Count == 0)
            {
                return;
            }

            // Only create other documents in case there are none available
            if (dataSet.Tables.Contains(TableViewOrFileNames.LIEFERUNGEN) &&
                dataSet.Tables[TableViewOrFileNames.LIEFERUNGEN].Rows.Count > 0)
            {
                return;
            }

            // Reached only when LIEFERUNGEN is absent or empty. An empty one is dropped so the
            // table below gets exactly these columns, and so Add does not hit a duplicate table
            // name.
            if (dataSet.Tables.Contains(TableViewOrFileNames.LIEFERUNGEN))
            {
                dataSet.Tables.Remove(TableViewOrFileNames.LIEFERUNGEN);
            }

            var deliveryNoteTable = dataSet.Tables.Add(TableViewOrFileNames.LIEFERUNGEN);
            deliveryNoteTable.Columns.Add("Absender", typeof(string));
            deliveryNoteTable.Columns.Add("Bestellnummer", typeof(string));
            deliveryNoteTable.Columns.Add("Lieferscheinnummer", typeof(string));
            deliveryNoteTable.Columns.Add("Gesamt Netto", typeof(decimal));
            deliveryNoteTable.Columns.Add("WKZ", typeof(string));
            deliveryNoteTable.Columns.Add("ClientObject", typeof(Client));

            // Keys are boxed column values, and anonymous-type equality calls Equals on each, so
            // equal strings group together and DBNull matches DBNull. Every named column,
            // including ClientObject from the earlier step and "Einzelpreis Netto", must exist or
            // the row indexer throws. Example: three positions for note L1 with the same other
            // keys and prices 10, 20 and 5 give one note with Gesamt Netto 35.
            var deliveryNotesForGroupedPositions = importTable.AsEnumerable().GroupBy(dataRow => new
            {
                Sender = dataRow["Absender"],
                OrderNumber = dataRow["Bestellnummer"],
                DeliveryNoteNumber = dataRow["Lieferscheinnummer"],
                Currency = dataRow["WKZ"],
                Client = dataRow["ClientObject"]
            }).Select(orderPositionGroup => new DeliveryNotesForGroupedPositions
            {
                Sender = orderPositionGroup.Key.Sender,
                OrderNumber = orderPositionGroup.Key.OrderNumber,
                DeliveryNoteNumber = orderPositionGroup.Key.DeliveryNoteNumber,
                Currency = orderPositionGroup.Key.Currency,
                Client = orderPositionGroup.Key.Client,
                NetTotal = orderPositionGroup.Sum(dataRow => DecimalNullParser.Parse(dataRow["Einzelpreis Netto"]))
            });

            // The query is deferred, so grouping and parsing run here, once.
            foreach (var order in deliveryNotesForGroupedPositions)
            {
                var newDeliveryNoteRow = deliveryNoteTable.NewRow();
                newDeliveryNoteRow["Absender"] = order.Sender;
                newDeliveryNoteRow["Bestellnummer"] = order.OrderNumber;
                newDeliveryNoteRow["Lieferscheinnummer"] = order.DeliveryNoteNumber;
                newDeliveryNoteRow["Gesamt Netto"] = order.NetTotal;
                newDeliveryNoteRow["WKZ"] = order.Currency;
                newDeliveryNoteRow["ClientObject"] = order.Client;
                deliveryNoteTable.Rows.Add(newDeliveryNoteRow);
            }

            // Marks the generated note rows as Unchanged.
            deliveryNoteTable.AcceptChanges();
        }

        /// <summary>
        /// Holds values as object so DBNull and the Client instance can be written straight back
        /// into the row.
        /// </summary>
        private class DeliveryNotesForGroupedPositions
        {
            public object Sender { get; set; }
            public object OrderNumber { get; set; }
            public object DeliveryNoteNumber { get; set; }
            public object Currency { get; set; }
            public object Client { get; set; }
            public object NetTotal { get; set; }
        }
    }
    }
