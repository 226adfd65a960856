namespace valreza.Recognition.Attributes
{
	using System;
	
	/// <summary>
	/// Konfiguration
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple=false, Inherited=false)]
	public class ConfigurableAttribute : Attribute
	{
		/// <summary>
		/// Chosen once through the constructor. The attribute allows one use per class or property
		/// and is not inherited.
		/// </summary>
		ConfigurationType configurationType;
		
		public ConfigurationType ConfigurationType
		{
			get { return configurationType; }
			set { configurationType = value; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ConfigurableAttribute"/> class.
		/// </summary>
		/// <param name="configurationType">Type of the configuration.</param>
		public ConfigurableAttribute(ConfigurationType configurationType)
		{
			this.configurationType = configurationType;
		}
	}
}
