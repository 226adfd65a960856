/*
 * Extracts named values from a file path according to a config pattern such as "{A}_{B}", where
 * each {Name} marks a field and text outside braces is literal separator or folder text.
 * ReadFromFileName first strips the extension, then scans the config right to left into PartConfig
 * entries holding each field's extract mode, offset from the end, length, folder depth and
 * separator chain. A second pass sets start offsets for fixed-length fields lying left of a
 * variable one, and a final pass cuts each field out of the name into a dictionary keyed by field
 * name.
 */
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using System;
using System.Collections.Generic;
using static System.Environment;
using System.IO;
using System.Linq;

namespace valreza.Learning.Core.Services.FileNameDataConverter
{
    public class DataFromFileNameReader : FileNameDataConverterBase, IDataFromFileNameReader
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DataFromFileNameReader));

        #region datatypes        
        /// <summary>
        /// Reserved source names for "{Field=NAME}" entries; IsConstant compares case-insensitively
        /// via ToUpper and returns false for null, empty or blank text.
        /// </summary>
        public class ConstantNames
        {
            public const string FILENAME = "FILENAME";
            public const string SEPARATOR = "SEPARATOR";
            public const string DIRECTORY = "DIRECTORY";
            public const string NULL = "NULL";

            public static bool IsConstant(string sourceName)
            {
                if (string.IsNullOrWhiteSpace(sourceName))
                {
                    return false;
                }

                sourceName = sourceName.ToUpper();
                return sourceName == FILENAME || sourceName == SEPARATOR || sourceName == DIRECTORY || sourceName == NULL;
            }
        }

        /// <summary>
        /// One parsed element of the config: a field, or a SEPARATOR entry for a run of literal
        /// text. StartIndexFromEnd is the sum of fixed lengths and literal characters from the
        /// part's left edge to the end of the config.
        /// </summary>
        private class PartConfig
        {
            public PartConfig(string targetFieldName, int startIndexFromEnd, int length)
            {
                TargetFieldName = targetFieldName;
                StartIndexFromEnd = startIndexFromEnd;
                Length = length;
            }

            public string TargetFieldName { get; set; }

            public int StartIndexFromEnd { get; set; }

            public int Length { get; set; }
            public string SourceName { get; set; }
            private List<char> _separatorListFromEndOfText;
            public List<char> SeparatorListFromEndOfText
            {
                get { return _separatorListFromEndOfText ?? (_separatorListFromEndOfText = new List<char>()); }
                set { _separatorListFromEndOfText = value; }
            }

            public ReadMode ExtractMode { get; set; }

            /// <summary>
            /// Number of '\' characters in the literal config text right of the part; extraction
            /// uses it as the folder depth, 0 being the last path segment.
            /// </summary>
            public int DirectoryLevelFromMaxDepth { get; set; }

            /// <summary>
            /// Order in which the right-to-left scan created the part: 0 is the rightmost, larger
            /// values lie further left.
            /// </summary>
            private int _configIndex;

            public int ConfigIndex
            {
                get { return _configIndex; }
                set { _configIndex = value; }
            }

            private int _startIndexFromDirectoryStart;

            public int StartIndexFromDirectoryStart
            {
                get { return _startIndexFromDirectoryStart; }
                set { _startIndexFromDirectoryStart = value; }
            }

            /// <summary>
            /// SEPARATOR parts keep Unknown, which no extraction branch handles, so they produce no
            /// output.
            /// </summary>
            public enum ReadMode
            {
                Unknown = 0,
                SplitBySeparator = 1,

                AbsolutePositionFromEnd = 2,

                AbsolutePositionFromStart = 3
            }

            public bool IsConstantVariable => DataFromFileNameReader.ConstantNames.IsConstant(SourceName);

            public override string ToString()
            {
                return $"TargetFieldName: {TargetFieldName}, StartIndexFromEnd: {StartIndexFromEnd}, Length: {Length}, SourceName: {SourceName}, SeparatorList: {string.Join(";", SeparatorListFromEndOfText)}";
            }
        }
        #endregion

        public Dictionary<string, string> ReadFromFileName(string originalFileName, string config)
        {
            //clean up fileName
            var fileName = originalFileName;
            fileName = FileNameTools.ReplaceIllegalChars(fileName);
            var fileExtension = Path.GetExtension(fileName) ?? "";
            // Replace drops every occurrence of the extension text from both the name and the
            // config, so a config may be written with or without the extension.
            if (!string.IsNullOrWhiteSpace(fileExtension))
            {
                fileName = fileName.Replace(fileExtension, "");
                config = config.Replace(fileExtension, "");
            }

            #region Analyze Config string to a list of ConfigParts
            //identify the structure of the config
            var result = new Dictionary<string, string>();
            var configParts = new List<PartConfig>();
            var currentTargetFieldName = "";
            // Scan state: currentTargetFieldName collects characters since the last brace,
            // endIndexFromEnd sums known lengths, optionalPart is true inside braces, and
            // directoryPathFromCurrentFile holds the literal text already passed.
            var endIndexFromEnd = 0;
            var optionalPart = false;
            var directoryPathFromCurrentFile = "";
            // Example: "{A}_{B}" read backwards gives B with chain ['_'], a SEPARATOR part for "_"
            // at StartIndexFromEnd 1, then A with chain ['_', '\0']; for the name "foo_bar" this
            // yields A "foo" and B "bar".
            for (var configCharIndex = config.Length - 1; configCharIndex >= 0; configCharIndex--)
            {
                var configChar = config[configCharIndex];
                //we read inverse, so the closing "}" block comes first
                if (configChar == '}')
                {
                    // Text collected before this '}' is literal text right of a field, so it
                    // becomes a SEPARATOR part whose Length is the literal's length (at least 1).
                    if (!string.IsNullOrWhiteSpace(currentTargetFieldName))
                    {
                        var separatorConfigPart = new PartConfig("SEPARATOR", endIndexFromEnd, currentTargetFieldName.Length);
                        separatorConfigPart.DirectoryLevelFromMaxDepth = directoryPathFromCurrentFile.Count(x => x == '\\');
                        separatorConfigPart.ConfigIndex = configParts.Count;
                        configParts.Add(separatorConfigPart);
                    }
                    currentTargetFieldName = "";
                    optionalPart = true;
                    continue;
                }

                //then the opening "{" block comes, we are in a field configuration now
                if (configChar == '{')
                {
                    optionalPart = false;
                    //now check if a fixed length is defined, "{X:5}" means X is read every 5 character from the end
                    var length = 0;
                    // Text after ':' that is not a number still sets the length by its character
                    // count, so "{X:abc}" reads 3 characters like "{X:3}".
                    if (currentTargetFieldName.Contains(":"))
                    {
                        var fieldNameParts = currentTargetFieldName.Split(':');
                        currentTargetFieldName = fieldNameParts[0];
                        var lengthText = fieldNameParts[1];
                        if (!int.TryParse(lengthText, out length))
                        {
                            length = lengthText.Length;
                        }
                    }

                    //now check if the field is a constant like Filename, Directory, or any text constant
                    var constantSourceName = "";
                    // The ':' part is split off first, so "{F=NAME:3}" leaves "F=NAME"; a source
                    // name not in ConstantNames aborts the whole read with
                    // OperationCanceledException.
                    if (currentTargetFieldName.Contains("="))
                    {
                        var constantParts = currentTargetFieldName.Split('=');
                        constantSourceName = constantParts[1];
                        if (!ConstantNames.IsConstant(constantSourceName))
                        {
                            throw new OperationCanceledException($"{currentTargetFieldName} is a wrong config!");
                        }
                        currentTargetFieldName = constantParts[0];
                    }

                    //this is length of the field
                    endIndexFromEnd += length;
                    var partConfig = new PartConfig(currentTargetFieldName, endIndexFromEnd, length);
                    partConfig.SourceName = constantSourceName;
                    partConfig.DirectoryLevelFromMaxDepth = directoryPathFromCurrentFile.Count(x => x == '\\');
                    //check the next character, this is the separator for the current file
                    if (configCharIndex > 0)
                    {
                        //the next character + all the following separator characters define how we send to other fields
                        var nextSignInConfig = config[configCharIndex - 1];
                        // The chain is the character before '{' plus every separator in the
                        // literal text to its right, listed from the end of the name inward; for B
                        // in "{A}_{B}" it is ['_'].
                        partConfig.SeparatorListFromEndOfText = GetSeparatorListFromEndOfText(nextSignInConfig + directoryPathFromCurrentFile);
                    }
                    else if (configCharIndex == 0)
                    {
                        // A field at position 0 of the config gets '\0' as the last entry of its
                        // chain; during extraction '\0' ends the cutting and keeps the text left
                        // so far.
                        partConfig.SeparatorListFromEndOfText =
                            GetSeparatorListFromEndOfText('\0' + directoryPathFromCurrentFile);
                    }
                    else
                    {
                        throw new NotImplementedException("ConfigCharIndex:" + configCharIndex);
                    }

                    //if we found no separator and not length definition, then we should identify the part we need
                    if (length == 0)
                    {
                        partConfig.ExtractMode = PartConfig.ReadMode.SplitBySeparator;
                        // If no separator is found either, this is only logged and the part is
                        // still added; extraction then returns the whole name for it.
                        if (!partConfig.SeparatorListFromEndOfText.Any())
                        {
                            var message = "Keine Trennzeichen definiert! FileName:" + fileName + " Config:" + config;
                            _log.Info(message);
                        }
                    }
                    else
                    {
                        // A fixed-length field left of an already parsed zero-length non-constant
                        // part cannot be located from the end, so it is measured from the start of
                        // its folder segment instead.
                        if (configParts.Where(x => !x.IsConstantVariable).Any(x => x.Length == 0))
                        {
                            partConfig.ExtractMode = PartConfig.ReadMode.AbsolutePositionFromStart;
                        }
                        else
                        {
                            partConfig.ExtractMode = PartConfig.ReadMode.AbsolutePositionFromEnd;
                        }
                    }

                    partConfig.ConfigIndex = configParts.Count;
                    configParts.Add(partConfig);
                    //now save the string
                    currentTargetFieldName = "";
                    continue;
                }

                // Characters outside braces are literal: they extend the text used for chains and
                // depth and push fields further left one position further from the end; literal
                // text after the last field counts too, since optionalPart starts false.
                if (!optionalPart)
                {
                    directoryPathFromCurrentFile = configChar + directoryPathFromCurrentFile;
                    endIndexFromEnd++;
                }

                currentTargetFieldName = configChar + currentTargetFieldName;
            }

            //now calculate the absolute indexes for the fixed length items
            for (var i = configParts.Count - 1; i >= 0; i--)
            {
                var partConfig = configParts[i];
                if (partConfig.ExtractMode == PartConfig.ReadMode.AbsolutePositionFromStart)
                {
                    if (partConfig.Length == 0)
                    {
                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Länge für AbsolutePositionFromStart nicht gesetzt!");
                    }

                    if (i == 0)
                    {
                        partConfig.StartIndexFromDirectoryStart = 0;
                            //first part, this is the last entry in the filename
                    }
                    else
                    {
                        //get the sum of all lengths of the entries before us
                        var directoryNotOptimized = configParts.Where(x => x.DirectoryLevelFromMaxDepth == partConfig.DirectoryLevelFromMaxDepth && x.ConfigIndex > partConfig.ConfigIndex).ToList();
                        partConfig.StartIndexFromDirectoryStart = directoryNotOptimized.Sum(x => x.Length);
                    }
                }
            }
            #endregion

            // UserInteractive comes from the static import of Environment; in an interactive
            // session each part is printed via its ToString.
            if (UserInteractive)
            {
                #region debug output all config parts
                foreach (var c in configParts)
                {
                    Console.WriteLine(c);
                }
                #endregion
            }

            #region Extract data from fileName string
            //now read the fileName based in its structure definition
            foreach (var x in configParts.OrderBy(x => x.StartIndexFromEnd))
            {
                if (x.TargetFieldName == @"\")
                {
                    //the folder definition, we don't care about it
                    continue;
                }

                if (string.Equals(x.SourceName, ConstantNames.SEPARATOR, StringComparison.OrdinalIgnoreCase) || string.Equals(x.SourceName, ConstantNames.NULL, StringComparison.OrdinalIgnoreCase))
                {
                    //ignore these
                    continue;
                }

                // Constant sources take priority over the extract mode and read the cleaned,
                // extension-less path: FILENAME gives its last segment, DIRECTORY everything
                // before it.
                if (string.Equals(x.SourceName, ConstantNames.FILENAME, StringComparison.OrdinalIgnoreCase))
                {
                    //calculate from filename
                    result[x.TargetFieldName] = Path.GetFileName(fileName);
                }
                else if (string.Equals(x.SourceName, ConstantNames.DIRECTORY, StringComparison.OrdinalIgnoreCase))
                {
                    //calculate from filename
                    result[x.TargetFieldName] = Path.GetDirectoryName(fileName);
                }
                else if (x.ExtractMode == PartConfig.ReadMode.AbsolutePositionFromEnd)
                {
                    //we take the the field from the end of the file name
                    var replacement = fileName.Substring(fileName.Length - x.StartIndexFromEnd, x.Length);
                    // For "abcde" with "{X:3}{Y:2}", Y is Substring(3, 2) = "de" and X is
                    // Substring(0, 3) = "abc".
                    result[x.TargetFieldName] = replacement;
                }
                else if (x.ExtractMode == PartConfig.ReadMode.AbsolutePositionFromStart)
                {
                    // Depth 0 picks the last path segment, depth 1 the folder holding it, and so
                    // on.
                    var folderArray = fileName.Split('\\');
                    var directory = folderArray[(folderArray.Length - 1) - x.DirectoryLevelFromMaxDepth];
                    var replacement = directory.Substring(x.StartIndexFromDirectoryStart, x.Length);
                    result[x.TargetFieldName] = replacement;
                }
                else if (x.ExtractMode == PartConfig.ReadMode.SplitBySeparator)
                {
                    if (!x.SeparatorListFromEndOfText.Any())
                    {
                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Kein Trennzeichen definiert!");
                    }

                    // Each separator but the last trims the text at its last occurrence; the last
                    // keeps what follows it. For A in "foo_bar" with ['_', '\0'], '_' trims to
                    // "foo" and '\0' ends the loop.
                    var currentResult = fileName;
                    for (var i = 0; i < x.SeparatorListFromEndOfText.Count; i++)
                    {
                        var separatorChar = x.SeparatorListFromEndOfText[i];
                        if (separatorChar == '\0')
                        {
                            //we have no separator, we are done here
                            break;
                        }

                        //we have to cut as many parts as separators defined, now execute
                        var currentSeparatorIndex = currentResult.LastIndexOf(separatorChar);
                        //if we search for an '\' third party, then he might not find combination, if field word length is longer than directory name
                        if (i == x.SeparatorListFromEndOfText.Count - 1)
                        {
                            //this is the last separator, this is our cut
                            var startIndex = currentSeparatorIndex + 1; //do not take the separator character, only the rest
                            // If the last separator is absent, LastIndexOf gives -1 and start
                            // index 0 keeps the whole remaining text.
                            currentResult = currentResult.Substring(startIndex);
                            break;
                        }

                        // A trim only happens when the separator is found past index 0; otherwise
                        // the text passes unchanged to the next separator.
                        if (currentSeparatorIndex > 0)
                        {
                            currentResult = currentResult.Substring(0, currentSeparatorIndex);
                        }
                    }

                    result[x.TargetFieldName] = currentResult;
                }
            }
            #endregion

            return result;
        }

        /// <summary>
        /// Walks the text from its last character to its first and keeps each PossibleSeparators
        /// member or '\0', duplicates included; "_ab-" gives ['-', '_'].
        /// </summary>
        private List<char> GetSeparatorListFromEndOfText(string substring)
        {
            var result = new List<char>();
            //read reverse
            for (var i = substring.Length - 1; i >= 0; i--)
            {
                var charInResult = substring[i];
                // '\0' marks the start of the file name (see the first field of the config).
                if (PossibleSeparators.Contains(charInResult) || charInResult == '\0')
                {
                    result.Add(charInResult);
                }
            }
            return result;
        }
    }
}
