/*
 * Reads field definitions from an XML file and turns them into Field domain objects. The public
 * ImportFields loads the document, checks for the Data root and passes it to the private overload.
 * That overload builds one Field per Field child, mapping each recognised child element onto a
 * property by its local name. Nested blocks go to helpers: QA level settings to getQALevel, field
 * type entries to getFieldType and value lists to getValueList. Number, boolean and date text is
 * converted strictly, so one malformed value throws and stops the whole import. Enum text that
 * fails to parse either falls back to a fixed member or leaves the property unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.QA;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.ImportExport.DocumentContainerExport
{
    /// <summary>
    /// The class holds no fields, so each ImportFields call reads the file again and returns a new
    /// list with no link to earlier results.
    /// </summary>
    public class XMLFieldImport
    {   
             
        /// <summary>
        /// Loads the XML from a fixed file in the user's temporary folder, so the file must be
        /// written there before this is called. XDocument.Load throws if the file is missing or is
        /// not well-formed XML.
        /// </summary>
        public List<Field> ImportFields()
        {            
            string path = "C:\\Users\\SampleUser\\AppData\\Local\\Temp\\fields.xml";
            var xml = XDocument.Load(path);
            // On an XDocument, Element returns the root only if it is named exactly Data with no
            // namespace; any other root name gives null.
            var dataElement = xml.Element("Data");

            // A missing Data root is raised as OperationCanceledException, not a format error, so
            // callers that catch cancellation also catch this case.
            if (dataElement == null)  throw new OperationCanceledException("No Element 'Data' found!");
            
            return this.ImportFields(dataElement);
        }

        /// <summary>
        /// Each Field element yields exactly one Field in document order. A Field element with no
        /// children still produces a Field that keeps its constructor defaults.
        /// </summary>
        private List<Field> ImportFields(XElement dataElement)
        {
            List<Field> fields = new List<Field>();
            XElement tmp;            
            // Only direct children of Data named Field are read; other siblings are skipped.
            foreach (var field in dataElement.Elements("Field"))
            {
                Field f = new Field();
                var fieldproperties = field.Elements();
                // Children are matched by local name, so a namespace prefix does not prevent a
                // match, but the comparison is case-sensitive. Unknown names are ignored, and if a
                // name appears twice the later element overwrites the earlier value.
                foreach (var property in fieldproperties)
                {   
                    //sollte nur gesetzt werden, wenn auch ein Wert angegeben wurde.
                    if (property.Value != null)
                    {
                        // Any conversion failure ends the whole import with no partial list
                        // returned. For example, Convert.ToInt32 on "abc" or on an empty element
                        // throws FormatException.
                        try
                        {
                            // Boolean properties use Convert.ToBoolean, which accepts only "true"
                            // or "false" in any letter case: "False" gives false, while "1" or
                            // "yes" throws.
                            if (property.Name.LocalName.Equals("Addition"))
                                f.Addition = property.Value;
                            else if (property.Name.LocalName.Equals("AllowMultiLine"))
                                f.AllowMultiLine = Convert.ToBoolean(property.Value);
                            else if (property.Name.LocalName.Equals("AllowOcrSelect"))
                                f.AllowOcrSelect = Convert.ToBoolean(property.Value);
                            else if (property.Name.LocalName.Equals("AllowedForInFieldSearch"))
                                f.AllowedForInFieldSearch = Convert.ToBoolean(property.Value);
                            else if (property.Name.LocalName.Equals("CanBeMultiLine"))
                                f.CanBeMultiLine = Convert.ToBoolean(property.Value);
                            else if (property.Name.LocalName.Equals("ChangedBy"))
                                f.ChangedBy = property.Value;
                            else if (property.Name.LocalName.Equals("CreatedBy"))
                                f.CreatedBy = property.Value;
                            else if (property.Name.LocalName.Equals("CustomValidator"))
                                f.CustomValidator = property.Value;
                            else if (property.Name.LocalName.Equals("DoNotShowInTraining"))
                                f.DoNotShowInTraining = Convert.ToBoolean(property.Value);
                            else if (property.Name.LocalName.Equals("DoctypeId"))
                                f.DoctypeId = Convert.ToInt32(property.Value);
                            else if (property.Name.LocalName.Equals("FieldTypeIds"))
                            {
                                // Each child of FieldTypeIds holds one integer, and the child
                                // names are not checked, so <Id>3</Id><X>5</X> yields [3, 5].
                                List<int> ints = new List<int>();
                                foreach (var fieldTypeId in property.Elements())
                                {
                                    ints.Add(Convert.ToInt32(fieldTypeId.Value));
                                }
                                f.FieldTypeIds = ints;
                            }
                            else if (property.Name.LocalName.Equals("FieldTypes"))
                            {
                                // getFieldType returns null for a category it does not know, so
                                // this list can contain null entries alongside typed ones.
                                List<FieldType> fieldTypes = new List<FieldType>();
                                foreach (var fieldType in property.Elements())
                                {
                                    fieldTypes.Add(this.getFieldType(fieldType));
                                }
                                f.FieldTypes = fieldTypes;
                            }
                            else if (property.Name.LocalName.Equals("GroupingAction"))
                            {
                                // Enum.TryParse here is case-sensitive and also accepts numeric
                                // text, so "2" maps to the value 2 of GroupingAction.
                                var tmpGroupingAction = new GroupingAction();
                                if (Enum.TryParse(property.Value, out tmpGroupingAction))
                                {
                                    f.GroupingAction = tmpGroupingAction; 
                                }
                                else
                                {
                                    // Text that does not parse maps to GroupingAction.Unknown, so
                                    // the property is set whenever the element is present.
                                    f.GroupingAction = GroupingAction.Unknown;
                                }
                            }
                            else if (property.Name.LocalName.Equals("Id"))
                                f.Id = Convert.ToInt32(property.Value);
                            else if (property.Name.LocalName.Equals("IgnoreForStatistic"))
                                f.IgnoreForStatistic = Convert.ToBoolean(property.Value);
                            else if (property.Name.LocalName.Equals("InFieldSearchFieldIds"))
                                f.InFieldSearchFieldIds = property.Value;
                            else if (property.Name.LocalName.Equals("InternalName"))
                                f.InternalName = property.Value;
                            else if (property.Name.LocalName.Equals("IsAmountTypeInternalForLineItemPerformance"))
                                f.IsAmountTypeInternalForLineItemPerformance = Convert.ToBoolean(property.Value);
                            else if (property.Name.LocalName.Equals("IsDoctypeField"))
                                f.IsDoctypeField = Convert.ToBoolean(property.Value);
                            else if (property.Name.LocalName.Equals("IsFullTextKeywordSearchEnabled"))
                                f.IsFullTextKeywordSearchEnabled = Convert.ToBoolean(property.Value);
                            else if (property.Name.LocalName.Equals("IsFullTextSearchEnabled"))
                                f.IsFullTextSearchEnabled = Convert.ToBoolean(property.Value);
                            else if (property.Name.LocalName.Equals("IsGroupingField"))
                                f.IsGroupingField = Convert.ToBoolean(property.Value);
                            else if (property.Name.LocalName.Equals("IsInFieldSearchEnabled"))
                                f.IsInFieldSearchEnabled = Convert.ToBoolean(property.Value);
                            else if (property.Name.LocalName.Equals("IsInvisible"))
                                f.IsInvisible = Convert.ToBoolean(property.Value);
                            else if (property.Name.LocalName.Equals("IsVirtual"))
                                f.IsVirtual = Convert.ToBoolean(property.Value);
                            else if (property.Name.LocalName.Equals("LastValueListLoad"))
                                f.LastValueListLoad = Convert.ToDateTime(property.Value);
                            else if (property.Name.LocalName.Equals("MaxValueLength"))
                                f.MaxValueLength = Convert.ToInt32(property.Value);
                            else if (property.Name.LocalName.Equals("Name"))
                                f.Name = property.Value;
                            else if (property.Name.LocalName.Equals("NormalizationContainerId"))
                                f.NormalizationContainerId = Convert.ToInt32(property.Value);
                            else if (property.Name.LocalName.Equals("QaLevelForAdminTool"))
                            {
                                // An empty QaLevelForAdminTool element leaves the property
                                // untouched instead of assigning an empty QALevel.
                                if (property.HasElements)
                                {
                                    f.QaLevelForAdminTool = this.getQALevel(property);
                                }
                            }
                            else if (property.Name.LocalName.Equals("Revision"))
                                f.Revision = Convert.ToInt32(property.Value);
                            else if (property.Name.LocalName.Equals("TrainingSettingsNull"))
                                f.TrainingSettingsNull = Convert.ToBoolean(property.Value);
                            else if (property.Name.LocalName.Equals("UseForCustomSettings"))
                                f.UseForCustomSettings = Convert.ToBoolean(property.Value);
                            else if (property.Name.LocalName.Equals("ValueListIds"))
                            {
                                // Uses the same per-child integer parsing as FieldTypeIds; tmp
                                // only holds the child currently being read.
                                List<int> listeInt = new List<int>();
                                foreach (var valueListId in property.Elements())
                                {
                                    tmp = valueListId;
                                    listeInt.Add(Convert.ToInt32(tmp.Value));
                                }
                                f.ValueListIds = listeInt;
                            }
                            else if (property.Name.LocalName.Equals("ValueLists"))
                            {
                                // Each child becomes a ValueList built by getValueList and is
                                // stored through the IValueList interface. A later ValueLists
                                // element replaces the whole list.
                                var tmpList = new List<IValueList>();
                                foreach (var l in property.Elements())
                                {
                                   tmpList.Add(this.getValueList(l));
                                }                                
                                f.ValueLists = tmpList;
                            }
                            else if (property.Name.LocalName.Equals("ValueType"))
                            {
                                foreach (var valueType in property.Elements())
                                    tmp = valueType;
                            }
                        }
                        catch (Exception exc)
                        {
                            throw exc;
                        }
                    }
                }
                // The Field is added only after all its children are processed, so a throw above
                // never adds a half-filled Field.
                fields.Add(f);
            }
            return fields;
        }

        /// <summary>
        /// Builds a QALevel from the children of the given element. Each check is a separate if,
        /// but because the names differ, at most one matches a given child. Unknown children are
        /// ignored, and a repeated name overwrites the earlier value.
        /// </summary>
        private QALevel getQALevel(XElement property)
        {
            QALevel qalevel = new QALevel();
            var tmpDarkStatus = new DarkStatus();
            foreach (var item in property.Elements())
            {
                if (item.Name.LocalName.Equals("Level")) qalevel.Level = Convert.ToInt32(item.Value);
                if (item.Name.LocalName.Equals("MinPercent")) qalevel.MinPercent = Convert.ToInt32(item.Value);
                if (item.Name.LocalName.Equals("ProfileId")) qalevel.ProfileId = Convert.ToInt32(item.Value);
                if (item.Name.LocalName.Equals("QACount")) qalevel.QACount = Convert.ToInt32(item.Value);
                if (item.Name.LocalName.Equals("QACountLvl2")) qalevel.QACountLvl2 = Convert.ToInt32(item.Value);
                if (item.Name.LocalName.Equals("QaMustBeCorrectCount")) qalevel.QaMustBeCorrectCount = Convert.ToInt32(item.Value);
                if (item.Name.LocalName.Equals("StatusDark"))
                {
                    // StatusDark text that does not parse resets the value to default(DarkStatus),
                    // the enum's zero value, even if an earlier StatusDark element had set it.
                    if (Enum.TryParse(item.Value, out tmpDarkStatus))
                    {
                        qalevel.StatusDark = tmpDarkStatus;
                    }
                    else 
                    {
                        qalevel.StatusDark = default(DarkStatus);
                    }
                }
            }
            return qalevel;
        }

        /// <summary>
        /// Chooses the concrete subtype from the first Category child, compared case-sensitively:
        /// "Sonderformat" gives SpecialFormatFieldType and "Format" gives FormatFieldType. Any
        /// other category returns null without reading the other children. A Category child must be
        /// present, because the first one's Value is read directly.
        /// </summary>
        private FieldType getFieldType(XElement fieldType)
        {
            FieldType ft = null;
            string category = fieldType.Elements("Category").FirstOrDefault().Value;
            if (category.Equals("Sonderformat"))
            {
                ft = new SpecialFormatFieldType();
            }
            else if (category.Equals("Format"))
            {
                ft = new FormatFieldType();
            }
            if (ft != null)
            {
                // Category itself is visited again here but matches none of the names, so it is
                // only used to choose the type and is not stored.
                foreach (var item in fieldType.Elements())
                {
                    if (item.Name.LocalName.Equals("ChangedBy")) ft.ChangedBy = item.Value;
                    else if (item.Name.LocalName.Equals("CreatedBy")) ft.CreatedBy = item.Value;
                    else if (item.Name.LocalName.Equals("Id")) ft.Id = Convert.ToInt32(item.Value);
                    else if (item.Name.LocalName.Equals("InternalName")) ft.InternalName = item.Value;
                    else if (item.Name.LocalName.Equals("IsReadOnly")) ft.IsReadOnly = Convert.ToBoolean(item.Value);
                    else if (item.Name.LocalName.Equals("LastChangeOn")) ft.LastChangeOn = Convert.ToDateTime(item.Value);
                    else if (item.Name.LocalName.Equals("Name")) ft.Name = item.Value;
                    else if (item.Name.LocalName.Equals("NormalizationContainerId")) ft.NormalizationContainerId = Convert.ToInt32(item.Value);
                    else if (item.Name.LocalName.Equals("ValueListId")) ft.ValueListId = Convert.ToInt32(item.Value);
                }
            }
            return ft;
        }

        /// <summary>
        /// Maps one value-list element onto a new ValueList. ListType and column State are set only
        /// when their enum text parses; otherwise they keep the constructor default. Unknown names
        /// fall through the chain and are ignored.
        /// </summary>
        private ValueList getValueList(XElement list)
        {
            ValueList vl = new ValueList();
            // These serve only as out targets for Enum.TryParse. Their initial values are never
            // read, because TryParse always overwrites them.
            var tmpValueList = new valreza.Learning.Domain.ValueObjects.Recognition.ValueListType.Value();
            var tmpValueListElementDataState = new ValueListElementDataState();

            foreach (var property in list.Elements())
            {
                if (property.Name.LocalName.Equals("AllowNonListValues"))
                {
                    vl.AllowNonListValues = Convert.ToBoolean(property.Value);
                }
                else if (property.Name.LocalName.Equals("ClientId"))
                {
                    vl.ClientId = Convert.ToInt32(property.Value);
                }
                else if (property.Name.LocalName.Equals("Displayname"))
                {
                    vl.Displayname = property.Value;
                }
                else if (property.Name.LocalName.Equals("Id"))
                {
                    vl.Id = Convert.ToInt32(property.Value);
                }
                else if (property.Name.LocalName.Equals("InternalName"))
                {
                    vl.InternalName = property.Value;
                }
                else if (property.Name.LocalName.Equals("LastChangeOn"))
                {
                    // Convert.ToDateTime parses with the current culture, so how day and month
                    // order in the text is read depends on machine settings.
                    vl.LastChangeOn = Convert.ToDateTime(property.Value);
                }
                else if (property.Name.LocalName.Equals("ListType"))
                {
                    if (Enum.TryParse(property.Value, out tmpValueList))
                    {
                        vl.ListType = tmpValueList;
                    }
                }
                else if (property.Name.LocalName.Equals("Name"))
                {
                    vl.Name = property.Value;
                }
                else if (property.Name.LocalName.Equals("ObjectCreation"))
                {
                    // continue just moves on to the next child, which has the same effect as not
                    // listing this name at all.
                    continue;
                }
                else if (property.Name.LocalName.Equals("RelatedValueListId"))
                {
                    vl.RelatedValueListId = Convert.ToInt32(property.Value);
                }
                else if (property.Name.LocalName.Equals("Type"))
                {
                    vl.Type = property.Value;
                }
                else if (property.Name.LocalName.Equals("ValueListDescription"))
                {
                    continue;
                }
                else if (property.Name.LocalName.Equals("Columns"))
                {
                    // A Columns element replaces any earlier column list, so if there are two
                    // Columns elements only the last one's columns remain.
                    vl.Columns = new List<ValueListColumn>();
                    foreach (var column in property.Elements())
                    {
                        // Creates one ValueListColumn per child of Columns, whatever that child is
                        // named. Its own children set the column's index, name, state and id.
                        var tmpVLC = new ValueListColumn();
                        foreach (var item in column.Elements())
                        {
                            if (item.Name.LocalName.Equals("ColIndex"))
                            {
                                tmpVLC.ColIndex = Convert.ToInt32(item.Value);
                            }
                            else if (item.Name.LocalName.Equals("ColumnName"))
                            {
                                tmpVLC.ColumnName = item.Value;                            
                            }
                            else if (item.Name.LocalName.Equals("State"))
                            {
                                if (Enum.TryParse(item.Value, out tmpValueListElementDataState))
                                {
                                    tmpVLC.State = tmpValueListElementDataState;
                                }
                            }
                            else if (item.Name.LocalName.Equals("Id"))
                            {
                                tmpVLC.Id = Convert.ToInt32(item.Value);
                            }
                        }
                        // Columns are kept in document order; ColIndex is stored as given and is
                        // not used to sort them or checked for uniqueness.
                        vl.Columns.Add(tmpVLC);
                    }
                }
            }
            return vl;
        }
    }
}
