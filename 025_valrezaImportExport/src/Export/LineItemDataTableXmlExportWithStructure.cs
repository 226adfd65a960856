/*
 * Serializes a collection of line item data tables into one XML string under a lineItemDocument
 * root, with each table's rows and cells placed under lineItemData. Unless the caller opts out, a
 * lineItemStructure element follows. It describes the referenced tables, their line item types and
 * those types' columns, all fetched from the line item service. Transform creates the shared
 * XmlDocument field on every call, and both private writers create and append nodes through that
 * field, so they only work once Transform has set it. Types and columns are collected by id, so
 * each appears once even when several tables share them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ninject;
using valreza.AF.Common;

using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;

using LineItemTable = valreza.Learning.Domain.Entities.Recognition.LineItems.LineItemTable;

namespace valreza.ImportExport.Export
{
    /// <summary>
    ///     Provides methods to write line item data tables into an xml whereby the reference structure is exported too.
    /// </summary>
    public class LineItemDataTableXmlExportWithStructure : ILineItemDataTableExport
    {
        /// <summary>
        /// The parameterless constructor takes it from the kernel. Structure export calls this
        /// service for every table id above zero.
        /// </summary>
        private readonly ILineItemService _lineItemService;

        /// <summary>
        /// Both writer methods create their elements from this document, so it must be set before
        /// they run. Each Transform call replaces it, which keeps output from an earlier call out
        /// of the next one.
        /// </summary>
        private XmlDocument _xmlDocument;

        /// <summary>
        /// ctor
        /// </summary>
        public LineItemDataTableXmlExportWithStructure()
        {
            // Resolves the service from the shared kernel at construction time, so the binding has
            // to exist before this instance is created.
            _lineItemService = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="lineItemService">The line item service.</param>
        /// <exception cref="System.ArgumentNullException">lineItemService</exception>
        public LineItemDataTableXmlExportWithStructure(ILineItemService lineItemService)
        {
            // Rejects null here instead of failing later on the first structure lookup.
            if (lineItemService == null) throw new ArgumentNullException("lineItemService");
            _lineItemService = lineItemService;
        }

        /// <summary>
        /// Transforms the specified line item xml table into a xml string.
        /// </summary>
        /// <param name="tables">The line item xml tables.</param>
        /// <returns>A (valid) xml string.</returns>
        /// <exception cref="System.ArgumentNullException">tables</exception>
        public string Transform(ICollection<LineItemDataTable> tables)
        {
            // The short overload always includes the structure section.
            return Transform(tables, false);
        }

        /// <summary>
        /// Transforms the specified line item xml table into a xml string.
        /// </summary>
        /// <param name="tables">The line item xml tables.</param>
        /// <param name="withoutStructure">Don't export the tables's structures when true</param>
        /// <returns>A (valid) xml string.</returns>
        /// <exception cref="System.ArgumentNullException">tables</exception>
        public string Transform(ICollection<LineItemDataTable> tables, bool withoutStructure)
        {
            if (tables == null) throw new ArgumentNullException("tables");
            // A fresh document per call means the returned string only ever holds the tables
            // passed in this time.
            _xmlDocument = new XmlDocument();

            var root = _xmlDocument.CreateElement("lineItemDocument");
            _xmlDocument.AppendChild(root);

            var lineItemDataElement = _xmlDocument.CreateElement("lineItemData");
            root.AppendChild(lineItemDataElement);
            // An empty collection still yields an empty lineItemData element, and with structure
            // enabled, empty tables, lineItemTypes and columns elements.
            foreach (var table in tables)
            {
                WriteLineItemData(table, lineItemDataElement);
            }

            if (!withoutStructure)
            {
                // Add structure
                var tableTypesColumnsElement = _xmlDocument.CreateElement("lineItemStructure");
                root.AppendChild(tableTypesColumnsElement);
                // Ids are passed on unfiltered, so a duplicated table id is fetched twice and
                // written as two table elements, while ids of zero or below are dropped by the
                // structure writer.
                var usedTableIds = tables.Select(table => table.TableId).ToList();
                WriteLineItemStructure(usedTableIds, tableTypesColumnsElement);
            }

            // No XML declaration is added to the document, so the string starts directly with the
            // root element.
            var xmlString = _xmlDocument.InnerXml;
            return xmlString;
        }

        /// <summary>
        /// Works in two passes: first it loads every table, type and column from the service, then
        /// it writes the tables, lineItemTypes and columns sections in that order under the given
        /// parent.
        /// </summary>
        private void WriteLineItemStructure(IEnumerable<int> usedTableIds, XmlElement parent)
        {
            // Get Table-, TableType- and more info about Column-Type-Assignments and Type-Cloumn-Assignments
            var tables = new List<LineItemTable>();
            var tableTypes = new Dictionary<int, LineItemType>();
            var columns = new Dictionary<int, Field>();
            foreach (var tableId in usedTableIds)
            {
                // Ids of zero or below are skipped without a service call, so such tables appear
                // in lineItemData but get no entry in the structure.
                if (tableId <= 0) continue;
                var table = _lineItemService.GetTable(tableId);
                // The types are stored on the table object so the write pass can list each table's
                // assigned type ids.
                table.Types = _lineItemService.GetLineItemTypes(tableId);
                foreach (var tableType in table.Types)
                {
                    // The first loaded instance of a type id is kept for the lineItemTypes
                    // section, and later duplicates from other tables are ignored.
                    if (!tableTypes.ContainsKey(tableType.Id)) tableTypes.Add(tableType.Id, tableType);
                    // Fields are fetched per type, so a type shared by two tables triggers this
                    // call once for each table.
                    var ifields = _lineItemService.GetFields(tableType.Id);
                    foreach (var column in ifields)
                    {
                        // Collects every distinct column across all types, so the columns section
                        // lists each id and name only once.
                        if (!columns.ContainsKey(column.Id)) columns.Add(column.Id, column);
                    }
                    // Fill deep
                    tableType.FillColumns(ifields);
                }
                tables.Add(table);
            }

            // Write
            var tablesElement = _xmlDocument.CreateElement("tables");
            parent.AppendChild(tablesElement);
            foreach (var ti in tables)
            {
                var tableElement = _xmlDocument.CreateElement("table");
                // The table's id and name are written as attributes, and its types follow only as
                // id references.
                tableElement.SetAttribute("id", ti.Id.ToString());
                tableElement.SetAttribute("name", ti.TableName);
                tablesElement.AppendChild(tableElement);

                // add TypeIds
                var assignedTypesElement = _xmlDocument.CreateElement("assignedTypes");
                tableElement.AppendChild(assignedTypesElement);
                foreach (var type in ti.Types)
                {
                    var lineItemTypeElement = _xmlDocument.CreateElement("lineItemTypeId");
                    assignedTypesElement.AppendChild(lineItemTypeElement);
                    lineItemTypeElement.InnerText = type.Id.ToString();
                }
            }

            // Each distinct type is written once with its assigned column ids, and full column
            // names stay in the separate columns section.
            var tableTypesElement = _xmlDocument.CreateElement("lineItemTypes");
            parent.AppendChild(tableTypesElement);
            foreach (var tti in tableTypes.Values)
            {
                var lineItemTypeElement = _xmlDocument.CreateElement("lineItemType");
                lineItemTypeElement.SetAttribute("id", tti.Id.ToString());
                lineItemTypeElement.SetAttribute("name", tti.Name);
                tableTypesElement.AppendChild(lineItemTypeElement);

                // add ColumnIds
                var assignedColumnsElement = _xmlDocument.CreateElement("assignedColumns");
                lineItemTypeElement.AppendChild(assignedColumnsElement);
                foreach (var column in tti.Fields.Values)
                {
                    var columnElement = _xmlDocument.CreateElement("columnId");
                    assignedColumnsElement.AppendChild(columnElement);
                    columnElement.InnerText = column.Id.ToString();
                }
            }

            // The columns section resolves the column ids referenced under assignedColumns to
            // their names.
            var columnsElement = _xmlDocument.CreateElement("columns");
            parent.AppendChild(columnsElement);
            foreach (var column in columns.Values)
            {
                var columnElement = _xmlDocument.CreateElement("column");
                columnsElement.AppendChild(columnElement);
                columnElement.SetAttribute("id", column.Id.ToString());
                columnElement.SetAttribute("name", column.Name);
            }
        }

        /// <summary>
        /// Writes the specified line item xml data row into a xmlElement.
        /// </summary>
        /// <param name="table">The line item xml data row.</param>
        /// <param name="parent">The xml element where the rows will be appended to.</param>
        private void WriteLineItemData(LineItemDataTable table, XmlElement parent)
        {
            var tableElement = _xmlDocument.CreateElement("tableData");
            // Invariant culture keeps the id digits the same regardless of the machine's regional
            // settings.
            tableElement.SetAttribute("tableId", table.TableId.ToString(System.Globalization.CultureInfo.InvariantCulture));
            parent.AppendChild(tableElement);

            // A table with null rows still leaves an empty tableData element, so its id is kept in
            // the output.
            if (table.Rows == null) return;
            foreach (var row in table.Rows)
            {
                var lineItemRowRootElement = _xmlDocument.CreateElement("rowData");
                // The row's validity state and line item type id are written as attributes before
                // any cells are appended.
                lineItemRowRootElement.SetAttribute("isValid", row.Validity.State.ToString(System.Globalization.CultureInfo.InvariantCulture));
                lineItemRowRootElement.SetAttribute("lineitemTypeId", row.LineItemTypeId.ToString(System.Globalization.CultureInfo.InvariantCulture));
                tableElement.AppendChild(lineItemRowRootElement);

                // A row with null cells is kept as an empty rowData element.
                if (row.LinkedDataCells == null) continue;
                foreach (var cell in row.LinkedDataCells)
                {
                    var cellElement = _xmlDocument.CreateElement("cellData");
                    // Setting InnerText escapes markup characters in the cell text, so arbitrary
                    // text cannot break the document's structure.
                    cellElement.InnerText = cell.Text;
                    cellElement.SetAttribute("isValid", cell.Validity.State.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    // Every cellData carries a columnId attribute: the parent column's field id
                    // when present, otherwise -1 for a cell without a parent column.
                    if (cell.ParentColumn != null)
                    {
                        cellElement.SetAttribute("columnId", cell.ParentColumn.FieldId.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        cellElement.SetAttribute("columnId", "-1");
                    }
                    lineItemRowRootElement.AppendChild(cellElement);
                }
            }
        }
    }
}
