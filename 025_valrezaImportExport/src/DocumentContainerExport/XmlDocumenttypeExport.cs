/*
 * Builds an XML tree of document types under a DataDocumenttypes root. Each AddDocumenttype call
 * appends one Documenttype element holding the names of its active fields, the internal names of
 * its active tables, its identifying attributes and its translations. GetRootElement hands back
 * the tree collected so far. A document type holds its active tables only as ids, so each id is
 * resolved through an ILineItemService from the Ninject kernel before its name can be written.
 * Elements are appended in call order, and repeated document types are not merged.
 */
using System.Dynamic;
using System.Xml.Linq;
using Ninject;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.ImportExport.DocumentContainerExport.XMLExport;

namespace valreza.ImportExport.DocumentContainerExport
{
    /// <summary>
    /// Representing the document container doctype files
    /// </summary>
    public class XmlDocumenttypeExport : XmlConfigExport
    {
        /// <summary>
        /// Root element of the XML document, enclosing all document types
        /// </summary>
        private XElement rootElement;

        /// <summary>
        /// Initialize a new exporter.
        /// </summary>
        public XmlDocumenttypeExport()
        {
            this.rootElement = new XElement("DataDocumenttypes");
        }

        /// <summary>
        /// Add a new document type containing its active fields, active tables, attributes and translations
        /// to this file.
        /// </summary>
        public void AddDocumenttype(Doctype documenttype)
        {
            // InternalName is written here as an attribute and again further down as a child
            // element.
            XElement documenttypeElem = new XElement("Documenttype",
                                           new XAttribute("InternalName", documenttype.InternalName));

            // Add ActiveFields
            XElement activeFields = new XElement("ActiveFields");
            foreach (Field fieldItem in documenttype.ActiveFields)
            {
                var nameElem = new XElement("Name",
                                                fieldItem.Name);
                nameElem.Add(new XAttribute("InternalName", fieldItem.InternalName));
                activeFields.Add(nameElem);
            }
            documenttypeElem.Add(activeFields);


            // Add ActiveTables   
            XElement activ = new XElement("ActiveTables");
            // The service is fetched from the kernel on every call rather than kept in a field, so
            // the kernel needs an ILineItemService binding before the first export.
            var _tableService = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
            foreach (int tableId in documenttype.ActiveTableIds)
            {
                // Each active table id costs one service lookup. Only the table's InternalName is
                // written, so the exported list names tables instead of repeating the ids held on
                // the document type.
                var table = _tableService.GetTable(tableId);
                activ.Add(new XElement("Name",
                                           table.InternalName));
            }
            documenttypeElem.Add(activ);


            documenttypeElem.Add(new XElement("DisplayName", documenttype.DisplayName),

                                new XElement("DisplayNameTranslationCSV", documenttype.DisplayNameTranslationCSV),               

                                new XElement("Id", documenttype.Id),

                                new XElement("InternalName", documenttype.InternalName),                              

                                new XElement("Name", documenttype.Name),

                                new XElement("StandardDoctype", documenttype.StandardDoctype)
                                );

            // Translations are built by the same XmlPartialElements helper the table exporter
            // uses, so both files share one translation layout.
            XElement transElem = XmlPartialElements.translations(documenttype.DisplayNameTranslationContainer);
            documenttypeElem.Add(transElem);

            this.rootElement.Add(documenttypeElem);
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
