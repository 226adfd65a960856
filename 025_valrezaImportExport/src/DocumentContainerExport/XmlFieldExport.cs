/*
 * Turns Field entities into an XML tree. The constructor creates an empty DataFields root and
 * fills a set of export flags. Each AddField call then builds one Field element and appends it to
 * that root. Each property block in AddField runs only when fieldsToExport.Contains reports its
 * flag, so the flags added in ExportAttributes decide which children appear. The order of the if
 * blocks decides the order they appear in. Nested data (field types, value lists, their columns
 * and value-list descriptions) becomes nested elements, with the descriptions built by
 * GetValueListDescription, and callers read the accumulated tree through GetRootElement.
 */
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using valreza.ImportExport.DocumentContainerExport.XMLExport;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.CI;

namespace valreza.ImportExport.DocumentContainerExport
{
    /// <summary>
    /// Collects any number of fields under one shared DataFields root, so a single instance is
    /// meant to be fed every field of an export before the root is read.
    /// </summary>
    public class XmlFieldExport : XmlConfigExport
    {
        /// <summary>
        /// Root that every AddField call appends to. It is created once in the constructor and
        /// never replaced, so all added fields share it.
        /// </summary>
        private XElement rootElement;
        /// <summary>
        /// Flag set that gates each block in AddField. It is private and only filled by
        /// ExportAttributes, so its contents are fixed once the constructor has run.
        /// </summary>
        private readonly FieldsToExport fieldsToExport = new FieldsToExport();

        /// <summary>
        /// The root is created before the flags are filled, and both happen here, so AddField can
        /// be called right after construction with no further setup.
        /// </summary>
        public XmlFieldExport()
        {
            this.rootElement = new XElement("DataFields");
            ExportAttributes();
        }

        /// <summary>
        /// Fills the flag set consulted by AddField. The order of these Add calls has no effect on
        /// the XML, because AddField tests each flag in its own fixed order.
        /// </summary>
        private void ExportAttributes()
        {
            fieldsToExport.Add(FieldToExport.Addition);
            fieldsToExport.Add(FieldToExport.AllowMultiLine);
            fieldsToExport.Add(FieldToExport.AllowOcrSelect);
            fieldsToExport.Add(FieldToExport.AllowedForInFieldSearch);
            fieldsToExport.Add(FieldToExport.CanBeMultiLine);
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
            fieldsToExport.Add(FieldToExport.MaxValueLength);
            fieldsToExport.Add(FieldToExport.Name);
            fieldsToExport.Add(FieldToExport.NormalizationContainerId);
            fieldsToExport.Add(FieldToExport.UseForCustomSettings);
            fieldsToExport.Add(FieldToExport.ValueListIds);
            fieldsToExport.Add(FieldToExport.ValueLists);
            fieldsToExport.Add(FieldToExport.ValueType);
        }

