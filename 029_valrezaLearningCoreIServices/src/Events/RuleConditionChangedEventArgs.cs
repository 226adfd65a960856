/*
 * Holds no values; only the raising of the event carries meaning.
 */
using System;

namespace valreza.Learning.Core.IServices.Events
{
    public class RuleConditionChangedEventArgs : EventArgs
    {
        public RuleConditionChangedEventArgs()
        {
        }
    }
}
