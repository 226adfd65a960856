/*
 * Declares the fixed metadata of the SupplierProject helper field. Every member matches
 * SupplierCostObject except InternalName, with all lists empty.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Constants;

namespace valreza.FieldDefinitions.Fields.HelperField
{
	public class SupplierProject: FieldDefinition
	{
		public override MainCategory MainCategory => MainCategory.HelperField;
		public override string FieldCategory => StringConstant.Empty;
		public override string TaskCategory => CaptureThisConstant.Global;
		public override string InternalName => "SupplierProject";
		public override bool Configurable => false;
		public override bool Trainable => false;
		public override bool Completable => false;
		public override bool CanBeMandatory => false;
		/// <summary>
		/// Shares int.MaxValue with the other Supplier helpers, so Order does not rank them.
		/// </summary>
		public override int Order => int.MaxValue;
		public override bool IsHeadDataField => false;
		public override bool IsClassificationField => false;

		public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
		public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

		public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

		/// <summary>
		/// Empty doctype list, newly built on each read like the other lists here.
		/// </summary>
		public override IList<string> Doctypes => new List<string>();
	}
}
