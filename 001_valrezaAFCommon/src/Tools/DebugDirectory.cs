/*
 * Writes an object's text to a new file in the debugging folder given by DebugTools, and writes
 * nothing when that path is empty.
 */
using System;
using System.IO;

namespace valreza.AF.Common.Tools
{
    public class DebugDirectory
    {
        private readonly string _filename;

        public DebugDirectory(string filename)
        {
            _filename = filename;
        }

        public void Write(object obj)
        {
            string debugPath = DebugTools.GetDebuggingPath(true);
            if (!string.IsNullOrEmpty(debugPath))
            {
                if (!Directory.Exists(debugPath))
                {
                    Directory.CreateDirectory(debugPath);
                }
                // The tick count in the name keeps successive writes from sharing a file.
                using (StreamWriter sw = new(Path.Combine(debugPath, $"{_filename}_{DateTime.Now.Ticks}.txt"), false))
                {
                    sw.Write(obj);
                    sw.Flush();
                }
            }
        }
    }
}
