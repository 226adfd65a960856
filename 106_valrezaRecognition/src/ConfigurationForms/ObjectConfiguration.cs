using System;

namespace valreza.Recognition.ConfigurationForms
{
    /// <summary>
    /// Editor for a property that holds a script object (a field validator, region creator, result sorter...):
    /// offers the classes of the InitializationContainer's assemblies that implement BaseType and sets the
    /// property to a new instance of the chosen one.
    /// </summary>
    public class ObjectConfiguration : ChoiceConfigurationBase
    {
        protected override void FillChoices()
        {
            if (this.BaseType == null || this.InitializationContainer == null)
            {
                return;
            }
            object current = this.CurrentValue;
            foreach (Type type in getInterfacesFromFiles(this.BaseType))
            {
                this.cmbChoice.Items.Add(type);
                if (current != null && current.GetType() == type)
                {
                    this.cmbChoice.SelectedItem = type;
                }
            }
        }

        protected override object ToValue(object item)
        {
            return Activator.CreateInstance((Type)item);
        }
    }
}
