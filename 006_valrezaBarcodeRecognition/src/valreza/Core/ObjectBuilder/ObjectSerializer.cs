/*
 * Writes an object's public properties to an XML file by reflection. Serialize creates a root
 * element named after head, adds a Property element for the object's type, and hands that element
 * to serializeProperties. serializeProperties walks the public properties and, while attribute
 * checking is on, keeps only those marked with SerializeToScriptAttribute. The attribute decides
 * whether a value is written flat or recursed into, whether nested properties also need the
 * attribute, and which type name is recorded. Plain values become Property elements with Name,
 * Value and Type attributes, and collection items become Key/Value element pairs.
 */
using System;
using System.Xml;
using System.Reflection;
using System.Collections;

namespace valreza.Core.ObjectBuilder
{
	/// <summary>
	/// Serializer zum serialisieren Objecten in XML Files
	/// </summary>
	public static class ObjectSerializer
	{
	  /// <summary>
	  /// Statische Methode zum serialisieren von Objekten
	  /// </summary>
	  /// <param name="fileName">Dateiname des Files in dem serialisiert werden soll</param>
	  /// <param name="head">Kopf Elementname des XmlFiles</param>
	  /// <param name="objToSerialize">Object das serialisiert werden soll</param>
	  public static void Serialize(string fileName, string head, string mainProperty, object objToSerialize)
	  {
		XmlDocument doc = new XmlDocument();

		XmlElement headNode = doc.CreateElement("", head, "");
		AddAttribute("name", head, headNode, doc);
		doc.AppendChild(headNode);

		// objToSerialize must not be null: GetType throws before anything is written.
		XmlElement ProfileNode = createPropertyElement(objToSerialize.GetType().Name, null, objToSerialize, headNode, doc);

		// Attribute checking is on at the top level, so only marked properties of the root object
		// are written.
		serializeProperties(objToSerialize, null, ProfileNode, doc, true);

		doc.Save(fileName);
	  }

	  private static XmlElement createListProperty(string PropertyName, int PropertyIndex, Type CollectionType, string ScriptCaption, Type IndexValueType, XmlDocument doc, ref XmlElement valueElement)
		{
		XmlElement PropertyNode;
		PropertyNode = doc.CreateElement("Property");
		AddAttribute("Name", PropertyName, PropertyNode, doc);
		AddAttribute("ScriptCaption", ScriptCaption, PropertyNode, doc);
		AddAttribute("Type", CollectionType.AssemblyQualifiedName, PropertyNode, doc);

		XmlElement indexNode;
		indexNode = doc.CreateElement("Key");
		AddAttribute("Value", PropertyIndex.ToString(), indexNode, doc);		 
		AddAttribute("Type", typeof(int).ToString(), indexNode, doc);
		PropertyNode.AppendChild(indexNode);
		
		 // Wert dazu
		valueElement = doc.CreateElement("Value");
		AddAttribute("Type", IndexValueType.AssemblyQualifiedName, valueElement, doc);
		

		PropertyNode.AppendChild(valueElement);
		PropertyIndex++;
		  return PropertyNode;
	  }

	  private static void AddAttribute(string name, string contents, XmlElement element, XmlDocument doc)
	  {
		 XmlAttribute xmlAttrib;
		 xmlAttrib = doc.CreateAttribute(name);
		 xmlAttrib.Value = contents;
		 element.Attributes.Append(xmlAttrib);
	  }	  

	  /// <summary>
	  /// A null value writes nothing, so null properties are simply absent from the XML. Example:
	  /// an int property Count with value 3 becomes a Property element with Name "Count", Value "3"
	  /// and Type set to the assembly-qualified name of System.Int32.
	  /// </summary>
	  private static void serializeObject(object obj, string name, Type serializeTo, XmlElement element, XmlDocument doc) 
	  {
			if (obj != null)
		{
		  if (serializeTo == null)
			serializeTo = obj.GetType();
		  XmlElement newElement = doc.CreateElement("Property");
		  AddAttribute("Name", name, newElement, doc);
		  AddAttribute("Value", obj.ToString(), newElement, doc);
		  AddAttribute("Type", serializeTo.AssemblyQualifiedName, newElement, doc);			 
		  element.AppendChild(newElement);
		}
	  }

	/// <summary>
	/// Appends the item's index as a Key element and a Value element carrying the type name. Only
	/// primitives, other value types and strings get a Value attribute; the item's marked
	/// properties are then nested inside the Value element.
	/// </summary>
	private static void serializeCollectionObject(object obj, string name, int index, Type serializeTo, XmlElement element, XmlDocument doc) 
	{

		if (obj != null)
		{
			if (serializeTo == null)
				serializeTo = obj.GetType();

			XmlElement indexNode;
			indexNode = doc.CreateElement("Key");
			AddAttribute("Value", index.ToString(), indexNode, doc);		 			
			element.AppendChild(indexNode);

			// Wert dazu
			XmlElement valueNode = doc.CreateElement("Value");
			AddAttribute("Type", serializeTo.AssemblyQualifiedName, valueNode, doc);
			if ((obj.GetType().IsPrimitive || obj.GetType().IsValueType) || obj.GetType() == typeof(string))
			{
				AddAttribute("Value", obj.ToString(), valueNode, doc);
			}

			element.AppendChild(valueNode);
			// Attribute checking is forced on here, so a complex collection item contributes only
			// its marked properties.
			serializeProperties(obj, null, valueNode, doc, true);
		}
	}

