/*
 * Creates and fills objects from an XML description by reflection. One BuildUp overload loads a
 * file, selects a single element by XPath and passes it on. The main BuildUp resolves the
 * element's type, creates or reuses the instance, and hands its Property children to
 * BuildUpProperties. BuildUpProperties routes each Property by its declared Type: dictionaries and
 * non-array lists go to BuildDictionaryProperties, arrays and other collections go to
 * BuildCollectionProperties, and everything else goes to BuildProperties. Those three call
 * BuildUpProperties again for nested Property children, so recursion follows the XML nesting, and
 * no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Reflection;
using System.ComponentModel;
using System.Collections;

namespace valreza.Core.ObjectBuilder
{
    /// <summary>
    /// Summary description for ObjectBuilderFactory.
    /// </summary>
    public static class ObjectBuilderBaseFactory // Static class
    {
        /// <summary>
        /// Passed to InvokeMember so that the named member is assigned as a property with the given
        /// argument instead of being called or read.
        /// </summary>
        const BindingFlags PropertyFlags = BindingFlags.SetProperty;

        /// <summary>
        /// Builds the object defined by given element and passed type
        /// </summary>
        /// <typeparam name="T">Desired end-type of the object to build</typeparam>
        /// <param name="element">Element defining object properties</param>
        /// <returns></returns>
        public static T BuildUp<T>(System.Xml.XmlElement element, Type elementType, Object objectToBuild)
        {
            // GetAttribute returns an empty string when the attribute is absent, so an element
            // without fileName skips the load below.
            string fileName = element.GetAttribute("fileName");
            if ("" != fileName)
            {
                // Loads the assembly named by fileName before the type is resolved; the returned
                // Assembly is not kept, and a name that cannot be found throws.
                Assembly.Load(fileName);
            }
            // An explicit elementType takes precedence; the element's Type attribute is read only
            // when the caller passes null.
            Type type = elementType;
            if (type == null)
            {
                // This Type.GetType overload returns null for an unknown name rather than
                // throwing, hence the check that follows.
                type = System.Type.GetType(element.GetAttribute("Type"));
                if (null == type)
                    throw new Exception("Cannot create type");
            }
            // Default ctor
            T o;
            // A supplied object is filled in place, so its existing property values remain unless
            // the XML overrides them.
            if (objectToBuild == null)
            {
                // Requires a public parameterless constructor; the cast throws
                // InvalidCastException if the created type is not assignable to T.
                o = (T)Activator.CreateInstance(type);
            }
            else
            {
                o = (T)objectToBuild;
            }
            if (o == null)
                throw new Exception("Cannot Create Object");

            // build-up object (recursively)
            System.Xml.XmlNodeList propertyNodes = element.SelectNodes("Property");
            // Only direct Property children are taken here; deeper levels are reached through the
            // recursive calls.
            BuildUpProperties(propertyNodes, element, o, type);

            return o;
        }
        /// <summary>
        /// Builds the object defined by given file and path to node that defines the object to be built
        /// </summary>
        /// <typeparam name="T">Desired end-type of the object to build</typeparam>
        /// <param name="fileName">File that defines objects</param>
        /// <param name="propertyXPath">XPath to the element defining the type and its properties</param>
        /// <returns></returns>
        public static T BuildUp<T>(string fileName, string propertyXPath)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the file are not fetched
            // while loading.
            doc.XmlResolver = null;
            doc.Load(fileName);
            // The XPath must select an element: no match, or a match on a non-element node, gives
            // null here, and the next BuildUp then fails when it reads attributes.
            XmlElement element = doc.SelectSingleNode(propertyXPath) as XmlElement;
            return BuildUp<T>(element, null);
        }
        /// <summary>
        /// Always builds a fresh instance, because the object to fill is passed as null.
        /// </summary>
        public static T BuildUp<T>(XmlElement element, Type elementType)
        {
            return BuildUp<T>(element, elementType, null);
        }
        /// <summary>
        /// Builds up the specified nodes and extends the given object
        /// </summary>
        /// <param name="propertyNodes">The nodes.</param>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="objectToBuild">The object to build.</param>
        /// <param name="objectToBuildType">Type of the object to build.</param>
        private static void BuildUpProperties(XmlNodeList propertyNodes, XmlNode parentNode, Object objectToBuild, Type objectToBuildType)
        {
            // Check whether object is a collection property
            foreach (System.Xml.XmlElement propertyElement in propertyNodes)
            {
                // Check if collection property
                Type propertyType = System.Type.GetType(propertyElement.GetAttribute("Type"));
                // Check Type for Null because of References
                if (propertyType == null)
                {
                    // A Type attribute that is missing or cannot be resolved falls back to string,
                    // so such a property is set by converting its Value text.
                    propertyType = typeof(string);
                }
                // Interfaces are matched by simple name, so the non-generic IDictionary and IList
                // are what count. Arrays also implement IList, but their base type is
                // System.Array, so they skip this branch and reach the ICollection test instead.
                if (null != propertyType.GetInterface("IDictionary") ||
                    ((null != propertyType.GetInterface("IList")) && propertyType.BaseType != typeof(Array))
                   )
                {
                    BuildDictionaryProperties(objectToBuildType, objectToBuild, propertyElement, propertyType);
                }
                else
                    if (null != propertyType.GetInterface("ICollection"))
                    {
                        // The Name attribute must be present, since its Value is read without a
                        // null check.
                        string propertyName = propertyElement.Attributes["Name"].Value;
                        // Counts every sibling Property with this name, and that count becomes the
                        // array length. For example, three Property elements named Codes give
                        // length 3, and each is handled in its own loop pass to fill one slot.
                        System.Xml.XmlNodeList properties = parentNode.SelectNodes("Property[@Name='" + propertyName + "']");
                        BuildCollectionProperties(objectToBuildType, objectToBuild, propertyElement, propertyType, properties.Count);
                    }

                    else
                        BuildProperties(objectToBuildType, objectToBuild, propertyElement, propertyType);
            }
        }
        /// <summary>
        /// Builds up the specified property and extends the given object
        /// </summary>
        /// <param name="objectToBuildType">Type of the object to build.</param>
        /// <param name="objectToBuild">The object to build.</param>
        /// <param name="propertyElement">The property element.</param>
        /// <param name="propertyType">Type of the property.</param>
        private static void BuildProperties(Type objectToBuildType, Object objectToBuild, System.Xml.XmlElement propertyElement, Type propertyType)
        {
            // Declared before the try block so that the catch can report which property failed.
            string propertyName = "";
            try
            {
                propertyName = propertyElement.GetAttribute("Name");
                // Looked up on the object's runtime type; an unknown name leaves pInfo null, and
                // the resulting exception is rewrapped by the catch.
                PropertyInfo pInfo = objectToBuild.GetType().GetProperty(propertyName);
                // The current value is read first so that a complex property already holding an
                // object is extended rather than replaced.
                Object objToUse = pInfo.GetValue(objectToBuild, null);
                // Properties typed System.Drawing.Rectangle are left untouched, because the method
                // returns before anything is set.
                if (pInfo.PropertyType == typeof(System.Drawing.Rectangle))
                {
                    string jubel = propertyElement.GetAttribute("Value");
                    return;
                }
                // A Value attribute marks a simple property. Its text is converted with the
                // TypeConverter of the declared Type attribute, not of the property itself; for
                // example, Type System.Int16 with Value 10 yields the short 10.
                if (propertyElement.HasAttribute("Value"))
                {
                    // Set simple value
                    TypeConverter typeConverter = TypeDescriptor.GetConverter(propertyType);
                    string propValue = propertyElement.GetAttribute("Value");
                    Object[] setArgs = new Object[] { typeConverter.ConvertFromString(propValue) };
                    if (null == setArgs)
                        return;
                    // Assigns through objectToBuildType, the type passed by the caller, whereas
                    // the lookup above used the runtime type.
                    objectToBuildType.InvokeMember(propertyName,
                        PropertyFlags,
                        null,
                        objectToBuild,
                        setArgs);
                }
                else
                {
                    // Set complex type
                    if (objToUse == null)
                    {
                        // Requires a parameterless constructor on the declared type.
                        objToUse = Activator.CreateInstance(propertyType);
                    }
                    // Go on construction
                    System.Xml.XmlNodeList propNodes = (propertyElement.SelectNodes("Property"));
                    // Fills the child object from its own Property children before it is assigned.
                    BuildUpProperties(propNodes, propertyElement, objToUse, propertyType);
                    Object[] setArgs = new Object[] { objToUse };
                    // Assigning back is needed even when a value already existed: for a struct
                    // property, GetValue returned a boxed copy, and the changes would otherwise be
                    // lost.
                    objectToBuildType.InvokeMember(propertyName,
                        PropertyFlags,
                        null,
                        objectToBuild,
                        setArgs);
                }
            }
            catch
            {
                // Every failure, including conversion and missing-property errors, surfaces as a
                // plain Exception whose message holds only the declared type and the property
                // name.
                throw new Exception("Error in BuildProperties." + propertyType.ToString() + " " + propertyName);
            }
        }

        /// <summary>
        /// Builds up the specified dictionary property and extends the given object
        /// </summary>
        /// <param name="objectToBuildType">Type of the object to build.</param>
        /// <param name="objectToBuild">The object to build.</param>
        /// <param name="propertyElement">The property element.</param>
        /// <param name="propertyType">Type of the property.</param>
        private static void BuildDictionaryProperties(Type objectToBuildType, Object objectToBuild, System.Xml.XmlElement propertyElement, Type propertyType)
        {
            string propertyName = "";
            try
            {
                // Get info about the collection property
                propertyName = propertyElement.GetAttribute("Name");
                // An unnamed Property is skipped without error, and so is one that lacks a Key or
                // Value child below.
                if (string.Empty == propertyName)
                    return;

                Object keyObject;
                Object valueObject;
                XmlElement keyElement = propertyElement.SelectSingleNode("Key") as System.Xml.XmlElement;
                if (keyElement == null) return;

                // A Key without a Type attribute is treated as a string key.
                Type keyType = System.Type.GetType(keyElement.GetAttribute("Type"));
                if (null == keyType)
                {
                    // default key type is string
                    keyObject = "";
                    // String has no parameterless constructor, so it starts as an empty string;
                    // every other key type must have such a constructor for
                    // Activator.CreateInstance.
                    keyType = typeof(string);
                }
                else if (keyType == typeof(string))
                    keyObject = "";
                else
                    keyObject = Activator.CreateInstance(keyType);

                if (keyObject == null) return;
                // With a Value attribute, the key is converted from text. Otherwise the
                // default-constructed key is filled from nested Property children, so keys can be
                // complex objects.
                if (keyElement.HasAttribute("Value"))
                {
                    // Create key with string ctor
                    TypeConverter typeConverter = TypeDescriptor.GetConverter(keyType);
                    string keyValue = keyElement.GetAttribute("Value");
                    keyObject = typeConverter.ConvertFromString(keyValue);
                }
                else
                {
                    // Go on construction
                    System.Xml.XmlNodeList keyPropNodes = (keyElement.SelectNodes("Property"));
                    if (keyPropNodes == null) return;
                    // build up the key-object
                    BuildUpProperties(keyPropNodes, keyElement, keyObject, keyType);
                }

                // The Value child follows the same rules as the key: its Type defaults to string,
                // and it is built either from its Value attribute or from nested Property
                // elements.
                XmlElement valueElement = propertyElement.SelectSingleNode("Value") as System.Xml.XmlElement;
                if (valueElement == null) return;

                // invoke add
                Type valueType = System.Type.GetType(valueElement.GetAttribute("Type"));
                // Check Type for Null because of References
                if (null == valueType)
                {
                    valueType = typeof(string);
                }
                if (null == valueType)
                {
                    // default value type is string
                    valueType = typeof(string);
                    valueObject = "";
                }
                else
                {
                    if (valueType == typeof(string))
                    {
                        valueObject = "";
                    }
                    else
                    {
                        // Requires a parameterless constructor on the value type.
                        valueObject = Activator.CreateInstance(valueType);
                    }
                }

                if (keyObject == null) return;
                if (valueElement.HasAttribute("Value"))
                {
                    // Create value with string ctor
                    TypeConverter typeConverter = TypeDescriptor.GetConverter(valueType);
                    string keyValue = valueElement.GetAttribute("Value");
                    valueObject = typeConverter.ConvertFromString(keyValue);
                }
                else
                {
                    // Go on construction
                    System.Xml.XmlNodeList propNodes = (valueElement.SelectNodes("Property"));
                    if (propNodes == null) return;
                    // build up the value-object
                    BuildUpProperties(propNodes, valueElement, valueObject, valueType);
                }

                // A property that does not exist on the runtime type, or whose type has no Add
                // method, is skipped silently.
                System.Reflection.PropertyInfo pInfo = objectToBuild.GetType().GetProperty(propertyName);
                if (null == pInfo) return;
                // Add is looked up on the declared property type. If that type has several public
                // Add overloads, the lookup throws AmbiguousMatchException, which the catch
                // rewraps.
                System.Reflection.MethodInfo invokeMI = objectToBuild.GetType().GetProperty(propertyName).PropertyType.GetMethod("Add");
                if (null == invokeMI) return;
                Object obj = pInfo.GetValue(objectToBuild, null);
                // A null collection is replaced by a new one from the property type's
                // parameterless constructor, then read back so that Add acts on the stored
                // instance.
                if (obj == null)
                {
                    pInfo.SetValue(objectToBuild, Activator.CreateInstance(pInfo.PropertyType), null);
                    obj = pInfo.GetValue(objectToBuild, null);
                }

                // calling of Add()
                if (pInfo.PropertyType.GetInterface("IDictionary") == null)
                {
                    // The choice between one and two Add arguments uses the property's declared
                    // type, not the Type attribute that routed here. For example, a key of Type
                    // System.Int32 with Value 5 and a value text of abc calls Add(5, "abc") on a
                    // Dictionary property, but only Add("abc") on a List property, where the key
                    // is discarded.
                    invokeMI.Invoke(obj, new Object[] { valueObject });
                }
                else
                    invokeMI.Invoke(obj, new Object[] { keyObject, valueObject });

            }
            catch (Exception e)
            {
                // Rethrown as a plain Exception carrying the declared type and the original
                // message.
                throw new Exception("Fehler in BuildDictionaryProperties." + propertyType.ToString() + " " + e.Message);
            }
        }

        /// <summary>
        /// Sets one element of an array property: the Key child's Value gives the index and the
        /// Value child gives the element. arrayDimension, the count of same-named siblings, sizes
        /// the array only when the property is still null, so the first sibling creates the array
        /// and the later ones reuse it.
        /// </summary>
        private static void BuildCollectionProperties(Type objectToBuildType, Object objectToBuild, System.Xml.XmlElement propertyElement, Type propertyType, int arrayDimension)
        {
            string propertyName = "";
            try
            {
                int arrayIndex = -1;
                // Get info about the collection property
                propertyName = propertyElement.GetAttribute("Name");
                if (string.Empty == propertyName)
                    return;

                XmlElement indexElement = propertyElement.SelectSingleNode("Key") as System.Xml.XmlElement;
                if (indexElement == null) return;
                // The Key must carry a Value attribute. Text that does not parse as an integer
                // makes this element be skipped silently, while a missing attribute throws and is
                // rewrapped.
                if (false == Int32.TryParse(indexElement.Attributes["Value"].Value, out arrayIndex))
                    return;
                if (-1 == arrayIndex)
                    return;

                XmlElement valueElement = propertyElement.SelectSingleNode("Value") as System.Xml.XmlElement;
                if (valueElement == null) return;

                // The element type defaults to string when its Type attribute is missing or
                // unresolvable.
                Type valueType = System.Type.GetType(valueElement.GetAttribute("Type"));
                // Check Type for Null because of References
                if (null == valueType)
                {
                    valueType = typeof(string);
                }
                Object valueObject;
                if (null == valueType)
                {
                    // default value type is string
                    valueType = typeof(string);
                    valueObject = "";
                }
                else
                {
                    if (valueType == typeof(string))
                    {
                        valueObject = "";
                    }
                    else
                    {
                        valueObject = Activator.CreateInstance(valueType);
                    }
                }

                // Go on construction
                System.Xml.XmlNodeList propNodes = (valueElement.SelectNodes("Property"));
                if (propNodes == null) return;

                // With a Value attribute, the element is converted from text by the type's
                // converter; otherwise it is filled from nested Property children.
                if (valueElement.HasAttribute("Value"))
                {
                    // Create value with string ctor
                    TypeConverter typeConverter = TypeDescriptor.GetConverter(valueType);
                    string keyValue = valueElement.GetAttribute("Value");
                    valueObject = typeConverter.ConvertFromString(keyValue);
                }
                else
                {
                    // Go on construction
                    System.Xml.XmlNodeList propNodes2 = (valueElement.SelectNodes("Property"));
                    if (propNodes2 == null) return;
                    // build up the value-object
                    BuildUpProperties(propNodes2, valueElement, valueObject, valueType);
                }

                System.Reflection.PropertyInfo pInfo = objectToBuild.GetType().GetProperty(propertyName);
                if (null == pInfo) return;
                Object obj = pInfo.GetValue(objectToBuild, null);
                if (obj == null)
                {
                    // For an array type, the single int argument is the length. For example, two
                    // same-named elements with keys 0 and 5 create a two-slot array, and writing
                    // index 5 then throws, which the catch rewraps.
                    obj = Activator.CreateInstance(pInfo.PropertyType, new object[] { arrayDimension });
                    pInfo.SetValue(objectToBuild, obj, null);
                }
                // An int element is written through int[] directly; other elements go through
                // Array.SetValue, which throws for an index outside the array or an incompatible
                // element type.
                if (valueObject.GetType() == typeof(int))
                    (obj as int[])[arrayIndex] = (int)valueObject;
                else
                {
                    Array array = (Array)obj;
                    array.SetValue(valueObject, arrayIndex);
                }


            }
            catch
            {
                // Any failure becomes a plain Exception that names only the declared type.
                throw new Exception("Error in BuildCollectionProperties. " + propertyType.ToString());
            }
        }
    }
}
