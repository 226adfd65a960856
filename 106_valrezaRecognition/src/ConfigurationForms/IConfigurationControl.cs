namespace valreza.Recognition.ConfigurationForms
{
	using System;
	using System.Reflection;
	
	/// <summary>
	/// Contract for editors of one property of PropertyObject, located through PropertyInfo. Action
	/// selects extra behavior, such as "RenameFields". Results go through InitializationContainer.
	/// </summary>
	public interface IConfigurationControl
	{
		/// <summary>
		/// Gets or sets the initialization container.
		/// </summary>
		/// <value>The initialization container.</value>
		InitializationContainer InitializationContainer{get;set;}

		/// <summary>
		/// Gets or sets the property object.
		/// </summary>
		/// <value>The property object.</value>
		object PropertyObject{get;set;}

		/// <summary>
		/// Gets or sets the property info.
		/// </summary>
		/// <value>The property info.</value>
		PropertyInfo PropertyInfo{get;set;}

		/// <summary>
		/// Gets or sets the index of the values.
		/// </summary>
		/// <value>The index of the values.</value>
		int Index{get;set;}

		/// <summary>
		/// Gets or sets the name of the group.
		/// </summary>
		/// <value>The name of the group.</value>
		string GroupName{get;set;}
		/// <summary>
		/// Gets or sets the title.
		/// </summary>
		/// <value>The title.</value>
		string Title{get;set;}
		/// <summary>
		/// Gets or sets the type of the base.
		/// </summary>
		/// <value>The type of the base.</value>
		Type BaseType{get;set;}
		/// <summary>
		/// Gets or sets the base object.
		/// </summary>
		/// <value>The base object.</value>
		object BaseObject{get;set;}
		/// <summary>
		/// Gets or sets the action.
		/// </summary>
		/// <value>The action.</value>
		string Action{get;set;}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		void Initialize();

		/// <summary>
		/// Occurs when [changed configuration].
		/// </summary>
		event ChangedConfigurationEventHandler ChangedConfiguration;

		/// <summary>
		/// Sets the events.
		/// </summary>
		/// <param name="setToNull">if set to <c>true</c> [set to null].</param>
		void SetEvents(bool setToNull);
	}
}
