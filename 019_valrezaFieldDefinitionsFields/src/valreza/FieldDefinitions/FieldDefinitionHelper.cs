/*
 * Builds a registry of field definitions once, in a static constructor, and answers queries
 * against it by main category, flags, business rule, table line type or name. Each filter method
 * walks the shared list and returns a fresh List, so callers may change results without touching
 * the registry. Lookups by name or field category ignore case.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.FieldDefinitions
{
	public static class FieldDefinitionHelper
	{
		/// <summary>
		/// Filled once by the static constructor and only read afterwards; it holds one instance
		/// per discovered class.
		/// </summary>
		private static readonly List<FieldDefinition> _allFieldDefinitions;

		static FieldDefinitionHelper()
		{
			_allFieldDefinitions = null;
			// StartsWith also matches nested namespaces such as
			// valreza.FieldDefinitions.Fields.RuleField, which is how the rule fields are found.
			var fieldDefinitionTypes = System.Reflection.Assembly.GetExecutingAssembly().GetTypes().Where(type => type.IsClass && type.Namespace != null && type.Namespace.StartsWith("valreza.FieldDefinitions.Fields"));
			_allFieldDefinitions = new List<FieldDefinition>();
			foreach (Type fieldDefinitionType in fieldDefinitionTypes)
			{
				// A type without a public parameterless constructor makes CreateInstance throw,
				// which fails the static constructor so every later call on this class throws
				// TypeInitializationException; instances that are not FieldDefinition are dropped.
				if (Activator.CreateInstance(fieldDefinitionType) is FieldDefinition fieldDefinitionInstance)
				{
					_allFieldDefinitions.Add(fieldDefinitionInstance);
				}
			}
		}

		/// <summary>
		/// Helper function.
		/// </summary>
		public static List<FieldDefinition> GetClassificationFieldDefinitions(this MainCategory mainCategory)
		{
			return _allFieldDefinitions.Where(fieldDefinition => fieldDefinition.MainCategory.Equals(mainCategory) && fieldDefinition.IsClassificationField).ToList();
		}

		/// <summary>
		/// Helper function.
		/// </summary>
		public static List<FieldDefinition> GetClassificationFieldDefinitions()
		{
			return _allFieldDefinitions.Where(fieldDefinition => fieldDefinition.IsClassificationField).ToList();
		}

		/// <summary>
		/// Helper function.
		/// </summary>
		public static List<FieldDefinition> GetHeadDataFieldDefinitions(this MainCategory mainCategory)
		{
			// Classification fields are excluded even when IsHeadDataField is true;
			// AccountingAttribute1, with RuleField, head data true and classification false, is
			// returned for MainCategory.RuleField.
			return _allFieldDefinitions.Where(fieldDefinition => fieldDefinition.MainCategory.Equals(mainCategory) && fieldDefinition.IsHeadDataField && fieldDefinition.IsClassificationField == false).ToList();
		}

		/// <summary>
		/// Helper function.
		/// </summary>
		public static List<FieldDefinition> GetHeadDataFieldDefinitions()
		{
			return _allFieldDefinitions.Where(fieldDefinition => fieldDefinition.IsHeadDataField && fieldDefinition.IsClassificationField == false).ToList();
		}

		/// <summary>
		/// Helper function.
		/// </summary>
		public static List<FieldDefinition> GetLineItemFieldDefinitions()
		{
			// IsLineItemField is true when TableLineTypes is non-empty, so AccountingAttribute1
			// qualifies and AccountingPeriod does not.
			return _allFieldDefinitions.Where(fieldDefinition => fieldDefinition.IsLineItemField).ToList();
		}

		/// <summary>
		/// Helper function.
		/// </summary>
		public static List<FieldDefinition> GetFieldDefinitionsForWhenRule(this BusinessRule businessRule)
		{
			return _allFieldDefinitions.Where(fieldDefinition => fieldDefinition.BusinessRulesForWhenRules.Contains(businessRule)).ToList();
		}

		/// <summary>
		/// Helper function.
		/// </summary>
		public static List<FieldDefinition> GetFieldDefinitionsForThenRule(this BusinessRule businessRule)
		{
			return _allFieldDefinitions.Where(fieldDefinition => fieldDefinition.BusinessRulesForThenRules.Contains(businessRule)).ToList();
		}

		/// <summary>
		/// Helper function.
		/// </summary>
		public static List<FieldDefinition> GetFieldDefinitionsForTableLineType(this TableLineType tableLineType)
		{
			return _allFieldDefinitions.Where(fieldDefinition => fieldDefinition.TableLineTypes.Contains(tableLineType)).ToList();
		}

		/// <summary>
		/// Helper function.
		/// </summary>
		public static FieldDefinition GetFieldDefinition(this string internalName)
		{
			// Returns the first case-insensitive match in registry order, or null when none
			// matches.
			return _allFieldDefinitions.FirstOrDefault(fieldDefinition => string.Equals(fieldDefinition.InternalName, internalName, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Helper function.
		/// </summary>
		public static MainCategory GetMainCategory(this string internalName)
		{
			FieldDefinition fieldDefinition = internalName.GetFieldDefinition();
			// An unknown name gives MainCategory.Invalid instead of null; "accountingperiod" gives
			// RuleField.
			return fieldDefinition?.MainCategory ?? MainCategory.Invalid;
		}

		/// <summary>
		/// Helper function.
		/// </summary>
		public static List<FieldDefinition> GetFieldDefinitionsForFieldCategory(string fieldCategory)
		{
			return _allFieldDefinitions.Where(fieldDefinition => string.Equals(fieldDefinition.FieldCategory, fieldCategory, StringComparison.OrdinalIgnoreCase)).ToList();
		}
	}
}
