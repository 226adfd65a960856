/*
 * Reads key=value lines into a string dictionary and writes a dictionary back as one key=value
 * line per entry, both using the encoding from INIConfig.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PrinoZo
{
    public class INItoDictionaryConverter
    {

        public IDictionary<string,string> ReadFromFile(string iniFile, INIConfig iniConfig)
        {
            Dictionary<string, string> dataTable = new Dictionary<string, string>();
            string[] lines = File.ReadAllLines(iniFile, iniConfig.Encoding);
            foreach (string line in lines)
            {
                int indexOfAssignmentOperator = line.IndexOf('=');
                // Lines without '=' or with '=' at position 0 are skipped, and the key is not
                // trimmed.
                if (indexOfAssignmentOperator>0)
                {
                    string key = line.Substring(0, indexOfAssignmentOperator);

                    string value = line.Remove(0, indexOfAssignmentOperator + 1).TrimEnd(new char[0]);
                    // Add throws on a repeated key, so one duplicate aborts the whole read.
                    dataTable.Add(key, value);
                }
            }
            return dataTable;
        }

        public void WriteToFile(IDictionary<string, string> dataTable, string iniFile,
            INIConfig iniConfig)
        {
            // The false argument overwrites any existing file instead of appending.
            using (StreamWriter sw = new StreamWriter(iniFile, false, iniConfig.Encoding))
            {
                foreach (KeyValuePair<string, string> cell in dataTable)
                {
                    sw.Write(cell.Key);
                    sw.Write('=');

                    sw.Write(cell.Value);
                    sw.Write(Environment.NewLine);
                }
                sw.Flush();
            }


        }
    }
}
