/*
 * Three configuration kinds; StringConfiguration tags field rename results with Fieldname.
 */
namespace valreza.Recognition.Attributes
{
	/// <summary>
	/// Konfiguration
	/// </summary>
	public enum ConfigurationType
	{
		Fieldname,
		Database,
		ConfigurationObject
	}
}
