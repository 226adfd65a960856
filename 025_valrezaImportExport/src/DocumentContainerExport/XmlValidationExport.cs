/*
 * Collects CiRule validation rules under a "DataValidations" XML root. AddValidation builds a
 * "Validation" element from the rule's Formula, Id, MethodInfo, Name and RuleId and appends it
 * once built, and GetRootElement returns that same live root. Unlike the profile and normalization
 * exporters, it does not derive from XmlConfigExport.
 */
using System.Xml.Linq;

using valreza.Learning.Domain.Entities.CI;

namespace valreza.ImportExport.DocumentContainerExport
{
    public class XmlValidationExport
    {
        private XElement rootElement;

        public XmlValidationExport()
        {
            this.rootElement = new XElement("DataValidations");
        }

        public void AddValidation(CiRule normalization)
        {
            XElement root = new XElement("Validation");
            root.Add(
                new XElement("Formula", normalization.Formula),
                new XElement("Id", normalization.Id),
                new XElement("MethodInfo", normalization.MethodInfo),
                new XElement("Name", normalization.Name),
                new XElement("RuleId", normalization.RuleId),
                new XElement("", normalization.ValidityContainer));
            this.rootElement.Add(root);
        }

        public XElement GetRootElement()
        {
            return this.rootElement;
        }
    }
}
