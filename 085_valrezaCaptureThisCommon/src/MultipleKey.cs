/*
 * Holds string key/value pairs and converts them to and from text such as "a=1;b=2;", using two
 * public separator characters. Setting an existing key overwrites it, reading replaces all pairs,
 * and equality compares the pairs in both directions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace valreza.CaptureThis.Common
{
    public class MultipleKey
    {
        readonly Dictionary<string, string> _data = new Dictionary<string, string>();

        /// <summary>
        /// Separators are not escaped when writing, so a key or value that contains one splits
        /// differently when read back.
        /// </summary>
        public char MultipleKeySeparator = ';';
        public char KeyValueSeparator = '=';

        public MultipleKey()
        {

        }

        public MultipleKey(string dataFromString)
        {
            ReadFromString(dataFromString);
        }

        public MultipleKey(string keyName, string keyValue)
        {
            SetKeyValue(keyName, keyValue);
        }

        public string[] GetKeys()
        {
            return _data.Keys.Select(x => x).ToArray();
        }

        public IEnumerable<KeyValuePair<string, string>> Data { get { return _data; } }



        public MultipleKey AddKeyValue(string keyName, string keyValue)
        {
            return SetKeyValue(keyName, keyValue);
        }

        /// <summary>
        /// Returns this so that calls can be chained. AddKeyValue behaves the same way and replaces
        /// any earlier value.
        /// </summary>
        public MultipleKey SetKeyValue(string keyName, string keyValue)
        {
            _data[keyName] = keyValue;
            return this;
        }

        public bool RemoveKey(string keyName)
        {
            return _data.Remove(keyName);
        }

        /// <summary>
        /// A missing key returns null, which cannot be told apart from a stored null value.
        /// </summary>
        public string GetKeyValue(string key)
        {
            if (!_data.ContainsKey(key))
                return null;

            return _data[key];
        }

        public static MultipleKey CreateFromString(string data)
        {
            var key = new MultipleKey();
            key.ReadFromString(data);
            return key;
        }

        public MultipleKey ReadFromString(string data)
        {
            // Clearing first means the result holds only the pairs from data.
            _data.Clear();

            var entries = data.Split(new[] {MultipleKeySeparator}, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (var entry in entries)
            {
                // Only the first '=' separates key from value. For example, "b=x=y" gives key "b"
                // and value "x=y", and "c" alone gives an empty value.
                var parts = entry.Split(new[] { KeyValueSeparator }, System.StringSplitOptions.RemoveEmptyEntries);
                var key = parts[0];
                string value;
                if (parts.Length > 1)
                {
                    value = entry.Substring(key.Length + 1);
                }
                else
                {
                    value = string.Empty;
                }
                
                SetKeyValue(key, value);
            }
            return this;
        }

        public string WriteToString()
        {
            var result = new StringBuilder();
            foreach (var pair in _data)
            {
                // Every pair ends with the separator, so {a:1, b:2} becomes "a=1;b=2;" and an
                // empty key becomes an empty string.
                result.AppendFormat("{0}{1}{2}{3}", pair.Key, KeyValueSeparator, pair.Value, MultipleKeySeparator);
            }
            return result.ToString();
        }

        public override string ToString()
        {
            return WriteToString();
        }

        public void Reset()
        {
            _data.Clear();
        }

        #region Equality Members
        protected bool Equals(MultipleKey other)
        {
            // Checking both directions makes the keys equal only when each pair of one is found
            // with the same value in the other.
            if (!Equals(this, other)) return false;
            if (!Equals(other, this)) return false;
            return true;
        }

        public bool Equals(MultipleKey objA, MultipleKey objB)
        {
            //beide Null -> ok
            if (objA == null && objB == null) return true;
            //eines ist null -> nicht ok
            if (objA == null || objB == null) return false;
            //vergleiche...
            foreach (var row in objA._data)
            {
                var valueOtherDataRow = objB.GetKeyValue(row.Key);
                // String inequality compares by value and is case-sensitive. A key absent from
                // objB yields null, so it differs unless the value here is also null.
                if (valueOtherDataRow != row.Value) return false;
            }
            return true;
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((MultipleKey)obj);
        }
        
        public override int GetHashCode()
        {
            int hashCode = 0;
            if (_data != null)
            {
                foreach (var kvp in _data)
                {
                    hashCode += kvp.Key.GetHashCode();
                    // Summing the per-pair hashes makes the result independent of enumeration
                    // order, which matches the order-free equality.
                    hashCode += (kvp.Value.GetHashCode() * 397); 
                }
            }
            return hashCode;
        }
        #endregion
    }
}
