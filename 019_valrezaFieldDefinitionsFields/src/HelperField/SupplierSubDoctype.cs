/*
 * Declares the fixed metadata of the SupplierSubDoctype helper field. Every member matches
 * SupplierProject except InternalName, with all lists empty.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Constants;

namespace valreza.FieldDefinitions.Fields.HelperField
{
	public class SupplierSubDoctype: FieldDefinition
	{
		public override MainCategory MainCategory => MainCategory.HelperField;
		public override string FieldCategory => StringConstant.Empty;
		public override string TaskCategory => CaptureThisConstant.Global;
		public override string InternalName => "SupplierSubDoctype";
		public override bool Configurable => false;
		public override bool Trainable => false;
		public override bool Completable => false;
		public override bool CanBeMandatory => false;
		public override int Order => int.MaxValue;
		/// <summary>
		/// Not head data, like the other Supplier helper fields.
		/// </summary>
		public override bool IsHeadDataField => false;
		public override bool IsClassificationField => false;

		public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
		public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

		public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

		/// <summary>
		/// Empty doctype list, so no document type is named; a new list is built on each read.
		/// </summary>
		public override IList<string> Doctypes => new List<string>();
	}
}
