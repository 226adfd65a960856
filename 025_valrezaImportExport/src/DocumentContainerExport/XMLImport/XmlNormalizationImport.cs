/*
 * Reads normalization definitions from an XML file whose root is DataNormalizations and rebuilds
 * each Normalization element as a NormalizationContainer with its steps. ExtractNormalization
 * loads the file and passes the root to Import, which maps the container's single-value children
 * and hands the Steps element to ImportNormalizationSteps. That method creates each step by
 * reflection from the type name stored in its Type child. It then collects the step's
 * Configuration and Parameters key/value pairs and passes them to the step's Initialize. Errors
 * inside Import are logged and rethrown, then caught in ExtractNormalization, shown in a message
 * box and turned into a null result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation.Forms;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.Normalization;
using valreza.Learning.Domain.Entities.Recognition.Normalization.Steps;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;

namespace valreza.ImportExport.DocumentContainerExport.XMLImport
{
    public class XmlNormalizationImport
    {
        /// <summary>
        /// Shared logger that Import uses to record a failing child element before the exception is
        /// rethrown.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(XmlNormalizationImport));

        /// <summary>
        /// Reads only FileName from the dialog; showing the dialog is up to the caller.
        /// </summary>
        public List<NormalizationContainer> ImportNormalizations(OpenFileDialog fileDialog)
        {
            return ExtractNormalization(fileDialog.FileName);
        }


        /// <summary>
        /// Returns null when the root element is not DataNormalizations as well as when anything
        /// throws; only the second case shows a message.
        /// </summary>
        public List<NormalizationContainer> ExtractNormalization(string fileName)
        {

            try
            {
                var xDocument = XDocument.Load(fileName);
                // Element returns null unless the root carries exactly this name, which the check
                // below relies on.
                var dataListElement = xDocument.Element("DataNormalizations");
               
                if (dataListElement != null)
                {
                    return Import(dataListElement);
                }
            }
            catch (Exception ex)
            {
                ITranslationService translator = Kernel.Instance.Get<ITranslationService>();

                MessageBoxAdapter.Show(
                   translator.Translate(TranslationKeys.Fehler_Normalisierungs_import,
                    "Fehler: Import der Normalisierungen ist fehlgeschlagen!") +
                     "Original error: " +
                     ex.Message,
                   "",
                   MessageBoxButtons.OK,
                   MessageBoxIcon.Asterisk,
                   MessageBoxDefaultButton.Button1,
                   MessageBoxOptions.DefaultDesktopOnly);
            }

            return null;
        }

        private List<NormalizationContainer> Import(XElement dataElement)
        {
            List<NormalizationContainer> normalizations = new List<NormalizationContainer>();

            var normlist = dataElement.Elements("Normalization");

            // Each Normalization element yields one container, even one with no recognised
            // children.
            foreach (XElement normalisierung in normlist)
            {
                NormalizationContainer normContainer = new NormalizationContainer();

                IEnumerable<XElement> dataListChildren = normalisierung.Elements();

                foreach (XElement child in dataListChildren)
                {
                    if (child != null)
                    {
                        // Any conversion error is logged with its exception and rethrown, so one
                        // bad value discards the whole file rather than just this container.
                        try
                        {
                            // Matching is by local name; unknown elements are ignored and a
                            // repeated element overwrites the earlier value. Convert.ToDateTime
                            // for LastChangeOn uses the current culture, so a date written under
                            // another culture may fail to parse or parse differently.
                            if (child.Name.LocalName.Equals("ChangedBy"))
                                normContainer.ChangedBy = child.Value;
                            else if (child.Name.LocalName.Equals("CreatedBy"))
                                normContainer.CreatedBy = child.Value;
                            else if (child.Name.LocalName.Equals("Current"))
                                normContainer.Current = child.Value;
                            else if (child.Name.LocalName.Equals("ExecutedSteps"))
                                normContainer.ExecutedSteps = Convert.ToInt32(child.Value);
                            else if (child.Name.LocalName.Equals("Id"))
                                normContainer.Id = Convert.ToInt32(child.Value);
                            else if (child.Name.LocalName.Equals("Input"))
                                normContainer.Input = child.Value;
                            else if (child.Name.LocalName.Equals("LastChangeOn"))
                                normContainer.LastChangeOn = Convert.ToDateTime(child.Value);
                            else if (child.Name.LocalName.Equals("Name"))
                                normContainer.Name = child.Value;
                            else if (child.Name.LocalName.Equals("Result"))
                                normContainer.Result = child.Value;
                            else if (child.Name.LocalName.Equals("Revision"))
                                normContainer.Revision = Convert.ToInt32(child.Value);
                            else if (child.Name.LocalName.Equals("Steps"))
                            {
                                // Steps replaces the container's list rather than appending to it,
                                // so a second Steps element would discard the first one's steps.
                                normContainer.Steps = ImportNormalizationSteps(child);
                            }
                        }
                        catch (Exception e)
                        {
                            _log.Error(e);
                            throw;
                        }
                    }
                }
                normalizations.Add(normContainer);

            }
            return normalizations;
        }

        /// <summary>
        /// Turns each Step child into a live step object and skips children with any other name.
        /// Steps keep document order; the Priority read from the XML is set on each step, but no
        /// sorting happens here.
        /// </summary>
        private List<NormalizationStep> ImportNormalizationSteps(XElement steps)
        {
            var importedSteps = new List<NormalizationStep>();

            foreach (var step in steps.Elements())
            {
                if (step.Name.LocalName.Equals("Step"))
                {
                    // Each Step needs a Type child; without one, FirstOrDefault yields null,
                    // reading Value throws, and the whole import ends in ExtractNormalization's
                    // catch.
                    var stepType = step.Elements("Type").FirstOrDefault().Value;
                    // Type.GetType resolves a bare name only in the calling assembly or mscorlib,
                    // so step types from other assemblies must be stored assembly-qualified;
                    // otherwise it returns null and the check below throws.
                    var type = Type.GetType(stepType);

                    // The type must both derive from NormalizationStep and implement
                    // INormalizationStep, because it is set up through the interface and cast to
                    // the class when stored.
                    if (type == null
                        || !typeof(NormalizationStep).IsAssignableFrom(type)
                        || !typeof(INormalizationStep).IsAssignableFrom(type))
                    {
                        throw new TypeLoadException("Typ '" + stepType + "' konnte nicht erstellt werden");
                    }

                    // Activator.CreateInstance needs a public parameterless constructor on the
                    // step type and throws otherwise.
                    var normalizationImportStep = (INormalizationStep)Activator.CreateInstance(type);


                    // Configuration and Parameters are gathered into separate dictionaries and
                    // handed to Initialize together once every child of the step has been read.
                    var config = new Dictionary<string, string>();

                    var parameters = new Dictionary<string, string>();

                    foreach (var stepNode in step.Elements())
                    {
                        if (stepNode.Name.LocalName.Equals("IsInitialized"))
                        {
                            normalizationImportStep.IsInitialized = Convert.ToBoolean(stepNode.Value);
                        }
                        else if (stepNode.Name.LocalName.Equals("Priority"))
                        {
                            normalizationImportStep.Priority = Convert.ToInt32(stepNode.Value);
                        }
                        else if (stepNode.Name.LocalName.Equals("Configuration"))
                        {
                            foreach (var configurationNode in stepNode.Elements())
                            {
                                // A pair with an empty or missing Key or Value is dropped; for
                                // example, Key "Mode" with no Value child is never added.
                                string key = "";
                                string value = "";

                                foreach (var configurationDetails in configurationNode.Elements())
                                {
                                    if (configurationDetails.Name.LocalName.Equals("Key"))
                                    {
                                        key = configurationDetails.Value;
                                    }
                                    else if (configurationDetails.Name.LocalName.Equals("Value"))
                                    {
                                        value = configurationDetails.Value;

                                    }
                                }

                                if (!key.Equals("") && !value.Equals(""))
                                {
                                    // Dictionary.Add throws ArgumentException on a repeated key,
                                    // so two configuration entries with the same Key end the
                                    // import.
                                    config.Add(key, value);
                                }
                            }
                        }
                        else if (stepNode.Name.LocalName.Equals("Parameters"))
                        {
                            foreach (var parameterNode in stepNode.Elements())
                            {
                                string key = "";
                                string value = "";

                                foreach (var parameterDetails in parameterNode.Elements())
                                {
                                    if (parameterDetails.Name.LocalName.Equals("Key"))
                                    {
                                        key = parameterDetails.Value;
                                    }
                                    else if (parameterDetails.Name.LocalName.Equals("Value"))
                                    {
                                        value = parameterDetails.Value;
                                    }


                                }
                                if (!key.Equals("") && !value.Equals(""))
                                {
                                    // Parameters follow the configuration rules: empty pairs are
                                    // skipped and a repeated key throws.
                                    parameters.Add(key, value);

                                }
                            }
                        }
                        else if (stepNode.Name.LocalName.Equals(""))
                        {
                            normalizationImportStep.Priority = Convert.ToInt32(stepNode.Value);
                        }
                    }

                    // Initialize runs only after every child of the step has been read, so
                    // IsInitialized and Priority from the XML are already set by then.
                    normalizationImportStep.Initialize(config, parameters);

                    // This cast cannot fail, because the type check above required
                    // NormalizationStep as a base class.
                    importedSteps.Add((NormalizationStep) normalizationImportStep);
                }
            }
            return importedSteps;
        }
    }
}
