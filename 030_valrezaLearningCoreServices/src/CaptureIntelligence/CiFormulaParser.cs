/*
 * Parses a formula string into a tree of CiParsingElement nodes, checking its syntax as it goes.
 * CreateParsingElements scans the text left to right, reading one operand and an optional operator
 * per pass. It recurses once per function argument, and each recursive call stops at the ';' or
 * ')' that closes its argument and returns the unread text in RestOfFormula. Function names and
 * their declared arguments come from CiTypeManager, and CheckValidity compares each parsed
 * argument with the kinds its CiArgumentInfo allows. Every syntax error is raised as a
 * CiFormulaException.
 */
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Exceptions;
using valreza.Learning.Domain.Entities.CI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;


namespace valreza.Learning.Core.Services.CaptureIntelligence
{
    public class CiFormulaParser
    {
        #region Parsing Consts

        /// <summary>
        /// Prefixes of the references that StartWithPredefinedVariable recognises. Each prefix is
        /// followed by an id or name that runs to the next ')', ';' or space.
        /// </summary>
        public static string fielddPrefix = "Feld:";
        public static string LineItemPrefix = "Tabelle:";
        public static string columnPrefix = "Spalte:";
        public static string rowPrefix = "Reihe:";
        public static string doctypePrefix = "Dokumenttyp:";
        public static string FieldTypePrefix = "FeldTyp:";

        public static string possibleOperators = "[+-*/]";

        /// <summary>
        /// Tested against the unread text; a match means the next character ends a reference.
        /// </summary>
        public static string variableEnding = @"^[\); ]";

        public static string predefinedVariableEnding = @".*[\); ]";

