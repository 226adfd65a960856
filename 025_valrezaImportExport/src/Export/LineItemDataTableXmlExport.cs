/*
 * Turns a collection of recognised line-item tables into an XML string: a lineItemDocument root
 * holds one lineItemData element, each table becomes a tableData element, each row a rowData
 * element and each linked cell a cellData element carrying the cell text. Transform builds a fresh
 * document in the shared field and the private writer appends to it, so the writer only works
 * after Transform has created that document.
 */
namespace valreza.ImportExport.Export
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Xml;

    using valreza.CaptureThis.Common.Recognition;
    using valreza.CaptureThis.Common.Recognition.LineItems;

    public class LineItemDataTableXmlExport : ILineItemDataTableExport
    {
        /// <summary>
        /// Set anew by each Transform call and read by WriteLineItemData; concurrent calls on one
        /// instance would share it.
        /// </summary>
        private XmlDocument _xmlDocument;

        public string Transform(ICollection<LineItemDataTable> tables)
        {
            if (tables == null) throw new ArgumentNullException("tables");

            _xmlDocument = new XmlDocument();
            var documentNode = _xmlDocument.CreateElement("lineItemDocument");
            _xmlDocument.AppendChild(documentNode);

            var nodeData = _xmlDocument.CreateElement("lineItemData");
            documentNode.AppendChild(nodeData);

            foreach (LineItemDataTable table in tables)
            {
                WriteLineItemData(table, nodeData);
            }

            // InnerXml yields the markup without an XML declaration; an empty collection gives
            // only the root with an empty lineItemData element.
            return _xmlDocument.InnerXml;
        }

        private void WriteLineItemData(LineItemDataTable table, XmlElement parent)
        {
            var tableElement = _xmlDocument.CreateElement("tableData");
            tableElement.SetAttribute("tableName", table.TableName);
            parent.AppendChild(tableElement);
            // A table or row whose collection is null still produces its element, just with no
            // children.
            if (table.Rows != null)
            {
                foreach (LineItemDataRow row in table.Rows)
                {
                    var rowElement = _xmlDocument.CreateElement("rowData");
                    rowElement.SetAttribute("isValid", row.Validity.State.ToString(CultureInfo.InvariantCulture));
                    rowElement.SetAttribute("rowName", row.RowName);
                    tableElement.AppendChild(rowElement);
                    if (row.LinkedDataCells != null)
                    {
                        foreach (LineItemDataCell cell in row.LinkedDataCells)
                        {
                            var cellElement = _xmlDocument.CreateElement("cellData");
                            cellElement.InnerText = cell.Text;
                            cellElement.SetAttribute("isValid", cell.Validity.State.ToString(CultureInfo.InvariantCulture));
                            cellElement.SetAttribute("arrayName", cell.ArrayName);
                            rowElement.AppendChild(cellElement);
                        }
                    }
                }
            }
        }
    }
}
