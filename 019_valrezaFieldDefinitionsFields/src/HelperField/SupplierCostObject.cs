/*
 * Declares the fixed metadata of the SupplierCostObject helper field. It is global and not head
 * data, with Configurable, Trainable, Completable and CanBeMandatory false, every list empty, and
 * its category taken from StringConstant.Empty.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Constants;

namespace valreza.FieldDefinitions.Fields.HelperField
{
	public class SupplierCostObject : FieldDefinition
	{
		public override MainCategory MainCategory => MainCategory.HelperField;
		public override string FieldCategory => StringConstant.Empty;
		public override string TaskCategory => CaptureThisConstant.Global;
		public override string InternalName => "SupplierCostObject";
		public override bool Configurable => false;
		public override bool Trainable => false;
		public override bool Completable => false;
		public override bool CanBeMandatory => false;
		public override int Order => int.MaxValue;
		/// <summary>
		/// Not head data; among the helper fields here only SenderZip and TaxNoOfSender are.
		/// </summary>
		public override bool IsHeadDataField => false;
		public override bool IsClassificationField => false;

		public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
		public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

		public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

		/// <summary>
		/// Empty doctype list, rebuilt on each read.
		/// </summary>
		public override IList<string> Doctypes => new List<string>();
	}
}
