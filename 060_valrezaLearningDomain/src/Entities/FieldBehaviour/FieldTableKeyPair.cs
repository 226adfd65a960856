/*
 * Provides an immutable key built from a field id and an optional table id, with value equality
 * and hashing so that it can index a dictionary.
 */
namespace valreza.Learning.Domain.Entities.FieldBehaviour
{
    /// <summary>
    /// Cache key of a field within a table.
    /// </summary>
    public class FieldTableKeyPair
    {
        private readonly int _fieldId;
        private readonly int? _tableId;

        public FieldTableKeyPair(int fieldId, int? tableId)
        {
            _fieldId = fieldId;
            _tableId = tableId;
        }

        public int FieldId { get { return _fieldId; } }

        public int? TableId { get { return _tableId; } }

        public override bool Equals(object obj)
        {
            var other = obj as FieldTableKeyPair;
            // The key is equal only to another FieldTableKeyPair with the same field id and table
            // id; a null table id matches only another null table id.
            return other != null && other._fieldId == _fieldId && other._tableId == _tableId;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Multiplies the field id by 397 and XORs the result with the table id, using -1
                // when the table id is null; unchecked lets the product wrap around. For example,
                // field 2 with table 5 gives 794 ^ 5 = 799. A null table id and a table id of -1
                // hash alike, but Equals still tells them apart.
                return (_fieldId * 397) ^ (_tableId ?? -1);
            }
        }

        public override string ToString()
        {
            return string.Format("FieldId: {0}, TableId: {1}", _fieldId, _tableId);
        }
    }
}
