using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace valreza.AF.Common.Tools
{
    /// <summary>
    /// Sucht weitere laufende Prozesse des aktuellen Programms (gleicher Prozessname, gleiche Sitzung)
    /// und meldet sie: als MessageBox (Fensterprogramme), auf der Konsole (Konsolenprogramme); mit
    /// exitOnDuplicate beendet sich das Programm dann.
    /// </summary>
    public class ProcessDuplicateCheck
    {
        public void CheckForDuplicates(bool showMessageBox, bool writeToConsole, bool exitOnDuplicate)
        {
            var current = Process.GetCurrentProcess();
            var duplicates = Process.GetProcessesByName(current.ProcessName)
                .Where(p => p.Id != current.Id && p.SessionId == current.SessionId)
                .Select(p => p.Id).ToList();
            if (duplicates.Count == 0) return;

            var message = $"{current.ProcessName} is already running (process id {string.Join(", ", duplicates)}).";
            if (writeToConsole) Console.WriteLine(message);
            if (showMessageBox) MessageBox.Show(message, current.ProcessName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            if (exitOnDuplicate) Environment.Exit(1);
        }
    }
}
