/*
 * Builds an XML tree of line-item tables under a DataTables root. A TablesToExport selection,
 * filled once in the constructor, decides which table attributes get written, and AddTable checks
 * each attribute against it. TableName, translations and the statistic configuration are written
 * no matter what is selected. The statistic configuration and the fields it references are looked
 * up through services taken from the Ninject kernel on each call. GetRootElement returns every
 * table added so far.
 */
using System.Dynamic;
using System.Linq;
using System.Xml.Linq;
using Ninject;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities;
using valreza.ImportExport.DocumentContainerExport.XMLExport;

namespace valreza.ImportExport.DocumentContainerExport
{
    /// <summary>
    /// Representing the document container table files
    /// </summary>
    public class XmlTableExport : XmlConfigExport
    {
        /// <summary>
        /// The selection belongs to this exporter instance and is filled only by ExportAttributes;
        /// nothing outside the class can change it.
        /// </summary>
        private readonly TablesToExport tablesToExport = new TablesToExport();

        /// <summary>
        /// Root element of the XML document, enclosing all Document Container Tables
        /// </summary>
        private XElement rootElement;

        /// <summary>
        /// Initialize a new exporter.
        /// </summary>
        public XmlTableExport() : base()
        {
            this.rootElement = new XElement("DataTables");
            // This has to run before any AddTable call. With an empty selection every table would
            // shrink to TableName, translations and statistics.
            ExportAttributes();
        }

        private void ExportAttributes()
        {
            // ChangedBy, CreatedBy, LastChangeOn, ObjectCreation and Revision are not added, so
            // their checks in AddTable are false and those values stay out of the export.
            tablesToExport.Add(TableToExport.DisplayName);
            tablesToExport.Add(TableToExport.DisplayNameTranslationCSV);
            tablesToExport.Add(TableToExport.DisplayNameTranslationContainer);
            tablesToExport.Add(TableToExport.ExportName);
            tablesToExport.Add(TableToExport.FFSkriptName);
            tablesToExport.Add(TableToExport.Id);
            tablesToExport.Add(TableToExport.InternalName);
            tablesToExport.Add(TableToExport.IsVirtual);
            tablesToExport.Add(TableToExport.Types);
        }

        /// <summary>
        /// Add a new table containing its attributes, celltypes, translations
        /// and statistic configuration to this file.
        /// </summary>
        public void AddTable(LineItemTable table)
        {
            //Add Table
            XElement elem = new XElement("Table");
            // Each attribute is written only when its entry is selected. The checks run in a fixed
            // order, so child elements appear in the same order for every table.
            if (tablesToExport.Contains(TableToExport.ChangedBy))
                elem.Add(new XElement("ChangedBy", table.ChangedBy));

            if (tablesToExport.Contains(TableToExport.CreatedBy))
                elem.Add(new XElement("CreatedBy", table.CreatedBy));

            if (tablesToExport.Contains(TableToExport.DisplayName))
                elem.Add(new XElement("DisplayName", table.DisplayName));

            if (tablesToExport.Contains(TableToExport.DisplayNameTranslationCSV))
                elem.Add(new XElement("DisplayNameTranslationCSV", table.DisplayNameTranslationCSV));

            if (tablesToExport.Contains(TableToExport.ExportName))
                elem.Add(new XElement("ExportName", table.ExportName));

            if (tablesToExport.Contains(TableToExport.FFSkriptName))
                elem.Add(new XElement("FFSkriptName", table.FFSkriptName));

            if (tablesToExport.Contains(TableToExport.Id))
                elem.Add(new XElement("Id", table.Id));

            if (tablesToExport.Contains(TableToExport.InternalName))
                elem.Add(new XElement("InternalName", table.InternalName));

            if (tablesToExport.Contains(TableToExport.IsVirtual))
                elem.Add(new XElement("IsVirtual", table.IsVirtual));

            if (tablesToExport.Contains(TableToExport.LastChangeOn))
                elem.Add(new XElement("LastChangeOn", table.LastChangeOn));

            if (tablesToExport.Contains(TableToExport.ObjectCreation))
                elem.Add(new XElement("ObjectCreation", table.ObjectCreation));

            if (tablesToExport.Contains(TableToExport.Revision))
                elem.Add(new XElement("Revision", table.Revision));

            if (tablesToExport.Contains(TableToExport.Types))
            {
                XElement cellElem = new XElement("Celltypes");
                // Only each cell type's Name is written, not its id or fields.
                foreach (LineItemType cell in table.Types)
                {
                    XElement cellelemitem = new XElement("Celltype", cell.Name);                   
                    cellElem.Add(cellelemitem);
                }
                elem.Add(cellElem);
            }


            elem.Add(new XElement("TableName", table.TableName));

            // Add Translations
            XElement transElem = XmlPartialElements.translations(table.DisplayNameTranslationContainer);
            elem.Add(transElem);

            ITablesStatisticConfigurationService _service = IoC_Kernel.Kernel.Instance.Get<ITablesStatisticConfigurationService>();
            // The configuration is fetched by table id with two null arguments. Its members are
            // read without a null check, so the service has to return an object for every exported
            // table.
            TablesStatisticConfiguration _statisticConfiguration = _service.GetTablesStatisticConfiguration(table.Id, null, null);            
            IFieldService _fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var statElem = new XElement("StatisticConfiguration");
            // An id of zero or below counts as unset and leaves out the reference element. For
            // example, ReferenceSumColumnId 0 writes no ReferenceSumColumnName, while 12 writes
            // the field object returned for id 12 as the element content.
            if (_statisticConfiguration.ReferenceSumColumnId > 0)
            {
                statElem.Add(new XElement("ReferenceSumColumnName", _fieldService.GetField(_statisticConfiguration.ReferenceSumColumnId)));
            }
            if (_statisticConfiguration.ReferenceSumFieldId > 0)
            {
                statElem.Add(new XElement("ReferenceSumFieldName", _fieldService.GetField(_statisticConfiguration.ReferenceSumFieldId)));
            }            
            // IgnoreForStatistic and TableId are always written, so StatisticConfiguration is
            // never empty.
            statElem.Add(new XElement("IgnoreForStatistic", _statisticConfiguration.IgnoreForStatistic),               
                        new XElement("TableId", _statisticConfiguration.TableId)
                               );

            elem.Add(statElem);

            this.rootElement.Add(elem);
        }

        /// <summary>
        /// Get the root element of the created XML document.
        /// </summary>
        public XElement GetRootElement()
        {
            return this.rootElement;
        }
    }
}
