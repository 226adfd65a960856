/*
 * Builds an XML tree of lookup tables for export. The constructor creates an empty DataLookups
 * root, each AddLookup call appends one Lookup element describing a LookupTable, and
 * GetRootElement returns the accumulated tree. The root is state kept per instance, so calls add
 * up, and the same table added twice yields two Lookup elements.
 */
using System.Xml.Linq;
using valreza.Learning.Domain.Entities.Lookup;

namespace valreza.ImportExport.DocumentContainerExport.XMLExport
{
    public class XmlLookupExport : XmlConfigExport
    {

        /// <summary>
        /// Returned by reference from GetRootElement, so later AddLookup calls still change a tree
        /// a caller already holds.
        /// </summary>
        private XElement rootElement;

        public XmlLookupExport()
        {
            rootElement = new XElement("DataLookups");
        }

        public void AddLookup(LookupTable lookupTable)
        {
            XElement lookup = new XElement("Lookup");
            // Translations are added first, so the display-name container comes before Name in
            // each Lookup element.
            XElement translations = XmlPartialElements.translations(lookupTable.DisplayNameTranslationContainer);
            lookup.Add(translations);
            // Prio is formatted with the invariant culture so its text does not vary with the
            // current culture of the machine running the export.
            lookup.Add(
                new XElement("Name", lookupTable.Name),
                new XElement("InternalName", lookupTable.InternalName),
                new XElement("Id", lookupTable.Id),
                new XElement("UseForAutoTraining", lookupTable.UseForAutoTraining),
                new XElement("CanUseMultipleOutputGroups", lookupTable.CanUseMultipleOutputGroups),
                new XElement("Prio", lookupTable.Prio.ToString(System.Globalization.CultureInfo.InvariantCulture)));
            // Container elements are capitalised while their children are lowercase
            // customCondition and field; any reader of this XML must match those exact names.
            XElement customConditions = new XElement("CustomConditions");
            foreach (CustomConditionType customConditionType in lookupTable.CustomConditionTypes)
            {
                XElement customCondition = new XElement("customCondition");
                customCondition.Add(
                    new XElement("DisplayName", customConditionType.DisplayName),
                    new XElement("IsActive", customConditionType.IsActive),
                    new XElement("Id", customConditionType.Id),
                    new XElement("TypeName", customConditionType.TypeName));
                customConditions.Add(customCondition);
            }
            XElement fields = new XElement("Fields");
            foreach (var field in lookupTable.Fields)
            {
                XElement fieldElement = new XElement("field");
                fieldElement.Add(
                    new XElement("Addition", field.Addition),
                    new XElement("IsVirtual", field.IsVirtual),
                    new XElement("IsDoctypeField", field.IsDoctypeField),
                    new XElement("Id", field.Id),
                    new XElement("Name", field.Name));
                fields.Add(fieldElement);
            }

            XElement virtualfields = new XElement("VirtualFields");

            // VirtualFields writes the same five children per field as Fields, so the two loops
            // must change together to keep the layouts alike.
            foreach (var field in lookupTable.VirtualFields)
            {
                XElement fieldElement = new XElement("field");
                fieldElement.Add(
                    new XElement("Addition", field.Addition),
                    new XElement("IsVirtual", field.IsVirtual),
                    new XElement("IsDoctypeField", field.IsDoctypeField),
                    new XElement("Id", field.Id),
                    new XElement("Name", field.Name));
                virtualfields.Add(fieldElement);
            }
            // Collections follow the scalar values, giving the order translations, scalars,
            // CustomConditions, Fields, VirtualFields; an empty collection still produces an empty
            // container element.
            lookup.Add(customConditions);
            lookup.Add(fields);
            lookup.Add(virtualfields);

            rootElement.Add(lookup);
        }

        public XElement GetRootElement()
        {
            return rootElement;
        }
    }
}
