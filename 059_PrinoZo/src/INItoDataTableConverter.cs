/*
 * Converts flat key=value text to a one-row DataTable and back. Reading makes one column per key
 * and one row of values, and writing emits each column name with that row's value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;

namespace PrinoZo
{
    public class INItoDataTableConverter
    {
        public DataTable ReadFromFile(string iniFile, INIConfig iniConfig)
        {
            DataTable dataTable = new DataTable();
            string[] lines = File.ReadAllLines(iniFile, iniConfig.Encoding);

            List<object> values = new List<object>();
            foreach (string line in lines)
            {
                int indexOfAssignmentOperator = line.IndexOf('=');
                // Index must be above 0, so lines without '=' and lines starting with '=' (empty
                // key) are skipped.
                if (indexOfAssignmentOperator > 0)
                {
                    string key = line.Substring(0, indexOfAssignmentOperator);
                    // A repeated key makes Columns.Add throw, because column names in a DataTable
                    // must be unique.
                    dataTable.Columns.Add(key);

                    // TrimEnd with an empty array trims trailing whitespace, so "Name=Foo  " gives
                    // "Foo".
                    string value = line.Remove(0, indexOfAssignmentOperator + 1).TrimEnd(new char[0]);
                    values.Add(value);

                }
            }
            // A file with no key lines yields a table with no columns and no rows.
            if (values.Count>0)
            {
                dataTable.Rows.Add(values.ToArray());
            }

            return dataTable;
        }

        public void WriteToFile(DataTable dataTable, string iniFile,
            INIConfig iniConfig)
        {
            using (StreamWriter sw = new StreamWriter(iniFile, false, iniConfig.Encoding))
            {
                // Only the first row is written, and with no rows every line is just "key=".
                DataRow row = dataTable.Rows.Count > 0 ? dataTable.Rows[0] : null;
                foreach (DataColumn col in dataTable.Columns)
                {
                    sw.Write(col.ColumnName);
                    sw.Write('=');

                    if (row != null)
                    {
                        sw.Write(row[col]);
                    }
                    sw.Write(Environment.NewLine);
                }
                sw.Flush();
            }
                
        }
    }
}
