/*
 * Converts normalization steps to and from XML. Writing builds a steps element ordered by
 * Priority, each step holding its Configuration as attributes and its Parameters as child
 * elements; a container adds a root with a name node. Reading parses the text, finds step elements
 * at any depth, creates each step from its type attribute by reflection, restores config,
 * parameters and conditions, and calls Initialize. A step that fails to load is logged and left
 * out, so the result can be shorter than the input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.Imaging;
using valreza.Learning.Domain.Entities.Recognition.Normalization;
using valreza.Learning.Domain.Entities.Recognition.Normalization.Steps;

namespace valreza.Learning
{
    public class NormalizationContainerDeSerializer
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(NormalizationContainerDeSerializer));

        public string SerialiseNormalisationContainer(NormalizationContainer normalisationContainer)
        {
            var normalizationContainerAsXml = NormalisationContainerToXml(normalisationContainer);
            var serialized = normalizationContainerAsXml.ToString();
            return serialized;
        }

        public string SerialiseNormalisationSteps(List<NormalizationStep> normalisationSteps)
        {
            var normalizationContainerAsXml = NormalisationStepsToXml(normalisationSteps);
            return normalizationContainerAsXml.ToString();
        }

        public List<NormalizationStep> DeserialiseNormalisationSteps(string serialisedNormalizationSteps)
        {
            // XElement.Parse throws on malformed XML and is not caught, unlike single-step
            // failures below; since steps are found at any depth, container XML reads as well as
            // bare steps XML.
            var xDoc = XElement.Parse(serialisedNormalizationSteps);
            var normalizationSteps = GetNormalisationStepsFromXml(xDoc);
            return normalizationSteps;
        }

        private List<NormalizationStep> GetNormalisationStepsFromXml(XElement deserialisedStepsXml)
        {
            var resultList = new List<NormalizationStep>();
            var allChildNodes = deserialisedStepsXml.Descendants();
            var stepNodes = allChildNodes.Where(x => x.Name.LocalName.Equals(NormalizationStepKeys.StepNodeName));

            foreach (var stepNode in stepNodes)
            {
                // Step nodes without attributes cannot carry a type and are skipped without
                // logging.
                if (!stepNode.HasAttributes) continue;

                try
                {
                    // A missing type attribute makes Value throw NullReferenceException, which the
                    // catch below logs.
                    var nodeAttribute = stepNode.Attribute(NormalizationStepKeys.Type);
                    var nodeType = nodeAttribute.Value;
                    nodeType = FixOldTypeNames(nodeType);

                    // Type.GetType needs an assembly-qualified name for types outside the calling
                    // assembly and mscorlib; a null result becomes an exception so the step is
                    // logged and skipped.
                    var type = Type.GetType(nodeType);

                    if (type == null)
                    {
                        throw new TypeLoadException("Typ '" + nodeType + "' konnte nicht erstellt werden");
                    }

                    // Needs a public parameterless constructor, and the type must derive from
                    // NormalizationStep for the cast when adding.
                    var normalizationStepImplementation =
                        (INormalizationStep)Activator.CreateInstance(type);
                    // Every attribute goes into config, the type attribute included.
                    var config = GetConfigurationFromXmlAttributes(stepNode.Attributes());
                    var parameters = GetParametersFromXmlNodes(stepNode.Elements());

                    // Conditions are a semicolon list of key=value pairs, e.g. "A=1;B=2" gives {A:
                    // 1, B: 2}; blank segments are dropped.
                    if(parameters.ContainsKey(NormalizationStepKeys.Conditions))
                    {
                        normalizationStepImplementation.Conditions = new Dictionary<string, string>();
                        var conditionsSerialized = parameters[NormalizationStepKeys.Conditions];
                        var conditionsSplitExtendedByLineBreak = conditionsSerialized.Split(';').Where(x => !string.IsNullOrWhiteSpace(x));
                        foreach (var conditionsSplitExtended in conditionsSplitExtendedByLineBreak)
                        {
                            var conditionsSplit = conditionsSplitExtended.Split('=');
                            // Pairs need exactly one '=' and non-empty sides; "A=1=2" or "=1" is
                            // ignored apart from the debug hook, and a repeated key makes Add
                            // throw, dropping the whole step.
                            if (conditionsSplit.Length == 2)
                            {
                                var conditionKey = conditionsSplit[0];
                                var conditionValue = conditionsSplit[1];

                                if (!string.IsNullOrEmpty(conditionKey) && !string.IsNullOrEmpty(conditionValue))
                                {
                                    normalizationStepImplementation.Conditions.Add(conditionKey, conditionValue);
                                }
                                else
                                {
                                    DebugTools.BreakIfOnDevelopmentPc();
                                }
                            }
                            else
                            {
                                DebugTools.BreakIfOnDevelopmentPc();
                            }
                        }
                    }

                    // Called after Conditions is filled, so the step already has them when
                    // Initialize runs.
                    normalizationStepImplementation.Initialize(config, parameters);
                    resultList.Add((NormalizationStep)normalizationStepImplementation);
                }
                catch (Exception ex)
                {
                    // A failure in one step is logged and the loop moves on to the next step.
                    _log.Error(ex);
                }
            }

            return resultList;
        }

        /// <summary>
        /// Renames one class name inside the type string, so entries naming
        /// ReplaceMultipleCharsNormalizationStep load as ReplaceTextNormalizationStep; other names
        /// pass through.
        /// </summary>
        private static string FixOldTypeNames(string assemblyQualifiedName)
        {
            if(assemblyQualifiedName.Contains("ReplaceMultipleCharsNormalizationStep"))
            {
                assemblyQualifiedName = assemblyQualifiedName.Replace("ReplaceMultipleCharsNormalizationStep", "ReplaceTextNormalizationStep");
            }
            return assemblyQualifiedName;
        }

        /// <summary>
        /// Reads child elements that carry the key attribute; the value is the concatenated XML of
        /// nested elements if any, else the element's text, and a duplicate key throws
        /// ArgumentException.
        /// </summary>
        public Dictionary<string, string> GetParametersFromXmlNodes(IEnumerable<XElement> paramNodes)
        {
            var parameters = new Dictionary<string, string>();

            foreach (var paramNode in paramNodes)
            {
                if (!paramNode.HasAttributes) continue;

                var paramAttribute = paramNode.Attribute(NormalizationStepKeys.StepParameterKey);

                if (paramAttribute == null)
                    continue;
                var key = paramAttribute.Value;
                var value = paramNode.HasElements ? string.Concat(paramNode.Elements()) : paramNode.Value;
                parameters.Add(key, value);
            }
            return parameters;
        }

        private Dictionary<string, string> GetConfigurationFromXmlAttributes(IEnumerable<XAttribute> attributes)
        {
            var config = new Dictionary<string, string>();

            foreach (var attribute in attributes)
            {
                config.Add(attribute.Name.LocalName, attribute.Value);
            }

            return config;
        }

        private XElement NormalisationContainerToXml(NormalizationContainer normalisationContainer)
        {
            var xmlRoot = new XElement(NormalizationKeys.NormalizationContainerRootNode);

            var nameNode = new XElement(NormalizationKeys.NormalizationContainerNodeName);
            nameNode.SetValue(normalisationContainer.Name);
            xmlRoot.Add(nameNode);

            var steps = NormalisationStepsToXml(normalisationContainer.Steps);
            xmlRoot.Add(steps);
            return xmlRoot;
        }

        private XElement NormalisationStepsToXml(List<NormalizationStep> normalisationSteps)
        {
            var stepsNode = new XElement(NormalizationStepKeys.StepsNodeName);

            // Ordered by Priority on write, so reading back yields steps in priority order rather
            // than list order.
            foreach (var normalizationStep in normalisationSteps.OrderBy(x => x.Priority))
            {
                XElement stepNode = NormalizationStepToXml(normalizationStep);
                stepsNode.Add(stepNode);
            }
            return stepsNode;
        }

        private XElement NormalizationStepToXml(NormalizationStep step)
        {
            XElement xElement = new XElement(NormalizationStepKeys.StepNodeName);

            // Configuration must include the type attribute for the step to be readable again;
            // SetAttributeValue with a null value removes the attribute instead of writing it.
            foreach (var config in step.Configuration)
            {
                xElement.SetAttributeValue(config.Key, config.Value);
            }

            // Steps without parameters get no child elements and read back with an empty parameter
            // map.
            if (step.Parameters == null || step.Parameters.Count <= 0) return xElement;

            foreach (var parameter in step.Parameters)
            {
                var paramNode = new XElement(NormalizationStepKeys.StepParameterNodeName);
                paramNode.SetAttributeValue(NormalizationStepKeys.StepParameterKey, parameter.Key);
                paramNode.SetValue(parameter.Value);

                xElement.Add(paramNode);
            }

            return xElement;
        }
    }
}