        /// <summary>
        /// Builds the complete Field element locally and appends it to the root only at the end. If
        /// any step throws partway through, for example on a null collection, the root is left
        /// without a partial Field.
        /// </summary>
        public void AddField(Field field)
        {
            // InternalName is written as an attribute without any flag check. XAttribute throws
            // ArgumentNullException on a null value, so every field passed in needs a non-null
            // InternalName.
            XElement xmlField = new XElement("Field");
            // add the InternalName-Attribute
            xmlField.Add(new XAttribute("InternalName", field.InternalName));

            // A null property value makes XElement ignore the content and produce an empty element
            // such as <Addition />. Bool values are written through XmlConvert as lowercase true
            // or false.
            if (fieldsToExport.Contains(FieldToExport.Addition))
                xmlField.Add(new XElement("Addition", field.Addition));

            if (fieldsToExport.Contains(FieldToExport.AllowMultiLine))
                xmlField.Add(new XElement("AllowMultiLine", field.AllowMultiLine));

            if (fieldsToExport.Contains(FieldToExport.AllowOcrSelect))
                xmlField.Add(new XElement("AllowOcrSelect", field.AllowOcrSelect));

            if (fieldsToExport.Contains(FieldToExport.AllowedForInFieldSearch))
                xmlField.Add(new XElement("AllowedForInFieldSearch", field.AllowedForInFieldSearch));

            if (fieldsToExport.Contains(FieldToExport.ChangedBy))
                xmlField.Add(new XElement("ChangedBy", field.ChangedBy));

            if (fieldsToExport.Contains(FieldToExport.CreatedBy))
                xmlField.Add(new XElement("CreatedBy", field.CreatedBy));

            if (fieldsToExport.Contains(FieldToExport.CustomValidator))
                xmlField.Add(new XElement("CustomValidator", field.CustomValidator));

            if (fieldsToExport.Contains(FieldToExport.DoNotShowInTraining))
                xmlField.Add(new XElement("DoNotShowInTraining", field.DoNotShowInTraining));

            if (fieldsToExport.Contains(FieldToExport.DoctypeId))
                xmlField.Add(new XElement("DoctypeId", field.DoctypeId));

            // Each field-type id becomes its own ID child, so ids 4 and 9 give
            // <FieldTypeIds><ID>4</ID><ID>9</ID></FieldTypeIds>. An empty collection still gives
            // an empty FieldTypeIds element, while a null collection throws in the foreach.
            if (fieldsToExport.Contains(FieldToExport.FieldTypeIds))
            {
                // create childs for every field-type Id
                XElement fieldTypeIdsElement = new XElement("FieldTypeIds");
                foreach (var fieldTypeId in field.FieldTypeIds)
                {
                    XElement idElement = new XElement("ID", fieldTypeId);
                    fieldTypeIdsElement.Add(idElement);
                }
                xmlField.Add(fieldTypeIdsElement);
            }

            // Only the Name of each field type is written, one FieldType child per entry in the
            // order the collection enumerates.
            if (fieldsToExport.Contains(FieldToExport.FieldTypes))
            {
                // create childs for every fieldType
                XElement fieldTypesElement = new XElement("FieldTypes");
                foreach (var fieldType in field.FieldTypes)
                {
                    fieldTypesElement.Add(new XElement("FieldType", fieldType.Name));
                }
                xmlField.Add(fieldTypesElement);
            }

            if (fieldsToExport.Contains(FieldToExport.GroupingAction))
                xmlField.Add(new XElement("GroupingAction", field.GroupingAction));

            if (fieldsToExport.Contains(FieldToExport.Id))
                xmlField.Add(new XElement("Id", field.Id));

            if (fieldsToExport.Contains(FieldToExport.IgnoreForStatistic))
                xmlField.Add(new XElement("IgnoreForStatistic", field.IgnoreForStatistic));

            if (fieldsToExport.Contains(FieldToExport.InFieldSearchFieldIds))
                xmlField.Add(new XElement("InFieldSearchFieldIds", field.InFieldSearchFieldIds));

            // InternalName was already emitted as an attribute, so with this flag set the value
            // appears twice: once as the attribute and once as this child element.
            if (fieldsToExport.Contains(FieldToExport.InternalName))
                xmlField.Add(new XElement("InternalName", field.InternalName));

            if (fieldsToExport.Contains(FieldToExport.IsDoctypeField))
                xmlField.Add(new XElement("IsDoctypeField", field.IsDoctypeField));

            if (fieldsToExport.Contains(FieldToExport.IsFullTextKeywordSearchEnabled))
                xmlField.Add(new XElement("IsFullTextKeywordSearchEnabled", field.IsFullTextKeywordSearchEnabled));

            if (fieldsToExport.Contains(FieldToExport.IsFullTextSearchEnabled))
                xmlField.Add(new XElement("IsFullTextSearchEnabled", field.IsFullTextSearchEnabled));

            if (fieldsToExport.Contains(FieldToExport.IsGroupingField))
                xmlField.Add(new XElement("IsGroupingField", field.IsGroupingField));

            if (fieldsToExport.Contains(FieldToExport.IsInFieldSearchEnabled))
                xmlField.Add(new XElement("IsInFieldSearchEnabled", field.IsInFieldSearchEnabled));

            if (fieldsToExport.Contains(FieldToExport.IsInvisible))
                xmlField.Add(new XElement("IsInvisible", field.IsInvisible));

            if (fieldsToExport.Contains(FieldToExport.IsVirtual))
                xmlField.Add(new XElement("IsVirtual", field.IsVirtual));

            if (fieldsToExport.Contains(FieldToExport.LastValueListLoad))
                xmlField.Add(new XElement("LastValueListLoad", field.LastValueListLoad));

            if (fieldsToExport.Contains(FieldToExport.MaxValueLength))
                xmlField.Add(new XElement("MaxValueLength", field.MaxValueLength));

            if (fieldsToExport.Contains(FieldToExport.Name))
                xmlField.Add(new XElement("Name", field.Name));

            if (fieldsToExport.Contains(FieldToExport.NormalizationContainerId))
                xmlField.Add(new XElement("NormalizationContainerId", field.NormalizationContainerId));

            if (fieldsToExport.Contains(FieldToExport.QaLevelForAdminTool))
            {
                XElement qaLevelForAdminToolElement = new XElement("QaLevelForAdminTool", field.QaLevelForAdminTool);

                if (field.QaLevelForAdminTool != null)
                {
                    qaLevelForAdminToolElement.Add(
                        new XElement("FieldId", field.QaLevelForAdminTool.FieldId),
                        new XElement("Level", field.QaLevelForAdminTool.Level),
                        new XElement("MinPercent", field.QaLevelForAdminTool.MinPercent),
                        new XElement("ProfileId", field.QaLevelForAdminTool.ProfileId),
                        new XElement("QACount", field.QaLevelForAdminTool.QACount),
                        new XElement("QACountLvl2", field.QaLevelForAdminTool.QACountLvl2),
                        new XElement("QaMustBeCorrectCount", field.QaLevelForAdminTool.QaMustBeCorrectCount),
                        new XElement("StatusDark", field.QaLevelForAdminTool.StatusDark));
                }

                xmlField.Add(qaLevelForAdminToolElement);
            }

            if (fieldsToExport.Contains(FieldToExport.Revision))
                xmlField.Add(new XElement("Revision", field.Revision));

            if (fieldsToExport.Contains(FieldToExport.TrainingSettingsNull))
                xmlField.Add(new XElement("TrainingSettingsNull", field.TrainingSettingsNull));

            if (fieldsToExport.Contains(FieldToExport.UseForCustomSettings))
                xmlField.Add(new XElement("UseForCustomSettings", field.UseForCustomSettings));

            // Same shape as FieldTypeIds: one ID child per value-list id, and an empty
            // ValueListIds element when the collection is empty.
            if (fieldsToExport.Contains(FieldToExport.ValueListIds))
            {
                // create childs for every value-list Id
                XElement valueListIdsElement = new XElement("ValueListIds");
                foreach (var valueListId in field.ValueListIds)
                {
                    XElement idElement = new XElement("ID", valueListId);
                    valueListIdsElement.Add(idElement);
                }
                xmlField.Add(valueListIdsElement);
            }

            // Value lists are exported with their full structure rather than just ids. Each list
            // carries its own scalar settings, its description block and its columns.
            if (fieldsToExport.Contains(FieldToExport.ValueLists))
            {
                // create childs for every value list
                XElement valueListsElement = new XElement("ValueLists");
                // The counter starts at 1 and grows once per list, so element names are numbered
                // by position. Three lists give List1, List2 and List3, and reordering the
                // collection renames them.
                int valueListCnt = 1;
                foreach (var valueList in field.ValueLists)
                {
                    // The element name itself carries the position, so consumers of this XML must
                    // match on the List prefix rather than on a fixed element name.
                    XElement valueListElement = new XElement("List" + valueListCnt);

                    valueListElement.Add(
                        new XElement("AllowNonListValues", valueList.AllowNonListValues),
                        new XElement("Displayname", valueList.Displayname),
                        new XElement("Id", valueList.Id),
                        new XElement("InternalName", valueList.InternalName),
                        new XElement("ListType", valueList.ListType),
                        new XElement("Name", valueList.Name),
                        new XElement("RelatedValueListId", valueList.RelatedValueListId));

                    // GetValueListDescription reads members of the description immediately, so
                    // each value list needs a non-null ValueListDescription or this call throws.
                    valueListElement.Add(GetValueListDescription(valueList.ValueListDescription));

                    // The Columns element is always added, even when the list has no columns or
                    // its Columns is null. The shape of every List element is therefore the same.
                    XElement valueListColumnsXML = new XElement("Columns");

                    // value list columns
                    if (valueList.Columns != null)
                    {
                        foreach (ValueListColumn column in valueList.Columns)
                        {
                            XElement columnElement = new XElement("Column");
                            // Each column is written as ColIndex, ColumnName, State and Id in that
                            // order, regardless of the column's position in the collection.
                            columnElement.Add(new XElement("ColIndex", column.ColIndex));
                            columnElement.Add(new XElement("ColumnName", column.ColumnName));
                            columnElement.Add(new XElement("State", column.State));
                            columnElement.Add(new XElement("Id", column.Id));
                            valueListColumnsXML.Add(columnElement);
                        }
                    }


                    valueListElement.Add(valueListColumnsXML);

                    valueListsElement.Add(valueListElement);
                    valueListCnt++;
                }
                xmlField.Add(valueListsElement);
            }

            // Only the inner ValueType member of the field's ValueType object is written, so
            // field.ValueType has to be non-null here.
            if (fieldsToExport.Contains(FieldToExport.ValueType))
            {
                xmlField.Add(new XElement("ValueType", field.ValueType.ValueType));
            }


            // The finished Field element joins the root after any Field elements added earlier, so
            // the document order follows the order of AddField calls.
            rootElement.Add(xmlField);
        }

