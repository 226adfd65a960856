/*
 * Holds a named rule: a list of field names joined by a logical operator, a must-be-safe flag and
 * a single internal field name. All of these stay changeable through properties after
 * construction. The field list is created on first read, so callers can add entries without a null
 * check.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition.CI;

namespace valreza.CaptureThis.Common
{
	public class UStG14Rule
	{
		private List<string> _fields;
		private string _name;
		private LogicalOperator _logicalFieldOperator;
		private bool _mustBeSafe = true;
		private string internalNameOfField;

		public UStG14Rule(string name, string internalNameOfField, bool mustBeSafe = true)
		{
			_name = name;
			// A new rule combines its fields with AND until the operator is changed.
			_logicalFieldOperator = LogicalOperator.AND;
			_mustBeSafe = mustBeSafe;
			InternalNameOfField = internalNameOfField;
		}

		public string Name 
		{
			get
			{
				return _name;
			}
		}

		public List<string> Fields
		{
			get
			{
				// Also rebuilds an empty list after Fields was set to null, so the getter never
				// returns null.
				return _fields ?? (_fields = new List<string>());
			}
			set
			{
				_fields = value;
			}
		}

		public LogicalOperator LogicalFieldOperator
		{
			get
			{
				return _logicalFieldOperator;
			}

			set
			{
				_logicalFieldOperator = value;
			}
		}

		public bool MustBeSafe
		{
			get
			{
				return _mustBeSafe;
			}
			set
			{
				_mustBeSafe = value;
			}
		}

		public string InternalNameOfField { get => internalNameOfField; set => internalNameOfField = value; }

		public override string ToString()
		{
			// Reads the backing field directly, so a list that was never read formats as empty
			// text.
			return string.Format("Name: {0}, MustBeSafe: {1}, LogicalFieldOperator: {2}, Fields: {3}", _name, _mustBeSafe, _logicalFieldOperator, _fields);
		}
	}
}
