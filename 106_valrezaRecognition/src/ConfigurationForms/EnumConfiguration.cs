using System;

namespace valreza.Recognition.ConfigurationForms
{
    /// <summary>
    /// Editor for an enum property: offers the values of the property's enum type.
    /// </summary>
    public class EnumConfiguration : ChoiceConfigurationBase
    {
        protected override void FillChoices()
        {
            if (this.PropertyInfo == null || !this.PropertyInfo.PropertyType.IsEnum)
            {
                return;
            }
            foreach (object value in Enum.GetValues(this.PropertyInfo.PropertyType))
            {
                this.cmbChoice.Items.Add(value);
            }
            this.cmbChoice.SelectedItem = this.CurrentValue;
        }

        protected override object ToValue(object item)
        {
            return item;
        }
    }
}
