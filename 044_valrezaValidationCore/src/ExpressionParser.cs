/*
 * Turns a space-separated validation rule into three indexed Expression entries: operand,
 * operator, operand. A single token expands to a comparison of the "Ref" field against the "Doc"
 * field of the same name. Otherwise exactly three tokens are required, and each is split into
 * namespace and text at its last dot.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Validation.Core
{
    public class ExpressionParser
    {
        public List<Expression> CreateExpressions(string expressionString)
        {
            var exprList = new List<Expression>();
            // RemoveEmptyEntries lets runs of spaces act as one separator, so "a  =  b" still
            // yields three tokens.
            var tokens = expressionString.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            // shorthand version of a field referencing itself rather than a ValidationExpression
            if(tokens.Length == 1)
            {
                exprList.Add(new Expression
                {
                    Index = 0,
                    IsOperand = true,
                    Namespace = "Ref",
                    Text = tokens[0].Trim()
                });
                exprList.Add(new Expression()
                {
                    Index = 1,
                    IsOperator = true,
                    Namespace = "",
                    Text = "="
                });
                exprList.Add(new Expression
                {
                    Index = 2,
                    IsOperand = true,
                    Namespace = "Doc",
                    Text = tokens[0].Trim()
                });

                return exprList;
            };

            // An empty or all-space string has zero tokens and is rejected here, as are two or
            // four-plus tokens.
            if (tokens.Length != 3)
            {
                throw new ArgumentOutOfRangeException("expressionString", expressionString, "Expression must be [OperatorNamespace.FieldName] [Operator] [OperatorNamespace.FieldName]");
            }

            for(int i = 0; i < tokens.Length; i++)
            {
                var t = tokens[i].Trim();
                var exp = new Expression();
                exp.Index = i;
                var namespaceEnd = t.LastIndexOf(".");
                // With "Doc.Address.City" this gives namespace "Doc.Address" and text "City". A
                // leading-dot token such as ".x" has index 0, so it stays whole as Text with no
                // namespace.
                if (namespaceEnd > 0)
                {
                    exp.Namespace = t.Substring(0,namespaceEnd);
                    exp.Text = t.Substring(namespaceEnd + 1);
                }
                else
                {
                    exp.Text = t;
                }

                // Every token is tested by its characters, not its position.
                exp.IsOperator = t.Contains("<") || t.Contains(">") || t.Contains("=") || t.Contains("!");
                exprList.Add(exp);
            }
            return exprList;
        }
    }
}
