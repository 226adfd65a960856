/*
 * Describes one search condition on a value row: a field name, an operator string and a value.
 * ToString renders it as "FieldName Operator Value", for example "Amount > 5".
 */
namespace valreza.Learning.Domain.ValueObjects.ValueLists
{
    public class ValueRowSearch
    {
        #region Public Properties

        public string FieldName { get; set; }
        public string Operator { get; set; }
        public object Value { get; set; }

        #endregion Public Properties

        #region Public Constructors

        /// <summary>
        /// Leaves all three properties null; they are meant to be set afterwards.
        /// </summary>
        public ValueRowSearch()
        {
        }

        public ValueRowSearch(string fieldName, string @operator, object value)
        {
            FieldName = fieldName;
            Operator = @operator;
            Value = value;
        }

        #endregion Public Constructors

        #region Public Methods

        public override string ToString()
        {
            return string.Format("{0} {1} {2}", FieldName, Operator, Value);
        }

        #endregion Public Methods
    }
}
