/*
 * Builds an XML document of recognition field definitions, with one "Field" child per field passed
 * in, and saves it to a fixed file in the user's temp folder. The constructor creates the root
 * element under a caller-chosen name and fills a selection set with the properties to export.
 * AddField builds sub-elements for one field's properties and nested collections, attaches only
 * those whose flag is in that set, and appends the result to the shared root. saveExport writes
 * whatever the root holds at that moment, so it belongs after the AddField calls.
 */
using System.Windows.Forms;
using System.Xml.Linq;
using valreza.AF.Presentation.Forms;
using valreza.Learning.Domain.Entities.Recognition;
using System.IO;
using System;

namespace valreza.ImportExport.DocumentContainerExport
{
    public class XMLFieldExport
    {
        /// <summary>
        /// Shared accumulator for the whole export: each AddField call appends one child, and
        /// saveExport writes it out. Nothing ever clears it, so a second save on the same instance
        /// writes the earlier fields again along with any added since.
        /// </summary>
        private XElement rootElement;

       

        /// <summary>
        /// Selection set that AddField checks before attaching each element. It is filled once by
        /// ExportAttributes in the constructor and never changed afterwards.
        /// </summary>
        private readonly FieldsToExport fieldsToExport = new FieldsToExport();

        /// <summary>
        /// The given rootName becomes the XML name of the root element. A string that is not a
        /// legal XML name makes the XElement constructor throw here, before any field can be added.
        /// </summary>
        public XMLFieldExport(string rootName)
        {
            rootElement = new XElement(rootName);
            ExportAttributes();
        }


        /// <summary>
        /// This list decides which properties appear in the output. Removing a line drops that
        /// element from every exported Field, although AddField still builds it. The order of these
        /// calls has no effect, because output order comes from the sequence of checks in AddField.
        /// </summary>
        private void ExportAttributes()
        {
            fieldsToExport.Add(FieldToExport.Addition);
            fieldsToExport.Add(FieldToExport.AllowMultiLine);
            fieldsToExport.Add(FieldToExport.AllowOcrSelect);
            fieldsToExport.Add(FieldToExport.AllowedForInFieldSearch);
            fieldsToExport.Add(FieldToExport.CanBeMultiLine);
            fieldsToExport.Add(FieldToExport.ChangedBy);
            fieldsToExport.Add(FieldToExport.CreatedBy);
            fieldsToExport.Add(FieldToExport.CustomValidator);
            fieldsToExport.Add(FieldToExport.DoNotShowInTraining);
            fieldsToExport.Add(FieldToExport.DoctypeId);
            fieldsToExport.Add(FieldToExport.FieldTypeIds);
            fieldsToExport.Add(FieldToExport.FieldTypes);
            fieldsToExport.Add(FieldToExport.GroupingAction);
            fieldsToExport.Add(FieldToExport.Id);
            fieldsToExport.Add(FieldToExport.IgnoreForStatistic);
            fieldsToExport.Add(FieldToExport.InFieldSearchFieldIds);
            fieldsToExport.Add(FieldToExport.InternalName);
            fieldsToExport.Add(FieldToExport.IsAmountTypeInternalForLineItemPerformance);
            fieldsToExport.Add(FieldToExport.IsDoctypeField);
            fieldsToExport.Add(FieldToExport.IsFullTextKeywordSearchEnabled);
            fieldsToExport.Add(FieldToExport.IsFullTextSearchEnabled);
            fieldsToExport.Add(FieldToExport.IsGroupingField);
            fieldsToExport.Add(FieldToExport.IsInFieldSearchEnabled);
            fieldsToExport.Add(FieldToExport.IsInvisible);
            fieldsToExport.Add(FieldToExport.IsVirtual);
            fieldsToExport.Add(FieldToExport.LastValueListLoad);
            fieldsToExport.Add(FieldToExport.MaxValueLength);
            fieldsToExport.Add(FieldToExport.Name);
            fieldsToExport.Add(FieldToExport.NormalizationContainerId);
            fieldsToExport.Add(FieldToExport.QaLevelForAdminTool);
            fieldsToExport.Add(FieldToExport.Revision);
            fieldsToExport.Add(FieldToExport.TrainingSettingsNull);
            fieldsToExport.Add(FieldToExport.UseForCustomSettings);
            fieldsToExport.Add(FieldToExport.ValueListIds);
            fieldsToExport.Add(FieldToExport.ValueLists);
            fieldsToExport.Add(FieldToExport.ValueType);
        }

