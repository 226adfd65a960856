/*
 * Supplies two conditions that read script variables from Results.Variables. One reports whether
 * the selected invoice amount is flagged as missing in the value stored under MissingValues; the
 * other reports whether a configured variable name is present. Both return false when their
 * variable is absent, except that an empty variable name counts as satisfied.
 */
using System;


using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.Recognition.Validation;

namespace valreza.Recognition.Conditions
{
    /// <summary>
    /// Prüft ob ein Wert aus Gesamtbetrag, Nettobetrag, MwStBetrag fehlt.
    /// </summary>
    [Serializable]
    public class MissingInvoiceAmountCondition: ConditionBase
    {

        /// <summary>
        /// Selects which MissingInvoiceValues flag CheckCondition reads; AddCost and Discount have
        /// no flag and always yield false.
        /// </summary>
        private AmountType amountType;
        /// <summary>
        /// Gets or sets the type of the amount.
        /// </summary>
        /// <value>
        /// The type of the amount.
        /// </value>
        [ShowConfiguration(typeof(ConfigurationForms.EnumConfiguration), "", "", "Please select the fieldtype")]
        [SerializeToScript]
        public AmountType AmountType
        {
            get { return amountType; }
            set { amountType = value; }
        }

        /// <summary>
        /// Checks the condition.
        /// </summary>
        public override bool CheckCondition()
        {

            if (Results.Variables.ContainsKey("MissingValues"))
            {
                // The stored value is expected to be a MissingInvoiceValues; the as-cast gives
                // null for any other type.
                MissingInvoiceValues missingvalues = Results.Variables["MissingValues"] as MissingInvoiceValues;

                // Example: with AmountType NetAmount and getNet true the condition returns true;
                // with getNet false it falls through to the final false.
                switch (amountType)
                {
                    case AmountType.AddCost:
                        break;
                    case AmountType.BrutAmount:
                        if (missingvalues.getBrut)
                            return true;
                        break;
                    case AmountType.Discount:
                        break;
                    case AmountType.NetAmount:
                        if (missingvalues.getNet)
                            return true;
                        break;
                    case AmountType.VatAmount:
                        if (missingvalues.getVat)
                            return true;
                        break;
                }

            }
            return false;
        }

    }

    /// <summary>
    /// Prüft ob eine angegebene Variable existiert.
    /// </summary>
    [Serializable]
    public class ScriptVariableExist : ConditionBase
    {

        private string variableName;

        public override string ToString()
        {
            return "Check whether a script variable exist";
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(ConfigurationForms.StringConfiguration), "", "", "Select the variable name:")]
        public string VariableName
        {
            get
            {
                return variableName;
            }
            set
            {
                variableName = value;
            }
        }

        /// <summary>
        /// Checks the condition.
        /// </summary>
        public override bool CheckCondition()
        {

            // An unset or empty name is treated as satisfied, so an unconfigured condition passes.
            if (String.IsNullOrEmpty(variableName)) 
                return true;
            
            if (Results.Variables.ContainsKey(variableName))
                return true;

            return false;
        }

    }
}
