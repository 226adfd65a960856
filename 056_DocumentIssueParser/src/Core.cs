using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DocumentIssueParser
{
    public class Core
    {
        public List<DocumentIssueLogEntry> LogEntries = new List<DocumentIssueLogEntry>();

        public DocIssueDictionaries DocIssueDics = new DocIssueDictionaries();  
        
        public DictionariesGenerator DicGenerator = new DictionariesGenerator();

        public SourceCodeParser SourceCodeParser = new SourceCodeParser();

        //Parameter zum Auffinden der DocumentIssueKalssifikationen

        //Pfad zum Quellcode
        private readonly string captureThisSourceCodePath = @"E:\Projekte\CaptureThis!\trunk_\";

        private readonly string rawLogLinesFileName = @"e:\logEntrys.txt";

        private readonly string csvFileName = @"e:\DocumentIssuesFileNameKat.csv";

        readonly List<DocumentIssueLogEntry> parsedLogEntryViaCategory = new List<DocumentIssueLogEntry>();

        public void Run()
        {
            Console.WindowWidth = 240;

            //Erzeuge die ganzen Dictionaries
            DicGenerator.Run(DocIssueDics, captureThisSourceCodePath);

            //Erzeuge die Rohlog Datei
            SourceCodeParser.CreateLogLineFile(rawLogLinesFileName, captureThisSourceCodePath);
            //Starte das parsen aus der Rohlog Datei
            ParseFoundLogLines();
        }

        private void ParseFoundLogLines()
        {

            if (File.Exists(rawLogLinesFileName))
            {
                var text = File.ReadAllText(rawLogLinesFileName);
                LogEntries = new List<DocumentIssueLogEntry>();

                using (StringReader reader = new StringReader(text))
                {
                    string line = string.Empty;
                    do
                    {
                        line = reader.ReadLine();
                        if (line != null)
                        {
                            try
                            {
                                var splittedLine = line.Split(new[] {"|||"}, StringSplitOptions.None);
                                var lineNumber = splittedLine[0];
                                var fileName = splittedLine[1];
                                var foundInClassName = splittedLine[2];
                                var classNameDescription = splittedLine[3];
                                var foundInMethodName = splittedLine[4];
                                var methodNameDescription = splittedLine[5];
                                var parameterList = splittedLine[6];

                                var parameters = SplitTopLevelParameters(parameterList);

                                ParseLogLineToEntry(lineNumber, fileName, foundInClassName, classNameDescription,
                                    foundInMethodName, methodNameDescription, parameters);
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine(e);
                                throw;
                            }
                        }
                    } while (line != null);

                    SaveDocIssueParamsCategorizedCsv();
                }
            }
            else
            {
                Console.WriteLine("Error File not found " + rawLogLinesFileName);
            }
        }

        private void SaveDocIssueParamsCategorizedCsv()
        {
            if (File.Exists(csvFileName))
            {
                File.Delete(csvFileName);
            }
            else
            {
                File.Create(csvFileName).Dispose();
            }

            // Entwerfe den Writer und verbinde mit der File.
            try
            {
                using (StreamWriter streamWriterCsv = new StreamWriter(csvFileName))
                {
                    var header = string.Empty;
                    List<string> lines = new List<string>();
                    var maxCostomParameters = 0;


                    header += "Kürzel;";
                    header += "Kategorie;";
                    header += "Beschreibung;";
                    header += "Lösungsanweisen;";
                    header += "Klassen Beschreibung;";
                    header += "Methoden Beschreibung;";
                    header += "Kürzel Beschreibung;";
                    header += "Original Nachricht;";
                    header += "LogEntryType;";
                    header += "BookingConstant;";
                    header += "TranslationKey;";
                    header += "DocumentIssueConstant;";
                    header += "ResolveActionVariableName;";
                    header += "FileName;";
                    header += "ClassName;";
                    header += "MethodName;";
                    header += "LineNumber;";
                    //eine Liste ist Order Agostic - wir müssen uns halt bei der nachbearbeitung nach dem ; trennen als parameter 0 -n gilt

                    foreach (var entry in parsedLogEntryViaCategory)
                    {
                        var nextLine = string.Empty;
                        nextLine += entry.DocumentIssuesToken + ";";
                        nextLine += entry.DocumentIssuesTokenDescription + ";";
                        nextLine += entry.Message + ";";
                        nextLine += entry.DocumentIssueResolveAction + ";";
                        nextLine += entry.ClassNameDescription + ";";
                        nextLine += entry.MethodNameDescription + ";";
                        nextLine += entry.DocumentIssueTokenComment + ";";
                        nextLine += entry.OriDescription + ";";
                        nextLine += entry.LogEntryType + ";";
                        nextLine += entry.Origin.BookingConstant + ";";
                        nextLine += entry.Origin.TranslationKey + ";";
                        nextLine += entry.Origin.DocumentIssueConstant + ";";
                        nextLine += entry.ResolveActionVariableName + ";";
                        nextLine += entry.FileName + ";";
                        nextLine += entry.ClassName + ";";
                        nextLine += entry.MethodName + ";";
                        nextLine += entry.LineNumber + ";";

                        if (maxCostomParameters < entry.Custom.Count)
                        {
                            maxCostomParameters = entry.Custom.Count;
                        }

                        foreach (var custom in entry.Custom)
                        {
                            nextLine += custom + ";";
                        }

                        //das letzte ; entfernen
                        nextLine = nextLine.Remove(nextLine.Length - 1);

                        lines.Add(nextLine);
                    }

                    // Schreibe die Überschriftenzeile in die Datei.

                    for (int i = 0; i < maxCostomParameters; i++)
                    {
                        header += $"CustomParameter {i+1};";
                    }

                    streamWriterCsv.WriteLine(header);

                    // Schreibe die Werte der Objekte in die Datei.
                    foreach (var procLog in lines)
                    {
                        streamWriterCsv.WriteLine(procLog);
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        private void ParseLogLineToEntry(string lineNumber, string fileName, string foundInClassName,
            string classNameDescription, string foundInMethodName, string methodNameDescription,
            IEnumerable<string> parameters)
        {
            var entry = new DocumentIssueLogEntry()
            {
                FileName = fileName,
                ClassName = foundInClassName,
                ClassNameDescription = classNameDescription,
                MethodName = foundInMethodName,
                MethodNameDescription = methodNameDescription,
                LineNumber = lineNumber
            };

            foreach (var parameter in parameters)
            {
                if (parameter.Contains("new"))   //new {B0000029, B0000030};
                {
                    entry.Custom.Add(ParseArrayParameter(parameter));
                }

                else if (parameter.Contains('.'))
                {
                    var constantClass = string.Empty;
                    var constant = string.Empty;
                    try
                    {
                        constantClass = parameter.Split('.')[0].Trim();
                        constant = parameter.Split('.')[1].Trim(); // Die Konstante und wenn vorhanden sonst IndexOutOfRange
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                    }

                    //Suche nach dem Description zu der constant aus den einzelnen Dictionaries
                    try
                    {
                        switch (constantClass)
                        {
                            case "Constants":
                                entry.Origin.BookingConstant = true;
                                entry.OriDescription += DocIssueDics.BookingConstants[constant].Description;
                                if (!DocIssueDics.BookingConstants[constant].Description.Contains("{"))
                                {
                                    entry.Message = DocIssueDics.BookingConstants[constant].Description;
                                }
                                else
                                {
                                    if (!string.IsNullOrWhiteSpace(DocIssueDics.BookingConstants[constant].Example))
                                    {
                                        entry.Message = DocIssueDics.BookingConstants[constant].Example;
                                    }
                                }

                                break;
                            case "TranslationKeys":
                                entry.Origin.TranslationKey = true;
                                entry.OriDescription += DocIssueDics.TranslationKeys[constant].Description;
                                if (!DocIssueDics.TranslationKeys[constant].Description.Contains("{"))
                                {
                                    entry.Message = DocIssueDics.TranslationKeys[constant].Description;
                                }
                                else
                                {
                                    if (!string.IsNullOrWhiteSpace(DocIssueDics.TranslationKeys[constant].Example))
                                    {
                                        entry.Message = DocIssueDics.TranslationKeys[constant].Example;
                                    }
                                }

                                break;
                            case "DocumentIssueConstants":
                                if (constant.EndsWith("ResolveAction"))
                                {
                                    // der Parameter für DocumentIssue.Log ist devekativ also "wird ersetzt" oder "wird handgeprüft" kann man so eigentlich nicht bennenen.
                                    // von daher suchen wir nach der zugehörigen ResolveAction - und die hat display Namen via DocumentIssueResolveActions die wir auslesen,
                                    // auch kommentare parsen wir aus
                                    entry.ResolveActionVariableName = constant;
                                    entry.DocumentIssueResolveAction =
                                        DocIssueDics.DocumentIssueConstants[constant].Description;
                                }
                                else
                                {
                                    entry.Origin.DocumentIssueConstant = true;
                                    entry.OriDescription += DocIssueDics.DocumentIssueConstants[constant].Description;
                                    if (!DocIssueDics.DocumentIssueConstants[constant].Description.Contains("{"))
                                    {
                                        entry.Message = DocIssueDics.DocumentIssueConstants[constant].Description;
                                    }
                                    else
                                    {
                                        if (!string.IsNullOrWhiteSpace(DocIssueDics.DocumentIssueConstants[constant]
                                            .Example))
                                        {
                                            entry.Message = DocIssueDics.DocumentIssueConstants[constant].Example;
                                        }
                                    }
                                }

                                break;
                            case "LogEntryType":
                                entry.LogEntryType = constant + " " + DocIssueDics.LogEntryTypes[constant];
                                break;
                            case "ResolveAction":
                                entry.ResolveActionVariableName = constant;
                                entry.DocumentIssueResolveAction = DocIssueDics.DocumentIssuesResolveActions[constant]
                                    .Action;
                                break;
                            case "DocumentIssueClass":
                                entry.DocumentIssuesToken = DocIssueDics.DocumentIssuesTokensList[constant].Token;
                                entry.DocumentIssuesTokenDescription =
                                    DocIssueDics.DocumentIssuesTokensList[constant].Description ??
                                    DocIssueDics.DocumentIssuesTokensList[constant].CommentDescription; //Wenn Null insetze den Kommentar
                                entry.DocumentIssueTokenComment =
                                    DocIssueDics.DocumentIssuesTokensList[constant].CommentDescription;
                                entry.DocumentIssueTokenVariableName = constant;
                                break;
                            default:
                                entry.Custom.Add(parameter);
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                        //wir lassen Description null
                    }
                }
                else
                {
                    entry.Custom.Add(parameter);
                }
            }

            parsedLogEntryViaCategory.Add(entry);
        }

        private static List<string> SplitTopLevelParameters(string text)
        {
            var result = new List<string>();
            var depth = 0;
            var start = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '{')
                {
                    depth++;
                }
                else if (text[i] == '}' && depth > 0)
                {
                    depth--;
                }
                else if (text[i] == ',' && depth == 0)
                {
                    result.Add(text.Substring(start, i - start));
                    start = i + 1;
                }
            }
            result.Add(text.Substring(start));
            return result;
        }

        private string ParseArrayParameter(string parameterArray)
        {
            List<string> cleanParameters = new List<string>();
            var cleanParameterString = string.Empty;

            if (parameterArray.Contains("new") && parameterArray.Contains("{"))
            {
                var removeArrayParameter = parameterArray.Split('{', '}')[1];
                if (removeArrayParameter.Contains(","))
                {
                    foreach (var s in removeArrayParameter.Split(','))
                    {
                        cleanParameters.Add(s.Trim());
                    }
                }
                else
                {
                    cleanParameters.Add(removeArrayParameter.Trim());
                }
            }
            else
            {
                cleanParameters.Add(parameterArray.Trim());
            }

            foreach (var parameter in cleanParameters)
            {
                cleanParameterString += parameter + " ";
            }

            cleanParameterString = cleanParameterString.Trim();
            return cleanParameterString;
        }
    }
}
