/*
 * Builds an XML tree of field types under a DataFieldtypes root. AddFieldtype writes the common
 * attributes of a FieldType and then tests its runtime type. A SpecialFormatFieldType gets a block
 * listing each assigned special format with its regex list, and a FormatFieldType gets an
 * AssignedFormats block built by addFormats. Normalization and validation rule names follow, each
 * in a container element that is written even when it has no entries. GetRootElement returns the
 * tree collected over all calls, in call order.
 */
using System.Collections.Generic;
using System.Dynamic;
using System.Xml.Linq;
using System.Xml.Serialization;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition.LineItems;

namespace valreza.ImportExport.DocumentContainerExport
{
    /// <summary>
    /// Representing the document container field types files
    /// </summary>
    public class XmlFieldtypeExport : XmlConfigExport
    {
        /// <summary>
        /// Root element of the XML document, enclosing all CI Fields
        /// </summary>
        private XElement rootElement;

        /// <summary>
        /// Initialize a new exporter.
        /// </summary>
        public XmlFieldtypeExport()
        {
            this.rootElement = new XElement("DataFieldtypes");
        }

        /// <summary>
        /// Add a new FieldType containing its attributes, SpecialFormatFieldTypes, FormatFieldTypes, normalizations and validations
        /// to this file.
        /// </summary>
        public void AddFieldtype(FieldType fieldType)
        {
            // elem is assigned only in the FormatFieldType branch.
            XElement elem;
            XElement fieldElem;

            // Add FieldType
            fieldElem = new XElement("FieldType",
                                      new XElement("CategoryName", fieldType.Category.DisplayName),
                                      new XElement("CategoryValue", fieldType.Category.Category),
               
                                      new XElement("ChangedBy", fieldType.ChangedBy),
                                      new XElement("CreatedBy", fieldType.CreatedBy),
                                      new XElement("Id", fieldType.Id),
                                      new XElement("InternalName", fieldType.InternalName),
                                      new XElement("IsReadOnly", fieldType.IsReadOnly),
                                      new XElement("LastChangeOn", fieldType.LastChangeOn),
                                      new XElement("Name", fieldType.Name),
                                      new XElement("NormalizationContainerId", fieldType.NormalizationContainerId),
                                      new XElement("ValueListId", fieldType.ValueListId),
                                      new XElement("ValueTypeName", fieldType.ValueTypeName)
                                      );

             // The two casts below are independent checks, so an instance that matches both casts
             // gets both blocks.
             SpecialFormatFieldType special = fieldType as SpecialFormatFieldType;
            if (special != null)
            {
                //add it to FieldType
                XElement SpecialList = new XElement("SpecialFormatFieldType");
                foreach (SpecialFormat specialFormat in special.AssignedSpecialFormats)
                {
                    // Special formats are written as a flat run of siblings with no wrapper per
                    // format. With two formats the block holds InternalName, LastChangeOn, Name,
                    // Revision, AllowedCharacters, ForbiddenCharacters and RegexList, then the
                    // same seven again, so a reader has to split them by position.
                    SpecialList.Add(new XElement("InternalName", specialFormat.InternalName),
                                    new XElement("LastChangeOn", specialFormat.LastChangeOn),
                                    new XElement("Name", specialFormat.Name),
                                    new XElement("Revision", specialFormat.Revision));
                    SpecialList.Add(new XElement("AllowedCharacters", specialFormat.AllowedCharacters),
                        new XElement("ForbiddenCharacters", specialFormat.ForbiddenCharacters));
                    XElement regexlistElem = new XElement("RegexList");
                    regexlistElem.Add(new XElement("InternalName", specialFormat.RegexList.InternalName),
                        new XElement("Name", specialFormat.RegexList.Name));
                    foreach (RegexListElement listElement in specialFormat.RegexList.Regexes)
                    {
                        // The RegexListElement object is passed straight in as content, so LINQ to
                        // XML writes the text of its ToString result.
                        regexlistElem.Add(new XElement("Regex", listElement));
                    }

                    SpecialList.Add(regexlistElem);
                }
                fieldElem.Add(SpecialList);
            }

            FormatFieldType formatFieldType = fieldType as FormatFieldType;
            if (formatFieldType != null)
            {
                elem = addFormats(formatFieldType.AssignedFormats);
                fieldElem.Add(elem);
            }

            // Add Normalizations
            XElement normElem = new XElement("Normalizations");
            // When Normalizations is null, the empty Normalizations element is still added, so the
            // element is present for every field type.
            if (fieldType.Normalizations != null)
            {
                foreach (CiRule normalization in fieldType.Normalizations)
                {
                    normElem.Add(new XElement("Normalization", normalization.Name));
                }
            }
            fieldElem.Add(normElem);

            // Add Validations
            XElement validElem = new XElement("Validations");
            // Same rule as for normalizations: a null list still yields an empty Validations
            // element.
            if (fieldType.Validations != null)
            {
                foreach (CiRule validation in fieldType.Validations)
                {                    
                    validElem.Add(new XElement("Validation", validation.Name));
                }
            }
            fieldElem.Add(validElem);


            this.rootElement.Add(fieldElem);
        }

        /// <summary>
        /// Get the root element of the created XML document.
        /// </summary>
        public XElement GetRootElement()
        {
            return this.rootElement;
        }

        /// <summary>
        /// Add Formats to the export
        /// </summary>
        private XElement addFormats(IList<Format> assignedFormats)
        {
            // Writes one Format element for each assigned format, in list order. An empty list
            // gives an empty AssignedFormats element, while a null list throws at the foreach.
            XElement FormatsElem = new XElement("AssignedFormats");
            foreach (Format format in assignedFormats)
            {
                XElement elem = new XElement("Format",
                                                new XElement("AttachedOcrNormalizations", format.AttachedOcrNormalizations),
                                                new XElement("ChangedBy", format.ChangedBy),
                                                new XElement("CreatedBy", format.CreatedBy),
                                                new XElement("FormatProvider", format.FormatProvider),
                                                new XElement("Id",format.Id),
                                                new XElement("InternalName", format.InternalName),
                                                new XElement("InternalNamePrefix", format.InternalNamePrefix),
                                                new XElement("IsPredefinedFormat", format.IsPredefinedFormat),
                                                new XElement("LastChangeOn", format.LastChangeOn),
                                                new XElement("Name", format.Name),
                                                new XElement("Revision", format.Revision)
                                                );
                FormatsElem.Add(elem);
            }
            return FormatsElem;
        }
    }
}
