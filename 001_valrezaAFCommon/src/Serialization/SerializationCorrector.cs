/*
 * Rewrites a text file in place with every occurrence of a fixed character sequence removed. The
 * reader is closed before the same path is written.
 */
#region Imports

using System;
using System.IO;

#endregion

namespace valreza.AF.Common.Serialization
{
    public class SerializationCorrector
    {
        public static void CorrectFile(string filePath)
        {
            string content;

            using (var stream = new StreamReader(filePath))
            {
                content = stream.ReadToEnd();
            }

            content = content.Replace("ï¿½", "");

            File.WriteAllText(filePath, content);
        }
    }
}
