namespace valreza.Recognition.ConfigurationForms
{
    /// <summary>
    /// Editor for a property that names a recognition field. The name is edited as text; with the Action
    /// "RenameFields" a changed name can be passed on as a rename of every reference to the field.
    /// </summary>
    public class FieldnameConfiguration : StringConfiguration
    {
    }
}
