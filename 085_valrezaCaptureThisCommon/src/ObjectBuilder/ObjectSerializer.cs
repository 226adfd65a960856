/*
 * Writes an object graph to an XML document of Property elements, using the same Property, Key and
 * Value layout that ObjectBuilderBaseFactory reads. Serialize creates a root element named by head
 * and adds a Property element for the object itself. It then calls serializeProperties, which
 * reflects over public properties and uses each property's SerializeToScriptAttribute to decide
 * what to write. Simple values become Property elements with Name, Value and Type, nested objects
 * recurse, and collections become one Property element per item, each holding Key and Value
 * children. The document is written to disk only when a file name is given.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Xml;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.Extensions;

namespace valreza.CaptureThis.Common.ObjectBuilder
{
    /// <summary>
    /// serializer to produce the "settings.script" in the normalization-workdir
    /// </summary>
    public static class ObjectSerializer
    {
        #region serialize

        #region methods
        /// <summary>
        /// serializes the given object to xml
        /// </summary>
        /// <param name="fileName">filename to serialize object</param>
        /// <param name="head">headerelement</param>
        /// <param name="mainProperty">mainproperty to serialize</param>
        /// <param name="objToSerialize">sourceobject</param>
        public static void Serialize(string fileName, string head, string mainProperty,
            object objToSerialize)
        {
            XmlElement rootElement, propertyRootElement;
            XmlDocument doc = new XmlDocument();
            rootElement = doc.CreateElement("", head, "");
            // The root carries its own name in a lower-case name attribute, unlike the Name
            // attributes of the Property elements below it.
            AddAttribute("name", head, rootElement, doc);
            doc.AppendChild(rootElement);

            // type of object is set here
            propertyRootElement =
                createPropertyElement(objToSerialize.GetType().Name, null, objToSerialize, rootElement,
                 doc);

            // CheckAttrib true means that only properties marked with SerializeToScriptAttribute
            // are written at the top level.
            serializeProperties(objToSerialize, null, propertyRootElement, doc, true);

            // With a null or empty fileName the document is built and then discarded.
            if (!string.IsNullOrEmpty(fileName))
            {
                doc.Save(fileName);
            }
        }

        /// <summary>
        /// createArrayProperty
        /// </summary>
        /// <param name="PropertyName"></param>
        /// <param name="PropertyIndex"></param>
        /// <param name="CollectionType"></param>
        /// <param name="ScriptCaption"></param>
        /// <param name="IndexValueType"></param>
        /// <param name="doc"></param>
        /// <param name="valueElement"></param>
        /// <returns></returns>
        private static XmlElement createListProperty(string PropertyName, int PropertyIndex,
            Type CollectionType, string ScriptCaption, Type IndexValueType, XmlDocument doc,
            ref XmlElement valueElement)
        {
            // Builds a Property element for one list item. It carries Name, ScriptCaption and the
            // collection's assembly-qualified Type, a Key child with the index and Type
            // System.Int32, and an empty Value child typed with IndexValueType. The Value element
            // is handed back through valueElement so the item's content can be added to it.
            XmlElement ArrayElement = doc.CreateElement("Property");
            AddAttribute("Name", PropertyName, ArrayElement, doc);

            AddAttribute("ScriptCaption", ScriptCaption, ArrayElement, doc);

            // type of list is set here
            AddAttribute("Type", CollectionType.AssemblyQualifiedName, ArrayElement, doc);

            XmlElement KeyElement = doc.CreateElement("Key");
            AddAttribute("Value", PropertyIndex.ToString(), KeyElement, doc);
            AddAttribute("Type", typeof(int).ToString(), KeyElement, doc);
            ArrayElement.AppendChild(KeyElement);

            valueElement = doc.CreateElement("Value");

            // type of index-value is set here
            AddAttribute("Type", IndexValueType.AssemblyQualifiedName, valueElement, doc);
            ArrayElement.AppendChild(valueElement);
            PropertyIndex++;

            return ArrayElement;
        }

        /// <summary>
        /// addAttribute
        /// </summary>
        /// <param name="name"></param>
        /// <param name="contents"></param>
        /// <param name="element"></param>
        /// <param name="doc"></param>
        private static void AddAttribute(string name, string contents, XmlElement element, XmlDocument doc)
        {
            // The attribute is created through doc so that it belongs to the same document as the
            // element it is appended to.
            XmlAttribute x = doc.CreateAttribute(name);
            x.Value = contents;

            element.Attributes.Append(x);
        }

        /// <summary>
        /// serializeObject
        /// </summary>
        /// <param name="obj">obj</param>
        /// <param name="name">name</param>
        /// <param name="serializeTo">type of node</param>
        /// <param name="element">element</param>
        /// <param name="doc">doc</param>
        private static void serializeObject(object obj, string name, System.Type serializeTo, XmlElement element,
            XmlDocument doc)
        {
            // A null value writes nothing, so the property is absent from the XML and a later
            // build leaves it at its default. Value is obj.ToString(), and Type is serializeTo
            // when the attribute supplied one, otherwise the runtime type.
            if (obj != null)
            {
                if (serializeTo == null)
                    serializeTo = obj.GetType();

                var xProp = doc.CreateElement("Property");
                AddAttribute("Name", name, xProp, doc);
                AddAttribute("Value", obj.ToString(), xProp, doc);
                AddAttribute("Type", serializeTo.AssemblyQualifiedName, xProp, doc);
                element.AppendChild(xProp);
            }
        }

        /// <summary>
        /// serializeCollectionObject
        /// </summary>
        /// <param name="obj">obj</param>
        /// <param name="name">name</param>
        /// <param name="index">index</param>
        /// <param name="serializeTo">serializeTo</param>
        /// <param name="element">element</param>
        /// <param name="doc">doc</param>
        private static void serializeCollectionObject(object obj, string name, int index, System.Type serializeTo,
            XmlElement element, XmlDocument doc)
        {
            // Writes one collection item as Key and Value children of the item's Property element.
            // Example: the int 7 at index 2 gives a Key with Value 2 and a Value with
            // System.Int32's assembly-qualified Type and Value 7.
            if (obj != null)
            {
                if (serializeTo == null)
                    serializeTo = obj.GetType();

                XmlElement KeyElement = doc.CreateElement("Key");
                AddAttribute("Value", index.ToString(), KeyElement, doc);
                element.AppendChild(KeyElement);

                XmlElement ValueElement = doc.CreateElement("Value");
                AddAttribute("Type", serializeTo.AssemblyQualifiedName, ValueElement, doc);
                // The double negation reduces to "primitive or value type, or string". Only these
                // get a Value attribute; other objects are written through their nested
                // properties.
                if (!(!obj.GetType().IsPrimitive && !obj.GetType().IsValueType) || obj.GetType() == typeof(string))
                {
                    AddAttribute("Value", obj.ToString(), ValueElement, doc);
                }
                element.AppendChild(ValueElement);

                // This also runs for primitives and strings. Their public properties carry no
                // SerializeToScriptAttribute, so with CheckAttrib true nothing is added for them.
                serializeProperties(obj, null, ValueElement, doc, true);
            }
        }
        
        /// <summary>
        /// createCollectionPropertyElement
        /// </summary>
        /// <param name="PropertyName">PropertyName</param>
        /// <param name="serializeTo">serializeTo</param>
        /// <param name="obj">obj</param>
        /// <param name="BaseElement">BaseElement</param>
        /// <param name="doc">doc</param>
        /// <returns></returns>
        private static XmlElement createCollectionPropertyElement(string PropertyName, int index, System.Type serializeTo,
            object obj, XmlElement BaseElement, XmlDocument doc)
        {
            // Like serializeCollectionObject, but it always writes obj.ToString() as the Value. It
            // returns the Value element so the item's properties can be nested under it. A null
            // item writes nothing and returns null.
            if (obj != null)
            {
                if (serializeTo == null)
                    serializeTo = obj.GetType();

                XmlElement KeyElement = doc.CreateElement("Key");
                AddAttribute("Value", index.ToString(), KeyElement, doc);
                BaseElement.AppendChild(KeyElement);

                XmlElement ValueElement = doc.CreateElement("Value");
                AddAttribute("Type", serializeTo.AssemblyQualifiedName, ValueElement, doc);
                AddAttribute("Value", obj.ToString(), ValueElement, doc);
                BaseElement.AppendChild(ValueElement);
                return ValueElement;
            }
            else
            {
                return null;
            }
        }
        
        /// <summary>
        /// createPropertyElement
        /// </summary>
        /// <param name="PropertyName"></param>
        /// <param name="serializeTo"></param>
        /// <param name="obj"></param>
        /// <param name="BaseElement"></param>
        /// <param name="doc"></param>
        /// <returns></returns>
        private static XmlElement createPropertyElement(string PropertyName, System.Type serializeTo,
            object obj, XmlElement BaseElement, XmlDocument doc)
        {
            // The Type attribute here comes from the GetTypeName extension rather than
            // AssemblyQualifiedName, and no Value is written; the returned element is the parent
            // for nested properties. A null object writes nothing and returns null, and
            // serializeProperties then ignores that call because its source is also null.
            if (obj != null)
            {
                if (serializeTo == null)
                    serializeTo = obj.GetType();

                var xProp = doc.CreateElement("Property");
                AddAttribute("Name", PropertyName, xProp, doc);
                AddAttribute("Type", serializeTo.GetTypeName(), xProp, doc);
                BaseElement.AppendChild(xProp);
                return xProp;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// serializeProperties
        /// </summary>
        /// <param name="source">source</param>
        /// <param name="serializeTo">serializeTo</param>
        /// <param name="PropertyElement">PropertyElement</param>
        /// <param name="doc">doc</param>
        /// <param name="CheckAttrib">CheckAttrib</param>
        private static void serializeProperties(object source, System.Type serializeTo,
                                                XmlElement PropertyElement, XmlDocument doc,
                                                bool CheckAttrib)
        {
            // Reads SerializeToScriptAttribute from each public property of the source's runtime
            // type. With CheckAttrib true only attributed properties are written; with false every
            // property is. HasProperties chooses between recursing into the value and writing it
            // flat, CheckAttributesinSubProperties becomes CheckAttrib for the recursion, and
            // SerializeTo overrides the Type that is written.
            var serAttr = typeof(SerializeToScriptAttribute);

            if (source != null)
            {
                if (serializeTo == null)
                    serializeTo = source.GetType();

                PropertyInfo[] pInfo = source.GetType().GetProperties();

                foreach (var pi in pInfo)
                {
                    object[] custAtts = pi.GetCustomAttributes(serAttr, false);

                    if (custAtts.Length > 0 || !CheckAttrib)
                    {
                        bool has = false;
                        bool propCheckAttrib = CheckAttrib;
                        Type serFieldTypeTo = null;

                        // has stays false when the attribute is absent, and that keeps custAtts[0]
                        // from being read in the branches below when CheckAttrib is false.
                        if (custAtts.Length > 0)
                        {
                            has = ((SerializeToScriptAttribute)custAtts[0]).HasProperties;
                            propCheckAttrib = ((SerializeToScriptAttribute)custAtts[0]).CheckAttributesinSubProperties;
                            serFieldTypeTo = ((SerializeToScriptAttribute)custAtts[0]).SerializeTo;
                        }

                        // Collection
                        if (pi.PropertyType.GetInterface("ICollection") != null)
                        {
                            var paramInfo = pi.GetIndexParameters();

                            // Each item gets its own Property element named after the property, so
                            // three items give three sibling elements with the same Name and Key
                            // values 0, 1 and 2. The element's Type is SerializeTo if given,
                            // otherwise the collection's runtime type, not the item's. A null
                            // collection writes nothing.
                            object value = pi.GetValue(source, null);
                            int index = 0;

                            if (value != null)
                            {
                                foreach (var o in ((ICollection)value))
                                {
                                    var arrayPropElement = createPropertyElement(pi.Name, serFieldTypeTo, value, PropertyElement, doc);

                                    // With HasProperties the item's ToString becomes the Value,
                                    // and its properties are nested under the Value element using
                                    // the attribute's sub-property setting.
                                    if (has)
                                    {
                                        XmlElement collectionPropElement = createCollectionPropertyElement(pi.Name, index,
                                                                    ((SerializeToScriptAttribute)custAtts[0]).SerializeTo,
                                                                    o, arrayPropElement, doc);
                                        serializeProperties(o, serFieldTypeTo, collectionPropElement, doc, propCheckAttrib);
                                    }
                                    else
                                    {
                                        serializeCollectionObject(o, pi.Name, index,
                                            serFieldTypeTo, arrayPropElement, doc);
                                    }

                                    index++;
                                }
                            }
                        }
                        else if (pi.GetIndexParameters().Length == 0)
                        {
                            // Indexers never reach this point because of the test above; GetValue
                            // with no index arguments cannot read them.
                            object fieldData = pi.GetValue(source, null);

                            if (has)
                            {
                                XmlElement subPropElement = createPropertyElement(pi.Name,
                                                                ((SerializeToScriptAttribute)custAtts[0]).SerializeTo,
                                                                fieldData, PropertyElement, doc);

                                serializeProperties(fieldData, serFieldTypeTo, subPropElement, doc, propCheckAttrib);
                            }
                            else
                            {
                                serializeObject(fieldData, pi.Name, serFieldTypeTo, PropertyElement, doc);
                            }
                        }
                    }
                }
            }
        }
        #endregion methods
        #endregion serialize
    }
}
