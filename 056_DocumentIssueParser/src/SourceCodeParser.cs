/*
 * Scans every .cs file under a folder and appends one "|||"-separated record to an output file for
 * each WriteLog/writeLog call whose argument text mentions DocumentIssueClass. Each file is read
 * by ParseContentForDictionary into a dictionary keyed by 1-based line number, holding trimmed
 * lines and using GetEncoding's byte-order-mark check to pick a decoder. Lines are then walked in
 * order while context is carried forward. A "/// <summary>" block fills a pending description, and
 * the next "{" whose declaration is found a few lines above turns it into the class or method
 * summary. That class and method context is copied into each log record found later in the same
 * file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace DocumentIssueParser
{
    public class SourceCodeParser
    {
        /// <summary>
        /// Produces the output file from scratch: any earlier file is deleted, then records are
        /// only appended. With fewer than 5 .cs files it prints a message and returns, by which
        /// point the old output is already gone.
        /// </summary>
        public void CreateLogLineFile(string rawLogLinesFileName, string captureThisSourceCodePath)
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            if (File.Exists(rawLogLinesFileName))
                File.Delete(rawLogLinesFileName);

            int fileCounter = 0;
            int notUsableSourcecodeScriptLineremover = 0;

            string[] csFilePaths = Directory.GetFiles(captureThisSourceCodePath, "*.cs", SearchOption.AllDirectories);

            if (csFilePaths.Length < 5)
            {
                Console.WriteLine("Unter 5 Datein gefunden. Ordner scheint falsch gewählt");
                return;
            }

            // Gives DisplayStatusToConsole a line to overwrite, since it moves the cursor up one
            // line before each write.
            Console.WriteLine("                                                                                                   ");

            int foundLoglineCount = 0;
            int foundWriteLogLinesWithoutDocumentIssue = 0;

            foreach (string filePath in csFilePaths)
            {
                string fileName = Path.GetFileName(filePath);

                string classname = String.Empty;
                string functionname = String.Empty;
                string DocumentIssue = String.Empty;
                string KnowledgebaseLink = String.Empty;
                string DocumentIssueDescription = String.Empty;
                string Summary = String.Empty;

                Dictionary<int, string> fileLinesDictionary = new Dictionary<int, string>();

                fileCounter++;
                // Progress is updated before the skip check below, so skipped files still count
                // toward the percentage.
                DisplayStatusToConsole(fileCounter, csFilePaths, foundLoglineCount, foundWriteLogLinesWithoutDocumentIssue);

                if (fileName == "DocumentIssueClass.cs")
                    continue;

                // Keys start at 1, so lineDict.Key equals the source line number written into each
                // record.
                ParseContentForDictionary(filePath, fileLinesDictionary);

                foreach (KeyValuePair<int, string> lineDict in fileLinesDictionary)
                {
                    if (SkipLine(lineDict.Value))
                    {
                        continue;
                    }
                    else if (lineDict.Value.Equals("{"))
                    {
                        //die letzte Zeile hat eine { Beklammerung. Aber die Beklammerung kann auch eine andere Ursache haben
                        bool searchClassFunctionnamesInPrecedingLines = true;

                        for (int searchPrecedingLine = 1; searchPrecedingLine < 5 && searchClassFunctionnamesInPrecedingLines; searchPrecedingLine++)
                        {

                            string precedingline = fileLinesDictionary[lineDict.Key - searchPrecedingLine];

                            if (precedingline.StartsWith("namespace"))
                            {
                                //String Array with 2 Parts: 0) "namespace" 1)"classnamespace_Captured_Here"
                                KnowledgebaseLink = precedingline.Split(' ')[1];
                                break;
                            }


                            // A brace opened by try, for, foreach or if ends the lookback, so it
                            // never takes a class or method name from further up.
                            if (StartsWithControlStruc(precedingline))
                            {
                                break;
                            }


                            //Sollte das Attribut gefunden werden, die Klassen/Methodenart überprüfen und gg. stoppen
                            if (StartsWithAccessModifier(precedingline))
                            {
                                // Splitting on spaces turns "private static void Run(string a)"
                                // into tokens whose fourth is "Run(string", so the method name
                                // becomes "Run". A line matching none of the three cases, such as
                                // a property, lets the lookback continue to the next line up.
                                string[] parts = precedingline.Split(' ');

                                for (int i = 0; i < parts.Length; i++)
                                {
                                    if (parts[i] == "class")
                                    {
                                        //Gecaptured wird der Part nach dem class (Klassename)
                                        classname = parts[i + 1];

                                        // The pending summary is consumed and cleared here so it
                                        // cannot also be attached to the next method that has no
                                        // summary of its own.
                                        Summary = !string.IsNullOrWhiteSpace(DocumentIssueDescription) ? DocumentIssueDescription : "Keine summary/Beschreibung";

                                        DocumentIssueDescription = string.Empty;

                                        searchClassFunctionnamesInPrecedingLines = false;
                                        break;
                                    }

                                    // Methoden(Überladene)[hoffentlich nicht generische] erkennen. Beispiel: private static void methodname(string streing, string test)
                                    else if (parts[i].Contains('('))
                                    {
                                        functionname = parts[i].Split('(')[0];

                                        DocumentIssue = !string.IsNullOrWhiteSpace(DocumentIssueDescription) ? DocumentIssueDescription : "Keine summary/Beschreibung";

                                        DocumentIssueDescription = string.Empty;

                                        searchClassFunctionnamesInPrecedingLines = false;
                                        break;
                                    }

                                    //Generische methoden mit Bedingungen die (wahrscheinlich) noch auf der Zeile stehen
                                    else if (parts[i] == "where")
                                    {
                                        // A generic constraint line stops the search without
                                        // recording a name, so the previous class and method
                                        // context stays in effect.
                                        searchClassFunctionnamesInPrecedingLines = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    else if (lineDict.Value.Contains("WriteLog(") || lineDict.Value.Contains("writeLog("))
                    {
                        // Trailing comments are stripped first so the ";" test below sees the real
                        // end of the statement.
                        string parsedLine = StripTrailingComment(lineDict.Value);

                        int lineCounter = 1;

                        //Voranstehender Zugriffsmodifikator übergehen (Methodendeklarationen)
                        if (StartsWithAccessModifier(lineDict.Value))
                        {
                            continue;
                        }

                        //WriteLogzeilen können mehrzeilig verlaufen (da die Zeile von oben aufgesplittet wurde muss der logzeilen string nachgebaut werden
                        while (!parsedLine.EndsWith(";"))
                        {
                            parsedLine += StripTrailingComment(fileLinesDictionary[lineDict.Key + lineCounter]);
                            lineCounter++;
                        }

                        if (!parsedLine.Contains("DocumentIssueClass."))
                        {
                            foundWriteLogLinesWithoutDocumentIssue++;
                            continue;
                        }

                        // Empty parentheses are removed first so that any "(" left before the
                        // call's own arguments belongs to the call.
                        parsedLine = parsedLine.Replace("()", "");

                        //(RemoveToken) Alles bis zur ersten öffnenden Klammer entfernen
                        parsedLine = parsedLine.Split(new char[] { '(' }, 2)[1];

                        //(RemoveToken) https://stackoverflow.com/questions/9526346/how-to-parse-string-using-parenthesis bis zum ersten Paremeter und danach bis zur ; wurde gespaltet, deshalb muss zu guter letzten
                        parsedLine = parsedLine.Replace(");", "");

                        foundLoglineCount++;

                        // The file is opened and closed for every record. The fields are source
                        // line, file name, class, class summary, method, method summary and
                        // arguments.
                        using (StreamWriter sw = File.AppendText(rawLogLinesFileName))
                        {
                            sw.WriteLine($"{lineDict.Key}|||{fileName}|||{classname}|||{Summary}|||{functionname}|||{DocumentIssue}|||{parsedLine}");

                        }

                    }

                    else if (lineDict.Value.StartsWith("/// <summary>"))
                    {
                        // Collects the /// lines after the opening tag up to "/// </summary>" or
                        // the first line not starting with "///", joined by single spaces. "///
                        // Loads data." and "/// Second." give "Loads data. Second."
                        int linecounter = 1;
                        DocumentIssueDescription = string.Empty;

                        while (fileLinesDictionary[lineDict.Key + linecounter].StartsWith("///") && (!fileLinesDictionary[lineDict.Key + linecounter].StartsWith("/// </summary>")))
                        {
                            if (linecounter > 1)
                                DocumentIssueDescription += " ";

                            DocumentIssueDescription += fileLinesDictionary[lineDict.Key + linecounter].Replace("/// ", "").Trim();
                            linecounter++;
                        }
                    }
                }
            }

            stopwatch.Stop();
            Console.WriteLine("Elapsed time " + stopwatch.Elapsed.ToString());
        }

        // Für eine Fortschrittsanzeige in Prozent
        private static void DisplayStatusToConsole(int fileCounter, string[] csFilePaths, int foundLoglineCount, int foundWriteLogLinesWithoutDocumentIssue)
        {
            // Rewrites the line above the cursor, so repeated calls overwrite one status line
            // instead of scrolling.
            Console.SetCursorPosition(0, Console.CursorTop - 1);

            double percentCalc = (double)fileCounter / csFilePaths.Length * 100;

            // Math.Round rounds halves to even by default: 1 of 8 files is 12.5, shown as 12.
            percentCalc = Math.Round(percentCalc, 0);
            Console.WriteLine($"Parsing sourcecode {percentCalc}% | Found {foundLoglineCount} | Skipped WriteLogLines without DocumentIssueClass {foundWriteLogLinesWithoutDocumentIssue}");
        }

        /// <summary>
        /// Any exception is printed and swallowed. The caller then scans whatever lines were added
        /// before the failure, possibly none.
        /// </summary>
        private static void ParseContentForDictionary(string fileNamePath, Dictionary<int, string> fileLinesDictionary)
        {
            try
            {
                //Die Datein haben verschiedene Encodings.

                Encoding encoding = GetEncoding(fileNamePath);

                // ASCII here means no byte-order mark was found. The bytes are decoded with
                // Encoding.Default because decoding with Encoding.ASCII would turn every byte
                // above 127 into "?".
                if (encoding.Equals(Encoding.ASCII))
                {
                    byte[] bytes = File.ReadAllBytes(fileNamePath);
                    //Encoding.Default entspricht ANSI => 1252
                    string text = Encoding.Default.GetString(bytes);
                    using (StringReader reader = new StringReader(text))
                    {
                        int lineCounter = 0;
                        string fileline = String.Empty;
                        while ((fileline = reader.ReadLine()) != null)
                        {
                            lineCounter++;
                            fileLinesDictionary.Add(lineCounter, fileline.Trim());
                        }
                    }
                }
                else
                {
                    using (StreamReader sr = new StreamReader(fileNamePath, encoding))
                    {
                        int lineCounter = 0;
                        string fileline = String.Empty;
                        while ((fileline = sr.ReadLine()) != null)
                        {
                            lineCounter++;
                            fileLinesDictionary.Add(lineCounter, fileline.Trim());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                //ignore
            }
        }


        //https://stackoverflow.com/questions/1025332/determine-a-strings-encoding-in-c-sharp
        public static Encoding GetEncoding(string filename)
        {
            // Read the BOM
            var bom = new byte[4];
            // A file shorter than 4 bytes leaves the remaining bom bytes at zero, which falls
            // through to the ASCII result.
            using (var file = new FileStream(filename, FileMode.Open, FileAccess.Read))
                file.Read(bom, 0, 4);

            // Analyze the BOM
            if (bom[0] == 0x2b && bom[1] == 0x2f && bom[2] == 0x76) return Encoding.UTF7;
            if (bom[0] == 0xef && bom[1] == 0xbb && bom[2] == 0xbf) return Encoding.UTF8;
            if (bom[0] == 0xff && bom[1] == 0xfe) return Encoding.Unicode; //UTF-16LE
            if (bom[0] == 0xfe && bom[1] == 0xff) return Encoding.BigEndianUnicode; //UTF-16BE
            if (bom[0] == 0 && bom[1] == 0 && bom[2] == 0xfe && bom[3] == 0xff) return Encoding.UTF32;
            // No recognised mark gives ASCII, which ParseContentForDictionary treats as the signal
            // to decode with Encoding.Default.
            return Encoding.ASCII;
        }

        /// <summary>
        /// This is a plain prefix test on the trimmed line. It is used both to find declaration
        /// lines above a brace and to exclude declarations from log-call matching.
        /// </summary>
        private bool StartsWithAccessModifier(string line)
        {
            List<String> startsWithAccessModifier = new List<string> { "public", "protected", "internal", "private" };

            return startsWithAccessModifier.Any(line.StartsWith);
        }

        //Will man alle Zeilen oder Zeilenabschnitte ausschließen, den StartsWith-Token hinzufügen
        private bool SkipLine(string line)
        {
            // Blank lines are dropped before any other check, so they never reach the brace,
            // WriteLog or summary branches.
            if (String.IsNullOrWhiteSpace(line)) return true;

            // Because lines are trimmed, "#" catches preprocessor lines such as #region and #if,
            // and "[" catches attribute lines.
            List<String> startsWithTokens = new List<string> { "using", "#", "[" };
            return startsWithTokens.Any(skipline => line.StartsWith(skipline));
        }

        // Removes a line comment that follows the last semicolon, e.g. "x; // note" becomes "x;".
        private static string StripTrailingComment(string line)
        {
            // The greedy group keeps everything up to the last ";" before "//". A line with no ";"
            // ahead of "//", such as a whole-line comment, is returned unchanged.
            return Regex.Replace(line, @"^(.*;)\s*//.*$", "$1");
        }

        private bool StartsWithControlStruc(string line)
        {
            // These are prefix matches, so the "for" entry already covers lines starting with
            // "foreach".
            List<String> startsWithControlStruc = new List<string>();

            startsWithControlStruc.Add("try");
            startsWithControlStruc.Add("for");
            startsWithControlStruc.Add("foreach");
            startsWithControlStruc.Add("if");

            foreach (var item in startsWithControlStruc)
            {
                if (line.StartsWith(item))
                {
                    return true;
                }
            }

            return false;
        }



    }
}
