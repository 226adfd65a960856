/*
 * Declares the fixed metadata of the SupplierCostCentre2 helper field. Every member matches
 * SupplierCostCentre1 except InternalName.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Constants;

namespace valreza.FieldDefinitions.Fields.HelperField
{
	public class SupplierCostCentre2 : FieldDefinition
	{
		public override MainCategory MainCategory => MainCategory.HelperField;
		public override string FieldCategory => StringConstant.Empty;
		public override string TaskCategory => CaptureThisConstant.Global;
		public override string InternalName => "SupplierCostCentre2";
		public override bool Configurable => false;
		public override bool Trainable => false;
		public override bool Completable => false;
		public override bool CanBeMandatory => false;
		/// <summary>
		/// int.MaxValue, as in the other Supplier helpers, so Order does not rank them.
		/// </summary>
		public override int Order => int.MaxValue;
		public override bool IsHeadDataField => false;
		public override bool IsClassificationField => false;

		public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
		public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

		public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

		/// <summary>
		/// Every list here, doctypes included, is empty and rebuilt on each read.
		/// </summary>
		public override IList<string> Doctypes => new List<string>();
	}
}
