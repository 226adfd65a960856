using System;

namespace valreza.AF.Common
{
    /// <summary>
    /// Marks a property of a script object as configurable in the configuration dialog: the editor control that
    /// shows it (ConfigurationControl, e.g. a StringConfiguration), where it stands (group, tab, order), its label
    /// and tool tip, the base type whose implementations an object editor offers, and a special editor (Control,
    /// e.g. "Region", "Keyword", "TrackBar"). Label, order and group are also set under the other names that the
    /// script classes use for them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class ShowConfigurationAttribute : Attribute
    {
        public ShowConfigurationAttribute()
        {
        }

        public ShowConfigurationAttribute(Type configurationControl)
        {
            ConfigurationControl = configurationControl;
        }

        public ShowConfigurationAttribute(Type configurationControl, string group, string tab, string title)
            : this(configurationControl, group, tab, title, 0, (Type)null)
        {
        }

        public ShowConfigurationAttribute(Type configurationControl, string group, string tab, string title, int index)
            : this(configurationControl, group, tab, title, index, (Type)null)
        {
        }

        public ShowConfigurationAttribute(Type configurationControl, string group, string tab, string title, int index, Type baseType)
        {
            ConfigurationControl = configurationControl;
            Group = group;
            Tab = tab;
            Title = title;
            Index = index;
            BaseType = baseType;
        }

        public ShowConfigurationAttribute(Type configurationControl, string group, string tab, string title, int index, string action)
            : this(configurationControl, group, tab, title, index, (Type)null)
        {
            Action = action;
        }

        public ShowConfigurationAttribute(Type configurationControl, int index, string title, string group, string toolTip = "")
        {
            ConfigurationControl = configurationControl;
            Index = index;
            Title = title;
            Group = group;
            ToolTip = toolTip;
        }

        public ShowConfigurationAttribute(Type configurationControl = null, string toolTip = "", string title = "")
        {
            ConfigurationControl = configurationControl;
            ToolTip = toolTip;
            Title = title;
        }

        public ShowConfigurationAttribute(Type configurationControl, string header, string labelText, int order)
        {
            ConfigurationControl = configurationControl;
            Group = header;
            Title = labelText;
            Index = order;
        }

        public ShowConfigurationAttribute(Type configurationControl, string configPageCaption)
        {
            ConfigurationControl = configurationControl;
            Title = configPageCaption;
        }

        /// <summary>The editor control (a configuration control type) that shows the property.</summary>
        public Type ConfigurationControl { get; set; }

        /// <summary>The type whose implementations an object editor offers.</summary>
        public Type BaseType { get; set; }

        /// <summary>A special editor instead of the control type, e.g. "Region", "Keyword", "TrackBar".</summary>
        public string Control { get; set; }

        /// <summary>An action the editor offers, e.g. "RenameFields" (rename every reference to a field).</summary>
        public string Action { get; set; }

        public string Group { get; set; }

        public string Tab { get; set; }

        public string Title { get; set; }

        public string ToolTip { get; set; }

        public int Index { get; set; }

        public string Description { get; set; }

        public string OkMethodName { get; set; }

        public string RequiredKeys { get; set; }

        public string Category { get { return Group; } set { Group = value; } }

        public string Header { get { return Group; } set { Group = value; } }

        public string Label { get { return Title; } set { Title = value; } }

        public string HelpText { get { return Title; } set { Title = value; } }

        public string InfoText { get { return Title; } set { Title = value; } }

        public string Question { get { return Title; } set { Title = value; } }

        public int Order { get { return Index; } set { Index = value; } }

        public int GroupOrderOnPage { get { return Index; } set { Index = value; } }
    }
}
