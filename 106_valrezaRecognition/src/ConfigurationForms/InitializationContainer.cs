using System.Collections.Generic;

namespace valreza.Recognition.ConfigurationForms
{
    /// <summary>
    /// What the configuration dialog hands to each editor control: the plug-in assemblies whose types the object
    /// editors offer, and the results that the editors collect for the dialog (e.g. field renames).
    /// </summary>
    public class InitializationContainer
    {
        private List<string> assemblies = new List<string>();
        private ConfigurationResultContainer configResult = new ConfigurationResultContainer();

        /// <summary>
        /// Paths of the assemblies searched for implementations of an editor's BaseType.
        /// </summary>
        public List<string> Assemblies
        {
            get { return assemblies; }
            set { assemblies = value; }
        }

        public ConfigurationResultContainer ConfigResult
        {
            get { return configResult; }
            set { configResult = value; }
        }
    }

    /// <summary>
    /// The changes that the editors of one dialog collected.
    /// </summary>
    public class ConfigurationResultContainer
    {
        private List<ConfigurationResult> configurationResults = new List<ConfigurationResult>();

        public List<ConfigurationResult> ConfigurationResults
        {
            get { return configurationResults; }
            set { configurationResults = value; }
        }
    }

    /// <summary>
    /// One change that the dialog applies to the whole script after the editors close, e.g. a field renamed
    /// from OldObject to NewObject (ConfigurationType.Fieldname).
    /// </summary>
    public class ConfigurationResult
    {
        public valreza.Recognition.Attributes.ConfigurationType ConfigurationType { get; set; }

        public object OldObject { get; set; }

        public object NewObject { get; set; }
    }
}
