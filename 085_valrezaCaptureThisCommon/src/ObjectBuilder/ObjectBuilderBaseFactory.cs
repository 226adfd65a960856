/*
 * Builds objects from XML settings elements by reflection. BuildUp resolves the target type,
 * either from the elementType argument or from the element's Type attribute, then creates or
 * reuses the instance and passes the element's Property children to BuildUpProperties.
 * BuildUpProperties gets a Type for each child through GetPropertyType and sends it to one of
 * three setters: BuildDictionaryProperties for dictionaries and non-array lists,
 * BuildCollectionProperties for arrays, and BuildProperties for everything else. The setters call
 * BuildUpProperties again for nested Property children, so a tree of elements fills a tree of
 * objects depth-first. Failures inside the setters are rethrown as ObjectBuilderException with the
 * Type and property name.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Xml;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Fuzzy;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common.Properties;

namespace valreza.CaptureThis.Common.ObjectBuilder
{
    /// <summary>
    /// the objectfactory for CaptureThis
    /// </summary>
    public static class ObjectBuilderBaseFactory
    {
        #region fields
        /// <summary>
        /// Shared logger for the warning about an empty property name and for errors that
        /// BuildProperties writes before rethrowing.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ObjectBuilderBaseFactory));

        /// <summary>
        /// Flags passed to Type.InvokeMember by the setters; SetProperty makes each call assign the
        /// named property from the single value in the args array.
        /// </summary>
        private static BindingFlags propertyFlags = BindingFlags.SetProperty;
        private static BindingFlags methodFlags = BindingFlags.InvokeMethod;
        #endregion fields

        /// <summary>
        /// Creates an Object from the given XmlElement
        /// </summary>
        /// <remarks>If you provide an existing object in objectToCreate it will fill the properties of that object.</remarks> 
        /// <typeparam name="T">ReturnType</typeparam>
        /// <param name="element">XmlElement</param>
        /// <param name="elementType">Type</param>
        /// <param name="objectToBuild">System.Object</param>
        /// <returns>T</returns>
        public static T BuildUp<T>(XmlElement element, Type elementType, object objectToBuild)
        {
            T _obj;
            XmlNodeList propertyNodes;
            Type _type;

            // GetAttribute returns an empty string when the attribute is absent, so the load only
            // happens when fileName is given. Assembly.Load takes an assembly name, and the
            // Assembly it returns is not kept.
            string fileName = element.GetAttribute("fileName");
            if ("" != fileName)
                Assembly.Load(fileName);

            // An explicit elementType wins over the XML; the Type attribute is read only when
            // elementType is null.
            _type = elementType;

            if (null == _type)
            {
                // Type.GetType returns null for a name it cannot resolve, which leads into the
                // fallback below.
                _type = Type.GetType(element.GetAttribute("Type"));

                if (null == _type)
                {
                    string currentType = element.GetAttribute("Type");
                    // Example: a Type of "valreza.Recognition.ImproveAndNormalize.Fuzzy.X,
                    // valreza.Recognition" is retried as
                    // "valreza.Recognition.ImproveAndNormalize.Fuzzy.X,
                    // valreza.CaptureThis.Common". Other unresolved names go straight to the
                    // exception.
                    if (! string.IsNullOrEmpty(currentType) && currentType.Contains("valreza.Recognition.ImproveAndNormalize.Fuzzy") && currentType.EndsWith(", valreza.Recognition"))
                    {
                        _type = Type.GetType(currentType.Replace(", valreza.Recognition", ", valreza.CaptureThis.Common"));
                    }

                    if (null == _type)
                    {
                        throw new ObjectBuilderException(
                            string.Format(Properties.Resources.ExceptionCannotCreateType, (element.ToString() + "," + element.OuterXml + "," + element.InnerXml)),
                            null, ExceptionHandlingDefaultActions.Log);
                    }
                }
            }

            // Without objectToBuild a new instance is made through the type's public parameterless
            // constructor. Otherwise the given object is cast to T and filled in place, and
            // properties the XML does not mention keep their values.
            if (objectToBuild == null)
            {
                _obj = (T)Activator.CreateInstance(_type);
            }
            else
            {
                _obj = (T)objectToBuild;
            }

            if (_obj == null)
                throw new ObjectBuilderException(
                    string.Format(Properties.Resources.ExceptionCannotCreateObject, (element.ToString() + "," + element.OuterXml + "," + element.InnerXml)),
                    null, ExceptionHandlingDefaultActions.Log);

            // Only direct Property children are selected here; deeper levels are reached through
            // the recursion in the setters.
            propertyNodes = element.SelectNodes("Property");
            BuildUpProperties(propertyNodes, element, _obj, _type);

            return _obj;
        }

        /// <summary>
        /// Creates an Object from the given XmlElement
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fileName"></param>
        /// <param name="propertyXPath"></param>
        /// <returns></returns>
        public static T BuildUp<T>(string fileName, string propertyXPath)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(fileName);

            XmlElement element = doc.SelectSingleNode(propertyXPath) as XmlElement;

            return BuildUp<T>(element, null);
        }

        /// <summary>
        /// Creates an Object from the given XmlElement
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="element"></param>
        /// <returns></returns>
        public static T BuildUp<T>(XmlElement element, Type elementType = null)
        {
            return BuildUp<T>(element, elementType, null);
        }

        /// <summary>
        /// The branch is chosen from the Type attribute of each Property element, not from the
        /// declared type of the target property. Example: a List of strings goes to
        /// BuildDictionaryProperties. An int array implements IList but has BaseType System.Array,
        /// so it falls through to the ICollection test and goes to BuildCollectionProperties.
        /// System.Int32 goes to BuildProperties.
        /// </summary>
        private static void BuildUpProperties(XmlNodeList propertyNodes, XmlNode parentNode, object objectToBuild, Type objectToBuildType)
        {
            if (propertyNodes == null)
                throw new ArgumentNullException("propertyNodes");

            foreach (XmlElement node in propertyNodes)
            {
                Type propertyType = GetPropertyType(node);

                // prüfen ob Property vom Typ IDictionary
                if ((propertyType.GetInterface("IDictionary") != null)
                    || ((propertyType.GetInterface("IList") != null) && (propertyType.BaseType != typeof(System.Array))))
                    BuildDictionaryProperties(objectToBuildType, objectToBuild, node, propertyType);
                else if (propertyType.GetInterface("ICollection") != null)
                {
                    // The number of sibling Property elements with this Name becomes the array
                    // length. Each of those elements carries one slot, so three elements named Ids
                    // create an array of length 3 on the first call and fill it over the three
                    // calls.
                    string propName = node.Attributes["Name"].Value;
                    XmlNodeList propList = parentNode.SelectNodes("Property[@Name='" + propName + "']");
                    BuildCollectionProperties(objectToBuildType, objectToBuild, node, propertyType, propList.Count);
                }
                else
                    BuildProperties(objectToBuildType, objectToBuild, node, propertyType);
            }
        }

        /// <summary>
        /// Names that start with one of the three valreza.Recognition prefixes map to the local
        /// FieldType, SecurityStageType and KeywordType, whatever assembly part follows. Any other
        /// name goes to Type.GetType. A name that does not resolve falls back to string, so an
        /// unknown type is handled as a plain text property.
        /// </summary>
        private static Type GetPropertyType(XmlElement propertyElement)
        {
            if (propertyElement == null)
                throw new ArgumentNullException("propertyElement");

            Type propertyType;
            var xmlTypeAttribute = propertyElement.GetAttribute("Type");
            
            if (xmlTypeAttribute.StartsWith("valreza.Recognition.FieldType"))
            {
                propertyType = typeof (FieldType);
            }
            else if (xmlTypeAttribute.StartsWith(
                "valreza.Recognition.ImproveAndNormalize.FuzzyImprovement.SecurityStageType"))
            {
                propertyType = typeof (SecurityStageType);
            }
            else if (xmlTypeAttribute.StartsWith("valreza.Recognition.KeywordType"))
            {
                propertyType = typeof (KeywordType);
            }
            else
            {
                propertyType = Type.GetType(propertyElement.GetAttribute("Type"));
            }

            return propertyType ?? typeof (string);
        }

        /// <summary>
        /// Sets one property in one of three ways: a Rectangle from its Value string, any property
        /// that has a Value attribute through the TypeConverter of propertyType, and otherwise a
        /// nested object filled from the element's own Property children. The property is looked up
        /// on the runtime type of objectToBuild but assigned through objectToBuildType, so both
        /// must expose it.
        /// </summary>
        private static void BuildProperties(Type objectToBuildType, object objectToBuild, XmlElement propertyElement, Type propertyType)
        {
            string propertyName = "";
            try
            {
                propertyName = propertyElement.GetAttribute("Name");

                // An empty name only logs a warning and does not stop processing here.
                if (string.Empty == propertyName) _log.Warn("propertyName is emtpy");

                var propInfo = objectToBuild.GetType().GetProperty(propertyName);

                // A name the target does not have is logged and skipped, so unknown entries in the
                // XML do not abort the build.
                if (null == propInfo)
                {
                    _log.Error("propertyInfo is null" + propertyName);
                    return;
                }

                // The current value is read first, so a nested object already on the target is
                // filled rather than replaced.
                object oldInstance = propInfo.GetValue(objectToBuild, null);
                // This test uses the declared property type, not the Type attribute, and parses
                // Value with the ToRectangle extension.
                if (propInfo.PropertyType == typeof(Rectangle))
                {
                    string val = propertyElement.GetAttribute("Value");
                    object[] args = new object[] { val.ToRectangle() };
                    objectToBuildType.InvokeMember(propertyName, propertyFlags, null,
                        objectToBuild, args);
                }
                else if (propertyElement.HasAttribute("Value"))
                {
                    // Example: Type System.Int32 with Value 5 selects Int32Converter, which
                    // returns a boxed 5 for InvokeMember to assign. Conversion uses ScriptCulture,
                    // so culture-sensitive values must be written in that culture's format.
                    TypeConverter _typeConverter = TypeDescriptor.GetConverter(propertyType);
                    string val = propertyElement.GetAttribute("Value");

                    object[] args = new object[] {_typeConverter.ConvertFromString(null, ScriptCulture, val)};
                    objectToBuildType.InvokeMember(propertyName, propertyFlags, null,
                                             objectToBuild, args);
                }
                else
                {
                    // string has no parameterless constructor, so a null string property with no
                    // Value is left null instead of being created below.
                    if (oldInstance == null && propertyType == typeof(string))
                    {
                        return;
                    }

                    if (oldInstance == null)
                    {
                        // property is still null, create a new instance
                        oldInstance = System.Activator.CreateInstance(propertyType);
                    }

                    // object has no attribute Value, the values are stored as a sub-list

                    XmlNodeList subNodes = propertyElement.SelectNodes("Property");
                    // The recursion fills the nested object using propertyType, the type named in
                    // the XML, as its type.
                    BuildUpProperties(subNodes, propertyElement, oldInstance, propertyType);

                    // The value must be assigned back. A newly created instance is not yet
                    // attached to the target, and a value-type property returns a boxed copy whose
                    // changes would otherwise be lost.
                    object[] args = new object[] { oldInstance };
                    objectToBuildType.InvokeMember(propertyName, propertyFlags, null,
                        objectToBuild, args);
                }
            }
            catch (Exception exc)
            {
                // Every failure, including converter and reflection errors, is logged and then
                // rethrown wrapped with the Type and property name.
                _log.Error("Error in BuildProperties.", exc);
                throw new ObjectBuilderException("Error in BuildProperties." + propertyType + " " + propertyName, exc, ExceptionHandlingDefaultActions.LogAndThrow);
            }
        }

        /// <summary>
        /// Culture with LCID 1031, used for all Value conversions in BuildProperties. A new
        /// CultureInfo is created on every access.
        /// </summary>
        public static CultureInfo ScriptCulture => new CultureInfo(1031);

        /// <summary>
        /// Adds one entry to a dictionary or list property from a Property element that has Key and
        /// Value children. Each Property element adds one entry, so several elements with the same
        /// Name accumulate in the same collection. Example: a Key of Type System.Int32 with Value 3
        /// and a Value of Type System.String with Value abc call Add(3, "abc") on a dictionary. For
        /// a list the key is still built, but only Add(value) is called.
        /// </summary>
        private static void BuildDictionaryProperties(Type objectToBuildType, object objectToBuild, XmlElement propertyElement, Type propertyType)
        {
            string propertyName = "";
            
            try
            {
                #region prepare propertyName
                propertyName = propertyElement.GetAttribute("Name");

                // A missing Name, Key or Value element makes the method return silently and leaves
                // the target unchanged.
                if (string.Empty == propertyName) return;
                #endregion prepare propertyName

                #region prepare key
                object key;

                XmlElement keyElement = propertyElement.SelectSingleNode("Key") as XmlElement;
                if (keyElement == null) return;

                // An unresolved key type falls back to string. Any other key type needs a
                // parameterless constructor for Activator.CreateInstance.
                Type keyType = Type.GetType(keyElement.GetAttribute("Type"));
                if (null == keyType)
                {
                    keyType = typeof(string);
                    key = "";
                }
                else if (keyType == typeof(string))
                    key = "";
                else
                    key = Activator.CreateInstance(keyType);

                if (key == null) return;

                // No culture argument is passed here, whereas BuildProperties converts with
                // ScriptCulture.
                if (keyElement.HasAttribute("Value"))
                {
                    TypeConverter _typeConverter = TypeDescriptor.GetConverter(keyType);
                    string val = keyElement.GetAttribute("Value");

                    key = _typeConverter.ConvertFromString(val);
                }
                else
                {
                    // Without a Value attribute the key instance is filled from its nested
                    // Property children.
                    XmlNodeList subNodes = keyElement.SelectNodes("Property");
                    if (subNodes == null) return;
                    BuildUpProperties(subNodes, keyElement, key, keyType);
                }
                #endregion prepare key

                #region prepare value
                object value;

                XmlElement valueElement = propertyElement.SelectSingleNode("Value") as XmlElement;
                if (valueElement == null) return;

                Type valueType = Type.GetType(valueElement.GetAttribute("Type"));
                if (null == valueType)
                    valueType = typeof(string);

                if (null == valueType)
                {
                    valueType = typeof(string);
                    value = "";
                }
                else if (valueType == typeof(string))
                    value = "";
                else
                    value = Activator.CreateInstance(valueType);

                if (key == null) return;

                if (valueElement.HasAttribute("Value"))
                {
                    TypeConverter _typeConverter = TypeDescriptor.GetConverter(valueType);
                    string val = valueElement.GetAttribute("Value");

                    value = _typeConverter.ConvertFromString(val);
                }
                else
                {
                    XmlNodeList subNodes = valueElement.SelectNodes("Property");
                    if (subNodes == null) return;
                    BuildUpProperties(subNodes, valueElement, value, valueType);
                }
                #endregion prepare value

                // The property is looked up by name on the runtime type of objectToBuild. A
                // missing property, or a property type without an Add method, skips the entry.
                PropertyInfo modelPI = objectToBuild.GetType().GetProperty(propertyName);
                if (null == modelPI) return;

                // get Method Add of type Dictionary<TKey, TValue>
                MethodInfo miAdd = objectToBuild.GetType().GetProperty(propertyName).PropertyType.GetMethod("Add");
                if (null == miAdd) return;
                // get Property of property of our properytType, e.g. 'ValuesList'...
                object oldInstance = modelPI.GetValue(objectToBuild, null);

                // A null collection property is first replaced by a new instance of its declared
                // type. It is then read back, so the Add below goes to the object the target now
                // holds.
                if (oldInstance == null)
                {
                    // property has to create
                    modelPI.SetValue(objectToBuild, Activator.CreateInstance(modelPI.PropertyType), null);
                    oldInstance = modelPI.GetValue(objectToBuild, null);
                }

                // Non-dictionary collections such as lists receive only the value, and
                // dictionaries receive key and value. Adding a key that is already present throws,
                // and that error is wrapped below.
                if (modelPI.PropertyType.GetInterface("IDictionary") == null)
                {
                    miAdd.Invoke(oldInstance, new[] { value });
                }
                else // IDictionary
                {
                    miAdd.Invoke(oldInstance, new[] { key, value });
                }
            }
            catch (Exception exc)
            {
                // Any failure is rethrown wrapped with the Type and property name.
                throw new ObjectBuilderException("Fehler in BuildDictionaryProperties." + propertyType + " " + propertyName, exc, ExceptionHandlingDefaultActions.LogAndThrow);
            }
        }

        /// <summary>
        /// Sets one element of an array property from a Property element whose Key Value is the
        /// index and whose Value holds the item. arrayDimension is used only while the array is
        /// still null. Example: three elements named Ids with keys 0, 1 and 2 and Int32 values
        /// create an int[3] on the first call and fill slots 0, 1 and 2.
        /// </summary>
        private static void BuildCollectionProperties(Type objectToBuildType, object objectToBuild,
            XmlElement propertyElement, Type propertyType, int arrayDimension)
        {
            string propertyName = "";
            try
            {
                int keyIndex = -1;
                
                #region prepare propertyName
                propertyName = propertyElement.GetAttribute("Name");

                if (string.Empty == propertyName) return;
                #endregion prepare propertyName

                #region prepare key
                XmlElement keyElement = propertyElement.SelectSingleNode("Key") as XmlElement;
                if (keyElement == null) return;

                // The Key must carry an integer Value attribute. A non-numeric value skips the
                // entry, and a missing attribute throws, which is wrapped below.
                if (!int.TryParse(keyElement.Attributes["Value"].Value, out keyIndex)) return;
                // An index of -1 is treated as no index, and the entry is skipped.
                if (-1 == keyIndex) return;

                #endregion prepare key

                #region prepare value
                object value;

                XmlElement valueElement = propertyElement.SelectSingleNode("Value") as XmlElement;
                if (valueElement == null) return;

                Type valueType = Type.GetType(valueElement.GetAttribute("Type"));
                if (null == valueType)
                    valueType = typeof(string);

                if (null == valueType)
                {
                    valueType = typeof(string);
                    value = "";
                }
                else if (valueType == typeof(string))
                    value = "";
                else
                    value = Activator.CreateInstance(valueType);

                XmlNodeList subNodes = valueElement.SelectNodes("Property");
                if (subNodes == null) return;

                // A Value attribute is converted through the TypeConverter of the value type.
                // Otherwise the item is filled from nested Property children, as in the dictionary
                // case.
                if (valueElement.HasAttribute("Value"))
                {
                    TypeConverter _typeConverter = TypeDescriptor.GetConverter(valueType);
                    string val = valueElement.GetAttribute("Value");

                    value = _typeConverter.ConvertFromString(val);
                }
                else
                {
                    XmlNodeList subnodes = valueElement.SelectNodes("Property");
                    if (subnodes == null) return;
                    BuildUpProperties(subnodes, valueElement, value, valueType);
                }

                #endregion prepare value

                PropertyInfo modelPI = objectToBuild.GetType().GetProperty(propertyName);
                if (null == modelPI) return;
                object oldInstance = modelPI.GetValue(objectToBuild, null);

                // Activator.CreateInstance on an array type with one int argument creates an array
                // of that length. The new array is stored on the target before any slot is filled.
                if (oldInstance == null)
                {
                    // property has to create

                    oldInstance = Activator.CreateInstance(modelPI.PropertyType,
                        new object[] { arrayDimension });
                    modelPI.SetValue(objectToBuild, oldInstance, null);
                }

                // Int values are written through a typed int[] cast, and all other values go
                // through Array.SetValue. An index outside the array length throws, and that error
                // is wrapped below.
                if (value.GetType() == typeof(int))
                {
                    (oldInstance as int[])[keyIndex] = (int)value;
                }
                else
                {
                    Array propArray = (Array)oldInstance;
                    propArray.SetValue(value, (int)keyIndex);
                }
            }
            catch (Exception exc)
            {
                throw new ObjectBuilderException("Error in BuildCollectionProperties. " + propertyType + " " + propertyName, exc, ExceptionHandlingDefaultActions.LogAndThrow);
            }
        }
    }

}
