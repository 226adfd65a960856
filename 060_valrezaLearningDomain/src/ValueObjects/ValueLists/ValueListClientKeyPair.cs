/*
 * Immutable key of a client id and a value-list id with value equality, so two instances with the
 * same ids find the same entry in a hash-based cache.
 */
namespace valreza.Learning.Domain.ValueObjects.ValueLists
{
    /// <summary>
    /// Der Datentyp für den Cache für Client gefilterte Wertelist
    /// </summary>
    public class ValueListClientKeyPair
    {
        private readonly int _clientId;
        private readonly int _valueListId;

        public ValueListClientKeyPair(int clientId, int valueListId)
        {
            // Every client id below 1 is stored as -1, so ids 0 and -5 produce equal keys.
            if (clientId < 1)
                clientId = -1;

            _clientId = clientId;
            _valueListId = valueListId;
        }

        public int ClientId
        {
            get
            {
                return _clientId;
            }
        }

        public int ValueListId
        {
            get
            {
                return _valueListId;
            }
        }

        public bool Equals(ValueListClientKeyPair other)
        {
            if (ReferenceEquals(null, other))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return other._clientId == _clientId && other._valueListId == _valueListId;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // Exact type check, so a subclass instance never equals a base instance through this
            // override.
            if (obj.GetType() != typeof(ValueListClientKeyPair))
                return false;
            return Equals((ValueListClientKeyPair)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Example: client 2 and list 5 give (2 * 397) ^ 5 = 794 ^ 5 = 799; unchecked lets
                // large ids wrap instead of throwing.
                return (_clientId * 397) ^ _valueListId;
            }
        }

        public override string ToString()
        {
            return string.Format("ClientId: {0}, ValueListId: {1}", _clientId, _valueListId);
        }
    }
}
