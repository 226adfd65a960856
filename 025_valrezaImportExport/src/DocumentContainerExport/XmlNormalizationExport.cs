/*
 * Builds an XML tree of normalization definitions under a single "DataNormalizations" root.
 * AddNormalization turns one NormalizationContainer into a "Normalization" element holding its Id,
 * Name and Result plus a Steps list, where each step carries IsInitialized, Priority, Type and its
 * Configuration and Parameters as Key/Value pairs. GetRootElement hands back the same root object,
 * so it reflects additions made both before and after the call.
 */
using System.Xml.Linq;

using valreza.Learning.Domain.Entities.Recognition.Normalization;

namespace valreza.ImportExport.DocumentContainerExport
{
    public class XmlNormalizationExport : XmlConfigExport
    {
        private XElement rootElement;

        public XmlNormalizationExport()
        {
            this.rootElement = new XElement("DataNormalizations");
        }

        public void AddNormalization(NormalizationContainer normalization)
        {
            XElement root = new XElement("Normalization");
            root.Add(
                new XElement("Id", normalization.Id),
                new XElement("Name", normalization.Name),
                new XElement("Result", normalization.Result));

            XElement stepsElement = new XElement("Steps");

            // Steps are written in the container's enumeration order. Steps, Configuration and
            // Parameters are iterated without null checks, so all three must be non-null.
            foreach (var step in normalization.Steps)
            {
                XElement stepElement = new XElement("Step");

                stepElement.Add(
                    new XElement("IsInitialized", step.IsInitialized),
                    new XElement("Priority", step.Priority),
                    new XElement("Type", step.Type));

                // The wrapper is added even when empty, which yields an empty Configuration
                // element rather than none.
                XElement configurationElements = new XElement("Configuration");
                foreach (var config in step.Configuration)
                {
                    XElement configElement = new XElement("Config");

                    configElement.Add(
                        new XElement("Key", config.Key),
                        new XElement("Value", config.Value));
                    configurationElements.Add(configElement);
                }

                stepElement.Add(configurationElements);

                XElement parameterElements = new XElement("Parameters");
                foreach (var parameter in step.Parameters)
                {
                    XElement parameterElement = new XElement("Parameter");

                    parameterElement.Add(
                        new XElement("Key", parameter.Key),
                        new XElement("Value", parameter.Value));
                    parameterElements.Add(parameterElement);
                }

                stepElement.Add(parameterElements);

                stepsElement.Add(stepElement);
            }

            root.Add(stepsElement);

            // The normalization is attached only once it is fully built, so an exception partway
            // through leaves the root unchanged.
            this.rootElement.Add(root);
        }

        public XElement GetRootElement()
        {
            return this.rootElement;
        }
    }
}
