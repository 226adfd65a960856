/*
 * Builds the list of FieldType objects from an XML description. A DefaultFieldtypes.xml in the
 * current working directory is preferred over the string in Resources.DefaultFieldtypes. Each
 * direct Fieldtype child of the root becomes one of three kinds of field type, chosen by its
 * attributes and child elements, and may also get a value list built from a nested ValueList
 * element. Formats come from DefaultFormatCreator, either its defaults or a separate formats file,
 * and are attached to format field types by internal-name prefix. Special formats are put together
 * from character classes, regex lists and an OCR normalization type loaded by name. A missing
 * required attribute or section throws and stops the whole build rather than skipping the element.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.CaptureIntelligence.Services.FormatProvider;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater
{
    public static class FieldTypeCreator
    {
        /// <summary>
        /// Shared logger for the name of the file being read and for prefixes that match no format.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(FieldTypeCreator));

        public static List<FieldType> CreateDefaultFieldtypes()
        {
            // Resolved against the process working directory, not the executable's folder, so the
            // override file is found only when the updater is started from the folder that holds
            // it.
            string currentPath = Directory.GetCurrentDirectory(); 
            string defaultFieldTypesFile = Path.Combine(currentPath, "DefaultFieldtypes.xml");
            // An existing file wins entirely and the resource is not read. Neither path passes a
            // formats file, so the default formats are used either way.
            if (File.Exists(defaultFieldTypesFile))
            {
                return CreateDefaultFieldtypesFromXmlFile(defaultFieldTypesFile);
            }

            var defaultFieldtypesString = Resources.DefaultFieldtypes;
            return CreateDefaultFieldtypesFromXmlString(defaultFieldtypesString);
        }

        public static List<FieldType> CreateDefaultFieldtypesFromXmlString(string defaultFieldtypesString)
        {
            // XElement.Parse throws on malformed XML. Because no formats file is given, the
            // default formats are always used on this path.
            XElement root = XElement.Parse(defaultFieldtypesString);
            return CreateDefaultFieldtypes(root);
        }

        /// <summary>
        /// formatsXmlFile is optional; a null, empty or whitespace value falls back to
        /// DefaultFormatCreator's built-in formats.
        /// </summary>
        public static List<FieldType> CreateDefaultFieldtypesFromXmlFile(string fieldTypeXmlFile, string formatsXmlFile = null)
        {
            _log.InfoFormat("Read from File: {0}",fieldTypeXmlFile);
            // XElement.Load throws if the file is missing or malformed, so an unreadable file
            // aborts the build instead of producing an empty list.
            XElement root = XElement.Load(fieldTypeXmlFile);
            return CreateDefaultFieldtypes(root, formatsXmlFile);
        }

        private static List<FieldType> CreateDefaultFieldtypes(XElement root, string formatsXmlFile=null)
        {
            var ret = new List<FieldType>();

            // Only direct children named exactly Fieldtype are read, with case mattering; deeper
            // or differently cased elements are ignored. A root without such children gives an
            // empty list.
            var fieldtypeElements = root.Elements("Fieldtype");
            // Formats are loaded once, before the loop, so every field type in the document is
            // matched against the same list.
            var formatCreator = new DefaultFormatCreator();
            List<Format> allFormats;
            if (string.IsNullOrWhiteSpace(formatsXmlFile))
                allFormats = formatCreator.CreateDefaultFormats(); 
            else
                allFormats = formatCreator.LoadFormatsFromXMLFile(formatsXmlFile);

            foreach (var element in fieldtypeElements)
            {
                FieldType fieldType = BuildFieldtypeFromXMLElement(element, allFormats);
                // The value list is set after the build, so any of the three kinds can carry one.
                // It stays null when the element has no ValueList child, and it is named from the
                // field type's Name.
                fieldType.LinkedValueList = BuildValueListFromXMLElement(element, fieldType.Name);
                ret.Add(fieldType);
            }

            return ret;
        }

        private static FieldType BuildFieldtypeFromXMLElement(XElement element, List<Format> allFormats)
        {
            // The order decides the kind. A FormatPrefix attribute wins even if a SpecialFormat
            // child is also present, then SpecialFormat is checked, and otherwise a plain format
            // field type is built.
            if (element.Attribute("FormatPrefix") != null)
                return BuildFormatFieldtypeFromXMLElement(element,allFormats);
            if( element.Element("SpecialFormat")!= null)
                return BuildSpecialFormatFieldtypeFromXMLElement(element);
            return BuildDefaultFieldtypeFromXMLElement(element);
        }

        private static FieldType BuildDefaultFieldtypeFromXMLElement(XElement element)
        {
            string typeInternalName = element.Attribute("InternalName").Value;
            string typeName = element.Attribute("Name").Value;
            // Gives a FormatFieldType in the Format category with no assigned formats and no
            // ValueTypeName. InternalName and Name are required; a missing one makes .Value throw
            // a NullReferenceException.
            FieldType fieldType = new FormatFieldType
            {
                Name = typeName,
                InternalName = typeInternalName,
                Category = FieldTypeCategory.GetCategory(FieldTypeCategory.FieldTypeCategoryEnum.Format),
            };
            return fieldType;
        }

        /// <summary>
        /// Baut eine Valuelist anhand der angegebenen XML Daten.
        /// </summary>
        /// <param name="element">XElement aus welchem die Werteliste gelesen wird.</param>
        /// <param name="typeName">wird für den Namen der Werteliste verwendet.</param>
        /// <returns></returns>
        private static ValueList BuildValueListFromXMLElement(XElement element, string typeName)
        {
            // Only a direct ValueList child counts.
            XElement valuelist = element.Element("ValueList");
            if (valuelist == null) return null;

            // For a field type named "Amount" the list is named "Amount Werteliste".
            ValueList newValuelist = new ValueList
            {
                Name = typeName + " Werteliste",
            };


            //Columns in Xml? and add
            XElement columnsElement = valuelist.Element("Columns");
            // A ValueList without a Columns section aborts the whole build. Columns are registered
            // in document order before any cell looks up its index.
            if (columnsElement == null) throw new InvalidOperationException("XML file incorrect");
            foreach (var columnElement in columnsElement.Elements("Column"))
            {
                newValuelist.AddColumn(columnElement.Attribute("Name").Value);
            }
            //Rows in Xml? and add
            XElement rowsElement = valuelist.Element("Rows");
            // Rows is required even when there are no rows; an empty Rows element gives a list
            // with columns but no rows.
            if (rowsElement == null) throw new InvalidOperationException("XML file incorrect");

            foreach (var rowElement in rowsElement.Elements("Row"))
            {
                ValueListRow row = new ValueListRow
                {
                    State = ValueListElementDataState.New,
                };
                foreach (var cell in rowElement.Elements("Cell"))
                {
                    // Each cell is stored under the index of the column named by its ColumnName
                    // attribute, so the order of cells inside a Row does not matter. ColumnName
                    // and Value must both be present.
                    int columnIndex = newValuelist.GetColumnIndex(cell.Attribute("ColumnName").Value, true);
                    row.Values.Add(columnIndex, cell.Attribute("Value").Value);
                }

                // Rows are added in document order, and each row starts in the New state.
                newValuelist.RowsForDb.Add(row);
            }

            return newValuelist;
        }


        /// <summary>
        /// Baut einen Fieldtype mit FormatFieldtype
        /// <example>Example configuration: <code>
        /// &lt;Fieldtype FormatPrefix="Numeral" DotNetType="System.Decimal" Name="€-Bf (Nettodecimal)" InternalName="BDm_NetDecimal" /&gt;
        /// </code></example>
        /// </summary>
        /// <param name="element">XElement of the Fieldtype</param>
        /// <param name="allFormats">a list with all formats</param>
        /// <returns>Fieldtype</returns>
        private static FormatFieldType BuildFormatFieldtypeFromXMLElement(XElement element,List<Format> allFormats)
        {
            // InternalName, Name and FormatPrefix are required; DotNetType is the only optional
            // attribute.
            string typeInternalName = element.Attribute("InternalName").Value;
            string typeName = element.Attribute("Name").Value;
            string formatInternalNamePrefix = element.Attribute("FormatPrefix").Value;
            string typeValueTypeName = null;
            // Without DotNetType, ValueTypeName stays null.
            if (element.Attribute("DotNetType") != null)
            {
                typeValueTypeName = element.Attribute("DotNetType").Value;
            }

            FormatFieldType fieldType = new FormatFieldType
            {
                Name = typeName,
                InternalName = typeInternalName,
                Category = FieldTypeCategory.GetCategory(FieldTypeCategory.FieldTypeCategoryEnum.Format),
                ValueTypeName = typeValueTypeName
            };

            
            // This is an ordinal, case-sensitive prefix match. For example, the prefix "Numeral"
            // picks "NumeralDecimal" but not "numeralDecimal", and an empty FormatPrefix matches
            // every format. The query is lazy, so it is evaluated by both Any and the loop.
            var formatsToAssign = allFormats.Where(v => v.InternalName.StartsWith(formatInternalNamePrefix, StringComparison.Ordinal));
            if (formatsToAssign.Any())
            {
                foreach (var format in formatsToAssign)
                {
                    fieldType.AssignedFormats.Add(format);
                }
            }
            else
            {
                // No match is not an error: the warning is logged and the field type is returned
                // with no formats.
                _log.WarnFormat("Für den den InternalNamePrefix {0} sind keine Formate vorhanden!", formatInternalNamePrefix);
            }

            return fieldType;
        }

        /// <summary>
        /// Baut einen Fieldtype mit SpecialFormatFieldtype
        /// <example>Example configuration: <code>
        ///  &lt;Fieldtype InternalName="FuK_Create_BarCodeID" Name="Erstellung Barcode">
        ///			&lt;SpecialFormat  DefaultNormalization="Namespace.NormalizationClass, Assembly">
        ///				&lt;Formats>
        ///					&lt;Regex Value="Numeral"/>
        ///				&lt;/Formats>
        ///				&lt;Regexes >
        ///				&lt;Regex Value="d{20}"/>
        ///				&lt;/Regexes>
        ///			&lt;/SpecialFormat>
        ///		&lt;/Fieldtype>
        /// </code></example>
        /// </summary>
        /// <param name="element">XElement of the Fieldtype</param>
        /// <returns>Fieldtype</returns>
        private static SpecialFormatFieldType BuildSpecialFormatFieldtypeFromXMLElement(XElement element)
        {
            string typeInternalName = element.Attribute("InternalName").Value;
            string typeName = element.Attribute("Name").Value;

            XElement specialFormat = element.Element("SpecialFormat");
            // The SpecialFormat child is passed as is; its attributes and its Formats and Regexes
            // children define the format.
            var specialformat = BuildSpecialFormatFromXMLElement(specialFormat, typeName, typeInternalName);
            if (specialformat == null) throw new InvalidOperationException("Incorrect xml file");

            var fieldType = new SpecialFormatFieldType
            {
                InternalName = typeInternalName,
                Name = typeName,
                Category = FieldTypeCategory.GetCategory(FieldTypeCategory.FieldTypeCategoryEnum.SpecialFormat),
            };

            // The names follow the field type. InternalName "FuK_Create_BarCodeID" gives
            // "FuK_Create_BarCodeID_SpecialFormat", and Name gets the " Sonderformat" suffix.
            // These are the same values BuildSpecialFormatFromXMLElement already set.
            specialformat.InternalName = fieldType.InternalName+"_SpecialFormat";
            specialformat.Name = fieldType.Name+ " Sonderformat";

            // This path adds exactly one special format to the new field type.
            fieldType.AssignedSpecialFormats.Add(specialformat);
            return fieldType;
        }
        private static SpecialFormat BuildSpecialFormatFromXMLElement(XElement element, string typeName, string typeInternalName)
        {
            // Fills a SpecialFormat from the attributes and children of a SpecialFormat element;
            // each part is optional, and an element with none of them gives a format with only its
            // names set.
            SpecialFormat sfmt = new SpecialFormat
            {
                Name = typeName + " Sonderformat",
                InternalName = typeInternalName + "_SpecialFormat"
            };

            if (element.Attribute("AllowedChars") != null)
            {
                // AllowedChars is split into format classes by FormatClassAnalyzer, and the
                // characters of all those classes are merged by Combine into one list.
                List<CaptureThis.Common.Formats.FormatClass> formatclasses = CaptureThis.Common.Formats.FormatClassAnalyzer.GetFormatClasses(element.Attribute("AllowedChars").Value);
                sfmt.AllowedCharacters = formatclasses.Select(v => v.RelatedCharacters).Combine().ToList();
            }

            if (element.Attribute("ForbiddenChars") != null)
            {
                // Works the same way as AllowedChars, but fills ForbiddenCharacters.
                List<CaptureThis.Common.Formats.FormatClass> formatclasses = CaptureThis.Common.Formats.FormatClassAnalyzer.GetFormatClasses(element.Attribute("ForbiddenChars").Value);
                sfmt.ForbiddenCharacters = formatclasses.Select(v => v.RelatedCharacters).Combine().ToList();
            }

            //Regex aus XML Elementen <Regexes> oder <Formats>
            if (element.Element("Regexes") != null)
            {
                // The regex list shares the special format's InternalName, with no extra suffix.
                // Its Name gets " Regexliste" appended.
                sfmt.RegexList = BuildRegexListFromXMLElement(element.Element("Regexes"));
                sfmt.RegexList.Name = sfmt.Name + " Regexliste";
                sfmt.RegexList.InternalName = sfmt.InternalName;
            }

            // When both sections exist, the Formats entries are appended after the Regexes entries
            // in the same list. When only Formats exists, it becomes the list and gets the same
            // names.
            if (element.Element("Formats") != null)
            {
                RegexList sfmtRegexList = BuildRegexListFromXMLElement(element.Element("Formats"));
                if (sfmt.RegexList == null)
                {
                    sfmt.RegexList = sfmtRegexList;
                    sfmt.RegexList.Name = sfmt.Name + " Regexliste";
                    sfmt.RegexList.InternalName = sfmt.InternalName;
                }
                else
                {
                    sfmt.RegexList.Regexes.AddRange(sfmtRegexList.Regexes.BaseList);
                }
            }
            //DefaultOCRNormalization anhand des Typnamens der OCRNormalization
            if (element.Attribute("DefaultNormalization") != null)
            {
                string className = element.Attribute("DefaultNormalization").Value;
                // Type.GetType returns null for an unknown name, and that is turned into a
                // TypeLoadException. A name without an assembly part is looked up only in the
                // calling assembly and the core library.
                var type = Type.GetType(className);
                if (type == null) throw new TypeLoadException("Specified type cannot be loaded: " + className);

                // The type needs a public parameterless constructor. A type that does not derive
                // from OcrNormalizationBase throws InvalidCastException here.
                var normalization = (OcrNormalizationBase)Activator.CreateInstance(type);
                sfmt.OcrNormalizations.Add(normalization);
            }
            return sfmt;
        }

        private static RegexList BuildRegexListFromXMLElement(XElement element)
        {
            RegexList retval = new RegexList();

            // Every child element is read regardless of its name, in document order, and each must
            // have a Value attribute. Both the Regexes and the Formats sections go through here.
            foreach (XElement regex in element.Elements())
            {
                retval.Regexes.Add(new RegexListElement
                {
                     Regex= regex.Attribute("Value").Value.ToRegexForRegexList(),
                });
            }
            
            return retval;
        }
    }
}
