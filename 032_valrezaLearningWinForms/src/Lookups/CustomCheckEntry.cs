using System.Collections.Generic;
using valreza.CaptureThis.Common.Lookup;
using valreza.Learning.Core.IServices.CaptureIntelligence;

namespace valreza.Learning.WinForms.Lookups
{
	/// <summary>
	/// Klasse bildet eine ConditionEntry ab, die eine Custom-Einstellung prüft.
	/// </summary>
	public class CustomCheckEntry : RuleConditionEntry
	{
		/// <summary>
		/// Ctor.
		/// </summary>
		public CustomCheckEntry()
			: base()
		{
			// Starts empty, so no comparison operator is offered for this entry until one is
			// added.
			this.ConditionOperators = new List<CheckType>();
		}

		private static string _noFieldTranslated;

		/// <summary>
		/// Holds the custom-setting condition this entry checks against CheckValue.
		/// </summary>
		public ICustomSettingCondition CustomSettingCondition { get; set; }

		/// <summary>
		/// Gibt den Typ der Condition zurück.
		/// </summary>
		public override ConditionType ConditionType
		{
			// Fixed per subclass, so any entry of this type is always treated as a custom-setting
			// check.
			get { return ConditionType.CheckCustomSetting; }
		}
        
		/// <summary>
		/// Gibt eine eindeutige Schlüsselbezeichnung des Custom-Settings zurück.
		/// </summary>
		public string CustomSettingImpl { get; set; }

		/// <summary>
		/// Gibt den erwarteten Custom-Wert an, auf den geprüft werden soll.
		/// </summary>
		public string CheckValue { get; set; }
	}
}
