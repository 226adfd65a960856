/*
 * Builds field types from an XML file whose root is DataFieldtypes. For each FieldType element,
 * the CategoryName text decides the concrete class: Sonderformat gives SpecialFormatFieldType and
 * Format gives FormatFieldType. Import then fills the shared properties and a FieldTypeCategory.
 * When the category enum is SpecialFormat, specialFormats reads one SpecialFormat from the
 * SpecialFormatFieldType child, using getRegexList for its regex lists. There is no per-element
 * handler, so any exception reaches ExtractFieldtype, which shows a translated message box and
 * returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Translation.Service;

namespace valreza.ImportExport.DocumentContainerExport.XMLImport
{
    public class XmlFieldtypeImport
    {
        /// <summary>
        /// Uses only the dialog's FileName.
        /// </summary>
        public List<valreza.Learning.Domain.Entities.CI.FieldType> ImportFieldtypes(OpenFileDialog fileDialog)
        {
            return ExtractFieldtype(fileDialog.FileName);
        }

        public List<valreza.Learning.Domain.Entities.CI.FieldType> ExtractFieldtype(string fielname)
        {
            try
            {
                var doc = XDocument.Load(fielname);
                var dataElement = doc.Element("DataFieldtypes");
                // A missing root returns null without a message.
                if (dataElement == null) return null;
                var result = Import(dataElement);

                return result;
            }
            catch (Exception ex)
            {
                // its acceptable to throw ExceptionMessage Texts
                var translator = Kernel.Instance.Get<ITranslationService>();
                MessageBoxAdapter.Show(
                    translator.Translate(Translation.TranslationKeys.Fehler_Feldtypen_import,
                        $"Fehler: Import der Feldtypen ist fehlgeschlagen!") + "Original error: " + ex.Message, "",
                    MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
                return null;
            }
        }

        private List<valreza.Learning.Domain.Entities.CI.FieldType> Import(XElement dataElement)
        {
            var result = new List<valreza.Learning.Domain.Entities.CI.FieldType>();

            var fieldtypeElements = dataElement.Elements("FieldType");
            foreach (var fieldtypeElement in fieldtypeElements)
            {
                valreza.Learning.Domain.Entities.CI.FieldType fieldType = null;

                // CategoryName is required: without it FirstOrDefault yields null and reading
                // Value throws, which ends the import in the message box. Matching is
                // case-sensitive.
                var category = fieldtypeElement.Elements("CategoryName").FirstOrDefault().Value;
                if (category.Equals("Sonderformat"))
                {
                    fieldType = new SpecialFormatFieldType();
                } else if (category.Equals("Format"))
                {
                    fieldType = new FormatFieldType();
                }

                // For any other category text fieldType stays null and none of its elements are
                // read. The null is still added to the result, so callers may see null entries.
                if (fieldType != null)
                {
                    // The category gets its display name from CategoryName and its enum from
                    // CategoryValue. A CategoryValue that does not parse leaves the enum at its
                    // default.
                    var fieldTypeCategory = new FieldTypeCategory();

                    var allElements = fieldtypeElement.Elements();
                    foreach (var element in allElements)
                    {
                        if (element.Name.LocalName.Equals("CategoryName"))
                        {
                            fieldTypeCategory.DisplayName = element.Value;
                        } else if (element.Name.LocalName.Equals("CategoryValue"))
                        {
                            if (Enum.TryParse(element.Value, out FieldTypeCategory.FieldTypeCategoryEnum value))
                            {
                                fieldTypeCategory.Category = value;
                            }
                        }
                        else if (element.Name.LocalName.Equals("ChangedBy"))            { fieldType.ChangedBy = element.Value ;}
                        else if (element.Name.LocalName.Equals("CreatedBy"))            { fieldType.CreatedBy = element.Value; }
                        else if (element.Name.LocalName.Equals("Id"))                   { fieldType.Id = Convert.ToInt32(element.Value); }
                        else if (element.Name.LocalName.Equals("InternalName"))         { fieldType.InternalName = element.Value; }
                        else if (element.Name.LocalName.Equals("IsReadOnly"))           { fieldType.IsReadOnly = Convert.ToBoolean(element.Value); }
                        else if (element.Name.LocalName.Equals("LastChangeOn"))         { fieldType.LastChangeOn = Convert.ToDateTime(element.Value); }
                        else if (element.Name.LocalName.Equals("Name"))                 { fieldType.Name = element.Value; }
                        else if (element.Name.LocalName.Equals("NormalizationContainerId")) {fieldType.NormalizationContainerId = Convert.ToInt32(element.Value); }
                        else if (element.Name.LocalName.Equals("Revision"))             { fieldType.Revision = Convert.ToInt32(element.Value); }
                        else if (element.Name.LocalName.Equals("ValueListId"))          { fieldType.ValueListId = Convert.ToInt32(element.Value); } 
                        else if (element.Name.LocalName.Equals("ValueTypeName"))        { fieldType.ValueTypeName = element.Value; }
                        
                        
                    }

                    // Must be assigned before specialFormats, which decides by
                    // fieldType.Category.Category.
                    fieldType.Category = fieldTypeCategory;
                    // CategoryName and CategoryValue must agree. The class comes from
                    // CategoryName, but specialFormats goes by CategoryValue and casts to
                    // SpecialFormatFieldType, so the cast fails for a FormatFieldType.
                    specialFormats(fieldType, fieldtypeElement);

                }

                result.Add(fieldType);
            }

            return result;
        }

        private void specialFormats(Learning.Domain.Entities.CI.FieldType fieldType, XElement fieldTypeElement)
        {
            if (fieldType.Category.Category == FieldTypeCategory.FieldTypeCategoryEnum.SpecialFormat)
            {
                // When the category is SpecialFormat this child is required. Without it the loop
                // below throws and the import ends in the message box.
                var specialFormatFieldType = fieldTypeElement.Elements("SpecialFormatFieldType").FirstOrDefault();
                // All child elements fill this one SpecialFormat.
                var specialFormat = new SpecialFormat();

                foreach (var specialFormatElement in specialFormatFieldType.Elements())
                {

                    if (specialFormatElement.Name.LocalName.Equals("AllowedCharacters"))
                    {
                        // Each character of the text becomes one list entry, so "a-b" gives 'a',
                        // '-' and 'b'.
                        char[] vals = specialFormatElement.Value.ToCharArray();
                        specialFormat.AllowedCharacters = vals.ToList();

                    } else if (specialFormatElement.Name.LocalName.Equals("ForbiddenCharacters"))
                    {
                        char[] vals = specialFormatElement.Value.ToCharArray();
                        specialFormat.ForbiddenCharacters = vals.ToList();

                    } else if (specialFormatElement.Name.LocalName.Equals("RegexList"))
                    {
                        // This replaces any list already set, so regexes merged from an earlier
                        // FormatList are lost. The merge below keeps both only when RegexList
                        // comes first.
                        specialFormat.RegexList = getRegexList(specialFormatElement);
                    } else if (specialFormatElement.Name.LocalName.Equals("FormatList"))
                    {
                        RegexList regexList = getRegexList(specialFormatElement);

                        // When no list exists yet, the FormatList becomes the list, its Name and
                        // InternalName included. Otherwise only its regex entries are appended.
                        if (specialFormat.RegexList == null)
                        {
                            specialFormat.RegexList = regexList;
                        }
                        else
                        {
                            specialFormat.RegexList.Regexes.AddRange(regexList.Regexes.BaseList);
                        }
                    } else if (specialFormatElement.Name.LocalName.Equals("InternalName"))
                    {
                        specialFormat.InternalName = specialFormatElement.Value;
                    } else if (specialFormatElement.Name.LocalName.Equals("LastChangeOn"))
                    {
                        specialFormat.LastChangeOn = Convert.ToDateTime(specialFormatElement.Value);
                    } else if (specialFormatElement.Name.LocalName.Equals("Name"))
                    {
                        specialFormat.Name = specialFormatElement.Value;
                    } else if (specialFormatElement.Name.LocalName.Equals("Revision"))
                    {
                        specialFormat.Revision = Convert.ToInt32(specialFormatElement.Value);
                    }

                    // Every child element fills the same format, which is assigned only once.
                    var sft = (SpecialFormatFieldType)fieldType;
                    // The check and cast run inside the loop, so a SpecialFormatFieldType with no
                    // child elements adds no format at all.
                    if (!sft.AssignedSpecialFormats.Contains(specialFormat))
                    {
                        sft.AssignedSpecialFormats.Add(specialFormat);
                    }
                }
                
            }
      
        }

        /// <summary>
        /// Reads a list element in document order. Name and InternalName set the list's labels, and
        /// each Regex child adds one entry. Other children are ignored.
        /// </summary>
        private RegexList getRegexList(XElement list)
        {
            RegexList targetList = new RegexList();
            foreach (var element in list.Elements())
            {
                if (element.Name.LocalName.Equals("Name"))
                {
                    targetList.Name = element.Value;
                }
                else if (element.Name.LocalName.Equals("InternalName"))
                {
                    targetList.InternalName = element.Value;
                }
                else if (element.Name.LocalName.Equals("Regex"))
                {
                    RegexListElement regex = new RegexListElement();
                    regex.Regex = element.Value;
                    // Every imported regex is tagged with the DIALOG source, whatever produced the
                    // file.
                    regex.Source = RegexListElementSource.DIALOG;
                    targetList.Regexes.Add(regex);
                }
            }

            return targetList;
        }
    }
}
