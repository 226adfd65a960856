namespace valreza.Validation.Core
{
    /// <summary>
    /// One part of a row-matching search expression such as "Ref.OrderNo = Doc.OrderNo", as
    /// <see cref="ExpressionParser"/> splits it: an operand with its namespace ("Ref", "Doc") or an operator.
    /// </summary>
    public class Expression
    {
        public int Index { get; set; }

        public bool IsOperand { get; set; }

        public bool IsOperator { get; set; }

        public string Namespace { get; set; }

        public string Text { get; set; }
    }
}
