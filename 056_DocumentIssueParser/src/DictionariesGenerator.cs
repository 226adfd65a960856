using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace DocumentIssueParser
{
    public class DictionariesGenerator
    {
        private string _captureThisSourceCodePath;

        public void Run(DocIssueDictionaries docIssueDictionaries , string captureThisSourceCodePath)
        {
            _captureThisSourceCodePath = captureThisSourceCodePath;
            GenerateDocumentIssueDescriptionsList(docIssueDictionaries);
            GenerateDocumentIssueResolveActionsList(docIssueDictionaries);
            GenerateDocumentIssueTokenList(docIssueDictionaries);
            SetTranslationKeys(docIssueDictionaries);
            GetBookingConstants(docIssueDictionaries);
            GenerateLogEntriesExplanationsList(docIssueDictionaries);
            SetDescriptionForDocumentIssueTokenList(docIssueDictionaries);
        }

        private void SetDescriptionForDocumentIssueTokenList(DocIssueDictionaries docIssueDictionaries)
        {
            var domainStr = Path.Combine(_captureThisSourceCodePath,
                @"valreza.Learning.Domain\Entities\Log\DocumentIssueClass.cs");
            var allLinesAtDomainPath = File.ReadAllLines(domainStr);
            var found = false;
            int cnt = 0;
            string comment = "";
            foreach (var line in allLinesAtDomainPath)
            {
                var line1 = line.Trim();
                cnt++;
                if (line1 == "public static class DocumentIssueConstants")  //! zeile
                {
                    found = true;
                }

                if (found == true)
                {
                    if (line1 == "}") break; //das Ende der Klasse
                    if (line1.StartsWith("/// Beispiel:"))
                    {
                        comment = line1.Replace("/// Beispiel:", "");
                        Console.WriteLine("Verarbeite " + line1);
                    }
                    else if (line1.Trim().StartsWith("public static string "))
                        //das Element  - bei sonst nur Kommentar 
                    {
                        try
                        {
                            var splitted = line1.Split(' ');
                            var descriptionKey = splitted[3];
                            var token = descriptionKey.Split('_')[0];

                            var description = line1.Split('=')[1];

                            description = description.Replace(";", "");
                            description = description.Replace("\"", "");
                            description = description.Trim();

                            if (docIssueDictionaries.DocumentIssuesTokensList.ContainsKey(token))
                            {
                                //die zeile mit Wert und Kommentar
                                docIssueDictionaries.DocumentIssuesTokensList[token].Description = description;
                            }
                        }
                        catch (Exception exception)
                        {
                            Console.WriteLine(exception);
                        }
                    }
                }
            }
        }

        private void GenerateDocumentIssueResolveActionsList(DocIssueDictionaries docIssueDictionaries)
        {
            var domainStr = Path.Combine(_captureThisSourceCodePath,
                @"valreza.Learning.Domain\Entities\Log\DocumentIssueClass.cs");
            var allLinesAtDomainPath = File.ReadAllLines(domainStr);
            var found = false;
            int cnt = 0;
            string comment = "";

            if (!File.Exists(domainStr))
            {
                Console.WriteLine(domainStr + " exestiert nicht");
            }
            Console.WriteLine("GenerateDocumentIssueResolveActionsList");
            foreach (var line in allLinesAtDomainPath)
            {
                cnt++;
                if (line.Trim() == "public static class ResolveAction") //! zeile 
                {
                    found = true;
                }

                if (found == true)
                {
                    if (line.Trim() == "}") break; //das Ende der Klasse
                    var line1 = line;
                    line1 = line1.Trim();
                    if (line1.Trim().StartsWith("public static string ")) //das Element oder bei sonst nur Kommentar 
                    {
                        try
                        {
                            var description = line1.Split(' ')[3];
                            var simpleDescription = string.Empty;
                            if (line1.Contains('"'))
                            {
                                simpleDescription = line1.Split('"')[1];
                            }
                            else
                            {
                                Console.WriteLine("Keine Zuorung von " + line1 + " möglich.");
                            }

                            var token = description.Split('_')[0];


                            var resolveAction = new DocumentIssueResolveAction()
                            {
                                Action = simpleDescription,
                                DocumentIssueToken = token
                            };
                            docIssueDictionaries.DocumentIssuesResolveActions.Add(description, resolveAction);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e);
                        }
                    }
                }
            }
        }

        private void GenerateDocumentIssueTokenList(DocIssueDictionaries docIssueDictionaries)
        {
            var domainStr = Path.Combine(_captureThisSourceCodePath,
                @"valreza.Learning.Domain\Entities\Log\DocumentIssueClass.cs");
            var allLinesAtDomainPath = File.ReadAllLines(domainStr);
            var found = false;
            int cnt = 0;
            string comment = "";

            if (!File.Exists(domainStr))
            {
                Console.WriteLine(domainStr + " exestiert nicht");
            }
            Console.WriteLine("GenerateDocumentIssueTokenList");
            foreach (var line in allLinesAtDomainPath)
            {
                var line1 = line.Trim();
                cnt++;
                if (line1 == "public static class DocumentIssueClass") //! zeile 
                {
                    found = true;
                }

                if (found == true)
                {
                    if (line1 == "}") return; //das Ende der Klasse

                    if (line1.StartsWith("/// Beispiel:"))
                    {
                        comment = line1.Replace("/// Beispiel:", "");
                    }
                    else if (line1.Trim().StartsWith("public const string ")) //das Element oder bei sonst nur Kommentar 
                    {
                        try
                        {
                            var splitted = line1.Split(' ');
                            var description = splitted[3];
                            var token = splitted[5].Replace("\"", "").Replace(";", "");
                            var m = "";
                            var commentLine1 = allLinesAtDomainPath[cnt - 4].Trim();
                            if (!commentLine1.Contains("summary"))
                            {
                                m = commentLine1;
                            }

                            commentLine1 = allLinesAtDomainPath[cnt - 3].Trim();
                            if (!commentLine1.Contains("summary"))
                            {
                                m = m + " " + commentLine1;
                            }

                            m = m.Replace("/// ", "").Trim();


                            var issueToken = new DocumentIssueToken()
                            {
                                Token = token,
                                CommentDescription = m
                            };
                            docIssueDictionaries.DocumentIssuesTokensList.Add(description, issueToken);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e);
                        }
                    }
                }
            }
        }

        private void GenerateDocumentIssueDescriptionsList(DocIssueDictionaries docIssueDictionaries)
        {
            var domainStr = Path.Combine(_captureThisSourceCodePath,
                @"valreza.Learning.Domain\Entities\Log\DocumentIssueClass.cs");
            var allLinesAtDomainPath = File.ReadAllLines(domainStr);
            var found = false;
            int cnt = 0;
            string comment = "";

            if (!File.Exists(domainStr))
            {
                Console.WriteLine(domainStr + " exestiert nicht");
            }

            Console.WriteLine("GenerateDocumentIssueDescriptionsList");
            foreach (var line in allLinesAtDomainPath)
            {
                var line1 = line.Trim();
                cnt++;
                if (line1 == "public static class DocumentIssueConstants") //! zeile 
                {
                    found = true;
                }

                if (found == true)
                {
                    if (line1 == "}") break; //das Ende der Klasse
                    if (line1.StartsWith("/// Beispiel:"))
                    {
                        comment = line1.Replace("/// Beispiel:", "");
                    }
                    else if (line1.Trim().StartsWith("public static string ")) //das Element oder sonst nur Kommentar 
                    {
                        try
                        {
                            var splitted = line1.Split(' ');
                            var descriptionKey = splitted[3];
                            var description = "";
                            if (line1.Contains('"'))
                            {
                                description = line1.Split('"')[1];
                            }
                            else
                            {
                                description = line1.Split('=')[1];

                                description = description.Replace(";", "");
                                description = description.Trim();
                            }

                            if (description == "Die Buchungstabelle ist fehlerhaft.")
                            {
                                Console.WriteLine();
                            }
                            var template = new ConstantAndExample()
                            {
                                Description = description,
                                Example = comment.Trim()
                            };
                            docIssueDictionaries.DocumentIssueConstants.Add(descriptionKey, template);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e);
                        }
                    }
                }
            }
        }

        private void SetTranslationKeys(DocIssueDictionaries docIssueDictionaries)
        {
            var path = Path.Combine(_captureThisSourceCodePath, @"valreza.Translation\TranslationKeys.cs");
            var lines = File.ReadAllLines(path);
            int cnt = 0;
            string descriptionKey = "";
            string description = "";
            bool isMultiLine = false;
            var comment = "";

            foreach (var line in lines)
            {
                cnt++;
                var line1 = line;
                line1 = line1.Trim();
                if (line1.StartsWith("/// Beispiel:"))
                {
                    comment = line1.Replace("/// Beispiel:", "");
                    Console.WriteLine("Verarbeite " + line1);
                }
                else if (line1.StartsWith("public static string ") | isMultiLine) //der Entry
                {
                    try
                    {
                        if (!isMultiLine)
                        {
                            descriptionKey = line1.Split(' ')[3];

                            //Die Simple Messages
                            if (line1.Contains('"'))
                            {
                                description = line1.Split('"')[1];
                            }
                            else //Nicht so simple
                            {
                                isMultiLine = true;
                                continue;
                            }
                        }
                        else
                        {
                            if (line1.EndsWith("\";"))
                            {
                                line1 = line1.Replace("\"", ""); //" schlecht sagen
                                line1 = line1.Replace(";", "");
                                description = line1;
                            }

                            isMultiLine = false;
                        }

                        var template = new ConstantAndExample()
                        {
                            Description = description,
                            Example = comment.Trim()
                        };
                        docIssueDictionaries.TranslationKeys.Add(descriptionKey, template);
                    }
                    catch (Exception exception)
                    {
                        Console.WriteLine(exception);
                    }
                }
            }
        }

        private void GetBookingConstants(DocIssueDictionaries docIssueDictionaries)
        {
            var path1 = Path.Combine(_captureThisSourceCodePath,
                @"valreza.CaptureIntelligence.Services\CustomSettings\Conditions\BookingConditions\Constants.cs");
            var path2 = Path.Combine(_captureThisSourceCodePath, @"valreza.Nornetix\Constants.cs");
            var path3 = Path.Combine(_captureThisSourceCodePath, @"valreza.VALDERO.InvoiceControl\ValderoConstants.cs");

            var constantsList = File.ReadAllLines(path1).ToList();
            constantsList.AddRange(File.ReadAllLines(path2).ToList());
            constantsList.AddRange(File.ReadAllLines(path3).ToList());

            var comment = "Kein Kommentar vorhanden";

            foreach (var constant in constantsList)
            {
                var letsParseThisConstant = constant.Trim();

                if (letsParseThisConstant.StartsWith("/// Beispiel:"))
                {
                    comment = letsParseThisConstant.Replace("/// Beispiel:", "");
                    Console.WriteLine("Verarbeite " + letsParseThisConstant);
                }
                else if (letsParseThisConstant.StartsWith("public static string") ||
                         letsParseThisConstant.StartsWith("public const string"))
                {
                    Console.WriteLine("Verarbeite " + letsParseThisConstant);
                    try
                    {
                        letsParseThisConstant = letsParseThisConstant.Replace("public static string ", "");
                        letsParseThisConstant = letsParseThisConstant.Replace("public const string", "");
                        letsParseThisConstant = letsParseThisConstant.Replace(";", "");
                        letsParseThisConstant = letsParseThisConstant.Replace("\"", "");
                        var splittedConstants = letsParseThisConstant.Split('=');
                        if (splittedConstants.Length != 2) continue;
                        var descriptionKey = splittedConstants[0].Trim();
                        var description = splittedConstants[1].Trim();

                        if (!docIssueDictionaries.BookingConstants.ContainsKey(descriptionKey))
                        {
                            var template = new ConstantAndExample()
                            {
                                Description = description,
                                Example = comment.Trim()
                            };
                            docIssueDictionaries.BookingConstants.Add(descriptionKey, template);
                            comment = "Kein Kommentar vorhanden";
                        }
                        else
                        {
                            Console.WriteLine(descriptionKey + " bereits vorhanden");
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                        throw;
                    }
                }
            }
        }

        private void GenerateLogEntriesExplanationsList(DocIssueDictionaries docIssueDictionaries)
        {
            var domainStr = Path.Combine(_captureThisSourceCodePath,
                @"valreza.Learning.Domain\Entities\Log\LogEntry.cs");
            var allLinesEntry = File.ReadAllLines(domainStr);
            var foundEntry = false;
            var cnt = 0;
            foreach (var line in allLinesEntry)
            {
                cnt++;
                if (line.Trim() == "public static class LogEntryType") //! zeile 
                {
                    foundEntry = true;
                }

                if (foundEntry == true)
                {
                    var line1 = line;
                    line1 = line1.Trim();

                    if (line1.Trim().StartsWith("public const String ")) //das Element  - bei sonst nur Kommentar 
                    {
                        var key = line1.Split(' ')[3];
                        var comment = allLinesEntry[cnt - 3].Trim(); //3 Zeilen Abstand
                        comment = comment.Replace("/// ", "").Trim();
                        docIssueDictionaries.LogEntryTypes.Add(key, comment);
                    }
                }
            }
        }
    }
}