        #endregion
        #region Main-Parsing-Functions
        /// <summary>
        /// Parses a whole formula. A top-level ';' or ')' makes the parse return early with the
        /// text after it as the rest, and any such rest is rejected. So "1)+2" fails, while "1+2"
        /// yields one element holding 1, + and 2.
        /// </summary>
        public CiParsingElement ParseCompleteFormula(string formula)
        {
            CiParsingElement result = CreateParsingElements(formula, null);
            if (!string.IsNullOrEmpty(result.RestOfFormula))
            {
                throw new CiFormulaException("Fie Formel konnte nicht bis zum Ende ausgewertet werden. Rest: " + result.RestOfFormula, null, ExceptionHandlingDefaultActions.ThrowExceptionWithTranslation);
            }
            return result;
        }
        /// <summary>
        /// Reads tokens until the text runs out or a ';' or ')' is reached. The argument parameter
        /// is null at top level; otherwise it describes the function argument being read and
        /// enables the unquoted-string rule below. Tokens found at this level are added in order to
        /// the returned element's Arguments. Each function becomes one Method child, whose own
        /// Arguments hold one recursive result per declared argument.
        /// </summary>
        public CiParsingElement CreateParsingElements(string formula, CiArgumentInfo argument)
        {
            CiParsingElement parent = new CiParsingElement();
            string rest = formula;
            while (!string.IsNullOrEmpty(rest))
            {
                // Kept so the end of the loop can detect a pass that consumed nothing.
                string last = rest;

                // An operator may only follow an operand in the same pass, so a leading operator
                // or two operators in a row fail here. In "1+-2" the first pass reads 1 and +, and
                // the second pass starts with '-'.
                var lastOperator = StartsWithOperator(rest);
                if (!string.IsNullOrEmpty(lastOperator))
                {
                    throw new CiFormulaException("Unerlaubtes Zeichen in Formel " + formula + " Formel darf nicht mit " + lastOperator + " beginnen", null, ExceptionHandlingDefaultActions.ThrowExceptionWithTranslation);
                }

                // The function name must be followed directly by '('; a space between them is an
                // error.
                string foundFunction = StartsWithExistingFormula(rest);
                if (!string.IsNullOrEmpty(foundFunction))
                {
                    rest = rest.Substring(foundFunction.Length);
                    if (!rest.StartsWith("("))
                    {
                        throw new CiFormulaException("Unerlaubtes Zeichen in Formel " + formula + " ( erwartet", null, ExceptionHandlingDefaultActions.ThrowExceptionWithTranslation);
                    }
                    rest = rest.Substring(1);
                    CiParsingElement func = new CiParsingElement();
                    func.Formula = foundFunction;
                    func.ElementType = ParsingElementType.Method;
                    parent.Arguments.Add(func);

                    List<CiArgumentInfo> argumentInfos = CiTypeManager.GetArgumentInfos(foundFunction);

                    // Each declared argument is parsed by a recursive call that starts where the
                    // previous one stopped.
                    for (int i = 0; i < argumentInfos.Count; i++)
                    {
                        CiArgumentInfo argumentInfo = argumentInfos[i];
                        // If the text runs out before a mandatory argument, the formula is
                        // rejected as incomplete.
                        if (string.IsNullOrEmpty(rest) && argumentInfo.Mandatory)
                        {
                            throw new CiFormulaException("Fehler in Argument " + argumentInfo.ArgumentName + " Das Argument ist leer.", null, ExceptionHandlingDefaultActions.ThrowExceptionWithTranslation);
                        }
                        CiParsingElement subResult = CreateParsingElements(rest, argumentInfo);
                        // Trying to avoid  countif(a;b;)


                        if (subResult.FoundEnd)
                        {
                            // A ')' that closes any argument other than the last means fewer
                            // arguments than declared. With two declared, "min(1)" fails here.
                            if (i < argumentInfos.Count - 1)
                            {
                                throw new CiFormulaException("Zu wenig Argumente in Formel " + foundFunction, null, ExceptionHandlingDefaultActions.ThrowExceptionWithTranslation);
                            }
                        }

                        if (string.IsNullOrEmpty(subResult.Formula) && (subResult.Arguments.Count == 0))
                        {
                            if (argumentInfo.Mandatory)
                            {
                                throw new CiFormulaException("Fehler in Argument " + argumentInfo.ArgumentName + " Das Argument ist leer.", null, ExceptionHandlingDefaultActions.ThrowExceptionWithTranslation);
                            }
                        }

                        CheckValidity(argumentInfo, subResult);

                        // A sub-parse that ran to the end of the text leaves RestOfFormula null.
                        // Treating that as empty lets the later bracket checks report the missing
                        // ')'.
                        rest = subResult.RestOfFormula ?? "";

                        subResult.ArgumentType = argumentInfo.ArgumentType;


                        func.Arguments.Add(subResult);

                    }

                    if (rest.StartsWith(" "))
                    {
                        if (rest.Length > 1)
                        {
                            rest = rest.TrimStart(' ');
                        }
                    }
                    // The last argument must have ended on ')'. Ending on ';' means too many
                    // arguments, as in "min(1;2;3)" with two declared; running out of text means
                    // the bracket is missing.
                    if (func.Arguments.Count > 0)
                    {
                        if (!func.Arguments.Last().FoundEnd)
                        {
                            //a +min (0; 2/3)
                            throw new CiFormulaException("Fehler in Funktion " + foundFunction + " ) erwartet.", null, ExceptionHandlingDefaultActions.ThrowExceptionWithTranslation);
                        }
                    }
                    else
                    {
                        // A function declared without arguments must be followed at once by ')',
                        // as in "f()".
                        if (!rest.StartsWith(")"))
                        {
                            //+min(;)
                            throw new CiFormulaException("Fehler in Funktion " + foundFunction + " ) erwartet.", null, ExceptionHandlingDefaultActions.ThrowExceptionWithTranslation);
                        }
                        rest = rest.Substring(1);
                    }
                }
                // Quoted text runs to the next '"', with no escape for an inner quote. Both quotes
                // stay in Formula: "ab";x gives the element "ab" with its quotes and leaves ;x.
                if (rest.StartsWith("\""))
                {
                    CiParsingElement textElement = new CiParsingElement();
                    textElement.Formula = rest.Substring(0, 1);
                    if (rest.Length == 1)
                    {
                        throw new CiFormulaException("Unerwartetes Ende in Formel " + formula + " \" erwartet", null, ExceptionHandlingDefaultActions.ThrowExceptionWithTranslation);
                    }
                    rest = rest.Substring(1);
                    var match = Regex.Match(rest, ".*?\"");
                    if (!match.Success)
                    {
                        throw new CiFormulaException("Unerwartetes Ende in Formel " + formula + " \" erwartet", null, ExceptionHandlingDefaultActions.ThrowExceptionWithTranslation);
                    }
                    textElement.Formula = textElement.Formula + match.Value;
                    rest = rest.Substring(match.Value.Length);

                    parent.Arguments.Add(textElement);
                }

                string normalString = "";
                // For an unchecked string argument, everything up to the next ';' or ')', or the
                // end, is taken as one string, including operators and spaces. In "a+b;c" the
                // argument is a+b.
                if ((argument != null) && (argument.ArgumentType == typeof(string))
                    && (argument.Validity == CiFormulaValidity.Unchecked))
                {
                    // String - arguments may be executed without "
                    //matching will be executed on a later point
                    while (!rest.StartsWith(";") && !rest.StartsWith(")") && rest != "")
                    {
                        normalString = normalString + rest.Substring(0, 1);
                        if (rest.Length > 1)
                        {
                            rest = rest.Substring(1);
                        }
                        else
                        {
                            rest = "";

                        }
                    }
                    CiParsingElement stringElement = new CiParsingElement();
                    stringElement.Formula = normalString;
                    stringElement.ArgumentType = typeof(string);
                    // An empty string is still added when it is the only thing at this level. The
                    // caller's empty-argument check looks for zero Arguments, so it does not fire
                    // for such an argument.
                    if (!string.IsNullOrEmpty(normalString) || parent.Arguments.Count == 0)
                    {
                        parent.Arguments.Add(stringElement);
                    }
                }

                // Reads only the digits 0-9, with no sign or decimal point. In "12.5" this reads
                // 12; the next pass consumes nothing at '.' and throws.
                if (Regex.IsMatch(rest, "^[0-9]"))
                {
                    //Number
                    string number = "";
                    while (Regex.IsMatch(rest, "^[0-9]"))
                    {
                        number = number + rest.Substring(0, 1);
                        if (rest.Length > 1)
                        {
                            rest = rest.Substring(1);
                        }
                        else
                        {
                            rest = "";

                        }
                    }

                    CiParsingElement numberElement = new CiParsingElement();
                    numberElement.Formula = number;
                    parent.Arguments.Add(numberElement);
                }




                CiParsingElement predefinedVairable = StartWithPredefinedVariable(rest);
                if (predefinedVairable != null)
                {
                    parent.Arguments.Add(predefinedVairable);
                    rest = rest.Substring(predefinedVairable.Formula.Length);
                }

                // Spaces after an operand are dropped before looking for ';', ')' or an operator.
                if (rest.StartsWith(" "))
                {
                    if (rest.Length > 1)
                    {
                        rest = rest.TrimStart(' ');
                    }
                }
                // A ';' ends the current argument: the caller gets FoundArgumentEnd and the text
                // after the ';'.
                if (rest.StartsWith(";"))
                {
                    parent.FoundArgumentEnd = true;
                    if (rest.Length > 0)
                    {
                        parent.RestOfFormula = rest.Substring(1);
                    }
                    else
                    {
                        parent.RestOfFormula = "";
                    }
                    return parent;
                }
                // A ')' closes the enclosing function call. At top level it ends the parse and
                // leaves the remainder for ParseCompleteFormula to reject.
                if (rest.StartsWith(")"))
                {
                    parent.FoundEnd = true;
                    if (rest.Length > 0)
                    {
                        parent.RestOfFormula = rest.Substring(1);
                    }
                    else
                    {
                        parent.RestOfFormula = "";
                    }
                    return parent;
                }

                // Operators, '=' included, become their own elements between operands. An operator
                // as the final character is an error, since an operand must follow.
                var foundoperator = StartsWithOperator(rest);
                if (!string.IsNullOrEmpty(foundoperator))
                {
                    CiParsingElement op = new CiParsingElement();
                    op.Formula = foundoperator;
                    parent.Arguments.Add(op);
                    if (rest.Length == 1)
                    {
                        throw new CiFormulaException("Unerwartetes Ende in Formel " + formula, null, ExceptionHandlingDefaultActions.ThrowExceptionWithTranslation);
                    }
                    if (rest.Length > 0)
                    {
                        rest = rest.Substring(1);
                    }
                    else
                    {
                        rest = "";
                    }

                }
                // Without this guard, a character no branch accepts, such as '.' or a letter
                // outside a quoted text, string argument or reference, would loop forever.
                if (last == rest)
                {
                    throw new CiFormulaException("Unerwartetes Ende in Formel " + rest, null, ExceptionHandlingDefaultActions.ThrowExceptionWithTranslation);
                }
            }
            // Reached when the text runs out with no ';' or ')': RestOfFormula stays null and
            // neither end flag is set.
            return parent;
        }
        /// <summary>
        /// Recognises a reference at the start of the text and returns it as an element whose
        /// Formula is exactly the consumed text, so the caller can skip that many characters.
        /// Returns null if no prefix matches. Reihe: and Spalte: are refused outright.
        /// </summary>
        private CiParsingElement StartWithPredefinedVariable(string formula)
        {
            if (formula.StartsWith(CiFormulaParser.LineItemPrefix))
            {
                // For "Tabelle:12;x" the id text is 12, giving Formula Tabelle:12 and DatabaseId
                // 12. An id that is not an integer makes int.Parse throw a FormatException.
                string itemIdString = ParseToArgumentEnd(formula.Substring(CiFormulaParser.LineItemPrefix.Length));
                if (string.IsNullOrEmpty(itemIdString))
                {
                    throw new CiFormulaException("Fehler in Formel. Feld kann nicht ausgewertet werden", null, ExceptionHandlingDefaultActions.ThrowExceptionWithTranslation);
                }
                CiParsingElement result = new CiParsingElement();
                result.Formula = CiFormulaParser.LineItemPrefix + itemIdString;
                result.DatabaseId = int.Parse(itemIdString);
                result.ElementType = ParsingElementType.DataTable;
                return result;
            }
            else if (formula.StartsWith(CiFormulaParser.rowPrefix))
            {
                throw new CiFormulaException("Fehler in Formel. Die Formel darf nicht mit " + CiFormulaParser.rowPrefix + " anfangen", null, ExceptionHandlingDefaultActions.ThrowExceptionWithTranslation);
            }
            else if (formula.StartsWith(CiFormulaParser.columnPrefix))
            {
                throw new CiFormulaException("Fehler in Formel. Die Formel darf nicht mit " + CiFormulaParser.columnPrefix + " anfangen", null, ExceptionHandlingDefaultActions.ThrowExceptionWithTranslation);
            }
            else if (formula.StartsWith(CiFormulaParser.doctypePrefix))
            {
                // The lazy ".*?" matches up to the first ')', ';' or space, or to the end of the
                // text. That character is not part of the match.
                var match = Regex.Match(formula, "^" + CiFormulaParser.doctypePrefix + @".*?(?=[\); ]|$)");
                if (!match.Success)
                {
                    throw new CiFormulaException("Fehler in Formel. Dokumenttyp kann nicht ausgewertet werden", null, ExceptionHandlingDefaultActions.ThrowExceptionWithTranslation);
                }
                // A document type keeps its whole text, prefix included, as Formula and gets no
                // DatabaseId.
                CiParsingElement result = new CiParsingElement();
                result.Formula = match.Value;
                result.ElementType = ParsingElementType.PreDefined;
                return result;
            }
            else if (formula.StartsWith(CiFormulaParser.fielddPrefix))
            {
                string itemIdString = ParseToArgumentEnd(formula.Substring(CiFormulaParser.fielddPrefix.Length));
                if (string.IsNullOrEmpty(itemIdString))
                {
                    throw new CiFormulaException("Fehler in Formel. Feld kann nicht ausgewertet werden", null, ExceptionHandlingDefaultActions.ThrowExceptionWithTranslation);
                }
                CiParsingElement result = new CiParsingElement();
                result.Formula = CiFormulaParser.fielddPrefix + itemIdString;
                result.DatabaseId = int.Parse(itemIdString);
                result.ElementType = ParsingElementType.DataItem;
                return result;
            }
            else if (formula.StartsWith(CiFormulaParser.FieldTypePrefix))
            {
                string itemIdString = ParseToArgumentEnd(formula.Substring(CiFormulaParser.FieldTypePrefix.Length));
                if (string.IsNullOrEmpty(itemIdString))
                {
                    throw new CiFormulaException("Fehler in Formel. Feld kann nicht ausgewertet werden", null, ExceptionHandlingDefaultActions.ThrowExceptionWithTranslation);
                }
                CiParsingElement result = new CiParsingElement();
                result.Formula = CiFormulaParser.FieldTypePrefix + itemIdString;
                result.DatabaseId = int.Parse(itemIdString);
                result.ElementType = ParsingElementType.ItemType;
                return result;
            }
            return null;
        }



