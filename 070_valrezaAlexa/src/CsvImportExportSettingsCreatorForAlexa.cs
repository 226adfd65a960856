/*
 * Builds CSV import/export settings from a semicolon-separated configuration file. The first line
 * is read as a header and discarded. Each later line becomes one field definition: the columns
 * give destination name, type code, length with optional decimal digits, source name, left and
 * right fill characters, table name, default value and format. Fields are added in file order and
 * get consecutive indexes from zero. Export settings are set to append content.
 */
using valreza.AF.Common.CSVImportExport;
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace valreza.Alexa
{
    public class CsvImportExportSettingsCreatorForAlexa
    {
        public CSVImportExportSettings CreateFromConfigurationFile(string fileName)
        {
            CSVImportExportSettings csvImportExportSettings = new CSVImportExportSettings();
            csvImportExportSettings.FileSettingsForExport.AppendContent = true;


            // A name not found relative to the current directory is retried under the application
            // base directory; if it is still missing, the StreamReader constructor throws.
            if (!File.Exists(fileName))
            {
                fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
            }

            using (StreamReader streamReader = new StreamReader(fileName, Encoding.Default))
            {
                // The header only needs skipping; a file with just a header, or an empty one,
                // yields settings with no fields.
                string header = streamReader.ReadLine();
                string line;
                int i = 0;
                while ((line = streamReader.ReadLine()) != null)
                {
                    string[] values = line.Split(';');
                    // ElementAtOrDefault returns null for absent columns, so short lines leave the
                    // later properties null instead of throwing.
                    string fieldType = values.ElementAtOrDefault(1);
                    string laengeUndNachkomma = values.ElementAtOrDefault(2);
                    string feldInnenName = values.ElementAtOrDefault(3);
                    string linksGefuellsZeichen = values.ElementAtOrDefault(4);
                    string rechtsGefuellsZeichen = values.ElementAtOrDefault(5);
                    string tableName = values.ElementAtOrDefault(6);
                    string defaultValue = values.ElementAtOrDefault(7);
                    string dateFormat = values.ElementAtOrDefault(8);
                    CSVImportExportField csvImportExportField = new CSVImportExportField();
                    csvImportExportField.SourceFieldname = feldInnenName;
                    csvImportExportField.DestinationFieldname = values.ElementAtOrDefault(0);
                    if (!String.IsNullOrEmpty(laengeUndNachkomma))
                    {
                        // Either '.' or ',' separates length from decimals, e.g. "10,2" or "10.2"
                        // gives Length 10 and DecimalDigits 2, while "8" gives only Length 8; a
                        // non-numeric part makes int.Parse throw.
                        var splittedValues = laengeUndNachkomma.Split(new string[] { ".", "," }, StringSplitOptions.RemoveEmptyEntries);
                        csvImportExportField.Length = int.Parse(splittedValues.First());
                        if (splittedValues.Count() > 1)
                        {
                            csvImportExportField.DecimalDigits = int.Parse(splittedValues.ElementAt(1));
                        }
                    }
                    // String is the fallback type. The type codes are matched case-insensitively,
                    // except "d", which is compared exactly, so "D" stays string.
                    csvImportExportField.FieldType = typeof(string);
                    if (!String.IsNullOrEmpty(fieldType))
                    {
                        if ((fieldType.ToLower() == "n") || (fieldType.ToLower() == "decimal") || (fieldType.ToLower() == "number"))
                        {
                            csvImportExportField.FieldType = typeof(decimal);
                        }
                        else if ((fieldType.ToLower() == "date") || (fieldType.ToLower() == "datetime") || (fieldType == "d"))
                        {
                            csvImportExportField.FieldType = typeof(DateTime);
                        }

                    }
                    csvImportExportField.FillRightValue = rechtsGefuellsZeichen;
                    csvImportExportField.FillLeftValue = linksGefuellsZeichen;
                    csvImportExportField.TableName = tableName;
                    csvImportExportField.DefaultValue = defaultValue;
                    csvImportExportField.Format = dateFormat;
                    // The index counts data lines only, so the first line after the header gets 0.
                    csvImportExportField.FieldIndex = i;


                    csvImportExportSettings.FieldSettings.AddField(csvImportExportField);
                    i++;
                }
            }

            return csvImportExportSettings;
        }
    }
}
