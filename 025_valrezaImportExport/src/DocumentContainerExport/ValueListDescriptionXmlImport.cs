/*
 * Rebuilds a ValueListDescription from its XML element. Read walks the element's direct children
 * and matches each one by its local name, so the comparison is case-sensitive and ignores
 * namespaces. It converts the child's text into the matching property and hands each child of a
 * ValueListColumnDescriptions element to FetchColumnDescription, which fills a column description
 * the same way. Unknown child names are skipped silently. A repeated scalar child overwrites the
 * earlier value, while column descriptions accumulate, and any exception thrown by a Convert call
 * ends the whole read.
 */
using System;
using System.Xml.Linq;
using valreza.ImportExport.DocumentContainerExport.XMLImport;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.ImportExport.DocumentContainerExport
{
    public class ValueListDescriptionXmlImport
    {
        public ValueListDescription Read(XElement value)
        {
            // Properties that have no matching child keep whatever the ValueListDescription
            // constructor gives them.
            var vld = new ValueListDescription();
            var properties = value.Elements();

            foreach (XElement property in properties)
            {
                // Convert.ToBoolean accepts only "True" or "False" in any letter case. An empty
                // element has Value "" and throws FormatException here, unlike CanFilterByClientId
                // below.
                if (property.Name.LocalName.Equals("CacheData"))
                    vld.CacheData = Convert.ToBoolean(property.Value);

                else if (property.Name.LocalName.Equals("CanFilterByClientId"))
                {
                    // An empty element leaves the flag at its default instead of throwing, so
                    // files that write this tag without content still load.
                    if (!property.Value.Equals(""))
                    {
                        vld.CanFilterByClientId = Convert.ToBoolean(property.Value);
                    }
                }
                else if (property.Name.LocalName.Equals("CheckForCacheUpdate"))
                    vld.CheckForCacheUpdate = Convert.ToBoolean(property.Value);
                else if (property.Name.LocalName.Equals("CheckForCacheUpdateCooldownInSeconds"))
                    vld.CheckForCacheUpdateCooldownInSeconds = Convert.ToInt32(property.Value);
                else if (property.Name.LocalName.Equals("DBConnection"))
                {
                    // The element text goes to the connection factory's Setup, and the created
                    // object is cast to the concrete DBConnection. A factory result of any other
                    // type raises InvalidCastException.
                    vld.DBConnection = (valreza.Data.DBConnection) new valreza.Data.DBConnectionFactory()
                        .Setup(property.Value).Create();
                }
                else if (property.Name.LocalName.Equals("DbTableName"))
                    vld.DbTableName = property.Value;
                else if (property.Name.LocalName.Equals("DefaultValue"))
                    vld.DefaultValue = property.Value;
                else if (property.Name.LocalName.Equals("LastCacheCheckRun"))
                    vld.LastCacheCheckRun = Convert.ToDateTime(property.Value);
                else if (property.Name.LocalName.Equals("UseDbConnection"))
                    vld.UseDbConnection = Convert.ToBoolean(property.Value);
                else if (property.Name.LocalName.Equals("UseInternalConnection"))
                    vld.UseInternalConnection = Convert.ToBoolean(property.Value);
                else if (property.Name.LocalName.Equals("ValueListColumnDescriptions"))
                {
                    var columnProperties = property.Elements();
                    foreach (XElement columnDescription in columnProperties)
                    {
                        // Only children named ValueListColumnDescription are read; any other
                        // element inside the wrapper is ignored.
                        if (columnDescription.Name.LocalName.Equals("ValueListColumnDescription"))
                        {
                            var columnDes = FetchColumnDescription(columnDescription);
                            // Descriptions are appended in document order to the existing
                            // collection, so two wrapper elements add up rather than replace each
                            // other.
                            vld.ValueListColumnDescriptions.Add(columnDes);
                        }
                    }
                }
                else if (property.Name.LocalName.Equals("ValueListCompletionBehavior"))
                {
                    ValueListCompletionBehavior result;
                    // Enum.TryParse matches member names case-sensitively and also accepts numeric
                    // text. On failure the property keeps its previous value.
                    if (Enum.TryParse(property.Value, out result))
                    {
                        vld.ValueListCompletionBehavior = result;
                    }

                }
            }

            return vld;
        }

        /// <summary>
        /// Builds one column description from its child elements with the same name matching and
        /// conversion rules as Read. The nested translation container and the field type id list
        /// are handed to XmlPartialElementImport.
        /// </summary>
        ValueListColumnDescription FetchColumnDescription(XElement valueListColumnDescription)
        {
            var columnDes = new ValueListColumnDescription();
            var columnProperties = valueListColumnDescription.Elements();

            foreach (XElement columnProperty in columnProperties)
            {
                if (columnProperty.Name.LocalName.Equals("ColumnName"))
                    columnDes.ColumnName = columnProperty.Value;

                else if (columnProperty.Name.LocalName.Equals("DisplayForSearch"))
                    columnDes.DisplayForSearch = Convert.ToBoolean(columnProperty.Value);

                else if (columnProperty.Name.LocalName.Equals("DisplayNameTranslationContainer"))
                    columnDes.DisplayNameTranslationContainer = XmlPartialElementImport.TranslationContainer(columnProperty);

                else if (columnProperty.Name.LocalName.Equals("FieldTypeIds"))
                    columnDes.FieldTypeIds = XmlPartialElementImport.IdListImport(columnProperty);

                else if (columnProperty.Name.LocalName.Equals("GridViewColumnOrder"))
                    columnDes.GridViewColumnOrder = Convert.ToInt32(columnProperty.Value);

                else if (columnProperty.Name.LocalName.Equals("IgnoreCase"))
                    columnDes.IgnoreCase = Convert.ToBoolean(columnProperty.Value);

                else if (columnProperty.Name.LocalName.Equals("ShowInAdminConfig"))
                    columnDes.ShowInAdminConfig = Convert.ToBoolean(columnProperty.Value);

                else if (columnProperty.Name.LocalName.Equals("ShowValueInText"))
                    columnDes.ShowValueInText = Convert.ToBoolean(columnProperty.Value);

                else if (columnProperty.Name.LocalName.Equals("UseForColumnValueForRecognition"))
                {
                    // Empty text is skipped and the default is kept, whereas the other boolean
                    // properties in this loop would throw FormatException on an empty element.
                    if (!columnProperty.Value.Equals(""))
                    {
                        columnDes.UseForColumnValueForRecognition = Convert.ToBoolean(columnProperty.Value);
                    }
                }

                else if (columnProperty.Name.LocalName.Equals("ValueListColumnType"))
                {
                    // Unparseable text leaves ValueListColumnType at whatever the constructor set.
                    if (Enum.TryParse(columnProperty.Value, out  Learning.Domain.ValueObjects.ValueLists.ValueListColumnType result))
                    {
                        columnDes.ValueListColumnType = result;
                    }
                }

            }

            return columnDes;
        }
    }
}
