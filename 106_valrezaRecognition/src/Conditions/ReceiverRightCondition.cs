/*
 * Checks the expected side of the receiver block by testing the document's LCID against the
 * receiver lists in Lcids. ReceiverRight chooses between the right and the left list, and both
 * lists come from Lcids.Initialize.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.Recognition.ConfigurationForms;
using System;

namespace valreza.Recognition.Conditions
{
    /// <summary>
    /// Check whether the receiver align is right or left on the image
    /// </summary>
    [Serializable]
    public class ReceiverRightCondition : ConditionBase
    {
        private bool receiverRight;

        public override string ToString()
        {
            return "Check whether the receiver align is right or left on the image";
        }

        /// <summary>
        /// Is the receiver right?
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Receiver right (Yes), Receiver left (No)", 0)]
        public bool ReceiverRight
        {
            get
            {
                return receiverRight;
            }

            set
            {
                receiverRight = value;
            }
        }

        public override bool CheckCondition()
        {
            // An LCID in neither list fails under both settings. Any LCID also fails while the
            // chosen list is still null.
            if (receiverRight)
            {
                if (Lcids.IsRightReceiver(LCID))
                {
                    return true;
                }
            }
            else
            {
                if (Lcids.IsLeftReceiver(LCID))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