        /// <summary>
        /// Copies characters until the next one is ')', ';' or a space, or the text ends. "12 + x"
        /// gives 12; a terminator in first position gives an empty string, which every caller
        /// rejects.
        /// </summary>
        private string ParseToArgumentEnd(string formula)
        {
            string result = "";
            while (!Regex.IsMatch(formula, CiFormulaParser.variableEnding))
            {
                if (string.IsNullOrEmpty(formula))
                    return result;
                result = result + formula.Substring(0, 1);
                formula = formula.Substring(1);
            }
            return result;
        }
        /// <summary>
        /// Accepts an argument only if it is a single token of a kind set in argumentInfo.Validity.
        /// When none of the four checked flags is set, any single token passes.
        /// </summary>
        private void CheckValidity(CiArgumentInfo argumentInfo, CiParsingElement element)
        {
            bool deviates = false;
            string expectedFormats = "";

            // A compound argument is refused: in "min(1+2;3)" the first argument holds 1, + and 2,
            // so it fails here.
            if (element.Arguments.Count > 1)
            {
                throw new CiFormulaException("Fehler in Formel. Es sind zu viele Argumente angebenem", null, ExceptionHandlingDefaultActions.ThrowExceptionWithTranslation);
            }

            CiParsingElement check = null;
            // With one token, that token is checked; with none, the argument's own element is
            // checked.
            if (element.Arguments.Count == 1)
            {
                check = element.Arguments[0];
            }
            else
            {
                check = element;
            }

            // Each flag that is set adds its name to the expected list and returns early on a
            // match. For Validity Item|DataTable and a Dokumenttyp token, the message lists
            // Feld;Tabelle.
            if ((argumentInfo.Validity & CiFormulaValidity.Item) == CiFormulaValidity.Item)
            {
                deviates = true;
                expectedFormats = expectedFormats + "Feld";
                if (check.ElementType == ParsingElementType.DataItem)
                {
                    return;
                }
            }

            if ((argumentInfo.Validity & CiFormulaValidity.DocumentType) == CiFormulaValidity.DocumentType)
            {
                deviates = true;
                if (!string.IsNullOrEmpty(expectedFormats)) expectedFormats = expectedFormats + ";";
                expectedFormats = expectedFormats + "Dokumenttyp";

                if (check.ElementType == ParsingElementType.PreDefined)
                {
                    return;
                }
            }

            if ((argumentInfo.Validity & CiFormulaValidity.DataTable) == CiFormulaValidity.DataTable)
            {
                deviates = true;
                if (!string.IsNullOrEmpty(expectedFormats)) expectedFormats = expectedFormats + ";";
                expectedFormats = expectedFormats + "Tabelle";

                if (check.ElementType == ParsingElementType.DataTable)
                {
                    return;
                }
            }


            if ((argumentInfo.Validity & CiFormulaValidity.FieldType) == CiFormulaValidity.FieldType)
            {
                deviates = true;
                if (!string.IsNullOrEmpty(expectedFormats)) expectedFormats = expectedFormats + ";";
                expectedFormats = expectedFormats + "Feldtyp";

                if (check.ElementType == ParsingElementType.ItemType)
                {
                    return;
                }
            }


            // True only when at least one flag was set and the token matched none of them.
            if (deviates)
            {
               

                throw new CiFormulaException("Das Argument hat den falschen Typ." + Environment.NewLine
                                              + "Erwarteter Typ:" + expectedFormats, null, ExceptionHandlingDefaultActions.ThrowExceptionWithTranslation);

            }


        }
        #endregion
        #region Helper Methods
        /// <summary>
        /// Returns the leading operator character (+, -, *, / or =) or an empty string. The parser
        /// uses it both to reject a misplaced operator and to record a valid one.
        /// </summary>
        private string StartsWithOperator(string formula)
        {
            var match = Regex.Match(formula, @"^[\+\-\*\/\=]");
            if (match.Success)
            {
                return match.Value;
            }
            else
                return "";
        }
        /// <summary>
        /// Inserts the CiTypeManager pattern as regular-expression text inside ^( ), so the match
        /// is anchored at the start and case-sensitive. Returns the matched leading text, or null.
        /// </summary>
        private string StartsWithExistingFormula(string formula)
        {
            string fomulaString = CiTypeManager.GetCiFormulaString();


            Match result = Regex.Match(formula, "^(" + fomulaString + ")");



            if (result.Success)
            {
                return result.Value;

            }
            else
                return null;
        }
        #endregion


    }
    /// <summary>
    /// One node of the parse tree: a single token, a function call, or the sequence of tokens that
    /// forms one argument or the whole formula.
    /// </summary>
    public class CiParsingElement
    {


