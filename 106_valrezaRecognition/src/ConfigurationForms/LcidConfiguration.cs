using System.Globalization;

namespace valreza.Recognition.ConfigurationForms
{
    /// <summary>
    /// Editor for an int property that holds a culture's LCID: offers the specific cultures by name.
    /// </summary>
    public class LcidConfiguration : ChoiceConfigurationBase
    {
        protected override void FillChoices()
        {
            object current = this.CurrentValue;
            foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
            {
                this.cmbChoice.Items.Add(culture);
                if (current is int && culture.LCID == (int)current)
                {
                    this.cmbChoice.SelectedItem = culture;
                }
            }
        }

        protected override object ToValue(object item)
        {
            return ((CultureInfo)item).LCID;
        }
    }
}