	/// <summary>
	/// Returns the new Value element so the caller can nest the item's properties under it; a null
	/// item adds nothing and returns null.
	/// </summary>
	private static XmlElement createCollectionPropertyElement(string PropertyName, int index, Type serializeTo, object obj, XmlElement BaseElement, XmlDocument doc) 
	{
	   if (obj != null)
		{
			if (serializeTo == null)
				serializeTo = obj.GetType();


			XmlElement indexNode;
			indexNode = doc.CreateElement("Key");
			AddAttribute("Value", index.ToString(), indexNode, doc);
			BaseElement.AppendChild(indexNode);

			// Wert dazu
			XmlElement valueNode = doc.CreateElement("Value");
			AddAttribute("Type", serializeTo.AssemblyQualifiedName, valueNode, doc);
			AddAttribute("Value", obj.ToString(), valueNode, doc);

			BaseElement.AppendChild(valueNode);
			return valueNode;

		}
		else
			return null;
	}

	 /// <summary>
	 /// Returns null for a null value; serializeProperties then does nothing for that branch, so no
	 /// empty element is left behind.
	 /// </summary>
	 private static XmlElement createPropertyElement(string PropertyName, Type serializeTo, object obj, XmlElement BaseElement, XmlDocument doc) 
	 {
		if (obj != null)
		{
		  if (serializeTo == null)
			serializeTo = obj.GetType();
		 
		  XmlElement PropertyNode;
		  PropertyNode = doc.CreateElement("Property");
		  AddAttribute("Name", PropertyName, PropertyNode, doc);
		  AddAttribute("Type", serializeTo.AssemblyQualifiedName, PropertyNode, doc);
		  BaseElement.AppendChild(PropertyNode);
		  return PropertyNode;
		}
		else
		  return null;
	 }

	 /// <summary>
	 /// serializeTo is only defaulted here; the Type attributes written come from the marked
	 /// property's SerializeTo or the value's runtime type.
	 /// </summary>
	 private static void serializeProperties(object source, Type serializeTo, XmlElement PropertyElement, XmlDocument doc, bool CheckAttrib) 
	  {
		Type serializeAttrib = typeof(valreza.Recognition.SerializeToScriptAttribute);
			
		if (source != null)
		  {
			if (serializeTo == null)
			  serializeTo = source.GetType();

			PropertyInfo[] props = source.GetType().GetProperties();
			foreach(PropertyInfo prop in props)
			 {					   	
					object[] propAttributes = prop.GetCustomAttributes(serializeAttrib, false);
					// A property is written if it carries the attribute, or if attribute checking
					// is off for this level.
					if (propAttributes.Length > 0 || !CheckAttrib)
					 {
						bool HasProperties = false;
						bool SubAttribCheck = CheckAttrib;
						Type SerializaToType = null;
						// Without the attribute, the value is written flat, nested levels keep the
						// current check flag, and the runtime type is recorded.
						if (propAttributes.Length > 0)
						  {
							HasProperties = ((propAttributes[0]) as valreza.Recognition.SerializeToScriptAttribute).HasProperties;
							SubAttribCheck  =  ((propAttributes[0]) as valreza.Recognition.SerializeToScriptAttribute).CheckAttributesinSubProperties;
							SerializaToType = ((propAttributes[0]) as valreza.Recognition.SerializeToScriptAttribute).SerializeTo;
						  }

						// Matching by the name "ICollection" finds the non-generic interface,
						// which arrays and List<T> implement; a type implementing only the generic
						// ICollection<T> falls through to the single-value branch.
						if (null != prop.PropertyType.GetInterface("ICollection"))
						{
						  ParameterInfo[] paramsInfo = prop.GetIndexParameters();

						  object collection = prop.GetValue(source, null);
						  int index = 0;
						  if (collection != null)
						  {
							// An empty or null collection writes nothing for this property.
							foreach (object obj in (ICollection)collection)
							{
							  // A separate Property element named after the collection property is
							  // created for each item, and each one holds that item's Key and
							  // Value.
							  XmlElement listElement = createPropertyElement(prop.Name, SerializaToType, collection, PropertyElement, doc);
							  if (HasProperties)
							  {
								// HasProperties can only be true when the attribute was found, so
								// propAttributes[0] exists here.
								XmlElement prop1 = createCollectionPropertyElement(prop.Name, index, ((propAttributes[0]) as valreza.Recognition.SerializeToScriptAttribute).SerializeTo, obj, listElement, doc);
								serializeProperties(obj, SerializaToType, prop1, doc, SubAttribCheck);
							  }
							  else
							  {
								serializeCollectionObject(obj, prop.Name, index, SerializaToType, listElement, doc);
							  }
							  index++;
							}
						  }
						}
						else if (prop.GetIndexParameters().Length == 0)
						{
						  // Indexers are excluded by the enclosing condition because GetValue
						  // without index arguments would fail on them.
						  object obj = prop.GetValue(source, null);
						  // With HasProperties the value gets its own Property element and its
						  // properties are written beneath it; otherwise it is stored as one
						  // ToString value.
						  if (HasProperties)
						  {
							XmlElement prop1 = createPropertyElement(prop.Name, ((propAttributes[0]) as valreza.Recognition.SerializeToScriptAttribute).SerializeTo, obj, PropertyElement, doc);
							serializeProperties(obj, SerializaToType, prop1, doc, SubAttribCheck);
						  }
						  else
						  {
							serializeObject(obj, prop.Name, SerializaToType, PropertyElement, doc);
						  }
						}
					 }
			 }
		  }
	  }
	}
}
