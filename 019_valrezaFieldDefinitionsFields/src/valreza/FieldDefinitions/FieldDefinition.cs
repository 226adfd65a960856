using System.Collections.Generic;
using System.Linq;

namespace valreza.FieldDefinitions
{
	/// <summary>
	/// Base for every field. Concrete subclasses must live under the
	/// valreza.FieldDefinitions.Fields namespace and have a public parameterless constructor, or
	/// the registry will not pick them up.
	/// </summary>
	public abstract class FieldDefinition
	{
		#region public Properties

		public abstract MainCategory MainCategory { get; }
		public abstract string FieldCategory { get; }
		/// <summary>
		/// Subclasses that do not override this land in the "Global" task category.
		/// </summary>
		public virtual string TaskCategory { get; } = "Global";
		public abstract string InternalName { get; }
		public abstract bool Configurable { get; }
		public abstract bool Trainable { get; }
		public abstract bool Completable { get; }
		public abstract bool CanBeMandatory { get; }
		public abstract int Order { get; }
		public abstract bool IsHeadDataField { get; }
		public virtual bool IsClassificationField => false;
		/// <summary>
		/// Derived from TableLineTypes, so an override returning an empty list makes the field
		/// head-only; returning null would throw here.
		/// </summary>
		public bool IsLineItemField => TableLineTypes.Any();

		public abstract IList<BusinessRule> BusinessRulesForWhenRules { get; }
		public abstract IList<BusinessRule> BusinessRulesForThenRules { get; }
		public abstract IList<TableLineType> TableLineTypes { get; }
		public abstract IList<string> Doctypes { get; }

		#endregion
	}
}
