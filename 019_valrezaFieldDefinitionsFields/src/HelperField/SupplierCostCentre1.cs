/*
 * Declares the fixed metadata of the SupplierCostCentre1 helper field. It is global and not head
 * data, with Configurable, Trainable, Completable and CanBeMandatory false and every list empty.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Constants;

namespace valreza.FieldDefinitions.Fields.HelperField
{
	public class SupplierCostCentre1 : FieldDefinition
	{
		public override MainCategory MainCategory => MainCategory.HelperField;
		/// <summary>
		/// FieldCategory comes from StringConstant.Empty, as in the other Supplier helper fields
		/// here.
		/// </summary>
		public override string FieldCategory => StringConstant.Empty;
		public override string TaskCategory => CaptureThisConstant.Global;
		public override string InternalName => "SupplierCostCentre1";
		public override bool Configurable => false;
		public override bool Trainable => false;
		public override bool Completable => false;
		public override bool CanBeMandatory => false;
		public override int Order => int.MaxValue;
		/// <summary>
		/// Not head data, unlike SenderZip and TaxNoOfSender among the helper fields.
		/// </summary>
		public override bool IsHeadDataField => false;
		public override bool IsClassificationField => false;

		public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
		public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

		public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

		public override IList<string> Doctypes => new List<string>();
	}
}