        /// <summary>
        /// Builds the ValueListDescription block for one value list: its scalar settings first,
        /// then one ValueListColumnDescription child per column description.
        /// </summary>
        private XElement GetValueListDescription(ValueListDescription valueListDescription)
        {
            XElement valueListDescriptionElement = new XElement("ValueListDescription");

            valueListDescriptionElement.Add(
                new XElement("CacheData", valueListDescription.CacheData),
                new XElement("CheckForCacheUpdate", valueListDescription.CheckForCacheUpdate),
                new XElement("CheckForCacheUpdateCooldownInSeconds", valueListDescription.CheckForCacheUpdateCooldownInSeconds),
                new XElement("DbTableName", valueListDescription.DbTableName),
                new XElement("IsCacheCheckRequired", valueListDescription.IsCacheCheckRequired),
                new XElement("IsReadonly", valueListDescription.IsReadonly),
                new XElement("UseDbConnection", valueListDescription.UseDbConnection),
                new XElement("UseInternalConnection", valueListDescription.UseInternalConnection),
                new XElement("ValueListCompletionBehavior", valueListDescription.ValueListCompletionBehavior));

            //value list columns
            XElement valueListColumnDescriptionsElement = new XElement("ValueListColumnDescriptions");
            // The foreach needs a non-null ValueListColumnDescriptions collection. An empty one
            // leaves ValueListColumnDescriptions as an empty element.
            foreach (ValueListColumnDescription column in valueListDescription.ValueListColumnDescriptions)
            {
                XElement columnElement = new XElement("ValueListColumnDescription");

                columnElement.Add(
                    new XElement("ColumnName", column.ColumnName),
                    new XElement("DisplayForSearch", column.DisplayForSearch),
                    new XElement("Displayname", column.Displayname),
                    new XElement("GridViewColumnOrder", column.GridViewColumnOrder),
                    new XElement("IgnoreCase", column.IgnoreCase),
                    new XElement("ShowInAdminConfig", column.ShowInAdminConfig),
                    new XElement("ShowValueInText", column.ShowValueInText),
                    new XElement("UseForColumnValueForRecognition", column.UseForColumnValueForRecognition),
                    new XElement("ValueListColumnType", column.ValueListColumnType));

                // The column's display-name translations are built by a shared helper in
                // XmlPartialElements and added as a child of this column's element.
                XElement translations = valreza.ImportExport.DocumentContainerExport.XMLExport.XmlPartialElements.translations(column.DisplayNameTranslationContainer);

                columnElement.Add(translations);

                // Children here are named Id, unlike the ID children under a Field's FieldTypeIds
                // and ValueListIds, so readers of the XML have to handle both spellings.
                XElement fieldTypeIds = new XElement("FieldTypeIds");
                foreach (int fieldTypeId in column.FieldTypeIds)
                {
                    fieldTypeIds.Add(new XElement("Id", fieldTypeId));
                }
                columnElement.Add(fieldTypeIds);

                //DBConnection
                if (valueListDescription.DBConnection != null)
                {
                    string connectionString = valueListDescription.DBConnection.GetConnectionString();
                    columnElement.Add(new XElement("DBConnection", connectionString));
                }
                else
                {
                    // When there is no connection, an empty DBConnection element is still added,
                    // so every column element has the same children whether or not a connection
                    // exists.
                    columnElement.Add(new XElement("DBConnection"));
                }

                valueListColumnDescriptionsElement.Add(columnElement);
            }
            valueListDescriptionElement.Add(valueListColumnDescriptionsElement);

            return valueListDescriptionElement;

        }

        /// <summary>
        /// Returns the live root rather than a copy. Fields added after this call also appear in
        /// the returned element, and changes made by the caller affect later output.
        /// </summary>
        public XElement GetRootElement()
        {
            return this.rootElement;
        }


    }
}
