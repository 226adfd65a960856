using System.Collections.Generic;
using System.Dynamic;
using System.Xml.Linq;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities;
using valreza.ImportExport.DocumentContainerExport.XMLExport;

namespace valreza.ImportExport.DocumentContainerExport
{
    /// <summary>
    /// Representing the document container celltype files
    /// </summary>
	public class XmlCellTypeExport : XmlConfigExport
	{
		/// <summary>
		/// Root element of the XML document, enclosing all Recognition Config Celltypes
		/// </summary>
		private XElement rootElement;

		/// <summary>
		/// Initialize a new exporter.
		/// </summary>
		public XmlCellTypeExport() : base()
		{
			this.rootElement = new XElement("DataCelltypes");
		}

		/// <summary>
		/// Add a new CellType containing its attributes, translations and fields
		/// to this file.
		/// </summary>
		public void AddCelltype(LineItemType type)
		{
	    	XElement cellElem = new XElement("Celltype",
					                   new XElement("Id", type.Id),
					                   new XElement("InternalName", type.InternalName),
					                   new XElement("Name", type.Name),
					                   new XElement("DisplayName", type.DisplayName),
					                   new XElement("DisplayNameTranslationCSV", type.DisplayNameTranslationCSV));
			// Translations come straight after the flat attributes and before Fields, in the same
			// shape used for document types and tables.
			XElement transElem = XmlPartialElements.translations(type.DisplayNameTranslationContainer);
			cellElem.Add(transElem);


			XElement fieldsElem = new XElement("Fields");
			// Fields are written in the dictionary's enumeration order, each keeping its integer
			// key next to the field name.
			foreach (KeyValuePair<int, Field> pair in type.Fields)
			{
				XElement fieldElem = new XElement("Field");
				fieldElem.Add(new XElement("Key", pair.Key));
				// Only the field name is exported, so fields are matched by name rather than by id
				// on import.
				fieldElem.Add(new XElement("Fieldname", pair.Value.Name));
				fieldsElem.Add(fieldElem);
			}
			cellElem.Add(fieldsElem);



			// Each call appends another Celltype; nothing prevents the same type being added
			// twice.
			this.rootElement.Add(cellElem);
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