        /// <summary>
        /// Holds the text left after the ';' or ')' that ended this node; it is null when the node
        /// ran to the end of its input.
        /// </summary>
        private string restOfFormula;
        /// <summary>
        /// Set when the node ended on ')'.
        /// </summary>
        private bool foundEnd;
        private string formula;
        /// <summary>
        /// Set on argument nodes from the declared argument type, and to string on unquoted string
        /// elements.
        /// </summary>
        private Type argumenttype;
        /// <summary>
        /// Holds the id parsed from a Tabelle:, Feld: or FeldTyp: reference; it stays 0 on other
        /// nodes.
        /// </summary>
        private int databaseId;

        private bool isPreDefinedFunction;

        private ParsingElementType elementType;




        public string RestOfFormula
        {
            get { return restOfFormula; }
            set { restOfFormula = value; }
        }
        public bool FoundEnd
        {
            get { return foundEnd; }
            set { foundEnd = value; }
        }
        public string Formula
        {
            get { return formula; }
            set { formula = value; }
        }
        public Type ArgumentType
        {
            get { return argumenttype; }
            set { argumenttype = value; }
        }
        public List<CiParsingElement> Arguments
        {
            get { return arguments; }
            set { arguments = value; }
        }
        /// <summary>
        /// Children in source order; a Method node has one entry per declared argument.
        /// </summary>
        private List<CiParsingElement> arguments = new List<CiParsingElement>();
        public int DatabaseId
        {
            get { return databaseId; }
            set { databaseId = value; }
        }
        /// <summary>
        /// Set when the node ended on ';', meaning further arguments follow.
        /// </summary>
        public bool FoundArgumentEnd
        {
            get;
            set;
        }
        public bool IsPreDefinedFunction
        {
            get { return isPreDefinedFunction; }
            set { isPreDefinedFunction = value; }
        }
        public ParsingElementType ElementType
        {
            get { return elementType; }
            set { elementType = value; }
        }
    }
}
