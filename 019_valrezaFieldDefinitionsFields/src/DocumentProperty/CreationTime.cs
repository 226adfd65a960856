/*
 * Declares the fixed metadata of the CreationTime field: a global, head-data document property
 * with Configurable, Trainable, Completable and CanBeMandatory false and no business rules, table
 * line types or doctypes.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Constants;

namespace valreza.FieldDefinitions.Fields.DocumentProperty
{
	public class CreationTime : FieldDefinition
	{
		public override MainCategory MainCategory => MainCategory.DocumentProperty;
		public override string FieldCategory => CaptureThisConstant.DocumentProperties;
		public override string TaskCategory => CaptureThisConstant.Global;
		public override string InternalName => "CreationTime";
		public override bool Configurable => false;
		public override bool Trainable => false;
		public override bool Completable => false;
		public override bool CanBeMandatory => false;
		public override int Order => int.MaxValue;
		public override bool IsHeadDataField => true;
		public override bool IsClassificationField => false;

		public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
		public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

		public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

		/// <summary>
		/// The doctype list is empty, so this definition names no document type, and a new empty
		/// list is built on each read.
		/// </summary>
		public override IList<string> Doctypes => new List<string>();
	}
}