        /// <summary>
        /// Every element is built first and filtered afterwards, so a property that is left out of
        /// the selection set is still read from the field. A null field throws on the first
        /// property access.
        /// </summary>
        public void AddField(Field field)
        {
            var e = new XElement("Field");

            // When XElement gets plain object content, it turns the value into text. Booleans and
            // dates use XML formatting, other types use their string form, and a null value gives
            // an empty element such as <Addition />.
            var exportAddition = new XElement("Addition", field.Addition);
            var exportAllowMultiLine = new XElement("AllowMultiLine", field.AllowMultiLine);
            var exportAllowOcrSelect = new XElement("AllowOcrSelect", field.AllowOcrSelect);
            var exportAllowedForInFieldSearch = new XElement("AllowedForInFieldSearch",field.AllowedForInFieldSearch);
            var exportCanBeMultiLine = new XElement("CanBeMultiLine", field.CanBeMultiLine);
            var exportChangedBy = new XElement("ChangedBy", field.ChangedBy);
            var exportCreatedBy = new XElement("CreatedBy", field.CreatedBy);
            var exportCustomValidator = new XElement("CustomValidator", field.CustomValidator);
            var exportDoNotShowInTraining = new XElement("DoNotShowInTraining", field.DoNotShowInTraining);
            var exportDoctypeId = new XElement("DoctypeId", field.DoctypeId);

            #region FieldType ids
            // Field type ids are written as children named after their own value. For example, an
            // id of 42 becomes <ID42>42</ID42>, and two equal ids give two identical sibling
            // elements. The collection is enumerated without a null check, so it must not be null.
            var exportfieldtypeids = new XElement("FieldTypeIds");
            foreach (var ftypeid in field.FieldTypeIds)
            {
                int id = ftypeid;
                var exportfieldtypeid = new XElement("ID" + id, id);
                exportfieldtypeids.Add(exportfieldtypeid);
            }
            #endregion
            #region FieldTypes
            // Each field type becomes a "FieldType" element. Its scalar properties come first,
            // then a Normalizations container and then a Validations container, in that order.
            var exportfieldtypes = new XElement("FieldTypes");
            foreach (var fieldType in field.FieldTypes)
            {
                var exportfieldtype = new XElement("FieldType");
                exportfieldtype.Add(new XElement("Category", fieldType.Category),
                                    new XElement("ChangedBy", fieldType.ChangedBy),
                                    new XElement("CreatedBy", fieldType.CreatedBy),
                                    new XElement("Id", fieldType.Id),
                                    new XElement("InternalName", fieldType.InternalName),
                                    new XElement("IsReadOnly", fieldType.IsReadOnly),
                                    new XElement("LastChangeOn", fieldType.LastChangeOn),
                                    new XElement("Name", fieldType.Name),
                                    new XElement("NormalizationContainerId", fieldType.NormalizationContainerId),
                                    new XElement("ValueListId", fieldType.ValueListId));
                #region Normalizations
                // A null Normalizations collection still produces an empty <Normalizations />
                // element. This keeps the container present in every FieldType. Each item is
                // written as its text form inside its own "Normalization" element.
                var exportNormalizations = new XElement("Normalizations");
                if (fieldType.Normalizations != null)
                {
                    foreach (var normalization in fieldType.Normalizations)
                    {
                        exportNormalizations.Add(new XElement("Normalization", normalization));
                    }
                }
                exportfieldtype.Add(exportNormalizations);
                #endregion
                #region Validations
                // The Validations container follows the same rule: it is always added, and it
                // stays empty when the collection is null.
                var exportValidations = new XElement("Validations");
                if (fieldType.Validations != null)
                {
                    foreach (var validation in fieldType.Validations)
                    {
                        exportValidations.Add(new XElement("Validation", validation));
                    }
                }
                exportfieldtype.Add(exportValidations);
                #endregion
                exportfieldtypes.Add(exportfieldtype);
            } 
            #endregion


            var exportGroupingAction = new XElement("GroupingAction",field.GroupingAction);
            var exportId = new XElement("Id", field.Id);
            var exportIgnoreForStatistic = new XElement("IgnoreForStatistic", field.IgnoreForStatistic);
            // Unlike FieldTypeIds, this value is passed straight in as content. If it is a
            // sequence, XElement adds each item's text one after another with no separator, so the
            // ids are not split into child elements.
            var exportInFieldSearchFieldIds = new XElement("InFieldSearchFieldIds", field.InFieldSearchFieldIds);
            var exportInternalName = new XElement("InternalName", field.InternalName);
            var exportIsAmountTypeInternalForLineItemPerformance = new XElement("IsAmountTypeInternalForLineItemPerformance", field.IsAmountTypeInternalForLineItemPerformance);
            var exportIsDoctypeField = new XElement("IsDoctypeField", field.IsDoctypeField);
            var exportIsFullTextKeywordSearchEnabled = new XElement("IsFullTextKeywordSearchEnabled", field.IsFullTextKeywordSearchEnabled);
            var exportIsFullTextSearchEnabled = new XElement("IsFullTextSearchEnabled", field.IsFullTextSearchEnabled);
            var exportIsGroupingField = new XElement("IsGroupingField", field.IsGroupingField);
            var exportIsInFieldSearchEnabled = new XElement("IsInFieldSearchEnabled", field.IsInFieldSearchEnabled);
            var exportIsInvisible = new XElement("IsInvisible", field.IsInvisible);
            var exportIsVirtual = new XElement("IsVirtual", field.IsVirtual);
            var exportLastValueListLoad = new XElement("LastValueListLoad", field.LastValueListLoad);
            var exportMaxValueLength = new XElement("MaxValueLength", field.MaxValueLength);
            var exportName = new XElement("Name", field.Name);
            var exportNormalizationContainerId = new XElement("NormalizationContainerId", field.NormalizationContainerId);

            #region QaLevelForAdminTool
            // The QA level object is passed as content and then also gets child elements. When it
            // is not null, the element holds the object's text form followed by the eight detail
            // elements. When it is null, the element is just empty and the null check skips the
            // children.
            var exportQaLevelForAdminTool = new XElement("QaLevelForAdminTool", field.QaLevelForAdminTool);
            if(field.QaLevelForAdminTool != null)
            {
                exportQaLevelForAdminTool.Add(new XElement("FieldId", field.QaLevelForAdminTool.FieldId),
                new XElement("Level", field.QaLevelForAdminTool.Level),
                new XElement("MinPercent", field.QaLevelForAdminTool.MinPercent),
                new XElement("ProfileId", field.QaLevelForAdminTool.ProfileId),
                new XElement("QACount", field.QaLevelForAdminTool.QACount),
                new XElement("QACountLvl2", field.QaLevelForAdminTool.QACountLvl2),
                new XElement("QaMustBeCorrectCount", field.QaLevelForAdminTool.QaMustBeCorrectCount),
                new XElement("StatusDark", field.QaLevelForAdminTool.StatusDark));
            }
            #endregion

            var exportRevision = new XElement("Revision", field.Revision);
            var exportTrainingSettingsNull = new XElement("TrainingSettingsNull", field.TrainingSettingsNull);
            var exportUseForCustomSettings = new XElement("UseForCustomSettings", field.UseForCustomSettings);
            
            #region ValueListIds
            // Built the same way as FieldTypeIds: value 7 becomes <ID7>7</ID7>. The collection
            // must not be null.
            var exportValueListIds = new XElement("ValueListIds");
            foreach (var vlistid in field.ValueListIds)
            {
                int id = vlistid;
                var exportValueListId = new XElement("ID" + id, id);
                exportValueListIds.Add(exportValueListId);
            }
            #endregion

            #region ValueLists
            var exportValueLists = new XElement("ValueLists");
            // The 1-based counter names the value list elements by their position in enumeration
            // order, not by their Id. The first list becomes List1 and the third becomes List3, so
            // reordering the source collection renames the elements.
            int i = 1;
            foreach (var valueList in field.ValueLists)
            {
                var exportValueList = new XElement("List" + i);
                exportValueList.Add(new XElement("AllowNonListValues", valueList.AllowNonListValues),
                                    new XElement("ClientId", valueList.ClientId),
                                    new XElement("Displayname", valueList.Displayname),
                                    new XElement("Id", valueList.Id),
                                    new XElement("InternalName", valueList.InternalName),
                                    new XElement("LastChangeOn", valueList.LastChangeOn),
                                    new XElement("ListType", valueList.ListType),
                                    new XElement("Name", valueList.Name),
                                    new XElement("ObjectCreation", valueList.ObjectCreation),
                                    new XElement("RelatedValueListId", valueList.RelatedValueListId),
                                    new XElement("Type", valueList.Type),
                                    new XElement("ValueListDescription", valueList.ValueListDescription));
                #region Columns
                // Columns is always present, and it is empty when the list has no column
                // collection. Each column's four values are added one at a time in a fixed order:
                // ColIndex, ColumnName, State, Id.
                var exportColumns = new XElement("Columns");
                if (valueList.Columns != null)
                {
                    foreach (var column in valueList.Columns)
                    {
                        var exportcol = new XElement("Column");
                        exportcol.Add(new XElement("ColIndex", column.ColIndex));
                        exportcol.Add(new XElement("ColumnName", column.ColumnName));
                        exportcol.Add(new XElement("State", column.State));
                        exportcol.Add(new XElement("Id", column.Id));
                        exportColumns.Add(exportcol);
                    }
                }
                exportValueList.Add(exportColumns);
                #endregion
                #region Cachedrows
                var exportCachedrows = new XElement("CachedRows");
                if (valueList.CachedRows != null)
                {
                    foreach (var row in valueList.CachedRows)
                    {

                    }
                }
                exportValueList.Add(exportCachedrows);
                #endregion
                exportValueLists.Add(exportValueList);
                i++;
            }
            #endregion

            #region ValueType
            // ValueType is always emitted. It gets DisplayName and Value children only when the
            // field has a value type, and otherwise stays empty.
            var exportValueType = new XElement("ValueType");
            if (field.ValueType != null)
            {
                exportValueType.Add(new XElement("DisplayName", field.ValueType.DisplayName),
                new XElement("Value", field.ValueType.ValueType));
            }
            #endregion

            #region Add nodes
            // The order of these checks sets the order of children inside each Field element. Any
            // consumer that reads by position depends on it. An element whose flag is absent from
            // fieldsToExport is built above but silently discarded here.
            if (fieldsToExport.Contains(FieldToExport.Addition))
                e.Add(exportAddition);
            if (fieldsToExport.Contains(FieldToExport.AllowMultiLine))
                e.Add(exportAllowMultiLine);
            if (fieldsToExport.Contains(FieldToExport.AllowOcrSelect))
                e.Add(exportAllowOcrSelect);
            if (fieldsToExport.Contains(FieldToExport.AllowedForInFieldSearch))
                e.Add(exportAllowedForInFieldSearch);
            if (fieldsToExport.Contains(FieldToExport.CanBeMultiLine))
                e.Add(exportCanBeMultiLine);
            if (fieldsToExport.Contains(FieldToExport.ChangedBy))
                e.Add(exportChangedBy);
            if (fieldsToExport.Contains(FieldToExport.CreatedBy))
                e.Add(exportCreatedBy);
            if (fieldsToExport.Contains(FieldToExport.CustomValidator))
                e.Add(exportCustomValidator);
            if (fieldsToExport.Contains(FieldToExport.DoNotShowInTraining))
                e.Add(exportDoNotShowInTraining);
            if (fieldsToExport.Contains(FieldToExport.DoctypeId))
                e.Add(exportDoctypeId);
            if (fieldsToExport.Contains(FieldToExport.FieldTypeIds))
                e.Add(exportfieldtypeids);
            if (fieldsToExport.Contains(FieldToExport.FieldTypes))
                e.Add(exportfieldtypes);
            if (fieldsToExport.Contains(FieldToExport.GroupingAction))
                e.Add(exportGroupingAction);
            if (fieldsToExport.Contains(FieldToExport.Id))
                e.Add(exportId);
            if (fieldsToExport.Contains(FieldToExport.IgnoreForStatistic))
                e.Add(exportIgnoreForStatistic);
            if (fieldsToExport.Contains(FieldToExport.InFieldSearchFieldIds))
                e.Add(exportInFieldSearchFieldIds);
            if (fieldsToExport.Contains(FieldToExport.InternalName))
                e.Add(exportInternalName);
            if (fieldsToExport.Contains(FieldToExport.IsAmountTypeInternalForLineItemPerformance))
                e.Add(exportIsAmountTypeInternalForLineItemPerformance);
            if (fieldsToExport.Contains(FieldToExport.IsDoctypeField))
                e.Add(exportIsDoctypeField);
            if (fieldsToExport.Contains(FieldToExport.IsFullTextKeywordSearchEnabled))
                e.Add(exportIsFullTextKeywordSearchEnabled);
            if (fieldsToExport.Contains(FieldToExport.IsFullTextSearchEnabled))
                e.Add(exportIsFullTextSearchEnabled);
            if (fieldsToExport.Contains(FieldToExport.IsGroupingField))
                e.Add(exportIsGroupingField);
            if (fieldsToExport.Contains(FieldToExport.IsInFieldSearchEnabled))
                e.Add(exportIsInFieldSearchEnabled);
            if (fieldsToExport.Contains(FieldToExport.IsInvisible))
                e.Add(exportIsInvisible);
            if (fieldsToExport.Contains(FieldToExport.IsVirtual))
                e.Add(exportIsVirtual);
            if (fieldsToExport.Contains(FieldToExport.LastValueListLoad))
                e.Add(exportLastValueListLoad);
            if (fieldsToExport.Contains(FieldToExport.MaxValueLength))
                e.Add(exportMaxValueLength);
            if (fieldsToExport.Contains(FieldToExport.Name))
                e.Add(exportName);
            if (fieldsToExport.Contains(FieldToExport.NormalizationContainerId))
                e.Add(exportNormalizationContainerId);
            if (fieldsToExport.Contains(FieldToExport.QaLevelForAdminTool))
                e.Add(exportQaLevelForAdminTool);
            if (fieldsToExport.Contains(FieldToExport.Revision))
                e.Add(exportRevision);
            if (fieldsToExport.Contains(FieldToExport.TrainingSettingsNull))
                e.Add(exportTrainingSettingsNull);
            if (fieldsToExport.Contains(FieldToExport.UseForCustomSettings))
                e.Add(exportUseForCustomSettings);
            if (fieldsToExport.Contains(FieldToExport.ValueListIds))
                e.Add(exportValueListIds);
            if (fieldsToExport.Contains(FieldToExport.ValueLists))
                e.Add(exportValueLists);
            if (fieldsToExport.Contains(FieldToExport.ValueType))
                e.Add(exportValueType);
            #endregion
            // The finished Field is appended after any added earlier, so fields appear in the
            // order AddField was called.
            rootElement.Add(e);
        }


        /// <summary>
        /// Writes the accumulated document and then reports where it went. The file name is fixed,
        /// so every call writes to the same temp file. XElement.Save creates that file or
        /// overwrites an existing one.
        /// </summary>
        public void saveExport()
        {
            string filename =  "fields.xml";
            // Path.Combine joins the temp directory returned by Path.GetTempPath with the fixed
            // name "fields.xml", giving the full path that is both written and displayed.
            string filenameNormalizedWithWildcards = Path.Combine(Path.GetTempPath(), filename);
            rootElement.Save(filenameNormalizedWithWildcards);
            // The full path is the message text, and the caption is empty. The box shows a single
            // OK button, no icon and the default-desktop-only option.
            valreza.AF.Presentation.Forms.MessageBoxAdapter.Show(filenameNormalizedWithWildcards, "", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        }

    }


}
