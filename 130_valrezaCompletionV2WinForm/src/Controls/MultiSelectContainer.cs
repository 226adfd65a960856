/*
 * Keeps one entry per distinct MultipleKey, using the key type's own equality, and builds Result
 * by joining each stored key's "Key" value with Environment.NewLine. Add, Remove, ContainsKey and
 * Clear change or query the same dictionary, and the entry values never reach Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using valreza.CaptureThis.Common;

namespace valreza.CompletionV2.WinForm.Controls
{
	public class MultiSelectContainer
	{
		/// <summary>
		/// The capacity of 10 is only a starting size, and the dictionary grows past it.
		/// </summary>
		private readonly Dictionary<MultipleKey, MultiSelectEntry> _data = new Dictionary<MultipleKey, MultiSelectEntry>(10);

		public string Result
		{
			get
			{
				// With no entries Result is the empty string. Two keys whose "Key" values are A
				// and B give "A" + NewLine + "B".
				string result = "";
				if (_data != null && _data.Keys.Any())
				{
					result = string.Join(Environment.NewLine, GetSelectedKeys().ToArray());
				}

				return result;
			}
		}

		public void Add(MultiSelectEntry entry)
		{
			// The indexer replaces an existing entry with an equal key instead of throwing.
			_data[entry.Key] = entry;
		}

		public void Add(MultipleKey key, string value)
		{
			if (key == null)
				throw new ArgumentNullException("key");

			var entry = new MultiSelectEntry(key, value);
			Add(entry);
		}

		public List<string> GetSelectedKeys()
		{
			var selectedKeys = _data.Select(x => x.Key.GetKeyValue("Key")).ToList();
			return selectedKeys;
		}

		public List<MultipleKey> GetKeys()
		{
			var selectedKeys = _data.Select(x => x.Key).ToList();
			return selectedKeys;
		}

		public bool ContainsKey(MultipleKey key)
		{
			return _data.ContainsKey(key);
		}

		public bool Remove(MultipleKey multipleKey)
		{
			return _data.Remove(multipleKey);
		}

		public void Clear()
		{
			_data.Clear();
		}

		public class MultiSelectEntry
		{
			public MultiSelectEntry(MultipleKey key, string value)
			{
				Key = key ?? throw new ArgumentNullException("key");
				Value = value;
			}

			public MultipleKey Key { get; set; }
			public string Value { get; set; }

			public override string ToString()
			{
				return string.Format("{0}: {1}, {2}: {3}", "Key", Key, "Value", Value);
			}
		}
	}
}
