/*
 * Loads field definitions from an XML file whose root is DataFields and turns them into Field
 * objects. ExtractFields opens the file, and Import turns each Field child into one Field by
 * dispatching its child elements on their local name. Helpers build the nested parts: GetFieldType
 * looks up field types by name through IFieldTypeService, and getQALevel reads a QA level.
 * GetValueList reads value lists with their columns and, through ValueListDescriptionXmlImport,
 * their descriptions. Any failure while reading a field is logged and rethrown, which aborts the
 * whole import; ExtractFields then shows a translated message box and returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.CaptureThis.FormatProvider;
using valreza.Data;
using valreza.ImportExport.DocumentContainerExport.XMLImport;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.QA;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;
using System.Windows.Forms;

namespace valreza.ImportExport.DocumentContainerExport
{
    public class XmlFieldImport
    {

        private static readonly ILog _log = LogManager.GetLogger(typeof(XmlFieldImport));

        /// <summary>
        /// Only the dialog's FileName is used. An empty name makes XDocument.Load fail, which ends
        /// in the error message and a null result.
        /// </summary>
        public List<Field> ImportFields(OpenFileDialog fileDialog)
        {
            return ExtractFields(fileDialog.FileName);
        }

        /// <summary>
        /// Returns null both when loading fails and when the root is not DataFields, so callers
        /// must check for null. Only the failure case shows a message.
        /// </summary>
        public List<Field> ExtractFields(string fileName)
        {
            try
            {
                XDocument doc = XDocument.Load(fileName);


                // doc.Element looks only at the root element and compares its full name, so a
                // DataFields root in an XML namespace is not found and the method returns null.
                var dataElement = doc.Element("DataFields");

                if (dataElement != null)
                {
                    return Import(dataElement);

                }
                
            }
            catch (Exception e)
            {
                // The translation service is resolved only on failure. The message appends the
                // exception text, so for missing field types it lists the names collected in
                // Import.
                ITranslationService translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                MessageBoxAdapter.Show(translationService.Translate(TranslationKeys.Fehler_Feder_import, "Fehler: Import der Felder ist fehlgeschlagen!") +
                    "Original error: " + e.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }

            return null;
        }

        /// <summary>
        /// Builds one Field per Field element under the root, in document order; other root
        /// children are ignored.
        /// </summary>
        List<Field> Import(XElement dataElement)
        {

            List<Field> result = new List<Field>();
            var fieldElements = dataElement.Elements("Field");
            Field field;

            foreach (var xElement in fieldElements)
            {
                // Properties without a matching child keep what the Field constructor sets, and a
                // child that appears twice overwrites the earlier value.
                field = new Field();

                var fieldAttributes = xElement.Elements();

                foreach (var fieldAttribute in fieldAttributes)
                {
                    if (fieldAttribute ==null)
                        continue;

                    try
                    {
                        // Names are matched case-sensitively on the local name, so namespaces are
                        // ignored. Names that match no branch fall through and are skipped.
                        string name = fieldAttribute.Name.LocalName;

                        // The Convert calls in this chain throw FormatException on empty or
                        // malformed text, as with Convert.ToBoolean("yes") or Convert.ToInt32("").
                        // Convert.ToDateTime parses with the current culture.
                        if (name.Equals("Addition"))
                            field.Addition = fieldAttribute.Value;
                        else if (name.Equals("AllowMultiLine"))
                            field.AllowMultiLine = Convert.ToBoolean(fieldAttribute.Value);
                        else if (name.Equals("AllowOcrSelect"))
                            field.AllowOcrSelect = Convert.ToBoolean(fieldAttribute.Value);
                        else if (name.Equals("AllowedForInFieldSearch"))
                            field.AllowedForInFieldSearch = Convert.ToBoolean(fieldAttribute.Value);
                        else if (name.Equals("ChangedBy"))
                            field.ChangedBy = fieldAttribute.Value;
                        else if (name.Equals("CreatedBy"))
                            field.CreatedBy = fieldAttribute.Value;
                        else if (name.Equals("CustomValidator"))
                            field.CustomValidator = fieldAttribute.Value;
                        else if (name.Equals("DoNotShowInTraining"))
                            field.DoNotShowInTraining = Convert.ToBoolean(fieldAttribute.Value);
                        else if (name.Equals("DoctypeId"))
                            field.DoctypeId = Convert.ToInt32(fieldAttribute.Value);
                        else if (name.Equals("FieldTypeIds"))
                        {
                            field.FieldTypeIds = XmlPartialElementImport.IdListImport(fieldAttribute);
                        }
                        else if (name.Equals("FieldTypes"))
                        {
                            // Each child's text is looked up as an existing field type name. Names
                            // that are not found are gathered so that all of them appear in one
                            // error instead of the import stopping at the first.
                            List<FieldType> fieldTypeList = new List<FieldType>();
                            var hasError = false;
                            var errorText = "Folgende Felder müssen zuerst importiert werden: ";
                            foreach (var fieldTypeElement in fieldAttribute.Elements())
                            {
                                var fieldType = GetFieldType(fieldTypeElement);

                                if (fieldType != null)
                                {
                                    fieldTypeList.Add(fieldType);
                                }
                                else
                                {
                                    hasError = true;
                                    errorText+= fieldTypeElement.Value + " ";
                                }
                            }
                            if (hasError)
                            {
                                // The catch below logs and rethrows this exception, so it ends the
                                // whole import, not only this field. For example, unknown types
                                // Alpha and Beta leave the message ending in "Alpha Beta ".
                                throw new OperationCanceledException(errorText);
                            }
                            
                            // Replaces any earlier list, and is only reached when every name was
                            // found.
                            field.FieldTypes = fieldTypeList;

                        }
                        else if (name.Equals("GroupingAction"))
                        {
                            GroupingAction groupingAction;

                            // Unparseable text falls back to GroupingAction.Unknown rather than
                            // keeping the previous value.
                            if (Enum.TryParse(fieldAttribute.Value, out groupingAction))
                            {
                                field.GroupingAction = groupingAction;

                            }
                            else
                            {
                                field.GroupingAction = GroupingAction.Unknown;
                            }

                        }
                        else if (name.Equals("Id"))
                            field.Id = Convert.ToInt32(fieldAttribute.Value);
                        else if (name.Equals("IgnoreForStatistic"))
                            field.IgnoreForStatistic = Convert.ToBoolean(fieldAttribute.Value);
                        else if (name.Equals("InFieldSearchFieldIds"))
                            field.InFieldSearchFieldIds = fieldAttribute.Value;
                        else if (name.Equals("InternalName"))
                            field.InternalName = fieldAttribute.Value;
                        else if (name.Equals("IsDoctypeField"))
                            field.IsDoctypeField = Convert.ToBoolean(fieldAttribute.Value);
                        else if (name.Equals("IsFullTextKeywordSearchEnabled"))
                            field.IsFullTextKeywordSearchEnabled = Convert.ToBoolean(fieldAttribute.Value);
                        else if (name.Equals("IsFullTextSearchEnabled"))
                            field.IsFullTextSearchEnabled = Convert.ToBoolean(fieldAttribute.Value);
                        else if (name.Equals("IsGroupingField"))
                            field.IsGroupingField = Convert.ToBoolean(fieldAttribute.Value);
                        else if (name.Equals("IsInFieldSearchEnabled"))
                            field.IsInFieldSearchEnabled = Convert.ToBoolean(fieldAttribute.Value);
                        else if (name.Equals("IsInvisible"))
                            field.IsInvisible = Convert.ToBoolean(fieldAttribute.Value);
                        else if (name.Equals("IsVirtual"))
                            field.IsVirtual = Convert.ToBoolean(fieldAttribute.Value);
                        else if (name.Equals("LastValueListLoad"))
                            field.LastValueListLoad = Convert.ToDateTime(fieldAttribute.Value);
                        else if (name.Equals("MaxValueLength"))
                            field.MaxValueLength = Convert.ToInt32(fieldAttribute.Value);
                        else if (name.Equals("Name"))
                            field.Name = fieldAttribute.Value;
                        else if (name.Equals("NormalizationContainerId"))
                            field.NormalizationContainerId = Convert.ToInt32(fieldAttribute.Value);
                        else if (name.Equals("QaLevelForAdminTool"))
                        {
                            // An element without children leaves the property untouched instead of
                            // producing a QALevel with default values.
                            if (fieldAttribute.HasElements)
                            {
                                field.QaLevelForAdminTool = getQALevel(fieldAttribute);
                            }


                        }
                        else if (name.Equals("Revision"))
                            field.Revision = Convert.ToInt32(fieldAttribute.Value);
                        else if (name.Equals("TrainingSettingsNull"))
                            field.TrainingSettingsNull = Convert.ToBoolean(fieldAttribute.Value);
                        else if (name.Equals("UseForCustomSettings"))
                            field.UseForCustomSettings = Convert.ToBoolean(fieldAttribute.Value);
                        else if (name.Equals("ValueListIds"))
                        {
                            field.ValueListIds = XmlPartialElementImport.IdListImport(fieldAttribute);
                        }
                        else if (name.Equals("ValueLists"))
                        {
                            var valueElements = fieldAttribute.Elements();
                            var valueLists = new List<IValueList>();

                            foreach (XElement list in valueElements)
                            {
                                // Each child element becomes one ValueList, whatever its own
                                // element name.
                                ValueList valueList = GetValueList(list);

                                valueLists.Add(valueList);
                            }
                            // Assigned, not added: before the ValueType element is read the field
                            // is no value list yet, and its getter hands out a throwaway list.
                            field.ValueLists = valueLists;

                        }
                        else if (name.Equals("ValueType"))
                        {
                            Learning.Domain.ValueObjects.Recognition.FieldValueType.Value valueType;
                            // The TryParse result is not checked. On failure valueType holds the
                            // enum's zero value, and that value is what GetValueType receives.
                            Enum.TryParse(fieldAttribute.Value, out valueType);
                            field.ValueType = Learning.Domain.ValueObjects.Recognition.FieldValueType.GetValueType(valueType);
                        }
                        
                    }
                    catch (Exception e)
                    {
                        // Logs the error before rethrowing it to ExtractFields, where it becomes
                        // the user message; the fields built so far are discarded along with the
                        // rest of the result.
                        _log.Error(e);

                        throw;
                    }
                }

                result.Add(field);
            }

            return result;

        }

        /// <summary>
        /// Reads a QA level from its child elements. The checks are separate ifs rather than an
        /// else-if chain, but each tests a different name, so at most one applies per child. All
        /// numeric values are read as Int32, so text such as 80.5 throws FormatException.
        /// </summary>
        QALevel getQALevel(XElement property)
        {
            var qaLevel = new QALevel();

            foreach (XElement attribute in property.Elements())
            {
                if (attribute.Name.LocalName.Equals("Level"))
                    qaLevel.Level = Convert.ToInt32(attribute.Value);
                if (attribute.Name.LocalName.Equals("MinPercent"))
                    qaLevel.MinPercent = Convert.ToInt32(attribute.Value);
                if (attribute.Name.LocalName.Equals("ProfileId"))
                    qaLevel.ProfileId = Convert.ToInt32(attribute.Value);
                if (attribute.Name.LocalName.Equals("QACount"))
                    qaLevel.QACount = Convert.ToInt32(attribute.Value);
                if (attribute.Name.LocalName.Equals("QACountLvl2"))
                    qaLevel.QACountLvl2 = Convert.ToInt32(attribute.Value);
                if (attribute.Name.LocalName.Equals("QaMustBeCorrectCount"))
                    qaLevel.QaMustBeCorrectCount = Convert.ToInt32(attribute.Value);
                if (attribute.Name.LocalName.Equals("StatusDark"))
                {
                    
                    // An unparseable status falls back to DarkStatus.Black instead of keeping the
                    // previous value.
                    if (Enum.TryParse(attribute.Value, out DarkStatus result))
                    {
                        qaLevel.StatusDark = result;

                    }
                    else
                    {
                        qaLevel.StatusDark = DarkStatus.Black;
                    }
                }
            }

            return qaLevel;
        }

        /// <summary>
        /// Loads the full list of field types from IFieldTypeService on every call and returns the
        /// first one whose Name equals the element text exactly, using an ordinal, case-sensitive
        /// comparison. Returns null when none matches.
        /// </summary>
        FieldType GetFieldType(XElement fieldTypeElement)
        {
            var fieldTypeService = IoC_Kernel.Kernel.Instance.Get<IFieldTypeService>();
            return fieldTypeService.GetFieldtypes().FirstOrDefault(x => x.Name == fieldTypeElement.Value);
        }

        /// <summary>
        /// Builds a ValueList from its child elements with the same local-name dispatch as Import.
        /// Unknown children are ignored, and conversion errors propagate to Import's catch.
        /// </summary>
        ValueList GetValueList(XElement list)
        {
            ValueList valueList = new ValueList();
            var valueListProperties = list.Elements();

            foreach (XElement property in valueListProperties)
            {

                if (property.Name.LocalName.Equals("AllowNonListValues"))
                {
                    valueList.AllowNonListValues = Convert.ToBoolean(property.Value);

                }
                else if (property.Name.LocalName.Equals("Displayname"))
                {
                    valueList.Displayname = property.Value;
                }
                else if (property.Name.LocalName.Equals("Id"))
                {
                    valueList.Id = Convert.ToInt32(property.Value);
                }
                else if (property.Name.LocalName.Equals("InternalName"))
                {
                    valueList.InternalName = property.Value;
                }
                else if (property.Name.LocalName.Equals("LastChangeOn"))
                {
                    valueList.LastChangeOn = Convert.ToDateTime(property.Value);
                }
                else if (property.Name.LocalName.Equals("ListType"))
                {


                    // Unparseable text leaves ListType as it was.
                    if (Enum.TryParse(property.Value, out Learning.Domain.ValueObjects.Recognition.ValueListType.Value result))
                    {
                        valueList.ListType = result;
                      
                    }
                }
                else if (property.Name.LocalName.Equals("Name"))
                {
                    valueList.Name = property.Value;

                }
                else if (property.Name.LocalName.Equals("ObjectCreation"))
                {
                    // An ObjectCreation child is not read; continue moves on to the next child
                    // just as an unknown name would.
                    continue;
                }
                else if (property.Name.LocalName.Equals("RelatedValueListId"))
                {
                    valueList.RelatedValueListId = Convert.ToInt32(property.Value);
                }
                else if (property.Name.LocalName.Equals("ValueListDescription"))
                {
                    // The description element is read by ValueListDescriptionXmlImport, which
                    // applies its own conversion rules.
                    valueList.ValueListDescription = new ValueListDescriptionXmlImport().Read(property);
                }

                else if (property.Name.LocalName.Equals("Columns"))
                {
                    // A fresh list replaces any earlier Columns, so a second Columns element
                    // discards the columns read from the first.
                    valueList.Columns = new List<ValueListColumn>();
                    var columns = property.Elements();

                    foreach (XElement column in columns)
                    {
                        // Each child becomes a ValueListColumn whatever its element name, and
                        // unknown column properties are ignored.
                        ValueListColumn valueListColumn = new ValueListColumn();
                        var columnProperties = column.Elements();
                        foreach (XElement columnProperty in columnProperties)
                        {
                            if (columnProperty.Name.LocalName.Equals("ColIndex"))
                            {
                                valueListColumn.ColIndex = Convert.ToInt32(columnProperty.Value);
                            }
                            else if (columnProperty.Name.LocalName.Equals("ColumnName"))
                            {
                                valueListColumn.ColumnName = columnProperty.Value;
                            }
                            else if (columnProperty.Name.LocalName.Equals("State"))
                            {
                                ValueListElementDataState state;
                                // An unparseable State leaves the column's state at its default.
                                if (Enum.TryParse(columnProperty.Value, out state))
                                {
                                    valueListColumn.State = state;
                                }
                            }
                            else if (columnProperty.Name.LocalName.Equals("Id"))
                            {
                                valueListColumn.Id = Convert.ToInt32(columnProperty.Value);
                            }
                            
                        }

                        // Columns are added in document order; ColIndex is taken as written and is
                        // not checked against that order.
                        valueList.Columns.Add(valueListColumn);
                    }
                }
            }
            return valueList;

        }

    }
}
